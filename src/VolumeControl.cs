/*
 * Awake stores the source's inspector volume as a base and mutes it. Each physics step,
 * FixedUpdate sets the volume to that base times the configured SFXVolume, which GetMaxVolume also
 * returns.
 */
using UnityEngine;

public class VolumeControl : MonoBehaviour {
    private float savedVolume;

    void Awake() {
        savedVolume = GetComponent<AudioSource>().volume;
        GetComponent<AudioSource>().volume = 0.0f;
    }

    void FixedUpdate() {
        GetComponent<AudioSource>().volume = savedVolume * Singleton<GameConfig>.Instance.SFXVolume;
    }

    public float GetMaxVolume() {
        return savedVolume * Singleton<GameConfig>.Instance.SFXVolume;
    }
}
