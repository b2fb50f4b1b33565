/*
 * Eases its rotation toward the target angle each fixed step, and sets the sprite on its first
 * child.
 */
using UnityEngine;

public class StatusIconBehaviour : MonoBehaviour {
	public float angle;

	void FixedUpdate () {
		Quaternion to = Quaternion.Euler(0, 0, angle);
		transform.rotation = Quaternion.Lerp(transform.rotation, to, Time.fixedDeltaTime * 10);
	}
	public void SetIcon(Sprite icon) {
		transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = icon;
	}
}
