using UnityEngine;

/// <summary>
/// Trap cycle: idle, then activated (waiting waitDuration), then launched (launchDuration, while
/// isDamaging), then recharging for rechargeDuration before it can activate again.
/// </summary>
public abstract class TrapBehaviour : MonoBehaviour {

	//Trap properties
	public string displayName;
	public float damage;
	public bool isDamaging;
	public float waitDuration;
	public float launchDuration;
	public float rechargeDuration;
	//states
	protected bool isActivated = false;
	protected float activatedTS;
	protected bool isLaunched = false;
	protected float launchedTS;
	protected float launchFinishedTS;
	//Sounds
	public AudioClip activationSound;
	public AudioClip launchSound;
	//Throwback properties
	public float throwbackSpeed;
	public float throwbackDuration;
	public float enemyThrowback;

	// Use this for initialization
	public void Start () {
		transform.parent = GameObject.Find("Traps").transform;
		SetSprites(false);
	}

	// On trigger stays
	protected void OnTriggerStay2D (Collider2D other) {
		if (Singleton<GameController>.Instance.isControlDisabled()) {
			return;
		}
		// Activation needs the recharge to be finished, so triggers during the wait or launch are
		// ignored.
		if (other.tag == "PlayerActivator" && !isActivated && Time.time > (launchFinishedTS + rechargeDuration)) {
			activatedTS = Time.time;
			isActivated = true;
            GetComponent<AudioSource>().PlayOneShot(activationSound);
			Singleton<AdviceHelper>.Instance.ShowAdvice("Traps");
		} else if (other.tag == "EnemyActivator" && !isActivated && Time.time > (launchFinishedTS + rechargeDuration)) {
			EnemyBehaviour curEnemy = other.gameObject.GetComponentInParent<EnemyBehaviour>();
			// Enemies with perk 11 and dead enemies do not set the trap off.
			if (curEnemy.HasPerk(PerkHelper.TRAPPER) || curEnemy.isDead) {
				return;
			}
			activatedTS = Time.time;
			isActivated = true;
		}
	}

	//FixedUpdate is called every physics engine call
	protected void FixedUpdate () {
		//Find a player
		GameObject player = GameObject.FindWithTag("Player");
		//And set volume of sound dependent to a distance
		if (player) {
			float distance = Vector2.Distance(transform.position,player.transform.position);
			// Volume falls off in a straight line, from full at the trap to zero at 9 units away.
			// Beyond 9 the value is negative, and Lerp clamps it to 0.
			float volume = (9-distance)/9;
			GetComponent<AudioSource>().volume = Mathf.Lerp(0,GetComponent<VolumeControl>().GetMaxVolume(),volume);
		}
		//If level is paused disable control
		if (Singleton<GameController>.Instance.isControlDisabled()) {
			// Sprites are hidden while control is disabled, and the state machine stops; the
			// timers keep running on Time.time.
			SetSprites(false);
			return;
		} else {
			SetSprites(true);
		}
		//If we are waiting for a player or enemy to trigger a trap
		if (isActivated && !isLaunched) {
			WaitAction();
			if (Time.time > activatedTS + waitDuration) {
				isLaunched = true;
				launchedTS = Time.time;
				isDamaging = true;
				GetComponent<AudioSource>().PlayOneShot(launchSound);
			}
		//Or we are launching a trap
		} else if (isLaunched) {
			LaunchAction();
			if (Time.time > launchedTS + launchDuration) {
				//Launch finished, start recharging
				isActivated = false;
				isLaunched = false;
				launchFinishedTS = Time.time;
				isDamaging = false;	
				// Called once, on the frame the launch ends, after the timestamps are set.
				AfterLaunchAction();	
			}
		//Or we recharaging
		} else {
			if (Time.time < launchFinishedTS + rechargeDuration) {
				RechargeAction();
			}
		}
	}

	//Enable or disable all child sprites
	protected void SetSprites (bool isEnabled) {
		foreach (SpriteRenderer child in base.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
			child.enabled = isEnabled;
		}
	}

	//All these methods are overriden on child classes
	protected virtual void WaitAction () {}
	//Launch Action is abstract because every trap could have different logic
	protected abstract void LaunchAction ();
	protected virtual void AfterLaunchAction () {}
	protected virtual void RechargeAction () {}
}
