/*
 * Moves the dagger between marker child transforms instead of rotating it. It goes from rest to a
 * side charge point, then on to the attack point, then back to rest, with progress taken from the
 * base class timings.
 */
using UnityEngine;

public class DaggerWeaponController : WeaponController {
		
		private Transform weaponTransform;
		
		private Transform restingPoint;
		
		private Transform chargePointRight;
		
		private Transform chargePointLeft;
		
		private Transform attackPoint;
		
		private Transform realChargePoint;
		
		public override void Start()
		{
				base.Start();
			
				weaponTransform = weapon.transform;
				restingPoint = transform.FindChild("RestingPoint");
				chargePointRight = transform.FindChild("ChargePointRight");
				chargePointLeft = transform.FindChild("ChargePointLeft");
				attackPoint = transform.FindChild("AttackPoint");
		}
		
		protected override void ChargeAction ()
		{
			// The charge point is picked once per charge from the way the weapon faces and is kept
			// for the attack; RecoverAction clears it so the next charge picks again.
			if (!realChargePoint)
			{
				// if the weapon is to the right
				realChargePoint = weaponTransform.right.x > 0 ? chargePointRight : chargePointLeft;
			}
			
			float progress = (Time.time - chargeStartedTS) / realChargeDuration;		
			Helper.TransformLerp(ref weaponTransform, restingPoint, realChargePoint, progress);
		}
		
		protected override void AttackAction ()
		{
			isDamaging = true;
			
			float progress = (Time.time - attackStartedTS) / attackDuration;
			Helper.TransformLerp(ref weaponTransform, realChargePoint, attackPoint, progress);
		}
		
		protected override void RecoverAction()
		{
				realChargePoint = null;
				float progress = (Time.time - recoverStartedTS) / realRecoverDuration;
				Helper.TransformLerp(ref weaponTransform, attackPoint, restingPoint, progress);
		}
}
