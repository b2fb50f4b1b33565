using UnityEngine;

/// <summary>
/// The level exit. Once activated, the player stepping in finishes the level, once per opening.
/// </summary>
public class PortalBehaviour : Singleton<PortalBehaviour> {
	public bool isActive;
	private bool isUsed;

	public void Activate() {
		isActive = true;
		isUsed = false;
		GetComponent<Animator>().SetBool("isActive", true);
	}

	public void Deactivate() {
		isActive = false;
		GetComponent<Animator>().SetBool("isActive", false);
	}

	// Stay rather than Enter, so a player already standing in the portal when it opens also leaves
	void OnTriggerStay2D(Collider2D other) {
		if (isActive && !isUsed && other.tag == "PlayerActivator" && !Singleton<GameController>.Instance.isControlDisabled()) {
			isUsed = true;
			Singleton<GameController>.Instance.FinishLevel();
		}
	}
}
