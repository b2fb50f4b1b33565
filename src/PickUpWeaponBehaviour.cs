using UnityEngine;

/// <summary>
/// A primary weapon in a chest. The weapon the player swaps out goes back into the chest with its
/// grade and resource saved here.
/// </summary>
public class PickUpWeaponBehaviour : PickUpBehaviour {
	// The weapon prefab with its WeaponController.
	public GameObject weapon;
	// The unlock that lets chests hold it; empty for always.
	public string unlock = string.Empty;
	// First stage (counted from 1) whose chests may hold it.
	public int dropFromStage = 1;
	// Grade given to the player; grade 0 is the broken one.
	public int savedGrade = 1;
	// -1 keeps the full resource of the grade.
	public float savedResource = -1;
}
