/*
 * Configures a rat enemy with little logic of its own. Start copies the bleed, evasion, rage and
 * regeneration tuning into the base fields before base.Start(). After the base step, FixedUpdate
 * only checks the smoke bomb, and only when the SMOKE_BOMB perk is held. The bomb leaves a big
 * cloud where the rat stood, moves the rat to another empty tile and puts a small cloud at the
 * arrival point.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatBehaviour : EnemyBehaviour {

	[Header("Rat special - Rage")]
	public float rageTreshold;
	public float rageDmgBonus;

	
	[Header("Rat special - BleedingWound")]
	public float woundChance;
	public float woundDamage;
	public float woundDuration;
	public float woundInterval;
	
	[Header("Rat special - Evasion")]
	public float evadeChance;
	
	
	[Header("Rat special - SmokeBomb")]
	public GameObject bigSmokeBombObject;
	public GameObject smallSmokeBombObject;
	public float smokeBombRecharge;
	public float smokeBombDistance;
	public float smokeBombMaxHealth;
	/// <summary>
	/// -100 lets the first smoke bomb skip the recharge wait.
	/// </summary>
	float lastSmokeBombUsedTS = -100f;
	
	[Header("Rat special - Regeneration")]
	public float regenDelay;
	public float regenPeriod;
	public float healthPercentPerRegen;

	protected override void Start (){
		startingPerks = new int[]{};
		availablePerks = new int[]{PerkHelper.SHARP_EYED, PerkHelper.TRAPPER, PerkHelper.DOT_BLEED, PerkHelper.REGENERATION, PerkHelper.STEALTH, PerkHelper.RAGE, PerkHelper.SMOKE_BOMB, PerkHelper.EVASION, PerkHelper.SMART_GUY};

		DOTchance = woundChance;
		DOTduration = woundDuration;
		DOTinterval = woundInterval;
		DOTdamage = woundDamage;

		evasionChance = evadeChance;

		enragedDmgBonus = rageDmgBonus;
		enragedTreshold = rageTreshold;
		
		regenerationDelay = regenDelay;
		regenerationPeriod = regenPeriod;
		healthPercentPerRegeneration = healthPercentPerRegen;
		
		base.Start();
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (isDead || Singleton<GameController>.Instance.isControlDisabled()){
			return;
		}
		
		if (HasPerk(PerkHelper.SMOKE_BOMB)){
			CheckSmokeBomb();
		}
	}
	
	
	protected void CheckSmokeBomb()
	{
		// The rat must be free and not stunned, see the player within smokeBombDistance, and have
		// recharged. Its health must be under smokeBombMaxHealth times maxHealth, so 0.25 means
		// below a quarter.
		if (!isStunned && !isBusy && isPlayerSeen && toTarget.magnitude < smokeBombDistance && health < maxHealth * smokeBombMaxHealth && (Time.time - lastSmokeBombUsedTS > smokeBombRecharge)){
			Instantiate (bigSmokeBombObject, transform.position, transform.rotation);
			transform.position = Singleton<LevelGenerator>.Instance.GetRandomEmptyTilePosition(transform.position);
			lastSeenPlayerPosition = transform.position;
			Instantiate (smallSmokeBombObject, transform.position, transform.rotation);
			lastSmokeBombUsedTS = Time.time;
		}
	}
}
