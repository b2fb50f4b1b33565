using UnityEngine;

public class VolumeSlider : MonoBehaviour {
	private AudioSource source;

	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// The slider value is assigned as-is, so it should use the AudioSource's 0 to 1 range.
	/// </summary>
	public void SetVolume(float value) {
		source.volume = value;
	}
}
