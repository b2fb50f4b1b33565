/*
 * Animates a splash decal. It scales from 0 to 1 over appearDuration after Start, and after Clean
 * it shrinks back to 0 over dissapearDuration and then destroys itself.
 */
using UnityEngine;

public class SplashBehaviour : MonoBehaviour {
	public float appearDuration = 0.3f;
	public float dissapearDuration = 0.3f;
	public bool isContinuous;
	public int levelsToLast;
	private int levelsLasted;
	private float appearedTS;
	private float dissapearedTS;
	private bool toDissapear;

	void Start() {
		appearedTS = Time.time;
		transform.localScale = new Vector3(0f, 0f, 0f);
	}

	void FixedUpdate() {
		if (Time.time < appearedTS + appearDuration) {
			float scale = (Time.time - appearedTS) / appearDuration;
			transform.localScale = new Vector3(scale, scale, scale);
		} else {
			if (toDissapear && Time.time >= dissapearedTS + dissapearDuration) {
				Destroy(gameObject);
            }
			if (Time.time < dissapearedTS + dissapearDuration) {
				float scale = (Time.time - dissapearedTS) / dissapearDuration;
				scale = 1 - scale;
				transform.localScale = new Vector3(scale, scale, scale);
            }
        }
	}

	/// <summary>
	/// A continuous splash fades on each call before it goes: with levelsToLast 4, alpha drops to
	/// 0.75, 0.5 and 0.25, and the fourth call starts the shrink.
	/// </summary>
	public void Clean() {
		if (isContinuous) {
			levelsLasted ++;
			if (levelsLasted < levelsToLast) {
				Color color = GetComponentInChildren<SpriteRenderer>().color;
				color.a = 1f - ((float)levelsLasted / levelsToLast);
				GetComponentInChildren<SpriteRenderer>().color = color;
				return;
			}
		}

		toDissapear = true;
		dissapearedTS = Time.time;
		if (GetComponent<Animator>()) {
			GetComponent<Animator>().enabled = false;
		}
	}
}
