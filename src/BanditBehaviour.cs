/*
 * Drives a melee enemy's weapon swing and two smoke tricks on top of the shared enemy logic. Start
 * fills the perk and tuning fields before calling base.Start, then caches the weapon pivot's child
 * points. AttackPlayer arms an attack, and FixedUpdate plays it out in timed phases: it charges
 * toward a side point, then swings to the attack point while damage is on, then resets and records
 * the finish time. Each physics step also picks one smoke action at random to check.
 */
using UnityEngine;

public class BanditBehaviour : EnemyBehaviour
{
	private GameObject weaponPivot;
	private GameObject weapon;
	private Transform weaponTransform;

	private Transform attackPoint;
	private Transform leftChargePoint;
	private Transform rightChargePoint;
	private Transform restingPoint;
	private bool canAttack;

	[Header("Bandit special - Rage")]
    public float rageTreshold;
    public float rageDmgBonus;

	[Header("Bandit special - Evasion")]
    public float evadeChance;


	[Header("Bandit special - BleedingWound")]
    public float woundChance;
    public float woundDamage;
    public float woundDuration;
    public float woundInterval;

	[Header("Bandit special - SmokeBomb")]
	public GameObject bigSmokeBombObject;
	public GameObject smallSmokeBombObject;
	public float smokeBombRecharge;
    public float smokeBombDistance;
    public float smokeBombMaxHealth;
	private float lastSmokeBombUsedTS = -100.0f;

	[Header("Bandit special - SmokeCloud")]
	public GameObject smokeObject;
	public float smokeCloudRecharge;
    	public float smokeCloudDistance;
	private float lastSmokeUsedTS = -100.0f;

	override protected void Start ()
	{
		// These fields are assigned before base.Start, so they are already set when it runs.
		startingPerks = new int[] {};
		availablePerks = new int[] 
		{ 
			PerkHelper.RAGE, 
			PerkHelper.EVASION, 
			PerkHelper.DOT_BLEED, 
			PerkHelper.SMOKE_CLOUD, 
			PerkHelper.SMOKE_BOMB, 
			PerkHelper.TRAP_HATER, 
			PerkHelper.THROWBACK, 
			PerkHelper.UNSTOPABLE
		};

		enragedDmgBonus = rageDmgBonus;
		enragedTreshold = rageTreshold;
		DOTchance = woundChance;
		DOTduration = woundDuration;
		DOTinterval = woundInterval;
		DOTdamage = woundDamage;
		evasionChance = evadeChance;
		base.Start();
	
		weaponPivot = head.transform.FindChild("WeaponPivot").gameObject;
		weapon = weaponPivot.transform.FindChild("weapon").gameObject;
		weaponTransform = weapon.transform;

		attackPoint = weaponPivot.transform.FindChild("AttackPoint");
		rightChargePoint = weaponPivot.transform.FindChild("RightChargePoint");
		leftChargePoint = weaponPivot.transform.FindChild("LeftChargePoint");
		restingPoint = weaponPivot.transform.FindChild("RestingPoint");
	}
	
	override protected void FixedUpdate ()
	{
		base.FixedUpdate();
		if(isDead || Singleton<GameController>.Instance.isControlDisabled()) 
		{
			return;
		}
		
		// The coin flip means only one of the two smoke actions is checked per step, so each is
		// tried on roughly half of the steps.
		if(Random.Range(0, 2) == 0)
		{
			if(HasPerk(PerkHelper.SMOKE_BOMB))
			{
				CheckSmokeBomb();
			}
		}
		else
		{
			if(HasPerk(PerkHelper.SMOKE_CLOUD))
			{
				CheckSmokeCloud();
			}
		}

		if(!isAttackLaunched)
		{
			// canAttack is set by AttackPlayer and cleared at the end of each step, so it holds
			// only if AttackPlayer ran since the last clear. In that case the weapon eases toward
			// the pivot; otherwise it faces right and eases back to rest.
			if(canAttack)
			{
				Helper.TransformLerp(ref weaponTransform, weaponPivot.transform, Time.fixedDeltaTime * 6.0f);
				canAttack = false;
			}
			else
			{
				weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(Vector2.right);
				Helper.TransformLerp(ref weaponTransform, restingPoint, Time.fixedDeltaTime * 6.0f);
			}
			return;
		}

		// This is the charge phase. With chargeDuration 0.5 and 0.2 s elapsed, ratio is 0.4 and is
		// used as the lerp factor toward the charge point on the attack's side. An x of exactly
		// zero counts as right.
		if(Time.time < attackLaunchedTS + chargeDuration)
		{
			Transform chargePoint;
			if(attackDirection.x >= 0.0f)
			{
				chargePoint = rightChargePoint;
			}
			else
			{
				chargePoint = leftChargePoint;
			}
			float ratio = (Time.time - attackLaunchedTS) / chargeDuration;
			Helper.TransformLerp(ref weaponTransform, chargePoint, ratio);
			// Clearing the flag during the charge lets the swing phase play exactly one sound per
			// attack.
			isAttackSoundLaunched = false;

		}
		else if(Time.time < attackLaunchedTS + chargeDuration + attackDuration)
		{
			// This is the swing phase. Damage is raised only while damageDone is false, and the
			// ratio restarts from zero at the end of the charge.
			if(!damageDone)
			{
				isDamaging = true;
			}
			if(attackSounds.Length > 0 && !isAttackSoundLaunched)
			{
				GetComponent<AudioSource>().PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
				isAttackSoundLaunched = true;
			}
			float ratio = (Time.time - (attackLaunchedTS + chargeDuration)) / attackDuration;
			Helper.TransformLerp(ref weaponTransform, attackPoint, ratio);
		}
		else
		{
			// Once both phases are over, damage is turned off and lastAttackTS starts the
			// attackDelay cooldown that AttackPlayer checks.
			isDamaging = false;
			isAttackLaunched = false;
			lastAttackTS = Time.time;
		}
		canAttack = false;
	}
	
	override protected void AttackPlayer()
	{
		// The intent flag is set even during cooldown. A new attack starts only when none is
		// running and attackDelay has passed since the last one ended, and its direction is fixed
		// at launch.
		canAttack = true;
		if(!isAttackLaunched && Time.time > lastAttackTS + attackDelay)
		{
			isAttackLaunched = true;
			attackLaunchedTS = Time.time;
			attackDirection = toTarget;
			weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(attackDirection);
			damageDone = false;
		}
	}

    	protected void CheckSmokeBomb()
	{
		// The bomb fires when the player is seen and in range, and health is below the
		// smokeBombMaxHealth fraction of maxHealth; for example, 0.5 with maxHealth 100 means
		// under 50.
		if(!isStunned && 
		   !isBusy &&
		    isPlayerSeen && 
		    toTarget.magnitude < smokeBombDistance && 
		    health < maxHealth * smokeBombMaxHealth &&
		    Time.time - lastSmokeBombUsedTS > smokeBombRecharge)
		{
			Instantiate(bigSmokeBombObject, transform.position, transform.rotation);

			// The big bomb is left at the old spot, the enemy jumps to a random empty tile from
			// the level generator, and the small bomb is left at the new spot.
			transform.position = Singleton<LevelGenerator>.Instance.GetRandomEmptyTilePosition(transform.position);
        	lastSeenPlayerPosition = transform.position; // this should i guess prevent it from running inside the one who spawned the smoke bomb

			Instantiate(smallSmokeBombObject, transform.position, transform.rotation);
			lastSmokeBombUsedTS = Time.time;
			lastSmokeUsedTS = Time.time; // prevent both smoke actions close to each other
		}
	}

	protected void CheckSmokeCloud()
	{
		// The gate matches the bomb's apart from the distance and the recharge, which counts from
		// whichever smoke action ran last.
		if(!isStunned && 
		   !isBusy &&
		    isPlayerSeen && 
		    toTarget.magnitude < smokeCloudDistance && 
		    health < maxHealth * smokeBombMaxHealth &&
		    Time.time - lastSmokeUsedTS > smokeCloudRecharge)
		{
			Instantiate(smokeObject, transform.position, transform.rotation);
			lastSmokeUsedTS = Time.time;
			lastSmokeBombUsedTS = Time.time; // prevent both smoke actions close to each other
		}
	}

	override protected void Die()
	{
		base.Die();
		// The weapon is hidden on death, and Revive shows it again.
		weaponPivot.SetActive(false);
	}
	
	override public void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		weaponPivot.SetActive(true);
	}
}
