/*
 * Right-drag pans the camera so the world point grabbed on press stays under the cursor, and the
 * "MouseWheel" axis changes the orthographic size in steps of one.
 */
using UnityEngine;

public class ControllableCameraBehaviour : MonoBehaviour {
	private Vector3 mouseOrigin;
	private Vector3 cameraOrigin;
	private bool isMoving = false;

	private void Update() {
		if (Input.GetMouseButtonDown(1)) {
			mouseOrigin = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
			cameraOrigin = transform.position;
			isMoving = true;
		}

		if (Input.GetMouseButtonUp(1)) {
			isMoving = false;
		}

		if (isMoving) {
			Vector3 dragOffset = mouseOrigin - GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

			transform.position = cameraOrigin + dragOffset;
			// Tracking the new position keeps the next offset at zero until the mouse moves,
			// because the same screen point now maps through the moved camera.
			cameraOrigin += dragOffset;
		}

		if (Input.GetAxis("MouseWheel") < 0) {
			GetComponent<Camera>().orthographicSize += 1.0f;
		} else if (Input.GetAxis("MouseWheel") > 0 && GetComponent<Camera>().orthographicSize > 1.0f) {
			GetComponent<Camera>().orthographicSize -= 1.0f;
		}
	}
}
