using UnityEngine;

/// <summary>
/// A dash's dust cloud: grows from nothing to maxScale over growDuration while fading out, then
/// removes itself.
/// </summary>
public class DashCloudBehaviour : MonoBehaviour {
	public float maxScale = 1f;
	public float growDuration = 0.5f;

	private float birthTS;
	private float startAlpha;

	void Start() {
		birthTS = Time.time;
		startAlpha = GetComponent<SpriteRenderer>().color.a;
		transform.localScale = new Vector3(0, 0, 0);
	}

	void FixedUpdate() {
		float t = (Time.time - birthTS) / growDuration;
		float scale = Mathf.Lerp(0, maxScale, t);
		transform.localScale = new Vector3(scale, scale, scale);

		Color c = GetComponent<SpriteRenderer>().color;
		c.a = Mathf.Lerp(startAlpha, 0, t);
		GetComponent<SpriteRenderer>().color = c;

		if (t >= 1) {
			Destroy(gameObject);
		}
	}
}
