using UnityEngine;

/// <summary>
/// Plays the looping music of menu, stages, vault and game over on its AudioSource, and the long
/// sounds that must outlive the object that started them.
/// </summary>
public class AmbientMusicPlayer : Singleton<AmbientMusicPlayer> {
	// Share of the full volume while the game is paused.
	public float quietVolume = 0.3f;

	private AudioSource source;
	private float fullVolume;
	private bool isQuiet;

	void Awake() {
		source = GetComponent<AudioSource>();
		fullVolume = source.volume;
	}

	void Update() {
		// Unpausing sets the time scale back to 1, and the music comes back with it.
		if (isQuiet && Time.timeScale > 0f) {
			SetFullVolume();
		}
	}

	/// <summary>
	/// The same clip already playing goes on without restarting; any call brings the volume back.
	/// </summary>
	public void SetMusic(AudioClip clip) {
		SetFullVolume();
		if (source.clip == clip && source.isPlaying) {
			return;
		}
		source.clip = clip;
		source.loop = true;
		source.Play();
	}

	public void PlayOneShot(AudioClip clip) {
		// Projectiles and areas without a long sound pass none.
		if (clip) {
			source.PlayOneShot(clip);
		}
	}

	public void Quieter() {
		isQuiet = true;
		source.volume = fullVolume * quietVolume;
	}

	private void SetFullVolume() {
		isQuiet = false;
		source.volume = fullVolume;
	}
}
