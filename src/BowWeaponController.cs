/*
 * Each frame, sets the bow sprite to match the charge state: the base sprite by default, sprite1
 * once charging has lasted minChargeDuration, and sprite2 when chargeState is 1 before launch,
 * with later checks winning.
 */
using UnityEngine;

public class BowWeaponController : StoneWeaponController
{
	public Sprite sprite;
	public Sprite sprite1;
	public Sprite sprite2;
	protected override void Update()
	{
		base.Update();
		
		transform.FindChild("Hand2/Bow").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
		
		if (isCharging && Time.time - chargeStartedTS >= minChargeDuration)
		{
			transform.FindChild("Hand2/Bow").gameObject.GetComponent<SpriteRenderer>().sprite = sprite1;
		}
		
		if (chargeState == 1 && !isAttackLaunched)
		{
			transform.FindChild("Hand2/Bow").gameObject.GetComponent<SpriteRenderer>().sprite = sprite2;
		}
	}

	public override void Draw ()
	{
		base.Draw ();		
		transform.FindChild("Hand2/Bow").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
	}
}
