using UnityEngine;

/// <summary>
/// Food in a bag: heals heal percent of the player's maximum health.
/// </summary>
public class PickUpFoodBehaviour : PickUpBehaviour {
	public float heal;
}
