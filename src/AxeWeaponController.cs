/*
 * Swings a weapon through a rotation arc around its local z axis. Charging turns it from a rest
 * angle back to a charged angle, the attack sweeps it across to the far side, and recovery returns
 * it to rest. Each phase uses the timestamps and durations kept by the WeaponController base,
 * whose FixedUpdate calls these actions. Update watches the parent pivot's angle and swaps between
 * a normal and a mirrored angle set, so the swing stays correct when aiming left.
 */
using UnityEngine;

public class AxeWeaponController : WeaponController {
		
		[Header("Axe parameters")]
		public float attackArk;
		public float chargeArk;
		
		private GameObject pivot;
		
		// for normal
		private Quaternion rightRestPosition;
		
		private Quaternion rightChargedPosition;
		
		private Quaternion rightUtmostPosition;
		
		// for mirrored
		private Quaternion leftRestPosition;
		
		private Quaternion leftChargedPosition;
		
		private Quaternion leftUtmostPosition;
		
		
		// current
		private Quaternion restPosition;

		private Quaternion chargedPosition;
		
		private Quaternion utmostPosition;
		
		private bool isFlipped = false;

		public override void Start()
		{
				base.Start();
			
				// With attackArk 90 and chargeArk 30, the right set is rest 45°, charged 75° and
				// utmost -75°; the left set below negates each of these.
				rightRestPosition = Quaternion.Euler(0, 0, attackArk / 2f);
				rightUtmostPosition = Quaternion.Euler(0, 0, -(attackArk / 2f) - chargeArk);
				rightChargedPosition = Quaternion.Euler(0, 0, (attackArk / 2f) + chargeArk);
			
				leftRestPosition = Quaternion.Euler(0, 0, -(attackArk / 2f));
				leftUtmostPosition = Quaternion.Euler(0, 0, (attackArk / 2f) + chargeArk);
				leftChargedPosition = Quaternion.Euler(0, 0, -(attackArk / 2f) - chargeArk);
			
				restPosition = rightRestPosition;
				chargedPosition = rightChargedPosition;
				utmostPosition = rightUtmostPosition;
			
				pivot = transform.parent.gameObject;
		}
		
		protected override void ChargeAction ()
		{
				// progress passes 1 once the duration is over, but Quaternion.Lerp clamps it, so
				// the weapon holds at the charged angle.
				float progress = (Time.time - chargeStartedTS) / realChargeDuration;
				weapon.transform.localRotation = Quaternion.Lerp(restPosition, chargedPosition, progress);
		}
		
		protected override void AttackAction ()
		{
				isDamaging = true;
			
				float progress = (Time.time - attackStartedTS) / attackDuration;
				weapon.transform.localRotation = Quaternion.Lerp(chargedPosition, utmostPosition, progress);
		}
		
		protected override void RecoverAction()
		{
				float progress = (Time.time - recoverStartedTS) / realRecoverDuration;
				weapon.transform.localRotation = Quaternion.Lerp(utmostPosition, restPosition, progress);
		}
		
		
		protected void Update()
		{
			// Angles between 60 and 120 or between 240 and 300 change nothing, so the weapon does
			// not flip back and forth while aiming near vertical.
			float angle = pivot.transform.rotation.eulerAngles.z;
			if (isFlipped)
			{
				if (angle > 300f || angle < 60f)
				{
					weapon.transform.localScale = new Vector3(1, 1, 1);
					restPosition = rightRestPosition;
					chargedPosition = rightChargedPosition;
					utmostPosition = rightUtmostPosition;
					isFlipped = false;
				}
			}
			else 
			{
				if (angle > 120f && angle < 240f)
				{
					weapon.transform.localScale = new Vector3(1, -1, 1);
					restPosition = leftRestPosition;
					chargedPosition = leftChargedPosition;
					utmostPosition = leftUtmostPosition;
					isFlipped = true;
				}
			}
			
			// No action runs while the weapon is idle or held charged, so the rotation is snapped
			// here to pick up a flip.
			if (onRestPoint)
				weapon.transform.localRotation = restPosition;

			if (onChargePoint)
				weapon.transform.localRotation = chargedPosition;
		}
}
