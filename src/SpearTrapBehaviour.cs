/*
 * Slides the child Trap along its local X axis: a short creep while waiting, a thrust to 1 during
 * the launch, and a return to -1 during recharge.
 */
using UnityEngine;

public class SpearTrapBehaviour : TrapBehaviour {
	
	protected override void WaitAction() {
		GameObject trap = transform.FindChild("Trap").gameObject;
		float timeSinceActivation = Time.time - activatedTS;
		// Dividing by half the wait makes the creep finish midway, and Lerp clamps t at 1 for the
		// rest of the wait.
		float t = timeSinceActivation/(waitDuration/2);
		trap.transform.localPosition = new Vector2(Mathf.Lerp(-1f,-0.6f,t),0);
	}

	protected override void LaunchAction() {
		GameObject trap = transform.FindChild("Trap").gameObject;
		float timeSinceLaunch = Time.time - launchedTS;
		float t = timeSinceLaunch/launchDuration;
		trap.transform.localPosition = new Vector2(Mathf.Lerp(-0.8f,1f,t),0);
	}

	protected override void RechargeAction() {
		GameObject trap = transform.FindChild("Trap").gameObject;
		float timeSinceLaunchFinished = Time.time - launchFinishedTS;
		float t = timeSinceLaunchFinished/rechargeDuration;
		trap.transform.localPosition = new Vector2(Mathf.Lerp(1,-1,t),0);
	}
	
}
