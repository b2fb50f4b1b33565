using UnityEngine;

/// <summary>
/// Moves the main camera's orthographic size between the zoomed-in and zoomed-out sizes. Speed
/// is in whole zoom ranges per second: 1 takes a second, 0.2 five seconds.
/// </summary>
public class CameraBehaviour : Singleton<CameraBehaviour> {
	public float zoomedInSize = 6f;
	public float zoomedOutSize = 10f;

	private Camera mainCamera;
	private bool isZooming;
	private float targetSize;
	private float zoomSpeed;

	void Start() {
		mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
	}

	void Update() {
		if (!isZooming) {
			return;
		}
		float step = Mathf.Abs(zoomedOutSize - zoomedInSize) * zoomSpeed * Time.deltaTime;
		mainCamera.orthographicSize = Mathf.MoveTowards(mainCamera.orthographicSize, targetSize, step);
		if (mainCamera.orthographicSize == targetSize) {
			isZooming = false;
		}
	}

	public void SetZoom(bool zoomIn, float speed = 4f) {
		targetSize = zoomIn ? zoomedInSize : zoomedOutSize;
		zoomSpeed = speed;
		isZooming = true;
	}
}
