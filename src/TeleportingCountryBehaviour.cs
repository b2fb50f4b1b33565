/*
 * A country enemy with a smoke-bomb escape. On each physics step, if it has the perk,
 * CheckSmokeBomb may leave a big bomb at its spot, jump to a random empty tile from the level
 * generator, and leave a small bomb there. The jump needs the player seen within
 * smokeBombDistance, health under the smokeBombMaxHealth fraction, no stun or busy state, and an
 * elapsed recharge.
 */
using UnityEngine;

public class TeleportingCountryBehaviour : CountryBallBehaviour
{
	[Header("Countryball special - SmokeBomb")]
	public GameObject bigSmokeBombObject;
	public GameObject smallSmokeBombObject;
	public float smokeBombRecharge;
    public float smokeBombDistance;
    public float smokeBombMaxHealth;
	/// <summary>
	/// Starting at -100 makes the first bomb usable at once, as long as the recharge is under 100
	/// s.
	/// </summary>
	private float lastSmokeBombUsedTS = -100.0f;

	protected override void Start()
	{
		// The arrays are assigned before base.Start so they are ready when it runs.
		startingPerks = new int[] {};
		availablePerks = new int[] 
		{ 
			PerkHelper.SMOKE_BOMB
		};
		base.Start();
	}

    protected override void FixedUpdate()
    {
		base.FixedUpdate();
		if(isDead || Singleton<GameController>.Instance.isControlDisabled()) 
		{
			return;
		}

		if(HasPerk(PerkHelper.SMOKE_BOMB))
		{
			CheckSmokeBomb();
		}
    }
    
    protected void CheckSmokeBomb()
	{
		if(!isStunned && 
		   !isBusy &&
		    isPlayerSeen && 
		    toTarget.magnitude < smokeBombDistance && 
		    health < maxHealth * smokeBombMaxHealth &&
		    Time.time - lastSmokeBombUsedTS > smokeBombRecharge)
		{
			Instantiate(bigSmokeBombObject, transform.position, transform.rotation);

			// The position changes between the two bombs, so the big one marks the exit point and
			// the small one marks the arrival.
			transform.position = Singleton<LevelGenerator>.Instance.GetRandomEmptyTilePosition(transform.position);
        	lastSeenPlayerPosition = transform.position; // this should i guess prevent it from running inside the one who spawned the smoke bomb

			Instantiate(smallSmokeBombObject, transform.position, transform.rotation);
			lastSmokeBombUsedTS = Time.time;
		}
	}
}
