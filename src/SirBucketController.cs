/*
 * Adds a dodge roll to the player controller; PolandController inherits it unchanged. UseAbility
 * only raises isRolling. AbilityCheck then starts the roll along the current movement input or
 * cancels it when there is none, and AbilityAction moves the player and spins the head until
 * rollDuration passes. While rolling, the player is invincible and control, actions and aim are
 * disabled.
 */
using UnityEngine;

public class PolandController : SirBucketController {}

public class SirBucketController : PlayerController {
	[Header("Ability")]
	public float rollDuration;
	public float rollSpeedMultiplyer;
	public float rollRechargeOnMinAgility;
	public float rollRechargeOnMaxAgility;
	protected float rollStartedTs;
	protected float lastRollStartedTs;
	protected Vector2 rollDirection;
	public bool isRolling;

	public AudioClip rollSound;

	protected override void AbilityAction() {
		if (isRolling && rollStartedTs != 0) {
			if (Time.time - rollStartedTs < rollDuration) {
				// Spreads one full turn over the roll's fixed steps: rollDuration 0.5 with
				// fixedDeltaTime 0.02 gives 25 steps of 14.4 degrees.
				float step = (360f / (rollDuration / Time.fixedDeltaTime));
				head.transform.Rotate(new Vector3(0, 0, rollDirection.x > 0 ? -step : step));
				transform.Translate(rollDirection * GetRealSpeed() * rollSpeedMultiplyer / 1000);
			} else {
				isRolling = false;
				rollStartedTs = 0;
				dustSpawner.maxSize = 1;
			}
		}
	}
	protected override void AbilityCheck() {
		if (isRolling && rollStartedTs == 0) {
			if (movementControl.magnitude > 0f) {
				rollStartedTs = Time.time;
				lastRollStartedTs = rollStartedTs;
				rollDirection = movementControl;
				GetComponent<AudioSource>().PlayOneShot(rollSound);
				isAbilityUsed = true;
				dustSpawner.maxSize = 1.5f;
			} else {
				isRolling = false;
			}
		}
	}

	protected override bool IsControlDisabled() {
		return isRolling;
	}
	protected override bool IsActionsDisabled() {
		return isRolling;
	}
	public override bool IsAimDisabled() {
		return base.IsAimDisabled() || isRolling;
	}

	protected override bool CanUseAbility() {
		// The cooldown moves from the min-agility value to the max-agility value as agility goes
		// from 0 to 4; agility 2 gives their midpoint.
		return Time.time - lastRollStartedTs > Mathf.Lerp(rollRechargeOnMinAgility, rollRechargeOnMaxAgility, agility / 4f);
	}
	protected override void UseAbility () {
		isRolling = true;
	}
	public override bool IsInvincible() {
		return isRolling;
	}
}
