/*
 * Swings a hammer in an arc like the axe does, but the strike ends pointing straight at 0° and
 * adds a ground impact. The attack spends its first third swinging down. After that the head stays
 * down, and once per attack on any grade but 0 it spawns crack and dust objects at the CrackPivot
 * child, turns on an area collider and halves damage. A short window later the collider is turned
 * off and full damage is restored, and AfterAttackAction re-arms the impact for the next swing.
 * Update mirrors the angle set from the pivot's aim, as the axe does.
 */
using UnityEngine;

public class HammerWeaponController : WeaponController {
		
		[Header("Hammer parameters")]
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
	
		private Transform crackPivot;
		
		public GameObject crackObject;
	
		public GameObject dustCloudObject;
	
		private GameObject AOECollider;
	
		private float directDamage;
	
		private float AOEDamage;
	
		private bool isCracked = false;

		public override void Start()
		{
				base.Start();
			
				rightRestPosition = Quaternion.Euler(0, 0, attackArk / 2f);
				rightUtmostPosition = Quaternion.Euler(0, 0, 0);
				rightChargedPosition = Quaternion.Euler(0, 0, (attackArk / 2f) + chargeArk);
			
				leftRestPosition = Quaternion.Euler(0, 0, -(attackArk / 2f));
				leftUtmostPosition = Quaternion.Euler(0, 0, 0);
				leftChargedPosition = Quaternion.Euler(0, 0, -(attackArk / 2f) - chargeArk);
			
				restPosition = rightRestPosition;
				chargedPosition = rightChargedPosition;
				utmostPosition = rightUtmostPosition;
			
				pivot = transform.parent.gameObject;
			
				crackPivot = weapon.transform.FindChild("CrackPivot");
			
				AOECollider = weapon.transform.FindChild("AOECollider").gameObject;
				AOECollider.SetActive(false);
			
				// Read after base.Start has applied the starting grade, so with damage 10 the
				// strike does 10 and the impact area does 5.
				directDamage = damage;
				AOEDamage = damage / 2;
		}
		
		protected override void ChargeAction ()
		{
				float progress = (Time.time - chargeStartedTS) / realChargeDuration;
				weapon.transform.localRotation = Quaternion.Lerp(restPosition, chargedPosition, progress);
		}
		
		protected override void AttackAction ()
		{
				// With attackDuration 0.6 the swing runs for 0.2 s, the area collider is on from
				// about 0.2 s to 0.25 s, and the head holds still for the rest.
				if (Time.time - attackStartedTS <= attackDuration / 3f)
				{
						isDamaging = true;
				
						float progress = (Time.time - attackStartedTS) / (attackDuration / 3f);
						weapon.transform.localRotation = Quaternion.Lerp(chargedPosition, utmostPosition, progress);
				}
				else
				{
						weapon.transform.localRotation = utmostPosition;
					
						if (!isCracked && currentGradeId != 0)
						{
								GameObject crack = (GameObject)Instantiate(crackObject, crackPivot.position, crackPivot.rotation);
								crack.transform.parent = GameObject.Find("SplashObjects").transform;
							
								GameObject cloud = (GameObject)Instantiate(dustCloudObject, crackPivot.position, crackPivot.rotation);
								cloud.transform.parent = GameObject.Find("TemporaryObjects").transform;
							
								isCracked = true;
								// Counting the impact as a hit lets the base class spend
								// durability even when the head itself touched nothing.
								damageDone = true;
								AOECollider.SetActive(true);
								damage = AOEDamage;
						}
					
						// Ends the area window 0.05 s after the impact and turns damaging off, so
						// the rest of the hold does no harm.
						if (Time.time - attackStartedTS >= attackDuration / 3f + 0.05f)
						{
								AOECollider.SetActive(false);
								isDamaging = false;
								damage = directDamage;
						}
				}
		}
	
		protected override void AfterAttackAction ()
		{
				// Without this reset, the impact would happen only on the first attack.
				isCracked = false;
		}
		
		protected override void RecoverAction()
		{
				float progress = (Time.time - recoverStartedTS) / realRecoverDuration;
				weapon.transform.localRotation = Quaternion.Lerp(utmostPosition, restPosition, progress);
		}
		
		
		protected void Update()
		{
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
			
				if (onRestPoint)
						weapon.transform.localRotation = restPosition;

				if (onChargePoint)
						weapon.transform.localRotation = chargedPosition;
		}
}
