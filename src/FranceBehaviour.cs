/*
 * Melee weapon handling for a teleporting country. On top of the inherited smoke-bomb logic, Start
 * caches the weapon pivot's child points. Once AttackPlayer arms an attack, FixedUpdate moves the
 * weapon through charge and swing phases. The phases follow the same timeline as
 * BanditBehaviour's, but without an attack sound.
 */
using UnityEngine;

public class FranceBehaviour : TeleportingCountryBehaviour
{
	private GameObject weaponPivot;
	private GameObject weapon;
	private Transform weaponTransform;

	private Transform attackPoint;
	private Transform leftChargePoint;
	private Transform rightChargePoint;
	private Transform restingPoint;
	private bool canAttack;

	protected override void Start ()
	{
		base.Start();
		
		weaponPivot = head.transform.FindChild("WeaponPivot").gameObject;
		weapon = weaponPivot.transform.FindChild("weapon").gameObject;
		weaponTransform = weapon.transform;

		attackPoint = weaponPivot.transform.FindChild("AttackPoint");
		rightChargePoint = weaponPivot.transform.FindChild("RightChargePoint");
		leftChargePoint = weaponPivot.transform.FindChild("LeftChargePoint");
		restingPoint = weaponPivot.transform.FindChild("RestingPoint");
	}
	
	protected override void FixedUpdate ()
	{
		base.FixedUpdate();
		if(isDead || Singleton<GameController>.Instance.isControlDisabled()) 
		{
			return;
		}

		if(!isAttackLaunched)
		{
			// canAttack holds only if AttackPlayer ran since the last clear. In that case the
			// weapon eases toward the pivot; otherwise it faces right and returns to its resting
			// point.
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
			// The ratio runs from 0 to 1 across chargeDuration; for example, 0.1 s into a 0.4 s
			// charge gives 0.25.
			float ratio = (Time.time - attackLaunchedTS) / chargeDuration;
			Helper.TransformLerp(ref weaponTransform, chargePoint, ratio);
		}
		else if(Time.time < attackLaunchedTS + chargeDuration + attackDuration)
		{
			// Damage stays enabled for the swing until damageDone is set.
			if(!damageDone)
			{
				isDamaging = true;
			}
			float ratio = (Time.time - (attackLaunchedTS + chargeDuration)) / attackDuration;
			Helper.TransformLerp(ref weaponTransform, attackPoint, ratio);
		}
		else
		{
			// Ending the swing starts the attackDelay cooldown that AttackPlayer checks.
			isDamaging = false;
			isAttackLaunched = false;
			lastAttackTS = Time.time;
		}
		canAttack = false;
	}
	
	protected override void AttackPlayer()
	{
		// A new swing locks toTarget as its direction, but only when none is running and the
		// cooldown has passed.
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

	override protected void Die()
	{
		base.Die();
		weaponPivot.SetActive(false);
	}
	
	override public void Revive(bool nextLevel = true)
	{
		base.Revive(nextLevel);
		weaponPivot.SetActive(true);
	}
}
