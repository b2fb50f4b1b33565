using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind behaviours. Instance finds the scene's T on first use and
/// caches it; once a scene load destroys it, the cached one compares equal to null and the new
/// scene's T is found again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
