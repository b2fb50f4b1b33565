/*
 * Swings the child Trap about its Z axis between 0 and 270 degrees, reversing direction on each
 * launch.
 */
using UnityEngine;

public class AxeTrapBehaviour : TrapBehaviour {

	private bool changedPosition = false;
	
	protected override void LaunchAction() {
		GameObject trap = transform.FindChild("Trap").gameObject;
		float timeSinceLaunch = Time.time - launchedTS;
		float t = timeSinceLaunch / launchDuration;
		float rot;
		if (!changedPosition) {
			rot = Mathf.Lerp(0,270,t);
		} else {
			rot = Mathf.Lerp(270,0,t);
		}
		trap.transform.localRotation = Quaternion.Euler(0,0,rot);
	}

	protected override void AfterLaunchAction() {
		// Runs once when a launch ends, so the next swing returns the other way.
		changedPosition = !changedPosition;
	}
}
