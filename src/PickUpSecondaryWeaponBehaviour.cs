using UnityEngine;

/// <summary>
/// A secondary weapon in a chest. DisplayName must equal the weapon's displayName, so the same
/// weapon only refills ammo.
/// </summary>
public class PickUpSecondaryWeaponBehaviour : PickUpBehaviour {
	// The secondary weapon prefab with its SecondaryWeaponController.
	public GameObject weapon;
	// The unlock that lets chests hold it; empty for always.
	public string unlock = string.Empty;
	// Magic weapons stay out of chests for players who know no magic.
	public bool isMagic;
	// -1 means a full load; a swapped-out weapon keeps its ammo here.
	public int savedAmmo = -1;
}
