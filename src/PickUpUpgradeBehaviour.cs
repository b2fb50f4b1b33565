using UnityEngine;

/// <summary>
/// An upgrade, potion, repair or ammo pick-up; its values go to PlayerController.Upgrade.
/// Chest upgrades are told apart by DisplayName: "health upgrade", "speed upgrade",
/// "agility upgrade" or "potions upgrade".
/// </summary>
public class PickUpUpgradeBehaviour : PickUpBehaviour {
	// Above 0 adds one heart.
	public float healthUpgrade;
	// Added to the player's agility.
	public float agilityUpgrade;
	// Above 0 adds one speed step.
	public float speedUpgrade;
	// Potions given, up to the bottle's size.
	public float newPotions;
	// More potions the bottle holds.
	public float morePotions;
	// Percent of the weapon's resource repaired.
	public float repair;
	// Percent of the secondary's maxAmmo added.
	public float ammo;
}
