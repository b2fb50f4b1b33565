/*
 * Runs one enemy of a 2D Unity game. Each physics tick, FixedUpdate first plays the death or
 * revive, health-bar, damage-flash and stealth-fade animations, then picks exactly one movement
 * state in priority order: thrown back, busy or stunned, evading, engaging the player, searching
 * the last seen spot, looking around, or wandering between waypoints. Hits from player weapons,
 * traps and area effects arrive through OnTriggerStay2D and all pass through GetDamage, which may
 * call Die; Revive rebuilds health from the level curve. Perks are integer ids held in activePerks
 * and tested with HasPerk, and LevelUp spends gathered exp on levels and perks. All timing uses
 * Time.time stamps compared on each tick.
 */
using UnityEngine;
using System.Collections.Generic;


public class EnemyBehaviour : MonoBehaviour {

	/// <summary>
	/// Found by tag in Start and used for distance, line of sight, knockback direction and dealing
	/// damage.
	/// </summary>
	protected GameObject player;
	protected PlayerController playerController;

	/// <summary>
	/// Boss multipliers: damage is scaled in DealDamage and health in Revive, but only while isBoss
	/// is set.
	/// </summary>
	public float bossDamageMultiplyer = 1.5f;
	public float bossHealthMultiplyer = 1.5f;

	/// <summary>
	/// Stamped by both Die and Revive. The starting value of -100 keeps the 0.5 s death/revive
	/// windows in FixedUpdate, DeathReviveAnimation and HealthBarUpdate closed at spawn.
	/// </summary>
	protected float lastDeathTS = -100f;
	public bool fallsOnDeath = true;

	/// <summary>
	/// Every 35 points of health lost spawns one small splash; see healthToSpawnSplash.
	/// </summary>
	protected float splashSpawnDamageYield = 35f;

	public string displayName;
	public string className;
	public string unlock;
	[Header ("Stats")]
	public int level = 1;
	/// <summary>
	/// Exp needed for the next level, multiplied by 1.1 after each level in LevelUp.
	/// </summary>
	protected float expForLevel = 100f;

	// flavour lines
	public Sprite portrait;
	public string[] flavourLines;

	/// <summary>
	/// Empty here. Start copies both arrays into lists, so changing the lists leaves the arrays as
	/// they are.
	/// </summary>
	protected int[] startingPerks = new int[0];
	protected int[] availablePerks = new int[0];

	public bool isNeedFlip;
	public float viewDistance = 8f;
	/// <summary>
	/// Largest sideways eye shift, and how much the eyes narrow when facing fully left or right
	/// (UpdateAnimation).
	/// </summary>
	public float eyesMove = 0.115f, eyesScale = 0.125f;

	/// <summary>
	/// Start time of the red damage tint; -100 means no tint at spawn.
	/// </summary>
	protected float flashStart = -100f;

	/// <summary>
	/// When true, Start skips the claw pivots and FixedUpdate never calls AttackAction, so the
	/// attack has to come from elsewhere.
	/// </summary>
	public bool hasCustomAttack;

	[Header ("Leveling")]
	public float maxHealthAtLevel1;
	public float maxHealthAtLevel20;
	public float damageAtLevel1;
	public float damageAtLevel20;
	public float attackDelayAtLevel1;
	public float attackDelayAtLevel20;
	public float chargeDurationAtLevel1;
	public float chargeDurationAtLevel20;

	[Header ("Death")]
	public bool isDead = false;
	public float maxHealth;
	protected float health;
	/// <summary>
	/// hitNo of the last player swing that hurt this enemy. The trigger fires on every tick of
	/// overlap, so this makes one swing hurt only once.
	/// </summary>
	protected float lastHitNo = 0f;
	public float healthBarPosition = -0.45f;
	protected HealthBarBehaviour healthBar;
	public Sprite deadSprite;
	private Sprite aliveSprite;
	/// <summary>
	/// The head's resting local y, recorded in Start and used for the bob of non-falling deaths.
	/// </summary>
	private float defaultHeadPosition;
	/// <summary>
	/// Set by a perk revive; Die then grants no exp.
	/// </summary>
	protected bool isRevived = false;
	protected Quaternion newHeadAngle, lastHeadAngle;
	protected bool animationStarted = false;
	/// <summary>
	/// Read by regeneration, which waits regenerationDelay after the last hit.
	/// </summary>
	protected float lastDamageTakenTS;

	/// <summary>
	/// Traps hurt this enemy at most once per second.
	/// </summary>
	protected float lastTrapDamageTS;

	protected SplashSpawner splashSpawner;
	/// <summary>
	/// Health level below which the next small splash spawns; it drops by splashSpawnDamageYield
	/// for each splash.
	/// </summary>
	protected float healthToSpawnSplash;

	/// <summary>
	/// Exp this enemy gains when it dies (Die), spent by LevelUp.
	/// </summary>
	protected float exp;

	public List<int> activePerks;
	/// <summary>
	/// Perks not yet active. ActivatePerk draws from and removes from this list, so no perk is
	/// granted twice.
	/// </summary>
	protected List<int> availablePerksList;

	/// <summary>
	/// Movement per fixed tick is speed/1000. For example, speed 50 moves 0.05 units per tick.
	/// </summary>
	public float speed;

	[Header ("Attack")]
	public AudioClip[] attackSounds;
	/// <summary>
	/// Makes sure at most one attack sound plays per swing.
	/// </summary>
	protected  bool isAttackSoundLaunched = false;

	public float damage;
	public float attackDistance;
	public float attackDelay;
	public float chargeDuration;
	public float attackDuration;
	/// <summary>
	/// Total sweep in degrees. On the right side the claw goes from +arc/2 to -arc/2, and the
	/// reverse on the left.
	/// </summary>
	public float attackArc;
	protected GameObject leftClawPivot, rightClawPivot;
	/// <summary>
	/// toTarget frozen when the swing launches, so the swing keeps its side and aim while the
	/// player moves.
	/// </summary>
	protected Vector3 attackDirection;
	protected bool isAttackLaunched = false;
	protected float attackLaunchedTS;
	protected bool isAttackingRight = false;
	protected bool isAttackingLeft = false;
	/// <summary>
	/// Time the last swing ended; the next swing waits attackDelay after it.
	/// </summary>
	protected float lastAttackTS;

	[Header ("Animation")]
	public GameObject slash;
	protected GameObject head, eyes;
	protected Transform crown;
	public float crownMove;
	protected DustSpawner dustSpawner;
	protected GameObject bagPivot;
	protected bool isCarryingBag = false;
	protected SpriteRenderer statusIcon;
	/// <summary>
	/// Head sprite renderers collected once in Start; they are tinted on damage.
	/// </summary>
	protected List<SpriteRenderer> spritesToFlash;
	/// <summary>
	/// Knockback slide: its direction, and the time it ends. The throwBack vector's length becomes
	/// seconds of sliding.
	/// </summary>
	protected Vector2 selfThrowBackDirection;
	protected float selfThrowBackFinishTS;

	[Header ("Misc")]
	public bool isPlayerSeen = false;
	/// <summary>
	/// Where SearchForPlayer walks after sight is lost.
	/// </summary>
	protected Vector3 lastSeenPlayerPosition;
	protected bool isSearching = false;

	protected bool isLooking = false;
	protected float lookingStartedTS = -100f;

	protected bool isWandering;
	/// <summary>
	/// Vector from the enemy to its current goal. LookForPlayer and the movement states rewrite it
	/// every tick; UpdateAnimation and AttackPlayer read it.
	/// </summary>
	protected Vector3 toTarget;
	/// <summary>
	/// Freezes movement and animation while set; Die clears it.
	/// </summary>
	protected bool isBusy;

	protected bool isStunned;
	protected float stunFinishTS;

	/// <summary>
	/// Until this time wandering runs at full speed instead of 20%.
	/// </summary>
	protected float runFinishTS = -100f;

	protected GameObject currentWayPoint;
	/// <summary>
	/// Waypoints chosen since the player was last seen; FindWayPoint avoids them.
	/// </summary>
	protected List<GameObject> visitedWayPoints;

	protected Vector3 lastPosition = new Vector3();
	/// <summary>
	/// Recomputed in Start from speed.
	/// </summary>
	protected float stuckTreshold = 0.002f;
	protected float lastStuckTS = -100f;
	/// <summary>
	/// Seconds of too little movement after which CheckForStuck reports the enemy as stuck.
	/// </summary>
	protected float stuckTimeLimit = 0.1f;

	/// <summary>
	/// isDamaging is true during the strike phase until DealDamage sets damageDone.
	/// </summary>
	public bool isDamaging, damageDone;

	public bool isBoss;
	/// <summary>
	/// Index into CrownHelper's crowns for the crown sprite and the dropped crown.
	/// </summary>
	public int crownClass;

	protected bool isInvisible = false;
	protected float visibilityChangedTS;
	protected List<SpriteRenderer> spritesToHide;

	/// <summary>
	/// Perk revive: seconds after death before reviving, and the fraction of maxHealth restored.
	/// </summary>
	protected float reviveDelay;
	protected float reviveHealth;

	/// <summary>
	/// Regeneration: wait after the last hit, time between ticks, fraction of maxHealth per tick,
	/// and the next allowed tick.
	/// </summary>
	protected float regenerationDelay;
	protected float regenerationPeriod;
	protected float healthPercentPerRegeneration;
	protected float nextRegeneration;

	protected bool isEnraged = false;
	/// <summary>
	/// With the RAGE perk the enemy stays enraged once health is at or below 25% of maxHealth;
	/// enraged hits do 1.5× damage.
	/// </summary>
	protected float enragedTreshold = 0.25f;
	protected float enragedDmgBonus = 1.5f;
	/// <summary>
	/// Rage lasts until this time even without isEnraged; the trap-hater and unstoppable perks set
	/// it.
	/// </summary>
	public float forcedRageFinishTS = 0f;

	protected float lastPoisonDroppedTS = 0f;
	/// <summary>
	/// Seconds between poison drops; the wait is five times longer while walking slowly.
	/// </summary>
	protected float poisonDropDelay;
	protected GameObject poisonDrop;

	/// <summary>
	/// After a throwback, slow or DOT is applied, OnDealingDamage adds nothing more for 0.5 s.
	/// </summary>
	protected float lastDamageEffectTS;
	/// <summary>
	/// Chances here and below are percentages, rolled with Random.Range(0, 100) &lt; chance. For
	/// example, 30 gives 30 of the 100 possible rolls.
	/// </summary>
	protected float DOTchance;
	protected float DOTduration;
	protected float DOTinterval;
	protected float DOTdamage;

	protected float throwBackChance;
	protected float throwBackSpeed;
	protected float throwBackDuration;

	protected float slowDownChance;
	protected float slowDownPenalty;
	protected float slowDownDuration;

	/// <summary>
	/// Evasion dodges one hit, then spins and dashes away for 0.3 s; a new evasion waits at least
	/// 2.5 s.
	/// </summary>
	protected float evasionChance;
	protected bool isEvading;
	protected float evasionStartedTS;
	protected float evasionDuration = 0.3f;
	protected Vector2 evasionDirection;

	protected virtual void Start () {
		// Needs an object tagged Player that has a PlayerController.
		player = GameObject.FindWithTag ("Player");
		playerController = player.GetComponent<PlayerController> ();

		// These child names must exist. Find returns null otherwise, and reading .gameObject on
		// null throws.
		head = transform.FindChild ("EnemyHead").gameObject;
		eyes = head.transform.FindChild ("EnemyEyes").gameObject;
		// The crown is optional and stays hidden until SetBossMode.
		crown = head.transform.FindChild ("Crown");
		if (crown) {
			crown.GetComponentInChildren<SpriteRenderer> ().enabled = false;
		}

		// GameController counts living enemies; Die calls EnemyDead.
		Singleton <GameController>.Instance.enemyCount++;

		// Health bar is made a child and placed healthBarPosition below the enemy's centre.
		GameObject hbar = (GameObject) Instantiate (Singleton <PrefabsHelper>.Instance.healthBar, 
			transform.position, transform.rotation);
		hbar.transform.SetParent (transform);
		hbar.transform.localPosition = new Vector3 (0f, healthBarPosition, 0f);
		healthBar = hbar.GetComponent <HealthBarBehaviour> ();

		// Always starts with level-1 stats; LevelUp and Revive apply the level curve later.
		maxHealth = maxHealthAtLevel1;
		health = maxHealth;
		healthBar.SetMax (maxHealth);
		healthBar.SetCurrent (maxHealth);
		damage = damageAtLevel1;
		chargeDuration = chargeDurationAtLevel1;
		attackDelay = attackDelayAtLevel1;

		GameObject activator = (GameObject) Instantiate (Singleton <PrefabsHelper>.Instance.enemyActivator, 
			transform.position, transform.rotation);
		activator.transform.SetParent (transform);


		splashSpawner = GetComponent <SplashSpawner> ();
		// For example, maxHealth 100 puts the first small splash below 65 health.
		healthToSpawnSplash = maxHealth - splashSpawnDamageYield;

		lastSeenPlayerPosition = transform.position;
		isPlayerSeen = false;

		// Works out to speed/10000, a tenth of a full-speed step. For speed 50 the threshold is
		// 0.005, a full step is 0.05 and a slow wander step is 0.01.
		stuckTreshold = speed / 1000 / 5f / 2f;
		defaultHeadPosition = head.transform.localPosition.y;
		
		visitedWayPoints = new List<GameObject>();

		dustSpawner = GetComponent <DustSpawner> ();

		statusIcon = transform.FindChild ("StatusIcon").gameObject.GetComponent <SpriteRenderer> ();

		spritesToFlash = new List <SpriteRenderer> ();
		spritesToFlash.AddRange (head.GetComponentsInChildren <SpriteRenderer> ());

		spritesToHide = new List <SpriteRenderer> ();
		spritesToHide.AddRange (spritesToFlash);
		spritesToHide.Add (transform.FindChild ("shadow").GetComponent <SpriteRenderer> ());
		spritesToHide.Add (transform.FindChild ("StatusIcon").GetComponent <SpriteRenderer> ());
		// Stealth fades the head, shadow, status icon and health bar together.
		spritesToHide.AddRange (hbar.GetComponentsInChildren <SpriteRenderer> ());

		isCarryingBag = false;
		bagPivot = head.transform.FindChild ("BagPivot").gameObject;
		bagPivot.SetActive (false);

		activePerks = new List<int> (startingPerks);
		availablePerksList = new List<int> (availablePerks);

		// Takes starting perks out of the pool so ActivatePerk cannot grant them again.
		foreach (int perk in activePerks) {
			if (availablePerksList.Contains (perk)) {
				availablePerksList.Remove (perk);
			}
		}

		// The claw pivots are needed only by the built-in attack in AttackAction.
		if (!hasCustomAttack) {
			leftClawPivot = transform.FindChild ("LeftClawPivot").gameObject;
			rightClawPivot = transform.FindChild ("RightClawPivot").gameObject;
		}
	}
	
	protected virtual void FixedUpdate () {
		// Returns before any animation, AI or regeneration step.
		if (Singleton<GameController>.Instance.isControlDisabled()) {
			return;
		}

		// These run before the death check so they keep animating while dead or just revived.
		DeathReviveAnimation ();
		HealthBarUpdate ();
		DamageFlashUpdate ();

		InvisibilityCheck ();

		// Revive
		if (HasPerk (PerkHelper.REVIVAL) && isDead && !Singleton<PortalBehaviour>.Instance.isActive && Time.time > lastDeathTS + reviveDelay) {
			// Revive(false) restores only reviveHealth of maxHealth and marks isRevived, so the
			// next death gives no exp. It never runs while the portal is active.
			Revive (false);
		}

		// While dead, and for 0.5 s after a death or revive, the AI is frozen and only a knockback
		// slide can move the body.
		if (isDead || Time.time - lastDeathTS < 0.5f) {
			if (Time.time < selfThrowBackFinishTS) {
				transform.Translate(selfThrowBackDirection.normalized * speed * 2 / 1000);
				dustSpawner.SetDPSToHigh ();
			}
			dustSpawner.SetDPSToZero ();
			return;
		}

		// Cleared on every tick; only the wander branch sets it, and ForceRun, UpdateAnimation and
		// DropPoison read it.
		isWandering = false;

		// Runs before the state chain so isPlayerSeen and toTarget are current for this tick.
		LookForPlayer();

		// Only one branch runs per tick; a knockback slide overrides stun, evasion and chasing.
		if (Time.time < selfThrowBackFinishTS) {
			transform.Translate(selfThrowBackDirection.normalized * speed * 2 / 1000);
			dustSpawner.SetDPSToHigh ();
		} else if (isBusy || isStunned) {
			dustSpawner.SetDPSToZero ();

			// Stun ends on the first tick after stunFinishTS. isBusy is not cleared in this
			// branch.
			if (isStunned && Time.time > stunFinishTS) {
				isStunned = false;
			}
		} else if (isEvading) {
			Evade ();
		} else if (isPlayerSeen) {
			EngagePlayer();
		} else if (isSearching) {
			SearchForPlayer();
		} else if (isLooking) {
			LookAround();
		} else {
			isWandering = true;
			WanderAimlessly();
		}

		if (!isStunned && !isBusy) {
			UpdateAnimation ();
			DropPoison();
		}

		// Runs on every tick, not only during attacks, because it also returns idle claws to rest.
		if (!hasCustomAttack) {
			AttackAction ();
		}

		// Regeneration starts only after regenerationDelay seconds without damage and ticks once
		// every regenerationPeriod.
		if (HasPerk (PerkHelper.REGENERATION) && health < maxHealth && Time.time > lastDamageTakenTS + regenerationDelay &&
			Time.time > nextRegeneration) {

			// For example, maxHealth 200 with 0.05 per tick heals 10, clamped so health never
			// exceeds maxHealth.
			health += maxHealth * healthPercentPerRegeneration;
			health = Mathf.Clamp (health, 0f, maxHealth);

			nextRegeneration = Time.time + regenerationPeriod;
			healthBar.SetCurrent (health);
		}
	}

	/// <summary>
	/// Called on every physics step while overlapping, hence the hitNo and timestamp guards.
	/// </summary>
	protected virtual void OnTriggerStay2D (Collider2D other) {
		if (isDead) {
			return;
		}

		// A weapon hurts the enemy only once the enemy has seen the player, and only once per
		// swing number.
		if (isPlayerSeen && other.gameObject.tag == "PlayerWeapon" && lastHitNo != playerController.hitNo) {
			// Player's weapon hit the monster

			WeaponController weaponController = playerController.weaponController;

			if (weaponController.isDamaging && !isEvading) {
				// Evasion needs the perk, no stun or busy state, 2.5 s since the last evasion and
				// a winning roll. It takes no damage and does not record hitNo.
				if (!isStunned && !isBusy && HasPerk(PerkHelper.EVASION) && Time.time - evasionStartedTS > 2.5f
					&& Random.Range(0, 100) < evasionChance) {
					isEvading = true;
					evasionStartedTS = Time.time;
					evasionDirection = transform.position - player.transform.position;
				} else {
					// Push away from the player, as long as the weapon's throwBack value;
					// GetDamage turns that length into seconds of sliding.
					Vector3 throwBack = (transform.position - player.transform.position).normalized * weaponController.throwBack;
					float stun = 0f;
					if (Random.Range(0, 100) < weaponController.stunChance) {
						stun = weaponController.stunDuration;
					}
					GetDamage (weaponController.damage, throwBack, stun);
					lastHitNo = playerController.hitNo;
					// Lets the weapon know this swing landed.
					weaponController.damageDone = true;
				}
			}
		} else if (other.gameObject.tag == "Trap" && other.gameObject.GetComponentInParent<TrapBehaviour>().isDamaging) {
			// Trapped!

			if (Time.time > lastTrapDamageTS + 1f && !isEvading) {
				float trapDamage = other.gameObject.GetComponentInParent<TrapBehaviour> ().damage;
				Vector3 throwBack = (transform.position - other.gameObject.transform.position).normalized * other.gameObject.GetComponentInParent<TrapBehaviour>().enemyThrowback;

				GetDamage (trapDamage, throwBack);

				lastTrapDamageTS = Time.time;

				// Only takes effect if the enemy was wandering this tick.
				ForceRun ();

				if (HasPerk (PerkHelper.TRAP_HATER)) {
					// Rage lasts one second per point of trap damage. For example, 3 damage gives
					// 3 s of rage.
					forcedRageFinishTS = Time.time + trapDamage;
				}
			}
		} else if (other.gameObject.tag == "AOE") {
			AOEBehaviour aoeBehaviour = other.GetComponentInParent<AOEBehaviour> ();

			if (aoeBehaviour.isDamaging (gameObject)) {
				// Added to the effect's damaged list once isDamaging approves this enemy.
				aoeBehaviour.damaged.Add (gameObject);

				Vector3 throwBack = (transform.position - other.gameObject.transform.position).normalized * 
					aoeBehaviour.monstersThrowBack;

				if (aoeBehaviour.isDamagingForMonsters) {
					GetDamage (aoeBehaviour.damage, throwBack, 0f, false);
				} else {
					// A non-damaging effect still pushes, tints and resets the regeneration delay
					// through GetDamage; splatters are off either way.
					GetDamage (0f, throwBack, 0f, false);
				}
			}
		}
	}

	protected virtual void DeathReviveAnimation () {
		// Falling enemies tilt the head to ±90° over 0.5 s on death and back to 0° on revive.
		if (fallsOnDeath && Time.time - lastDeathTS < 0.5f) {
			if (!animationStarted) {
				float newZ = 0;
				if (isDead) {
					// 0..50 is 51 of the 100 values, so -90 is picked slightly more often.
					newZ = (Random.Range (0, 100) <= 50)? -90 : 90;
				}
				newHeadAngle = Quaternion.Euler (0, 0, newZ);
				// Start and end angles are captured once per window; animationStarted guards this.
				lastHeadAngle = head.transform.rotation;
				animationStarted = true;
			}

			head.transform.localRotation = Quaternion.Lerp (lastHeadAngle, newHeadAngle, (Time.time - lastDeathTS) / 0.5f);
		} else if (!fallsOnDeath && Time.time - lastDeathTS < 1f) {
			Vector3 newPos = head.transform.localPosition;
			if (isDead) {
				if (Time.time - lastDeathTS < 0.25f) {
					newPos.y = defaultHeadPosition + 0.1f;
					head.transform.localPosition = Vector3.Lerp (head.transform.localPosition, newPos,
						(Time.time - lastDeathTS) / 0.25f);
				} else {
					newPos.y = defaultHeadPosition - 0.05f;
					head.transform.localPosition = Vector3.Lerp (head.transform.localPosition, newPos,
						(Time.time - (lastDeathTS + 0.25f)) / 0.75f);
				}
			} else {
				// On revive the head returns to its resting height.
				newPos.y = defaultHeadPosition;
				head.transform.localPosition = Vector3.Lerp (head.transform.localPosition, newPos, 
					(Time.time - (lastDeathTS + 0.25f)) / 0.75f);
			}
		} else {
			// Die turns the Animator off; once the window ends, a living enemy gets it back. The
			// reset lets the next death or revive capture fresh angles.
			if (!isDead) {
				GetComponent<Animator> ().enabled = true;
			}
			animationStarted = false;
		}
	}

	protected virtual void HealthBarUpdate () {
		// For 0.5 s after a revive the bar fills from 0 to current health, snapping full past 90%.
		if (!isDead && Time.time - lastDeathTS <= 0.5f) {
			float current = Mathf.Lerp (0f, health, (Time.time - lastDeathTS) / 0.5f);
			if (current / health > 0.9) {
				current = health;
			}
			healthBar.SetCurrent (current);
		}
	}

	protected virtual void DamageFlashUpdate () {
		// Resetting to opaque white below would undo the stealth alpha, so nothing is tinted while
		// invisible.
		if (isInvisible) {
			return;
		}

		float flashDuration = 0.5f;
		if (Time.time < flashStart + flashDuration) {
			// Green and blue rise from 0.6 to 1 over 0.5 s, so the tint fades from red back to
			// white. Sprites on the Effects layer keep their own colour.
			float waveColorComponent = Mathf.Lerp(0.6f, 1f, (Time.time - flashStart) / flashDuration);
			foreach (SpriteRenderer mySpriteRen in spritesToFlash) {
				if (mySpriteRen.sortingLayerName == "Effects") {
					continue;
				}
				mySpriteRen.color = new Color(1f, waveColorComponent, waveColorComponent);
			}
		} else if (!isInvisible) {
			foreach (SpriteRenderer mySpriteRen in spritesToFlash) {
				if (mySpriteRen.sortingLayerName == "Effects") {
					continue;
				}
				mySpriteRen.color = new Color(1f, 1f, 1f);
			}
		}
	}

	protected virtual void InvisibilityCheck () {
		float fullInvisTime = 0.5f;

		if (HasPerk (PerkHelper.STEALTH)) {
			// Alpha is animated only for 0.5 s after a visibility change; after that it is left as
			// it was.
			if (Time.time < visibilityChangedTS + fullInvisTime) {
				foreach (SpriteRenderer spriteRen in spritesToHide) {
					Color spriteColor = spriteRen.color;

					if (isInvisible) {
						spriteColor.a = Mathf.Lerp(1f, 0f, (Time.time - visibilityChangedTS) / fullInvisTime);
					} else {
						spriteColor.a = Mathf.Lerp(0f, 1f, (Time.time - visibilityChangedTS) / fullInvisTime);
					}

					spriteRen.color = spriteColor;
				}
			}
		}
	}

	protected virtual void Evade() {
		if (Time.time - evasionStartedTS > evasionDuration) {
			isEvading = false;
			head.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
		} else {
			// Turn per tick that adds up to a full 360° over evasionDuration. For example, 0.3 s
			// at a 0.02 s step is 15 ticks of 24°.
			float rotationSpeed = 360f / (evasionDuration / Time.fixedDeltaTime);
			head.transform.Rotate (new Vector3 (0f, 0f, (evasionDirection.x > 0f)? -rotationSpeed : rotationSpeed));
			// evasionDirection is not normalized, so the dash step grows with the distance from
			// the player when the evasion began.
			transform.Translate (evasionDirection * speed * 1.5f / 1000f);
		}
	}

	protected virtual void LookForPlayer() {
		toTarget = player.transform.position - transform.position;

		// Perk 10 lets the monster spot the player from any distance, so its ray runs as far as the
		// player instead of stopping at viewDistance. The mask covers layers 12 and 13, so only
		// those layers can block or be seen.
		if (HasPerk (PerkHelper.SHARP_EYED) || toTarget.magnitude <= viewDistance) {
			 // A dead player is never seen.
			 if (!playerController.isDead) {
				int raycastMask = (1 << 12) | (1 << 13);
				RaycastHit2D hit2D = Physics2D.Raycast(transform.position, toTarget, 
					(HasPerk (PerkHelper.SHARP_EYED))? toTarget.magnitude : viewDistance, raycastMask);
				// Only a hit on the Player-tagged collider counts; any other collider on the
				// masked layers in between blocks sight.
				if (hit2D && hit2D.collider.gameObject.tag == "Player") {
					lastSeenPlayerPosition = player.transform.position;
					isLooking = false;
					isPlayerSeen = true;
					// Seeing the player drops the wander route and its visited history.
					currentWayPoint = null;
					visitedWayPoints.Clear ();
					SetVisibility (true);
					Singleton<AdviceHelper>.Instance.ShowAdvice ("SightGet");
					return;
				}
			}
		}

		// When the player is not seen, toTarget points at the last seen spot so SearchForPlayer
		// can walk there.
		toTarget = lastSeenPlayerPosition - transform.position;
		// Search starts once, on the tick sight is lost.
		if (isPlayerSeen) {
			Singleton<AdviceHelper>.Instance.ShowAdvice ("SightLost");
			isSearching = true;
		}
		isPlayerSeen = false;
		SetVisibility (false);
	}

	protected virtual void EngagePlayer() {
		// Closes in until within attackDistance, 20% faster while enraged, then attacks in place.
		if (toTarget.magnitude > attackDistance) {
			dustSpawner.SetDPSToHigh ();

			float spd = (IsInRage()) ? speed * 1.2f : speed;

			transform.Translate (toTarget.normalized * spd / 1000f);

			if (CheckForStuck ()) {

			}
		} else {
			dustSpawner.SetDPSToZero ();
			AttackPlayer ();
		}
	}

	protected virtual void AttackPlayer() {
		// A new swing needs the last one finished and attackDelay elapsed since it ended. An x of
		// exactly 0 picks the left claw.
		if (!isAttackLaunched && Time.time > lastAttackTS + attackDelay) {
			isAttackLaunched = true;
			attackLaunchedTS = Time.time;
			attackDirection = toTarget;
			damageDone = false;

			if (attackDirection.x > 0f) {
				isAttackingRight = true;
			} else {
				isAttackingLeft = true;
			}
		}
	}

	/// <summary>
	/// A swing has a charge phase, where the claw sprite moves to AttackPosition and the claw turns
	/// to its start angle, then a strike phase that sweeps the arc. For example, chargeDuration 0.5
	/// and attackDuration 0.2 put the damage window at 0.5–0.7 s after launch.
	/// </summary>
	protected virtual void AttackAction() {
		if (isAttackLaunched) {
			GameObject clawPivot = (attackDirection.x > 0f)? rightClawPivot : leftClawPivot;
			GameObject claw = clawPivot.transform.FindChild ("Claw").gameObject;
			Transform sprite = claw.transform.FindChild ("sprite");
			Transform to = claw.transform.FindChild ("AttackPosition");

			Quaternion rotationFrom = Quaternion.Euler (0, 0, (attackDirection.x > 0f)? attackArc/2f : -(attackArc/2f));
			Quaternion rotationTo = Quaternion.Euler (0, 0, (attackDirection.x > 0f)? -(attackArc/2f) : attackArc / 2f);

			clawPivot.GetComponent<WeaponAim>().SetTargetDirection (attackDirection);

			if (Time.time < attackLaunchedTS + chargeDuration) {
				float progress = (Time.time - attackLaunchedTS) / chargeDuration;
				Helper.TransformLerp (ref sprite, to, progress);
				// Lerps from the current rotation with growing progress, so the claw eases toward
				// the start angle.
				claw.transform.localRotation = Quaternion.Lerp (claw.transform.localRotation, rotationFrom, progress);
				isAttackSoundLaunched = false;
			} else if (Time.time < attackLaunchedTS + chargeDuration + attackDuration) {
				
				if (!damageDone) {
					// Stays set until DealDamage marks the hit, so a swing deals damage at most
					// once.
					isDamaging = true;
				}

				if (attackSounds.Length > 0 && !isAttackSoundLaunched) {
					gameObject.GetComponent<AudioSource> ().PlayOneShot (attackSounds [Random.Range (0, attackSounds.Length)]);
					isAttackSoundLaunched = true;
				}

				float progress = (Time.time - (attackLaunchedTS + chargeDuration)) / attackDuration;
				claw.transform.localRotation = Quaternion.Lerp (rotationFrom, rotationTo, progress);
			} else {
				// End of swing: lastAttackTS is stamped here, so attackDelay counts from the end
				// of the swing.
				isDamaging = false;
				isAttackLaunched = false;
				lastAttackTS = Time.time;

				isAttackingLeft = false;
				isAttackingRight = false;
			}

			foreach (SpriteRenderer spriteRen in sprite.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
				// An active claw fades its sprite toward opaque white.
				spriteRen.color = Color.Lerp (spriteRen.color, Color.white, Time.fixedDeltaTime * 12f);
			}
		}

		// An idle claw aims down, turns back to 0°, returns its sprite to RestPosition and fades
		// to transparent, closing a fixed share of the gap on each tick.
		if (!isAttackingRight) {
			rightClawPivot.GetComponent<WeaponAim> ().SetTargetDirection (-Vector2.up);

			GameObject claw = rightClawPivot.transform.FindChild ("Claw").gameObject;
			Transform sprite = claw.transform.FindChild ("sprite");

			claw.transform.localRotation = Quaternion.Lerp (claw.transform.localRotation, Quaternion.Euler (0, 0, 0), Time.fixedDeltaTime * 8f);

			Helper.TransformLerp (ref sprite, 
				claw.transform.FindChild ("RestPosition"), 
				Time.fixedDeltaTime * 8f);

			foreach (SpriteRenderer spriteRen in sprite.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
				spriteRen.color = Color.Lerp (spriteRen.color, new Color (1f, 1f, 1f, 0f), Time.fixedDeltaTime * 12f);
			}
		}

		if (!isAttackingLeft) {
			leftClawPivot.GetComponent<WeaponAim> ().SetTargetDirection (-Vector2.up);

			GameObject claw = leftClawPivot.transform.FindChild ("Claw").gameObject;
			Transform sprite = claw.transform.FindChild ("sprite");

			claw.transform.localRotation = Quaternion.Lerp (claw.transform.localRotation, Quaternion.Euler (0, 0, 0), Time.fixedDeltaTime * 8f);

			Helper.TransformLerp (ref sprite, 
				claw.transform.FindChild ("RestPosition"), 
				Time.fixedDeltaTime * 8f);

			foreach (SpriteRenderer spriteRen in sprite.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
				spriteRen.color = Color.Lerp (spriteRen.color, new Color (1f, 1f, 1f, 0f), Time.fixedDeltaTime * 12f);
			}
		}
	}

	public virtual void DealDamage() {
		// Ends the current swing's damage window.
		damageDone = true;
		isDamaging = false;
		Quaternion randomRotation = Random.rotation;
		// Only z and w are kept, so the slash turns only about the screen axis.
		randomRotation.y = randomRotation.x = 0;

		GameObject slashClone = (GameObject) Instantiate (slash, player.transform.position, randomRotation);
		slashClone.transform.parent = GameObject.Find ("TemporaryObjects").transform;

		// For example, damage 10, enraged (×1.5) and boss (×1.5) gives 22.5, floored to 22.
		float dmg = damage;

		if (IsInRage ()) {
			dmg *= enragedDmgBonus;
		}

		if (isBoss) {
			dmg *= bossDamageMultiplyer;
		}

		dmg = Mathf.Floor (dmg);
		playerController.Damage (dmg, displayName);

		OnDealingDamage ();
	}

	protected virtual void OnDealingDamage() {
		// Within 0.5 s of the last effect this returns early, skipping the DOTs as well.
		if (Time.time - lastDamageEffectTS < 0.5f) {
			return;
		}

		// Throwback and slow exclude each other; throwback is rolled first.
		if (HasPerk (PerkHelper.THROWBACK) && Random.Range (0, 100) < throwBackChance) {
			Vector3 throwBack = player.transform.position - transform.position;
			playerController.ThrowBack (throwBack, throwBackSpeed, throwBackDuration);
			lastDamageEffectTS = Time.time;
		} else if (HasPerk (PerkHelper.SLOW_DOWN) && Random.Range (0, 100) < slowDownChance) {
			// A short push toward this enemy, then a timed speed reduction.
			Vector3 throwBack = transform.position - player.transform.position;
			playerController.ThrowBack (throwBack, 40f, .1f);
			playerController.AddSpeedReduction (slowDownPenalty, slowDownDuration);
			lastDamageEffectTS = Time.time;
		}

		InflictDOTs ();
	}

	protected virtual void InflictDOTs() {
		// Poison and bleeding are rolled separately with the same DOTchance, so one hit can apply
		// both.
		if (HasPerk (PerkHelper.DOT_ACID) && Random.Range (0, 100) < DOTchance) {
			// poison
			playerController.AddDOT ("poison", DOTduration, DOTinterval, DOTdamage, displayName);
			lastDamageEffectTS = Time.time;
		}

		if (HasPerk (PerkHelper.DOT_BLEED) && Random.Range (0, 100) < DOTchance) {
			// bleeding
			playerController.AddDOT ("bleeding", DOTduration, DOTinterval, DOTdamage, displayName);
			lastDamageEffectTS = Time.time;
		}
	}


	protected virtual void SearchForPlayer() {
		// Walks to the last seen spot; on arrival within 0.1 units, or when stuck, it looks around
		// from that moment.
		if (toTarget.magnitude > 0.1f) {
			dustSpawner.SetDPSToHigh ();

			transform.Translate (toTarget.normalized * speed/1000f);

			if (CheckForStuck ()) {
				isSearching = false;
				isLooking = true;
				lookingStartedTS = Time.time;
			}
		} else {
			isSearching = false;
			isLooking = true;
			lookingStartedTS = Time.time;
		}
	}

	protected virtual void LookAround() {
		dustSpawner.SetDPSToZero ();

		// Four glances, left, right, left, right, of rotTime each: 2 s in total, or 1 s when
		// enraged. toTarget only steers the eyes here.
		float rotTime = (!IsInRage()) ? 0.5f : 0.25f;
		if (Time.time - lookingStartedTS < rotTime) {
			toTarget = new Vector2 (-1f, 0f);
		} else if (Time.time - lookingStartedTS < rotTime*2f) {
			toTarget = new Vector2 (1f, 0f);
		} else if (Time.time - lookingStartedTS < rotTime*3f) {
			toTarget = new Vector2 (-1f, 0f);
		} else if (Time.time - lookingStartedTS < rotTime*4f) {
			toTarget = new Vector2 (1f, 0f);
		} else {
			// Ending the look lets the next tick fall through to wandering.
			isLooking = false;
		}
	}

	protected virtual void WanderAimlessly() {
		// With no reachable waypoint the enemy looks around, then tries again once the look ends.
		if (!currentWayPoint && !FindWayPoint()) {
			isLooking = true;
			return;
		}

		toTarget = currentWayPoint.transform.position - transform.position;
		if (toTarget.magnitude > 0.1f) {
			float spd = speed;
			// Walks at 20% speed unless running from ForceRun or enraged.
			if (Time.time > runFinishTS && !IsInRage ()) {
				spd *= 0.2f;
				dustSpawner.SetDPSToLow ();
			} else {
				dustSpawner.SetDPSToHigh ();
			}
			transform.Translate (toTarget.normalized * spd/1000f);
			
			if (CheckForStuck ()) {
				currentWayPoint = null;
				isLooking = true;
				lookingStartedTS = Time.time;
			}
		} else {
			currentWayPoint = null;
			// On arrival there is a 50% chance to look around, but not while running.
			if (Random.Range(0, 2) == 0 && Time.time > runFinishTS) {
				isLooking = true;
				lookingStartedTS = Time.time;
			}

		}
	}

	protected virtual bool FindWayPoint () {
		List <GameObject> objects = new List <GameObject> ();
		// Searches every WayPoint object on each call.
		objects.AddRange (GameObject.FindGameObjectsWithTag ("WayPoint"));
		List <GameObject> visible = new List <GameObject> ();

		foreach (GameObject go in objects) {
			Vector2 distance = go.transform.position - transform.position;
			// Only layer 13 blocks the line to a waypoint.
			int raycastMask = 1 << 13;
			RaycastHit2D hit2D = Physics2D.Raycast(transform.position, distance, distance.magnitude, raycastMask);
			if (!hit2D) {
				visible.Add (go);
			}
		}

		if (visible.Count == 0) {
			return false;
		}

		// Visited picks are removed until an unvisited one is found. If only a visited one
		// remains, the history is cleared and it is taken, so the loop always ends.
		while (!currentWayPoint) {
			int randomVisIndex = Random.Range(0, visible.Count);
			GameObject newWayPoint = visible[randomVisIndex];
			if (visitedWayPoints.Contains(newWayPoint)) {
				// already visited, ignore it

				// if there is only one possible choice, visit it anyway
				if (visible.Count == 1) {
					visitedWayPoints.Clear ();
					currentWayPoint = newWayPoint;

				// otherwise remove it from being an option
				} else {
					visible.Remove (newWayPoint);
				}

			} else {
				currentWayPoint = newWayPoint;

			}
		}

		// Recorded so it is not chosen again until the history clears.
		visitedWayPoints.Add (currentWayPoint);
		return true;
	}

	protected virtual bool CheckForStuck() {
		// Any move larger than the threshold refreshes lastStuckTS. Reports stuck after
		// stuckTimeLimit with no such move.
		if (Vector3.Distance (lastPosition, transform.position) > stuckTreshold) {
			lastStuckTS = Time.time;
		}

		if (Time.time - lastStuckTS > stuckTimeLimit) {
			return true;
		}

		lastPosition = transform.position;
		return false;
	}

	public virtual void ForceAggro(Vector3 position) {
		// Sends the enemy searching toward a position; ignored while it already sees the player or
		// is dead.
		if (!isPlayerSeen && !isDead) {
			isSearching = true;
			lastSeenPlayerPosition = position;
			isLooking = false;
		}
	}

	public virtual void ForceRun(float time = 1) {
		// For example, ForceRun() while wandering runs at full speed for 1 s.
		if (isWandering && !isDead) {
			runFinishTS = Time.time + time;
		}
	}

	protected virtual void UpdateAnimation() {
		// Avoids dividing by zero below.
		if (toTarget.magnitude == 0) {
			return;
		}

		// Horizontal part of the unit direction, from -1 to 1.
		float toTargetX = toTarget.x / toTarget.magnitude;

		// Mirrored heads have mirrored eye offsets, so the shift is negated when facing right.
		if (isNeedFlip && !isLooking && toTarget.x > 0f) {
			toTargetX = -toTargetX;
		}

		if (isNeedFlip && isLooking) {
			toTargetX *= 0.75f;
		}
			
		// For example, eyesScale 0.125 looking straight sideways narrows the eyes to 0.875 width.
		Vector2 eyesPosition = new Vector2 (eyesMove * toTargetX, eyes.transform.localPosition.y);
		eyes.transform.localPosition = Vector2.Lerp (eyes.transform.localPosition, eyesPosition, Time.fixedDeltaTime*8f);

		Vector3 eyesScaleTo = new Vector3 (1f - eyesScale * Mathf.Abs(toTargetX), 1f, 1f);
		eyes.transform.localScale = Vector3.Lerp (eyes.transform.localScale, eyesScaleTo, Time.fixedDeltaTime*8f);
		
		// The walk animation plays only while wandering; in every other state the Animator is off.
		if (isWandering) {
			GetComponent <Animator> ().enabled = true;
			GetComponent <Animator> ().SetBool ("isWalking", true);
		} else {
			GetComponent <Animator> ().SetBool ("isWalking", false);
			GetComponent <Animator> ().enabled = false;
		}

		// Heads are mirrored through scale; subclasses can refuse the flip through IsFlipAllowed.
		if (isNeedFlip && !isLooking && IsFlipAllowed()) {
			if (toTarget.x > 0f) {
				head.transform.localScale = new Vector3 (-1f, 1f, 1f);
			} else {
				head.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
		}

		// The bag is mirrored only for enemies whose head is not mirrored.
		if (isCarryingBag && !isLooking && !isNeedFlip) {
			if (toTarget.x > 0f) {
				bagPivot.transform.localScale = new Vector3 (1f, 1f, 1f);
			} else {
				bagPivot.transform.localScale = new Vector3 (-1f, 1f, 1f);
			}
		}

		if (Mathf.Abs (crownMove) <= 0 || !crown || toTarget.magnitude == 0) {
			return;
		}

		// Uses the unflipped, unscaled direction. For example, crownMove 10 facing right tilts the
		// crown 10°.
		float toTargetUnitX = toTarget.x / toTarget.magnitude;
		float crownAngle = crownMove * toTargetUnitX;
		crown.localRotation = Quaternion.Lerp (crown.localRotation, Quaternion.Euler (0, 0, crownAngle), Time.fixedDeltaTime * 8f);
	}

	/// <summary>
	/// Override point; by default flipping is always allowed.
	/// </summary>
	protected virtual bool IsFlipAllowed () {
		return true;
	}

	protected virtual void DropPoison() {
		// No drops while looking around. Slow wandering stretches the wait five times, for example
		// 0.4 s to 2 s.
		if (HasPerk (PerkHelper.POISONTRAIL) && !isLooking) {
			float poisonDelay = poisonDropDelay;
			if (isWandering && Time.time > runFinishTS) {
				poisonDelay *= 5f;
			} 
			if (Time.time >= lastPoisonDroppedTS + poisonDelay) {
				GameObject poisonBubble = (GameObject) Instantiate (poisonDrop, transform.position, transform.rotation);
				// The drop carries this enemy's name as its owner.
				poisonBubble.GetComponent <PoisonDropBehaviour> ().owner = displayName;
				poisonBubble.transform.SetParent (GameObject.Find ("TemporaryObjects").transform);
				lastPoisonDroppedTS = Time.time;
			}
		}
	}

	public virtual void GetDamage(float damage, Vector3 throwBack, float stun = 0f, bool spawnSplatters = true) {
		// Hits on a dead enemy are ignored entirely.
		if (isDead) {
			return;
		}

		// Health is not clamped here and can go below zero on a lethal hit.
		health -= damage;
		healthBar.SetCurrent (health);

		// Records the full damage value, including any overkill.
		Singleton<StatisticsHelper>.Instance.UpdateMetric ("Damage inflicted", damage, Metric.TYPE_DEFAULT);

		if (health <= 0f) {
			splashSpawner.SpawnBigSplash ();
			Die();
		} else {
			// With UNSTOPABLE, stun seconds become rage seconds instead of a stun.
			if (stun > 0f) {
				if (HasPerk (PerkHelper.UNSTOPABLE)) {
					forcedRageFinishTS = Time.time + stun;
				} else {
					SetStun (stun);

					SecondaryWeaponController weaponController = GameObject.FindWithTag ("Player").GetComponent <PlayerController> ().
						secondaryWeaponController;
					if (weaponController && weaponController.displayName == "Crossbow") {
						Singleton<AdviceHelper>.Instance.ShowAdvice ("BoltStun");
					}
				}
			}

			lastDamageTakenTS = Time.time;

			// For example, with max 100 and threshold 65, a hit from 100 to 20 spawns two splashes
			// (at 65 and 30) and leaves the threshold at -5.
			while (health < healthToSpawnSplash) {
				splashSpawner.SpawnSmallSplash();
				healthToSpawnSplash -= splashSpawnDamageYield;
			}

			// Rage set here stays until Die.
			if (HasPerk (PerkHelper.RAGE) && health <= maxHealth * enragedTreshold) {
				isEnraged = true;
				statusIcon.sprite = Singleton<AdditionalSpritesHelper>.Instance.icon_rage;
			}
		}

		// TOUGH_GUY ignores knockback. A hit during a slide adds the directions and extends the
		// end time by the new push's length.
		if (!HasPerk (PerkHelper.TOUGH_GUY)) {
			if (selfThrowBackFinishTS > Time.time) {
				selfThrowBackDirection = selfThrowBackDirection.normalized + (Vector2)throwBack.normalized;
				selfThrowBackFinishTS = selfThrowBackFinishTS + throwBack.magnitude;
			} else {
				selfThrowBackDirection = throwBack.normalized;
				selfThrowBackFinishTS = Time.time + throwBack.magnitude;
			}
		}

		// Splatters always fly away from the player, whatever the source of the hit.
		Vector2 damageDirection = transform.position - player.transform.position;
		damageDirection.Normalize ();
		if (spawnSplatters && damage > 0f) {
			splashSpawner.SpawnSplatters (damage, damageDirection);
		}

		// Restarts the flash even for a zero-damage push.
		flashStart = Time.time;
	}

	protected virtual bool IsInRage() {
		// Also refreshes the status icon; movement, looking and DealDamage call this on their
		// ticks.
		if (isEnraged || Time.time < forcedRageFinishTS) {
			statusIcon.sprite = Singleton<AdditionalSpritesHelper>.Instance.icon_rage;
		} else {
			statusIcon.sprite = null;
		}

		return isEnraged || Time.time < forcedRageFinishTS;
	}

	protected virtual void SetStun(float stun) {
		// A new stun replaces the end time rather than adding to it.
		stunFinishTS = Time.time + stun;
		isStunned = true;

		dustSpawner.SetDPSToZero ();

		// Removes any existing stars first so only one set shows.
		DieOnTime stars = head.GetComponentInChildren <DieOnTime> ();
		if (stars) {
			Destroy (stars.gameObject);
		}

		GameObject starsClone = (GameObject) Instantiate (GetStunAnimation (), transform.position, transform.rotation);
		starsClone.transform.parent = head.transform;
		// The stars live exactly as long as the stun.
		starsClone.GetComponent <DieOnTime> ().time = stun;
	}

	/// <summary>
	/// Override point for a different stun effect.
	/// </summary>
	protected virtual GameObject GetStunAnimation() {
		return Singleton<PrefabsHelper>.Instance.stunAnimation;
	}

	public virtual void CarryBag() {
		// The bag is dropped as a pickup when the enemy dies.
		isCarryingBag = true;
		bagPivot.SetActive (true);
	}

	protected virtual void Die() {
		isDead = true;
		// Cleared so a revived enemy is not left frozen.
		isBusy = false;

		// Opens the 0.5 s death window used by FixedUpdate and the animations.
		lastDeathTS = Time.time;

		healthBar.gameObject.SetActive (false);

		DieOnTime stars = head.GetComponentInChildren <DieOnTime> ();
		if (stars) {
			Destroy (stars.gameObject);
		}

		// Only first deaths of non-bosses give exp; SMART_GUY gives 1.5×.
		if (!isRevived && !isBoss) {
			float deathExp = Singleton <GameController>.Instance.GetExpForDeath();

			exp += (!HasPerk(PerkHelper.SMART_GUY))? deathExp : deathExp * 1.5f;
		}

		Singleton <GameController>.Instance.EnemyDead ();

		GetComponent <AudioSource> ().Play ();

		isPlayerSeen = false;
		isSearching = false;
		isDamaging = false;

		// A stealthy enemy becomes visible when it dies.
		SetVisibility (true);

		GetComponent <Animator> ().enabled = false;
		dustSpawner.SetDPSToZero ();

		isEnraged = false;
		forcedRageFinishTS = 0f;
		statusIcon.sprite = null;

		// Drops a crown of the same class and clears boss status; the next Revive then scales
		// health as a normal enemy unless it is crowned again.
		if (isBoss) {
			GameObject crownClone = (GameObject) Instantiate (Singleton <PrefabsHelper>.Instance.fallenCrown, 
				crown.position, crown.rotation);
			crownClone.GetComponent <FallenCrownBehaviour> ().SetSprite (Singleton <CrownHelper>.Instance.crowns[crownClass]);
			crownClone.GetComponent <FallenCrownBehaviour> ().crownClass = crownClass;
			isBoss = false;

			crown.GetComponentInChildren <SpriteRenderer> ().enabled = false;
		}

		// The alive sprite is saved so Revive can restore it.
		if (deadSprite) {
			SpriteRenderer headSpriteRen = head.GetComponent <SpriteRenderer> ();
			aliveSprite = headSpriteRen.sprite;
			headSpriteRen.sprite = deadSprite;

			eyes.GetComponentInChildren <SpriteRenderer> ().enabled = false;
		}

		if (isCarryingBag) {
			// The bag pickup appears at the pivot's first child.
			Transform pivot = bagPivot.transform.GetChild (0);
			Instantiate (Singleton <PrefabsHelper>.Instance.bag, pivot.position, gameObject.transform.rotation);
			isCarryingBag = false;
			bagPivot.SetActive (false);

			Singleton<AdviceHelper>.Instance.ShowAdvice ("BagOpen");
		}

		if (!hasCustomAttack) {
			leftClawPivot.SetActive (false);
			rightClawPivot.SetActive (false);
		}
	}

	/// <summary>
	/// nextLevel true restores full health and clears isRevived; false is the perk revive, with
	/// reviveHealth of maxHealth and a call to EnemyRevived.
	/// </summary>
	public virtual void Revive(bool nextLevel = true) {
		isDead = false;
		// Opens the window that tilts the head back and refills the bar.
		lastDeathTS = Time.time;

		// Runs before maxHealth is computed, so isBoss as it stands after this call decides the
		// boss multiplier.
		Singleton<CrownHelper>.Instance.CheckForBoss (this);

		healthBar.gameObject.SetActive (true);

		if (nextLevel) {
			isRevived = false;
		} else {
			isRevived = true;
			Singleton <GameController>.Instance.EnemyRevived ();
		}

		// For example, level 10 with 100→290 gives 100 + 190·9/19 = 190; as a boss 285; with
		// TOUGH_GUY 342. The floor is taken before the multipliers.
		float lt = (level - 1f) / 19f;
		maxHealth = Mathf.Floor (Mathf.Lerp (maxHealthAtLevel1, maxHealthAtLevel20, lt));
		if (isBoss) {
			maxHealth *= bossHealthMultiplyer;
		}

		if (HasPerk (PerkHelper.TOUGH_GUY)) {
			maxHealth *= 1.2f;
		}

		health = (!nextLevel)? maxHealth * reviveHealth : maxHealth;
		healthBar.SetMax (maxHealth);
		// Splash thresholds restart from the new maxHealth.
		healthToSpawnSplash = maxHealth - splashSpawnDamageYield;

		if (deadSprite) {
			head.GetComponent <SpriteRenderer> ().sprite = aliveSprite;
			eyes.GetComponentInChildren <SpriteRenderer> ().enabled = true;
		}

		if (!hasCustomAttack) {
			leftClawPivot.SetActive (true);
			rightClawPivot.SetActive (true);
		}
	}

	public virtual bool HasPerk(int perk) {
		// Plain search of the active perk list.
		return activePerks.Contains (perk);
	}

	protected virtual void ActivatePerk () {
		if (availablePerksList.Count == 0) {
			Say ("No more perks!");
			return;
		}
			
		// Random pick from the remaining pool, removed so it cannot repeat.
		int newPerk = availablePerksList[Random.Range(0, availablePerksList.Count)];
		activePerks.Add (newPerk);
		availablePerksList.Remove (newPerk);

		string cName = string.Empty;
		if (className != string.Empty) {
			cName = " (" + className + ")";
		}
		Debug.Log (displayName + cName + " gets a perk \"" + Singleton <PerkHelper>.Instance.GetPerkName (newPerk) + "\"!");

		Singleton<AdviceHelper>.Instance.ShowAdvice ("Perk");
	}

	public virtual void LevelUp() {
		// Level 20 is the cap.
		if (level >= 20) {
			return;
		}

		if (exp < expForLevel) {
			return;
		}

		// Loops while exp reaches the threshold, up to level 20. Each level costs 10% more, e.g.
		// 100, then 110, then 121.
		while (exp >= expForLevel && level < 20) {
			level++;
			exp -= expForLevel;
			expForLevel *= 1.1f;

			// Same curve as Revive, but maxHealth is not touched here; the next Revive applies the
			// new level's health.
			float lt = (level - 1f) / 19f;
			damage = Mathf.Lerp (damageAtLevel1, damageAtLevel20, lt);
			attackDelay = Mathf.Lerp (attackDelayAtLevel1, attackDelayAtLevel20, lt);
			chargeDuration = Mathf.Lerp (chargeDurationAtLevel1, chargeDurationAtLevel20, lt);

			string cName = string.Empty;
			if (className != string.Empty) {
				cName = " (" + className + ")";
			}
			Debug.Log (displayName + cName + " just reached level " + level + "!");

			// Perks come at levels 3, 6, 9, 12, 15, 18 and 20. For example, jumping from 2 to 7
			// grants two, at 3 and at 6.
			if (new List <int> {3, 6, 9, 12, 15, 18, 20}.Contains (level)) {
				ActivatePerk ();
			}

			healthBar.SetLevel (level);
		}
	}

	public virtual void SetBossMode(int _crownClass) {
		// Shows the crown for this class; the boss stat changes come through DealDamage and the
		// next Revive.
		isBoss = true;
		crownClass = _crownClass;
		if (crown) {
			crown.GetComponentInChildren <SpriteRenderer> ().enabled = true;
			crown.GetComponentInChildren <SpriteRenderer> ().sprite = Singleton <CrownHelper>.Instance.crowns [crownClass];
		}

		Say ("I am the boss now!");

		Singleton<AdviceHelper>.Instance.ShowAdvice ("CrownOnLevel");
	}

	protected virtual void SetVisibility(bool isVisible) {
		// Only stealth enemies change; a stunned enemy keeps its current visibility.
		if (!HasPerk (PerkHelper.STEALTH)) {
			return;
		}

		if (isStunned) {
			return;
		}

		// Acts only on a real change, stamping the time so InvisibilityCheck fades over 0.5 s.
		if (isInvisible == isVisible) {
			visibilityChangedTS = Time.time;
			isInvisible = !isVisible;
		}
	}

	public virtual string GetFlavourText() {
		// No flavour lines gives an empty string.
		if (flavourLines.Length == 0) {
			return string.Empty;
		}
		return flavourLines [Random.Range(0, flavourLines.Length)];
	}

	public virtual string GetPerkList() {
		// Perk names joined with ", " in activation order; empty when there are none.
		string res = string.Empty;
		bool firstTimeFlag = true;
		foreach (int perk in activePerks) {
			if (firstTimeFlag) {
				res = Singleton<PerkHelper>.Instance.GetPerkName (perk);

				firstTimeFlag = false;
			} else {
				res = res + ", " + Singleton <PerkHelper>.Instance.GetPerkName (perk);
			}
		}
		return res;
	}

	public virtual void Say(object obj) {
		// Logs with the display name in brackets as a prefix.
		Debug.Log ("[" + displayName + "] : " + obj);
	}

}
