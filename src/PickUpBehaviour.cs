using UnityEngine;

/// <summary>
/// What lies in an opened chest or bag. DisplayName names it in messages and, for upgrades and
/// secondaries, is matched by ChestBehaviour.
/// </summary>
public class PickUpBehaviour : MonoBehaviour {
	public string DisplayName;
	// An advice name from AdviceHelper.advices shown when the pick-up is taken; empty for none.
	public string adviceName = string.Empty;

	public string GetAdviceName() {
		return adviceName;
	}

	public string GetDisplayMessage() {
		return "Picked up " + DisplayName + "!";
	}
}
