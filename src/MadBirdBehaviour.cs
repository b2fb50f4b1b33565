/*
 * Drives a clawed enemy on top of EnemyBehaviour. Start copies the inspector tuning into the base
 * perk fields and caches the claw, wing and marker children under head. AttackPlayer raises a
 * request and, once attackDelay has passed, opens an attack. FixedUpdate then turns the claws each
 * physics step through a charge phase of chargeDuration and a strike phase of attackDuration. With
 * the SMOKE_BOMB perk, CheckSmokeBomb can move the bird to another empty tile.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MadBirdBehaviour : EnemyBehaviour {

	GameObject wings;

	Transform clawPivot;

	GameObject backClawPivot;

	/// <summary>
	/// Read once in Start from marker children's world rotations, then used as clawPivot local
	/// rotations: rest when idle, charge at the end of the wind-up, attack at the end of the
	/// strike.
	/// </summary>
	Quaternion attackRotation;
	Quaternion chargeRotation;
	Quaternion restRotation;
	/// <summary>
	/// Raised by each AttackPlayer call and cleared by FixedUpdate after one use.
	/// </summary>
	bool canAttack;
	/// <summary>
	/// Picks where the wind-up starts: from zero rotation and restRotation when set, otherwise from
	/// the head rotation and attackRotation.
	/// </summary>
	bool isRestingBetweenAttacks = false;

	[Header("MadBird special - BleedingWound")]
	public float woundChance;
	public float woundDamage;
	public float woundDuration;
	public float woundInterval;
	
	[Header("MadBird special - Evasion")]
	public float evadeChance;
	
	[Header("MadBird special - Rage")]
	public float rageTreshold;
	public float rageDmgBonus;
	
	[Header("MadBird special - SlowDown")]
	public float slowdownChance;
	public float slowdownPenalty;
	public float slowdownDuration;
	
	
	[Header("MadBird special - SmokeBomb")]
	public GameObject bigSmokeBombObject;
	public GameObject bigFeathersObject;
	public GameObject smallSmokeBombObject;
	public GameObject smallFeathersObject;
	public float smokeBombRecharge;
	public float smokeBombDistance;
	public float smokeBombMaxHealth;
	/// <summary>
	/// -100 lets the first smoke bomb pass the recharge check.
	/// </summary>
	float lastSmokeBombUsedTS = -100f;
	
	protected override void Start (){
		startingPerks = new int[]{};
		availablePerks = new int[]{PerkHelper.SHARP_EYED, PerkHelper.TRAPPER, PerkHelper.DOT_BLEED, PerkHelper.RAGE, PerkHelper.SMOKE_BOMB, PerkHelper.SLOW_DOWN, PerkHelper.EVASION};


		enragedDmgBonus = rageDmgBonus;
		enragedTreshold = rageTreshold;

		evasionChance = evadeChance;

		slowDownChance = slowdownChance;
		slowDownDuration = slowdownDuration;
		slowDownPenalty = slowdownPenalty;

		DOTchance = woundChance;
		DOTduration = woundDuration;
		DOTinterval = woundInterval;
		DOTdamage = woundDamage;

		base.Start();
		// FindChild returns null for a missing name, so each lookup here throws if the prefab
		// lacks that child.
		clawPivot = head.transform.FindChild("ClawsPivot").FindChild("ClawPivot");
		backClawPivot = head.transform.FindChild("BackClawPivot").gameObject;
		attackRotation = head.transform.FindChild("AttackRotation").rotation;
		restRotation = head.transform.FindChild("RestRotation").rotation;
		chargeRotation =  head.transform.FindChild("ChargeRotation").rotation;
		wings = head.transform.FindChild("Wings").gameObject;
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

		Vector3 weaponDir = isAttackLaunched?attackDirection:toTarget;
		weaponDir.Normalize();

		// Aim angle in degrees, mirrored for leftward aims: (1,1) gives -45, and (-1,1) gives
		// 135-180 = -45 too.
		float angle = Mathf.Atan2(weaponDir.y,weaponDir.x) * 180f / Mathf.PI;
		float weaponAngle = (weaponDir.x >= 0f)?-angle: angle - 180f;
		
		
		Quaternion weaponRotation = Quaternion.Euler(0f, 0f, weaponAngle); 
		
		if(!isAttackLaunched){
			
			if (!canAttack){
				// Blends from the head rotation, not the current claw rotation, so the claws hold
				// a fixed fraction of the way toward zero each step.
				head.transform.FindChild("ClawsPivot").rotation = Quaternion.Lerp(head.transform.rotation, Quaternion.Euler(0f, 0f, 0f), Time.fixedDeltaTime * 6f);
				clawPivot.transform.localRotation = Quaternion.Lerp(clawPivot.transform.localRotation, restRotation, Time.fixedDeltaTime * 6f);
				isRestingBetweenAttacks = true;
			} else {
				head.transform.FindChild("ClawsPivot").rotation = Quaternion.Lerp(head.transform.rotation, weaponRotation, Time.fixedDeltaTime * 6f);
				isRestingBetweenAttacks = false;
				canAttack = false;
			}
			
		} else {
			
			if (Time.time < attackLaunchedTS + chargeDuration){
				
				// Example: with chargeDuration 0.5 and 0.2 s elapsed, the ratio is 0.4.
				float chargeRatio = (Time.time - attackLaunchedTS)/chargeDuration;
				
				if (isRestingBetweenAttacks){
					head.transform.FindChild("ClawsPivot").rotation = Quaternion.Lerp(Quaternion.Euler(0f, 0f, 0f), weaponRotation, chargeRatio);
				} else {
					head.transform.FindChild("ClawsPivot").rotation = Quaternion.Lerp(head.transform.rotation, weaponRotation, chargeRatio);
				}
				clawPivot.transform.localRotation = Quaternion.Lerp(isRestingBetweenAttacks?restRotation:attackRotation, chargeRotation, chargeRatio);
				// Cleared during the wind-up, so the strike plays one sound per attack.
				isAttackSoundLaunched = false;
				
			}else if (Time.time < attackLaunchedTS + chargeDuration + attackDuration){
				
				if (!damageDone){
					// Stays on through the strike unless damageDone, which AttackPlayer resets, is
					// already set.
					isDamaging = true;
				}
				if (attackSounds.Length > 0 && !isAttackSoundLaunched){
					GetComponent<AudioSource>().PlayOneShot(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);
					isAttackSoundLaunched = true;
				}
				
				float attackRatio = (Time.time - (attackLaunchedTS + chargeDuration))/attackDuration;
				clawPivot.transform.localRotation = Quaternion.Lerp(chargeRotation, attackRotation, attackRatio);
			}else{
				// lastAttackTS starts the attackDelay wait checked in AttackPlayer.
				isDamaging = false;
				isAttackLaunched = false;
				lastAttackTS = Time.time;
			}
			// Drops any request made during an attack, so it does not carry into the idle branch.
			canAttack = false;
		}
		
	}

	protected override bool IsFlipAllowed()
	{
		return !isAttackLaunched;
	}
	
	protected override void AttackPlayer()
	{
		canAttack = true;
		if (!isAttackLaunched && Time.time > lastAttackTS + attackDelay){
			isAttackLaunched = true;
			attackLaunchedTS = Time.time;
			// Snapshot of the aim, so the swing keeps its direction while the target moves.
			attackDirection = toTarget;
			damageDone = false;
		}
	}
	
	protected void CheckSmokeBomb()
	{
		// smokeBombMaxHealth is a fraction: 0.5 means the bomb fires only below half of maxHealth.
		if (!isStunned && !isBusy && isPlayerSeen && toTarget.magnitude < smokeBombDistance && health < maxHealth * smokeBombMaxHealth && (Time.time - lastSmokeBombUsedTS > smokeBombRecharge)){
			// Big effects mark the spot left, and small ones the arrival tile.
			Instantiate (bigSmokeBombObject, transform.position, transform.rotation);
			Instantiate (bigFeathersObject, transform.position, transform.rotation);
			transform.position = Singleton<LevelGenerator>.Instance.GetRandomEmptyTilePosition(transform.position);
			lastSeenPlayerPosition = transform.position;
			Instantiate (smallSmokeBombObject, transform.position, transform.rotation);
			Instantiate (smallFeathersObject, transform.position, transform.rotation);
			lastSmokeBombUsedTS = Time.time;
		}
	}

	protected override GameObject GetStunAnimation ()
	{
		return Singleton<PrefabsHelper>.Instance.alternativeStunAnimation;
	}

	protected override void Die()
	{
		base.Die();
		wings.SetActive(false);
		clawPivot.gameObject.SetActive(false);
		backClawPivot.SetActive(false);
	}
	
	
	public override void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		wings.SetActive(true);
		clawPivot.gameObject.SetActive(true);
		backClawPivot.SetActive(true);
	}


	
}
