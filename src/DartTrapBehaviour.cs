using UnityEngine;

public class DartTrapBehaviour : TrapBehaviour {
	//Dart prefab, set in editor
	public GameObject dart;
	//Check if dart was launched already
	private bool launched = false;

	protected override void WaitAction() {
		//Set not to launch yet
		launched = false;
	}

	protected override void LaunchAction() {
		//If we don't launched yet
		if (!launched) {
			Transform launcherElement = transform.FindChild("Trap");
			Instantiate(dart,launcherElement.position,launcherElement.rotation);
			launched = true;
		}
	}
}
