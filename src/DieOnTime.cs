using UnityEngine;

/// <summary>
/// Destroys its object time seconds after it starts; SetStun sets time to the stun's length.
/// </summary>
public class DieOnTime : MonoBehaviour {
	public float time = 1f;

	void Start() {
		Destroy(gameObject, time);
	}
}
