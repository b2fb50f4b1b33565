/*
 * Swings a sword back and forth between two rest sides. Charging pulls the blade from the current
 * side's rest angle further out by chargeArk. The attack sweeps to the opposite side's rest angle,
 * and AfterAttackAction snaps it there and flips sides, so consecutive swings alternate. When this
 * weapon wears out, its current side is handed to the replacement.
 */
using UnityEngine;

public class SwordWeaponController : WeaponController {
		
		[Header("Sword parameters")]
		public float attackArk;
		public float chargeArk;
		
		// state
		protected bool isOnLeft;
		
		protected Quaternion leftPosition;
		
		protected Quaternion leftChargedPosition;
		
		protected Quaternion rightPosition;
		
		protected Quaternion rightChargedPosition;
		
		public bool startOnLeft = true;
		
		public override void Start()
		{
				base.Start();
		
				// With attackArk 120 and chargeArk 30, the left rest is 60° and charged 90°, and
				// the right rest is -60° and charged -90°, so a swing from the left runs from 90°
				// to -60°.
				leftPosition = Quaternion.Euler(0, 0, attackArk / 2);
				leftChargedPosition = Quaternion.Euler(0, 0, (attackArk / 2) + chargeArk);
				rightPosition = Quaternion.Euler(0, 0, -attackArk / 2);
				rightChargedPosition = Quaternion.Euler(0, 0, -(attackArk / 2) - chargeArk);
			
				if (startOnLeft)
				{
						weapon.transform.localRotation = leftPosition;
						isOnLeft = true;
				}
				else
				{
						weapon.transform.localRotation = rightPosition;
						isOnLeft = false;
				}
				
		}
		
		protected override void ChargeAction ()
		{
			float progress = (Time.time - chargeStartedTS) / realChargeDuration;
			
			Quaternion currentPosition = isOnLeft ? leftPosition : rightPosition;
			Quaternion currentChargedPosition = isOnLeft ? leftChargedPosition : rightChargedPosition;
			weapon.transform.localRotation = Quaternion.Lerp(currentPosition, currentChargedPosition, progress);
		}
		
		protected override void AttackAction ()
		{
			isDamaging = true;
			
			float progress = (Time.time - attackStartedTS) / attackDuration;
			
			Quaternion currentChargedPosition = isOnLeft ? leftChargedPosition : rightChargedPosition;
			Quaternion currentUtmostPosition = isOnLeft ? rightPosition : leftPosition;
			weapon.transform.localRotation = Quaternion.Lerp(currentChargedPosition, currentUtmostPosition, progress);
		}
	
		protected override void AfterAttackAction ()
		{
				Quaternion currentRestPosition = isOnLeft ? rightPosition : leftPosition;
				weapon.transform.localRotation = currentRestPosition;
				isOnLeft = !isOnLeft;
		}
	
		protected override void AfterWearOutAction (GameObject next)
		{
				SwordWeaponController swordController = next.GetComponent<SwordWeaponController>();
				if (swordController)
						swordController.startOnLeft = !isOnLeft ? false : true; 
		}
}
