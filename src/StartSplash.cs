/*
 * Hides and confines the cursor, then loads scene 1 once more than a second has passed.
 */
using UnityEngine;

public class StartSplash : MonoBehaviour {
	private float startTS;

	void Start () {
		startTS = Time.time;

		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Confined;
	}
	
	void FixedUpdate () {
		if (Time.time - startTS > 1.0f) {
			Application.LoadLevel(1);
		}
	}
}
