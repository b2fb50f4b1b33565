/*
 * Drives a weapon-carrying enemy. Start copies the inspector tuning into the base perk fields and
 * caches the weapon pivot and its marker points. AttackPlayer raises canAttack and opens an attack
 * once attackDelay has passed. Each physics step, FixedUpdate runs the body slam and the weapon
 * motion. The weapon goes to a ready or resting point when idle, to the charge point on the
 * target's side during the charge, and across to the other side's charge point during the strike.
 * The BODY_SLAM perk lifts and drops the head, then spawns a damaging area.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PotatoBehaviour : EnemyBehaviour {

	GameObject weaponPivot;

	GameObject weapon;
	Transform weaponTransform;

	bool canAttack;
	
	Transform leftChargePoint;
	Transform rightChargePoint;
	Transform restingPoint;
	
	[Header("Potato special - BleedingWound")]
	public float woundChance;
	public float woundDamage;
	public float woundDuration;
	public float woundInterval;
	
	[Header("Potato special - ThrowBack")]
	public float throwbackChance;
	public float throwbackSpeed;
	public float throwbackDuration;
	
	[Header("Potato special - Evasion")]
	public float evadeChance;
	
	
	[Header("Potato special - Revival")]
	public float revivalDelay;
	public float revivalHeal;
	
	
	[Header("Potato special - BodySlam")]
	public GameObject bodySlamAOE;
	public float bodySlamRecharge;
	public float bodySlamDamage;
	public float bodySlamDuration;
	public float bodySlamMinDistance;
	public float bodySlamHeight;
	/// <summary>
	/// Head local position when the slam began; the lift returns to it, and Die restores it.
	/// </summary>
	Vector3 baseHeadPosition;
	bool isBodySlamLaunched= false;
	/// <summary>
	/// -100 lets the first slam skip the recharge wait.
	/// </summary>
	float bodySlamStartedTS = -100f;
	
	protected override void Start (){
		startingPerks = new int[]{};
		availablePerks = new int[]{PerkHelper.TRAPPER, PerkHelper.DOT_BLEED, PerkHelper.REVIVAL, PerkHelper.THROWBACK, PerkHelper.EVASION, PerkHelper.TOUGH_GUY, PerkHelper.BODY_SLAM};

		
		DOTchance = woundChance;
		DOTduration = woundDuration;
		DOTinterval = woundInterval;
		DOTdamage = woundDamage;
		
		evasionChance = evadeChance;
		
		reviveDelay = revivalDelay;
		reviveHealth = revivalHeal;
		
		throwBackChance = throwbackChance;
		throwBackDuration = throwbackDuration;
		throwBackSpeed = throwbackSpeed;
		
		base.Start();
		weaponPivot = head.transform.FindChild("WeaponPivot").gameObject;
		weapon = weaponPivot.transform.FindChild("weapon").gameObject;
		weaponTransform = weapon.transform;
		rightChargePoint = weaponPivot.transform.FindChild("RightChargePoint");
		leftChargePoint = weaponPivot.transform.FindChild("LeftChargePoint");
		restingPoint = weaponPivot.transform.FindChild("RestingPoint");
		
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (isDead || Singleton<GameController>.Instance.isControlDisabled()){return;}

		
		if (HasPerk(PerkHelper.BODY_SLAM)){
			if (isBodySlamLaunched){
				GetComponent<Animator>().enabled = false;
				if (Time.time - bodySlamStartedTS < bodySlamDuration){
					// The first 80% of bodySlamDuration lifts the head to bodySlamHeight and the
					// last 20% drops it. With a 1 s slam, 0.4 s gives upRatio 0.5 and 0.9 s gives
					// downRatio 0.5.
					if (Time.time - bodySlamStartedTS < bodySlamDuration*0.8f){
						float upRatio = (Time.time - bodySlamStartedTS)/(bodySlamDuration*0.8f);
						head.transform.localPosition = Vector3.Lerp(baseHeadPosition, baseHeadPosition + new Vector3(0f, bodySlamHeight), upRatio);
					}else{
						float downRatio = (Time.time - (bodySlamStartedTS + (bodySlamDuration*0.8f)))/(bodySlamDuration*0.2f);
						head.transform.localPosition = Vector3.Lerp(baseHeadPosition + new Vector3(0f, bodySlamHeight), baseHeadPosition, downRatio);
					}
				}else{
					// The area spawns 0.4 units below the body and carries the damage, owner name
					// and creator. isBusy is released only here.
					GameObject aoe = Instantiate(bodySlamAOE, transform.position + new Vector3(0f, -0.4f), transform.rotation) as GameObject;
					aoe.GetComponent<AOEBehaviour>().damage = bodySlamDamage;
					aoe.GetComponent<AOEBehaviour>().owner = displayName;
					aoe.GetComponent<AOEBehaviour>().creator = gameObject;
					isBusy = false;
					GetComponent<Animator>().enabled = true;
					isBodySlamLaunched = false;
					
				}
			}else if (!isStunned && (Time.time - bodySlamStartedTS) > bodySlamRecharge
			    && isPlayerSeen && toTarget.magnitude <= bodySlamMinDistance){
				// Launch needs no stun, the recharge since the last start, a seen player and a
				// distance of at most bodySlamMinDistance. It does not check isBusy.
				isBodySlamLaunched = true;
				bodySlamStartedTS = Time.time;
				isBusy = true;
				baseHeadPosition = head.transform.localPosition;
			}
		}
			
		if(!isAttackLaunched){
			
			if (canAttack){
				// attackDirection still holds the last launched attack's direction, so that picks
				// the ready side.
				Transform currentReadyPos = (attackDirection.x >= 0f)?weaponPivot.transform.FindChild("RightReadyPoint"):weaponPivot.transform.FindChild("LeftReadyPoint");
				
				Helper.TransformLerp(ref weaponTransform, currentReadyPos, Time.fixedDeltaTime * 6f);
				canAttack = false;
			} else {
				weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(Vector2.right);
				// The blend factor is fixedDeltaTime*6, so 0.12 per step at a 0.02 s step.
				Helper.TransformLerp(ref weaponTransform, restingPoint, Time.fixedDeltaTime * 6f);
			}
			
		} else {
			
			if (Time.time < attackLaunchedTS + chargeDuration){
				
				Transform currentChargePoint;
				if (attackDirection.x >= 0f){
					currentChargePoint	 = rightChargePoint;
				} else {
					currentChargePoint	 = leftChargePoint;
				}
				
				float chargeRatio = (Time.time - attackLaunchedTS)/chargeDuration;
				// The ratio runs from 0 to 1 over chargeDuration, toward the right charge point
				// when x >= 0 and the left one otherwise.
				Helper.TransformLerp(ref weaponTransform, currentChargePoint, chargeRatio);
				isAttackSoundLaunched = false;
				
			} else if (Time.time < attackLaunchedTS + chargeDuration + attackDuration){
				
				if (!damageDone){
					isDamaging = true;
				}
				if (attackSounds.Length > 0 && !isAttackSoundLaunched){
					GetComponent<AudioSource>().PlayOneShot(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);
					isAttackSoundLaunched = true;
				}
				
				float attackRatio = (Time.time - (attackLaunchedTS + chargeDuration))/attackDuration;
				
				// The strike crosses sides, so a rightward attack ends at leftChargePoint.
				Transform currentAttackPoint = (attackDirection.x >= 0f)?leftChargePoint:rightChargePoint;
				
				Helper.TransformLerp(ref weaponTransform, currentAttackPoint, attackRatio);
				
			}else{
				// lastAttackTS starts the attackDelay wait in AttackPlayer.
				isDamaging = false;
				isAttackLaunched = false;
				lastAttackTS = Time.time;
			}
			canAttack = false;
		}
		
	}
	
	protected override void AttackPlayer()
	{
		canAttack = true;
		if (!isAttackLaunched && Time.time > lastAttackTS + attackDelay){
			isAttackLaunched = true;
			attackLaunchedTS = Time.time;
			attackDirection = toTarget;
			// The aim follows the attack here, and the idle branch of FixedUpdate points it back
			// right.
			weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(attackDirection);
			damageDone = false;
		}
	}
	
	
	
	protected override void Die()
	{
		base.Die();
		// Dying mid-slam puts the head back at its pre-slam position.
		if (isBodySlamLaunched){
			isBodySlamLaunched = false;
			head.transform.localPosition = baseHeadPosition;
		}
		weaponPivot.SetActive(false);
		head.transform.FindChild("EnemyHelmet").GetComponent<SpriteRenderer>().enabled = false;
	}
	
	
	public override void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		weaponPivot.SetActive(true);
		head.transform.FindChild("EnemyHelmet").GetComponent<SpriteRenderer>().enabled = true;
	}

}
