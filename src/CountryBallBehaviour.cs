/*
 * Ball-shaped enemies add a wide perk pool to the inherited list, copy inspector tuning into the
 * base's perk fields, and run a body slam when big. The slam is a timed state in FixedUpdate. A
 * trigger check arms it and marks the enemy busy; the head then rises for 80% of the duration and
 * drops for the last 20%. On landing, an area-damage object spawns and busy clears.
 * UpdateAnimation tilts the hat by the target's horizontal direction, and death and revival swap
 * the eye sprites.
 */
using UnityEngine;

public class CountryBallBehaviour : EnemyBehaviour
{
	[Header("Countryball special")]
	public bool isBigCountry = false;
	public Sprite deadEyes;
	protected Sprite liveEyes;
	public float hatMovement = 0.0f;
	protected Transform hat;

	[Header("CountryBalls special - Rage")]
    public float rageTreshold;
    public float rageDmgBonus;

	[Header("CountryBalls special - Evasion")]
    public float evadeChance;

	[Header("CountryBalls special - ThrowBack")]
    public float throwbackChance;
    public float throwbackSpeed;
    public float throwbackDuration;
    
	[Header("CountryBalls special - SlowDown")]
    public float slowdownChance;
    public float slowdownPenalty;
    public float slowdownDuration;

	[Header("CountryBalls special - BleedingWound")]
    public float woundChance;
    public float woundDamage;
    public float woundDuration;
    public float woundInterval;

	[Header("CountryBalls special - Regeneration")]
    public float regenDelay;
    public float regenPeriod;
    public float healthPercentPerRegen;

	[Header("CountryBalls special - Revival")]
    public float revivalDelay;
    public float revivalHeal;

	[Header("CountryBalls special - BodySlam")]
    public GameObject bodySlamAOE;
	public float bodySlamRecharge;
	public float bodySlamDamage;
    public float bodySlamDuration;
    public float bodySlamMinDistance;
    public float bodySlamHeight;

	private Vector3 baseHeadPosition;
	private bool isBodySlamLaunched = false;
	private float bodySlamStartedTS = -100.0f;


    protected override void Start()
    {
        base.Start();
		
		// The starting eye sprite is cached so Revive can restore it after Die swaps in deadEyes.
		liveEyes = eyes.GetComponent<SpriteRenderer>().sprite;
		hat = head.transform.FindChild("EnemyHat");
		availablePerksList.Add(PerkHelper.REVIVAL);
		availablePerksList.Add(PerkHelper.REGENERATION);

        availablePerksList.Add(PerkHelper.EVASION);
        availablePerksList.Add(PerkHelper.RAGE);
        availablePerksList.Add(PerkHelper.DOT_BLEED);
        availablePerksList.Add(PerkHelper.TRAP_HATER);
        
        availablePerksList.Add(PerkHelper.SLOW_DOWN);
        availablePerksList.Add(PerkHelper.SHARP_EYED);
        availablePerksList.Add(PerkHelper.UNSTOPABLE);
        availablePerksList.Add(PerkHelper.THROWBACK);
        availablePerksList.Add(PerkHelper.STEALTH);

        // Only big countries can get the body slam.
        if(isBigCountry)
		{
			availablePerksList.Add(PerkHelper.BODY_SLAM);
		}

		// These tuning copies happen after base.Start, whereas BanditBehaviour sets its copies
		// before.
		enragedDmgBonus = rageDmgBonus;
		enragedTreshold = rageTreshold;
		evasionChance = evadeChance;
		slowDownChance = slowdownChance;
		slowDownDuration = slowdownDuration;
		slowDownPenalty = slowdownPenalty;
		throwBackChance = throwbackChance;
		throwBackDuration = throwbackDuration;
		throwBackSpeed = throwbackSpeed;
		DOTchance = woundChance;
		DOTduration = woundDuration;
		DOTinterval = woundInterval;
		DOTdamage = woundDamage;
		regenerationDelay = regenDelay;
		regenerationPeriod = regenPeriod;
		healthPercentPerRegeneration = healthPercentPerRegen;
		reviveDelay = revivalDelay;
		reviveHealth = revivalHeal;
    }
    
    protected override void FixedUpdate()
    {
		base.FixedUpdate();
		if(isDead || Singleton<GameController>.Instance.isControlDisabled()) 
		{
			return;
		}
		
		if(HasPerk(PerkHelper.BODY_SLAM))
		{
			if(isBodySlamLaunched)
			{
				// The Animator stays off for the whole slam and is re-enabled on landing.
				GetComponent<Animator>().enabled = false;
				if(Time.time - bodySlamStartedTS < bodySlamDuration)
				{
					if(Time.time - bodySlamStartedTS < bodySlamDuration * 0.8f)
					{
						// This is the rise. With a duration of 1 s and 0.4 s elapsed, localTime is
						// 0.4 / 0.8 = 0.5, so the head is halfway up to bodySlamHeight.
						float localTime = (Time.time - bodySlamStartedTS) / (bodySlamDuration * 0.8f);
						head.transform.localPosition = Vector3.Lerp(baseHeadPosition, baseHeadPosition + new Vector3(0, bodySlamHeight), localTime);
					}
					else
					{
						// This is the fall. At 0.9 s, localTime is (0.9 - 0.8) / 0.2 = 0.5, so the
						// head is halfway back down.
						float localTime = (Time.time - (bodySlamStartedTS + bodySlamDuration * 0.8f)) / (bodySlamDuration * 0.2f);
						head.transform.localPosition = Vector3.Lerp(baseHeadPosition + new Vector3(0, bodySlamHeight), baseHeadPosition, localTime);
						
					}
				}
				else
				{
					// The area object spawns 0.4 units below the body and receives the damage,
					// owner name and creator before the enemy is freed.
					GameObject aoeObject = Instantiate(bodySlamAOE, transform.position + new Vector3(0.0f, -0.4f), transform.rotation) as GameObject;
					aoeObject.GetComponent<AOEBehaviour>().damage = bodySlamDamage;
					aoeObject.GetComponent<AOEBehaviour>().owner = displayName;
					aoeObject.GetComponent<AOEBehaviour>().creator = gameObject;
					isBusy = false;
					GetComponent<Animator>().enabled = true;
					isBodySlamLaunched = false;
				}
			}
			else
			{
				// The trigger requires that the enemy is not stunned, that bodySlamRecharge has
				// passed since the last slam started, and that the player is seen within
				// bodySlamMinDistance.
				if(!isStunned && 
					Time.time - bodySlamStartedTS > bodySlamRecharge &&
					isPlayerSeen &&
				   	toTarget.magnitude <= bodySlamMinDistance)
				{
					isBodySlamLaunched = true;
					bodySlamStartedTS = Time.time;
					isBusy = true;
					// The head's resting position is stored at launch so the fall lerp ends
					// exactly there.
					baseHeadPosition = head.transform.localPosition;
				}
			}
		}
    }

	override protected void UpdateAnimation()
	{
		base.UpdateAnimation();
		// This returns when there is no hat or no direction, which avoids dividing by zero below.
		if(!hat || toTarget.magnitude == 0.0f)
		{
			return;
		}

		// x over magnitude is the horizontal share of the direction, between -1 and 1. With
		// hatMovement 20 and a target straight left, the hat eases toward -20 degrees around z.
		float sin = toTarget.x / toTarget.magnitude;
		float movement = hatMovement * sin;
		hat.rotation = Quaternion.Lerp(hat.rotation, Quaternion.Euler(0.0f, 0.0f, movement), Time.fixedDeltaTime * 8.0f);
	}

	override public void SetBossMode(int _crownClass)
	{
		// Both hat variants are hidden in boss mode, and Revive shows them again.
		base.SetBossMode(_crownClass);
		if(head.transform.FindChild("EnemyHat"))
		{
			head.transform.FindChild("EnemyHat").gameObject.SetActive(false);
		}
		if(head.transform.FindChild("EnemyHatNO"))
		{
			head.transform.FindChild("EnemyHatNO").gameObject.SetActive(false);
		}
	}

	protected override GameObject GetStunAnimation()
	{
		return Singleton<PrefabsHelper>.Instance.polandStunAnimation;
	}
	
	override protected void Die()
	{
		base.Die();
		eyes.GetComponent<SpriteRenderer>().sprite = deadEyes;
	}
	
	override public void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		eyes.GetComponent<SpriteRenderer>().sprite = liveEyes;
		if(head.transform.FindChild("EnemyHat"))
		{
			head.transform.FindChild("EnemyHat").gameObject.SetActive(true);
		}
		if(head.transform.FindChild("EnemyHatNO"))
		{
			head.transform.FindChild("EnemyHatNO").gameObject.SetActive(true);
		}
	}
}
