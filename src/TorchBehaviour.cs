/*
 * Animates a torch. On start it is moved under the LevelObjects object, and its sprite and fire
 * are hidden. On each physics tick it shows the sprite while controls are enabled, slides it out
 * toward x 0.5 and lights the fire once it passes 0.49. Clean switches it to a retract mode that
 * disables the Animator and eases the sprite and the light range back to 0.
 */
using UnityEngine;

public class TorchBehaviour: MonoBehaviour
{
	GameObject sprite;
	GameObject fire;
	bool isInitialized = false;
	bool isCleaning = false;

	// Use this for initialization
	void Start ()
	{
		transform.SetParent (GameObject.Find ("LevelObjects").transform);
		sprite = transform.FindChild ("sprite").gameObject;
		fire = sprite.transform.FindChild ("fire").gameObject;
		sprite.transform.localPosition = new Vector3 (0, 0, 0);
		fire.SetActive (false);
		sprite.SetActive (false);
	}

	void FixedUpdate ()
	{
		if (isCleaning) {
			GetComponent<Animator> ().enabled = false; 
			// Lerping by fixedDeltaTime times 6 covers a fixed share of the remaining distance
			// each tick, so the slide slows as it nears the target.
			sprite.transform.localPosition = new Vector3 (Mathf.Lerp (sprite.transform.localPosition.x, 0, Time.fixedDeltaTime * 6), 0, 0);
			fire.GetComponent<Light> ().range = Mathf.Lerp (fire.GetComponent<Light> ().range, 0, Time.fixedDeltaTime * 6);
			return;
		}

		if (!Singleton<GameController>.Instance.isControlDisabled ()) {
			sprite.SetActive (true);
		} else {
			sprite.SetActive (false);
			return;
		}
						
		if (isInitialized)
			return;

		sprite.transform.localPosition = new Vector3 (Mathf.Lerp (sprite.transform.localPosition.x, 0.5f, Time.fixedDeltaTime * 6), 0, 0);
		// This easing closes in on 0.5 without ever landing on it exactly, so the 0.49 threshold
		// is what ends the slide.
		if (sprite.transform.localPosition.x > 0.49f) {
			isInitialized = true;
			fire.SetActive (true);
		}
		
	}

	public void Clean(){
		isCleaning = true;
	}
}
