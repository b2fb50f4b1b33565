/*
 * A country enemy whose only extra perk is a smoke cloud, checked on every physics step. The cloud
 * spawns at the enemy's position when the enemy is free, sees the player within range and is below
 * the smokeCloudMaxHealth fraction of health, and once the recharge has elapsed.
 */
using UnityEngine;

public class SmokeCountryBehaviour : CountryBallBehaviour
{
	[Header("Countryball special - SmokeCloud")]
	public GameObject smokeObject;
	public float smokeCloudRecharge;
    public float smokeCloudDistance;
	public float smokeCloudMaxHealth;
	/// <summary>
	/// Starting at -100 lets the first cloud fire without waiting, as long as the recharge is under
	/// 100 s.
	/// </summary>
	private float lastSmokeUsedTS = -100.0f;

	protected override void Start ()
	{
		// Both arrays are set before base.Start so they are in place when it runs.
		startingPerks = new int[] {};
		availablePerks = new int[] {  PerkHelper.SMOKE_CLOUD };

		base.Start();
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate();
		if(isDead || Singleton<GameController>.Instance.isControlDisabled()) 
		{
			return;
		}
		
		if(HasPerk(PerkHelper.SMOKE_CLOUD))
		{
			CheckSmokeCloud();
		}
	}

	protected void CheckSmokeCloud()
	{
		if(!isStunned && 
		   !isBusy &&
		    isPlayerSeen && 
		    toTarget.magnitude < smokeCloudDistance && 
		    health < maxHealth * smokeCloudMaxHealth &&
		    Time.time - lastSmokeUsedTS > smokeCloudRecharge)
		{
			Instantiate(smokeObject, transform.position, transform.rotation);
			lastSmokeUsedTS = Time.time;
		}
	}
}
