/*
 * Drives a spell-casting enemy with a melee weapon. Start copies the throwback tuning into the
 * base, caches the weapon, casting glow, marker points and barrier under head, and starts with the
 * barrier off. Each step, FixedUpdate may begin a fireball cast, then advances it and expires the
 * barrier. It then moves the weapon through the idle, charge and strike phases opened by
 * AttackPlayer, the same way as a melee enemy. isBusy is held for the whole cast. GetDamage
 * ignores all hits while the barrier is up, and may raise the barrier after a hit drops health
 * below barrierHealthTreshold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class SorcererBehaviour : EnemyBehaviour {
	
	GameObject weaponPivot;
	
	GameObject weapon;
	Transform weaponTransform;
	
	Transform attackPoint;
	
	Transform leftChargePoint;
	Transform rightChargePoint;
	Transform restingPoint;
	Transform castingPoint;
	
	bool canAttack;
	
	GameObject castingPivot;
	
	[Header("Sorcerer special - ThrowBack")]
	public float throwbackChance;
	public float throwbackSpeed;
	public float throwbackDuration;
	
	[Header("Sorcerer special - MagicBarrier")]
	public float barrierHealthTreshold;
	public float barrierDuration;
	public float barrierRecharge;
	/// <summary>
	/// The recharge is counted from activation, so it includes the time the barrier is up; defaults
	/// to 0.
	/// </summary>
	float barrierActivatedTS;
	bool isBarrierActive;
	GameObject barrierObject;
	
	[Header("Sorcerer special - Fireball")]
	public GameObject fireball;
	public float fireballDistance;
	public float fireballRecharge;
	public float fireballCastTime;
	float fireballCastStartedTS;
	bool isCastingFireball;
	/// <summary>
	/// -100 lets the first fireball skip the recharge wait.
	/// </summary>
	float lastFireballThrowedTS = -100f;
	
	protected override void Start (){
		startingPerks = new int[]{};
		availablePerks = new int[]{PerkHelper.SHARP_EYED, PerkHelper.STEALTH, PerkHelper.THROWBACK, PerkHelper.MAGIC_BARRIER, PerkHelper.FIREBALL, PerkHelper.SMART_GUY, PerkHelper.TRAP_HATER};

		throwBackChance = throwbackChance;
		throwBackDuration = throwbackDuration;
		throwBackSpeed = throwbackSpeed;
		
		base.Start();
		weaponPivot = head.transform.FindChild("WeaponPivot").gameObject;
		weapon = weaponPivot.transform.FindChild("weapon").gameObject;
		weaponTransform = weapon.transform;
		castingPivot = weapon.transform.FindChild("CastingPivot").gameObject;
		// This code drives these two sprites itself: the glow by alpha and the barrier by
		// SetActive.
		spritesToFlash.Remove(castingPivot.GetComponent<SpriteRenderer>());
		spritesToHide.Remove(castingPivot.GetComponent<SpriteRenderer>());
		attackPoint = weaponPivot.transform.FindChild("AttackPoint");
		rightChargePoint = weaponPivot.transform.FindChild("RightChargePoint");
		leftChargePoint = weaponPivot.transform.FindChild("LeftChargePoint");
		restingPoint = weaponPivot.transform.FindChild("RestingPoint");
		castingPoint = weaponPivot.transform.FindChild("CastingPoint");
		barrierObject = head.transform.FindChild("MagicBarrier").gameObject;
		spritesToFlash.Remove(barrierObject.GetComponent<SpriteRenderer>());
		DeactivateBarrier();
		
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (isDead || Singleton<GameController>.Instance.isControlDisabled()){return;}
		
		// A cast starts only at long range, beyond fireballDistance, when no attack, cast, stun or
		// busy state is running.
		if (!isStunned && !isBusy && isPlayerSeen && !isAttackLaunched && !isCastingFireball
		    && HasPerk(PerkHelper.FIREBALL) && (Time.time - lastFireballThrowedTS > fireballRecharge)
		    && toTarget.magnitude > fireballDistance){
			fireballCastStartedTS = Time.time;
			isBusy = true;
			isCastingFireball = true;
		}
			
		if (isCastingFireball){
			if (Time.time - fireballCastStartedTS < fireballCastTime){
				Helper.TransformLerp(ref weaponTransform, castingPoint, Time.fixedDeltaTime * 8f);
				// The glow alpha rises with cast progress, so a 2 s cast gives alpha 0.5 after 1
				// s.
				castingPivot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, (Time.time - fireballCastStartedTS)/fireballCastTime));
			} else {
				GameObject fireballGO = Instantiate(fireball, castingPivot.transform.position, transform.rotation) as GameObject;
				ProjectileBehaviour proj = fireballGO.GetComponent<ProjectileBehaviour>();
				// Aimed at the player's position at release, measured from the glow, not along
				// toTarget.
				proj.direction = player.transform.position - castingPivot.transform.position;
				proj.owner = displayName;
				isCastingFireball = false;
				isBusy = false;
				lastFireballThrowedTS = Time.time;
				castingPivot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			}
		}
		
		// Expiry is checked here each physics step, so the barrier lasts barrierDuration.
		if (isBarrierActive && Time.time > barrierActivatedTS + barrierDuration){
			DeactivateBarrier();
		}
		
		if(!isAttackLaunched){
			
			if (canAttack){
				// attackDirection keeps the last launched attack's direction, which picks the
				// ready side.
				Transform currentReadyPos = (attackDirection.x >= 0f)?weaponPivot.transform.FindChild("RightReadyPoint"):weaponPivot.transform.FindChild("LeftReadyPoint");
				
				Helper.TransformLerp(ref weaponTransform, currentReadyPos, Time.fixedDeltaTime * 6f);
				canAttack = false;
			} else {
				weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(Vector2.right);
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
				
				// Unlike the side-specific charge points, the strike target is a single
				// attackPoint for both sides.
				Helper.TransformLerp(ref weaponTransform, attackPoint, attackRatio);
				
			}else{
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
			weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(attackDirection);
			damageDone = false;
		}
	}
	
	public override void GetDamage(float damage, Vector3 throwBack, float stun = 0, bool spawnSplatters = true)
	{
		// With the barrier up the hit is dropped entirely: damage, throwback and stun alike.
		if (isBarrierActive){
		} else {
			
			base.GetDamage(damage, throwBack, stun, spawnSplatters);
			if (!HasPerk(PerkHelper.MAGIC_BARRIER)){return;}
			// Example: 25 of 100 health is 0.25, which triggers with a threshold of 0.3 if the
			// sorcerer is not stunned, is alive and has recharged.
			float healthPercent = health/maxHealth;
			if (!isStunned && !isDead && healthPercent < barrierHealthTreshold && Time.time > barrierActivatedTS + barrierRecharge){
				ActivateBarrier();
			}
		}
	}
	
	private void ActivateBarrier()
	{
		barrierObject.SetActive(true);
		isBarrierActive = true;
		barrierActivatedTS = Time.time;
	}
	
	private void DeactivateBarrier()
	{
		barrierObject.SetActive(false);
		isBarrierActive = false;
	}
	
	
	protected override void Die()
	{
		base.Die();
		weaponPivot.SetActive(false);
		isCastingFireball = false;
		castingPivot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
	}
	
	public override void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		weaponPivot.SetActive(true);
	}
}
