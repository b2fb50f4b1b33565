/*
 * Shows the trap's stage by swapping the first child sprite: ready while waiting, attack while
 * launched, idle while recharging.
 */
using UnityEngine;

public class SpikesTrapBehaviour : TrapBehaviour {

	//Sprites, set in editor
	public Sprite idleSprite;
	public Sprite readySprite;
	public Sprite attackSprite;
	
	protected override void WaitAction() {
		base.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = readySprite;
	}

	protected override void LaunchAction() {
		base.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = attackSprite;
	}

	protected override void RechargeAction() {
		// Runs only during the recharge time, so the idle sprite stays until the next activation.
		base.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = idleSprite;
	}
}
