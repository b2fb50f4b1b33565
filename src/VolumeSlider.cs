/*
 * Start sets the slider to the configured SFXVolume. SetVolume only changes this object's
 * AudioSource and does not write GameConfig.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour {
	private AudioSource source;

	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
		GetComponent<UnityEngine.UI.Slider>().value = Singleton<GameConfig>.Instance.SFXVolume;
	}

	public void SetVolume(float value) {
		source.volume = value;
	}
}
