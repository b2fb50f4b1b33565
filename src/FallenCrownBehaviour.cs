using UnityEngine;

/// <summary>
/// A crown on the floor, dropped by a dying boss or whole by the player taking another crown.
/// The player standing at it takes it with the interact key, as with chests and bags; walking
/// over it is not enough, since the crown dropped in exchange lands right on the player.
/// </summary>
public class FallenCrownBehaviour : MonoBehaviour {
	public int crownClass;
	// -1 gives a fresh crown at full health for its class; a crown the player dropped keeps its
	// remaining health.
	public int crownHealth = -1;

	private PlayerController player;

	public void SetSprite(Sprite sprite) {
		GetComponentInChildren<SpriteRenderer>().sprite = sprite;
	}

	void Update() {
		if (!player || player.isDead || Singleton<GameController>.Instance.isControlDisabled()) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.E) || GamepadHelper.Interact()) {
			player.PutCrownOn(GetComponentInChildren<SpriteRenderer>().sprite, crownClass, crownHealth);
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "PlayerActivator") {
			player = other.GetComponentInParent<PlayerController>();
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "PlayerActivator") {
			player = null;
		}
	}
}
