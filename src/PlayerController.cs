/*
 * Drives a player character. FixedUpdate handles movement, knockback, head lean, the hit tint,
 * aiming, status icons and damage over time, and Update turns input into potion use, the ability,
 * and charging or releasing the primary and secondary weapons. Damage drains a worn crown before
 * health and calls Die at zero health. Start must run first: it finds the head's child objects,
 * creates the primary and the backup secondary under the weapon pivot, and builds the lists that
 * later methods use without checks. Subclasses change behaviour through the virtual ability,
 * control-lock and invincibility hooks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class PlayerController : MonoBehaviour {

	public string displayName;
	public Sprite portrait;
	public Sprite winPortrait;

	[Header ("Stats")]
	public float speed;
	public float maxHealth;
	/// <summary>
	/// Current health. Start sets it to maxHealth, Damage lowers it, and HealPercent and Upgrade
	/// raise it; HealPercent clamps it to maxHealth.
	/// </summary>
	public float health;
	/// <summary>
	/// When true, popups give exact amounts (for example "25% healed"); otherwise they use generic
	/// wording.
	/// </summary>
	public bool canCount = true;
	public float agility;

	public int maxPotions;
	public int potions;
	public float potionHeal;

	/// <summary>
	/// Damage skips only the subtraction from health; the tint, sounds, metric and splash still
	/// happen.
	/// </summary>
	public bool godMode;

	[Header ("Weapon")]
	public GameObject startWeapon;
	public int startWeaponGrade;
	public GameObject startSecondary;
	public GameObject secondaryBackUp;
	protected GameObject weaponPivot;
	protected WeaponAim weaponAim;
	/// <summary>
	/// Sheathed copy of the primary, shown on the head while the secondary is drawn. DrawSecondary
	/// creates it, and HideSecondary and SetWeapon destroy it.
	/// </summary>
	protected GameObject hiddenWeapon;
	/// <summary>
	/// Sheathed copy of the secondary, shown on the head while the primary is drawn.
	/// </summary>
	protected GameObject hiddenSecondary;

	[Header ("Crown")]
	public bool isCrownOn;
	protected GameObject crown;
	/// <summary>
	/// While isCrownOn is true, this absorbs damage before health does; crownClass indexes the
	/// CrownHelper arrays.
	/// </summary>
	public float crownHealth;
	public int crownClass;

	[Header ("DeathSprites")]
    public Sprite deathBySpikes;
    public Sprite deathBySpears;
    public Sprite deathByAxe;
    public Sprite deathByDart;

    [Header ("Misc")]
	public Sprite customHand;
	public bool knowsMagic = true;
	public Sprite deadSprite;
	public Sprite deadEyes;
	public AudioClip[] painSounds;


	public GameObject weapon;
	public WeaponController weaponController;

	public GameObject secondaryWeapon;
	public SecondaryWeaponController secondaryWeaponController;
	protected GameObject secondaryBackUpWeapon;
	protected SecondaryWeaponController secondaryBackUpWeaponController;

	protected Vector2 movementControl;
	protected Vector2 aimDirection;

	protected Camera mainCamera;
	protected GameObject head;
	protected GameObject helmet;
	/// <summary>
	/// Horizontal eye offset in local units when aiming straight left or right.
	/// </summary>
	public float eyesMovement = 0.07f;
	protected GameObject eyes;

	protected bool isMoving;
	protected bool isHeadingRight;
	/// <summary>
	/// Time of the last change in the moving or facing state. HeadLean lerps by the time since
	/// then, so a lean settles within one second.
	/// </summary>
	protected float moveChangedTS;
	/// <summary>
	/// Set only during the level-finishing spin and cleared at the start of each FixedUpdate;
	/// IsAimDisabled reports it.
	/// </summary>
	protected bool isRotating;
	/// <summary>
	/// Set by UseAbility. FixedUpdate clears it and plays the recharge animation once CanUseAbility
	/// is true again.
	/// </summary>
	protected bool isAbilityUsed;

	public int hitNo;

	protected DustSpawner dustSpawner;
	protected SplashSpawner splashSpawner;

	public bool isDead;
	protected float lastDeathTS;
	/// <summary>
	/// Head roll target after death, either 270 or 90, picked in Start.
	/// </summary>
	protected float deathAngle;

	/// <summary>
	/// Active damage-over-time effects. AddDOT refreshes an existing DOT of the same type, so each
	/// type appears at most once.
	/// </summary>
	protected List<DOT> DOTs;
	protected List<StatusIcon> statusIcons;
	protected Transform statusIconsPivot;

	public GameObject statusIconObject;

	/// <summary>
	/// While Time.time is before throwBackFinishTS, FixedUpdate moves the player along this
	/// direction instead of reading input.
	/// </summary>
	protected Vector3 throwBackDirection;
	protected float throwBackSpeed;
	protected float throwBackFinishTS;

	/// <summary>
	/// Fraction removed from speed in GetRealSpeed. Zero means no slow, and AddSpeedReduction uses
	/// zero to tell a first slow from a stacked one.
	/// </summary>
	protected float speedReduction;
	protected float speedReductionFinishTS;

	public int healthUpgradesDropped;
	public int speedUpgradesDropped;
	public int agilityUpgradesDropped;
	public int potionsUpgradesDropped;
	/// <summary>
	/// One fifth of the starting maxHealth, set in Start; each health upgrade adds one such heart.
	/// For example, maxHealth 100 gives 20.
	/// </summary>
	public float healthPerHeart;
	/// <summary>
	/// One eighth of the starting speed. A speed upgrade adds this fixed step whatever value is
	/// passed to Upgrade.
	/// </summary>
	public float speedPerUpgrade;

	/// <summary>
	/// 1 selects the primary and 2 the secondary. It is set by the last charge button pressed and
	/// decides which weapon is drawn and whether the secondary slows movement.
	/// </summary>
	private int selectedWeapon = 1;
	/// <summary>
	/// Starts far in the past, so the half-second hit tint in FixedUpdate is off when play begins.
	/// </summary>
	public float lastDamageTS = -100f;

	protected virtual void Start () {
		mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		head = transform.FindChild("PlayerHead").gameObject;
		eyes = head.transform.FindChild("Eyes").gameObject;
		helmet = head.transform.FindChild("Helmet").gameObject;
		crown = head.transform.FindChild("Crown").gameObject;
		weaponPivot = head.transform.FindChild("PlayerWeaponPivot").gameObject;

		// A resource of -1 keeps the weapon's own starting resource.
		SetWeapon(startWeapon, startWeaponGrade, -1);
		// The backup secondary is always created, even without a start secondary, and before it,
		// since SetSecondary hides it; Update, DrawSecondary and HideSecondary use it without a
		// null check.
		SetSecondary(secondaryBackUp, -1, true);
		if (startSecondary) {
			SetSecondary(startSecondary);
		}
		weaponAim = weaponPivot.GetComponent<WeaponAim>();

		// Random.Range with int arguments returns 0 to 99, so 51 of the 100 values pick 270.
		deathAngle = (Random.Range(0, 100) <= 50) ? 270 : 90;

		splashSpawner = GetComponent<SplashSpawner>();
		dustSpawner = GetComponent<DustSpawner>();

		// Health is reset first, so the heart and speed steps below come from the inspector
		// values.
		health = maxHealth;
		healthPerHeart = health / 5;
		speedPerUpgrade = speed / 8;
		DOTs = new List<DOT>();

		statusIcons = new List<StatusIcon>();
		statusIconsPivot = transform.FindChild("StatusIconsPivot");
	}
	
	protected void FixedUpdate () {
		isRotating = false;
		// While control is locked, only the level-finishing spin runs; movement, DOT ticks and
		// icon layout all pause.
		if (Singleton<GameController>.Instance.isControlDisabled()) {
			if(Singleton<GameController>.Instance.isFinishingLevel){
				// Each step covers a fixed share of the remaining distance to the portal; with
				// fixedDeltaTime 0.02 that is 16%.
				transform.position = Vector3.Lerp (transform.position, Singleton<PortalBehaviour>.Instance.transform.position, Time.fixedDeltaTime * 8);

				float duration = Singleton<GameController>.Instance.regularFinishingDuration;
				// The spin rate ramps from 30% to full over the finishing duration; Mathf.Lerp
				// clamps the factor at 1.
				float multi = Mathf.Lerp(.3f, 1, (Time.time - Singleton<GameController>.Instance.levelFinishedTS) / duration);
				// Twelve full turns spread over the duration at full rate. For example, a duration
				// of 2 with steps of 0.02 gives 4320 / 2 * 0.02 = 43.2 degrees per step, times
				// multi.
				float angle = 360*12 / duration * Time.fixedDeltaTime * multi;
				head.transform.Rotate(0, 0, angle);
				weaponPivot.transform.Rotate(0, 0, angle);
				isRotating = true;
			}
			return;
		}

		if (isDead) {
			Vector3 flippedHead = head.transform.rotation.eulerAngles;
			// The factor is the time since death, so the head eases from its current angle toward
			// deathAngle and arrives after one second.
			float headAngle = Mathf.Lerp(flippedHead.z, deathAngle, Time.time - lastDeathTS);
			head.transform.rotation = Quaternion.Euler (new Vector3(0, 0, headAngle));

			// Clears any hit tint that was active at death.
			helmet.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
			eyes.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
		} else {
			if (isAbilityUsed && CanUseAbility()) {
				transform.FindChild("AbilityRecharge").GetComponent<Animator>().Play("AbilityRechargeClip");
				isAbilityUsed = false;
			}
			AbilityAction();

			// расчет замедления
			if (Time.time > speedReductionFinishTS) {
				speedReduction = 0;
				RemoveStatusIcon("Speed reduction");
			}

			// During knockback, input and AbilityCheck are skipped. The division by 1000 means
			// speeds are thousandths of a unit per fixed step.
			if (Time.time < throwBackFinishTS) {
				dustSpawner.SetDPSToHigh();
				transform.Translate(throwBackDirection.normalized * throwBackSpeed / 1000);
			} else {
				float vertical = Input.GetAxis("Vertical");
				float horizontal = Input.GetAxis("Horizontal");
				movementControl = new Vector2 (horizontal, vertical);
				// Normalizing keeps diagonal input from being faster; zero input stays zero.
				movementControl.Normalize();
				if (IsMoving()) {
					dustSpawner.SetDPSToHigh();
				} else {
					dustSpawner.SetDPSToZero();
				}

                // AbilityCheck runs even when IsControlDisabled blocks leaning and movement.
                AbilityCheck();
                if (!IsControlDisabled())
                {
                    HeadLean(movementControl);

                    // Movement is applied per fixed step and not scaled by time: a real speed of
                    // 50 moves 0.05 units each FixedUpdate.
                    transform.Translate(movementControl * GetRealSpeed() / 1000);
                }
			}
				
			if(Time.time < lastDamageTS + .5f){
				// Green and blue rise from 0.6 to 1 over half a second after a hit; 0.25 s after a
				// hit they are 0.8.
				float colorComp = Mathf.Lerp(.6f, 1, (Time.time - lastDamageTS) / .5f);
				helmet.GetComponent<SpriteRenderer>().color = new Color(1, colorComp, colorComp);
				eyes.GetComponent<SpriteRenderer>().color = new Color(1, colorComp, colorComp);
			} else {
				helmet.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
				eyes.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
			}

			// CheckDOTDamage runs last in the step; if it kills the player, the death branch takes
			// over next step.
			UpdateDirection();
			AdjustStatusIcons();
			CheckDOTDamage();
		}
	}

	protected virtual bool IsMoving(){
		return movementControl.magnitude > 0;
	}

	/// <summary>
	/// Ability and lock hooks. The base player has no ability, so CanUseAbility is false and Update
	/// never calls UseAbility unless a subclass overrides it.
	/// </summary>
	protected virtual void AbilityAction(){}

	protected virtual void AbilityCheck(){

	}

	protected virtual bool IsControlDisabled() {
		return false;
	}

    protected virtual bool IsActionsDisabled()
    {
        return false;
    }

    /// <summary>
    /// True only during the level-finishing spin, unless a subclass overrides it.
    /// </summary>
    public virtual bool IsAimDisabled() {
		return isRotating;
	}

	protected virtual bool CanUseAbility() {
		return false;
	}

	protected virtual void UseAbility() {
		isAbilityUsed = true;
	}

	/// <summary>
	/// The multipliers combine. For example, speed 60 with a weapon penalty of 0.25 and a slow of
	/// 0.5 gives 60 * 0.75 * 0.5 = 22.5. The secondary's reduction counts only while it is
	/// selected.
	/// </summary>
	public float GetRealSpeed() {
		float speedReductionBySecondary = 0;
		if (secondaryWeaponController && selectedWeapon == 2) {
			speedReductionBySecondary = secondaryWeaponController.GetSpeedReduction();
		}
		return speed * (1 - weaponController.GetPenalty()) * (1 - speedReduction) * (1 - speedReductionBySecondary);
	}

	protected void Update(){
        // Input is ignored under the global control lock, after death, or when a subclass disables
        // actions.
        if (Singleton<GameController>.Instance.isControlDisabled() || isDead || IsActionsDisabled()) return;

        if (Input.GetKeyDown(KeyCode.F) || GamepadHelper.DrinkPotion())
        {
            if (!Singleton<GameController>.Instance.ClicksDisabled())
            {
                UsePotion();
            }
        }

        // The ability fires when Space is released, not when it is pressed.
        if (CanUseAbility()) {
			if (Input.GetKeyUp(KeyCode.Space) || GamepadHelper.UseAbility()) {
				UseAbility();
			}
		}

		if (Input.GetKeyDown(KeyCode.Mouse0) || GamepadHelper.Charge()) {
			selectedWeapon = 1;
		}

		if (Input.GetKeyDown(KeyCode.Mouse1) || GamepadHelper.SecondaryCharge()) {
			selectedWeapon = 2;
		}

		// The drawn weapon follows the selection every frame. DrawSecondary and HideSecondary
		// return early while an attack is launched, so a swap waits until it ends.
		if (selectedWeapon == 1) HideSecondary();
		else DrawSecondary();

		// атака
		if ((Input.GetKey(KeyCode.Mouse0) && !Singleton<GameController>.Instance.ClicksDisabled()) || GamepadHelper.Charge()) {
			if (!weaponController.IsActive()) {
				weaponController.Charge();
			}
		} else if (weaponController.isCharged || weaponController.isCharging) {
			if (!weaponController.isAttackAllowed) {
				weaponController.Attack();
                hitNo++;
			}
		}

		// Holding charges the main secondary if it is usable, otherwise the backup. Releasing
		// attacks with whichever one is active, checking the main secondary first.
		if ((Input.GetKey(KeyCode.Mouse1) && !Singleton<GameController>.Instance.ClicksDisabled()) || GamepadHelper.SecondaryCharge()) {
			if (IsSecondaryAvailable()) {
				if (!secondaryWeaponController.IsActive()) {
					secondaryWeaponController.Charge();
				}
			} else {
				if (!secondaryBackUpWeaponController.IsActive()) {
					secondaryBackUpWeaponController.Charge();
				}
			}
		} else {
			if (IsSecondaryAvailable() && secondaryWeaponController.IsActive()) {
				secondaryWeaponController.Attack();
			} else if (secondaryBackUpWeaponController.IsActive()) {
				secondaryBackUpWeaponController.Attack();
			}
		}
	}

	/// <summary>
	/// Switches to the secondary. It puts a sheathed copy of the primary, at its grade, on the
	/// head, hides the primary, and activates the main secondary or, when that is unusable, the
	/// backup. Draw runs only on the inactive-to-active change, so it runs once per swap.
	/// </summary>
	protected void DrawSecondary() {
		if (weaponController.isAttackLaunched) return;
		if (!hiddenWeapon) {
			hiddenWeapon = Instantiate(weaponController.sheathedObject, head.transform.position, head.transform.rotation) as GameObject;
			hiddenWeapon.transform.parent = head.transform;
			hiddenWeapon.GetComponent<SheathedWeaponBehaviour>().grade = weaponController.currentGradeId;
		}
		weapon.SetActive(false);

		if (hiddenSecondary) Destroy(hiddenSecondary);
		if (IsSecondaryAvailable()) {
			if (!secondaryWeapon.activeSelf) {
				secondaryWeapon.SetActive(true);
				secondaryWeaponController.Draw();

				secondaryBackUpWeapon.SetActive(false);
			}
		} else {
			if (!secondaryBackUpWeapon.activeSelf) {
				secondaryBackUpWeapon.SetActive(true);
				secondaryBackUpWeaponController.Draw();

				if (secondaryWeapon) {
					secondaryWeapon.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Switches back to the primary. It waits while either secondary is mid-attack or the main
	/// secondary refuses to hide, then hides both secondaries and shows a sheathed copy of the main
	/// secondary.
	/// </summary>
	protected void HideSecondary() {
		if (secondaryWeapon && secondaryWeapon.activeSelf && secondaryWeaponController.isAttackLaunched) return;
		if (secondaryWeaponController && !secondaryWeaponController.CanHide()) return;

		if (secondaryBackUpWeapon.activeSelf && secondaryBackUpWeaponController.isAttackLaunched) return;

		if (!weapon.activeSelf) {
			weapon.SetActive(true);
			weaponController.Draw();
		}

		if (secondaryWeapon) {
			secondaryWeapon.SetActive(false);
		}
		secondaryBackUpWeapon.SetActive(false);
		if (hiddenWeapon) Destroy(hiddenWeapon);
		if (secondaryWeapon && !hiddenSecondary) {
			hiddenSecondary = Instantiate(secondaryWeaponController.sheathedObject, head.transform.position, head.transform.rotation) as GameObject;
			hiddenSecondary.transform.parent = head.transform;
		}
	}

	/// <summary>
	/// A subclass can return true to make OnTriggerStay2D ignore every hazard.
	/// </summary>
	public virtual bool IsInvincible() {
		return false;
	}

	/// <summary>
	/// This runs on every physics step while overlapping, so each hazard hits only once through its
	/// own flag: enemies handle it in DealDamage, traps clear isDamaging, and an AOE records the
	/// player in damaged.
	/// </summary>
	protected void OnTriggerStay2D(Collider2D other){
        if (IsInvincible()) return;

		if (other.gameObject.tag . Equals ("EnemyWeapon")){
			EnemyBehaviour target = other.gameObject.GetComponentInParent<EnemyBehaviour>();
			if(target.isDamaging){
				target.DealDamage();
			}
		}

		else if (other.gameObject.tag . Equals ("Trap")){
			TrapBehaviour target = other.gameObject.GetComponentInParent<TrapBehaviour>();
			if(target.isDamaging){
				Damage(target.damage, target.displayName);
				target.isDamaging = false;
				if (target.throwbackSpeed != 0) {
					// The push points from the trap's centre toward the player.
					Vector3 direction = transform.position - target.gameObject.transform.position;
					ThrowBack(direction, target.throwbackSpeed, target.throwbackDuration);
				}
			}
		}

		else if (other.gameObject.tag . Equals ("AOE")){
			AOEBehaviour target = other.GetComponentInParent<AOEBehaviour>();
			if (target.isDamaging(gameObject)) {
				target.damaged.Add(gameObject);
				Damage(target.damage, target.owner);
				ThrowBack((transform.position - other.gameObject.transform.position).normalized, target.playerThrowBackSpeed, target.playerThrowBackDuration);
			}
		}
	}

	/// <summary>
	/// A nonzero gamepad stick takes precedence over the mouse as the aim point.
	/// </summary>
	protected virtual void UpdateDirection() {
		Vector3 point;
		Vector3 stickPosition = GamepadHelper.GetAim();
		if (stickPosition.magnitude > 0) {
			point = transform.position + stickPosition;
		} else {
			point = mainCamera.ScreenToWorldPoint(Input.mousePosition);
		}
		aimDirection = point - transform.position;
		weaponAim.SetTargetPosition(point);
		transform.FindChild("PlayerTargetPivot").GetComponent<WeaponAim>().SetTargetPosition(point);

		float magnitude = Mathf.Sqrt(aimDirection.x * aimDirection.x + aimDirection.y * aimDirection.y);
		// x is the horizontal part of the unit aim vector, from -1 to 1. The eyes shift by
		// eyesMovement * x and narrow by up to 10%; aiming straight right with 0.07 gives an
		// offset of 0.07 and a scale of 0.9.
		float x = aimDirection.x / magnitude;
		float y = eyes.transform.localPosition.y;
		eyes.transform.localPosition = new Vector2(eyesMovement * x, y);
		eyes.transform.localScale = new Vector3 (1 - .1f * Mathf.Abs(x), 1, 1);

		float normalized = aimDirection.x / aimDirection.magnitude;
		// The crown tilts by up to 15 degrees either way, following the same horizontal factor.
		float crownAngle = (15 * normalized);
		crown.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, crownAngle));
	}

	/// <summary>
	/// Input above 0.5 counts as moving. Moving right leans the head -5 degrees, moving left +5,
	/// and standing still returns it upright. Any change resets moveChangedTS, so the lerp factor
	/// restarts from 0.
	/// </summary>
	protected void HeadLean(Vector3 movement){
		if (movement.magnitude > 0.5f) {
			if (!isMoving) {
				moveChangedTS = Time.time;
			}
			isMoving = true;
		} else {
			if (isMoving) {
				moveChangedTS = Time.time;
			}
			isMoving = false;
		}

		if (movement.x > 0) {
			if (!isHeadingRight) {
				moveChangedTS = Time.time;
			}
			isHeadingRight = true;
		} else if (movement.x < 0) {
			if (isHeadingRight) {
				moveChangedTS = Time.time;
			}
			isHeadingRight = false;
		}

		Quaternion newRot;
		if (!isMoving) {
			newRot = Quaternion.Euler(new Vector3(0, 0, 0));
		} else if (isHeadingRight) {
			newRot = Quaternion.Euler(new Vector3(0, 0, -5));
		} else {
			newRot = Quaternion.Euler(new Vector3(0, 0, 5));
		}

		head.transform.rotation = Quaternion.Lerp(head.transform.rotation, newRot, Time.time - moveChangedTS);
	}

	/// <summary>
	/// After death, a hit only makes a splash. A crown absorbs first: if its health exceeds the
	/// damage it takes all of it, if equal it breaks with no health lost, and if lower it breaks
	/// and the rest passes through. For example, crown 10 and damage 25 leaves 15 for health.
	/// </summary>
	public void Damage(float dmg, string killer = "", bool isDOTdamage = false) {
		if (isDead) {
			splashSpawner.SpawnSmallSplash();
			return;
		}
		if (isCrownOn) {
			if (crownHealth > dmg) {
				crownHealth -= dmg;
								// Below half its class's full health, the crown shows its damaged
								// sprite.
								if (crownHealth < Singleton<CrownHelper>.Instance.crownHealthPerClass[crownClass] * .5f) {
										crown.GetComponentInChildren<SpriteRenderer> ().sprite = Singleton<CrownHelper>.Instance.damagedCrowns [crownClass];
								}
				if(!isDOTdamage) GetComponent<AudioSource>().PlayOneShot(Singleton<CrownHelper>.Instance.crownHit);
				return;
			} else if (crownHealth == dmg) {
				DropCrown(true);
				GetComponent<AudioSource>().PlayOneShot(Singleton<CrownHelper>.Instance.crownHit);
				return;
			}
			else {
				dmg -= crownHealth;
				DropCrown(true);
				GetComponent<AudioSource>().PlayOneShot(Singleton<CrownHelper>.Instance.crownHit);
			}
		}
		if (!godMode) {
			health -= dmg;
		}
		lastDamageTS = Time.time;
		// The metric records the damage after crown absorption, even in godMode.
		Singleton<StatisticsHelper>.Instance.UpdateMetric ("Damage received", dmg, Metric.TYPE_DEFAULT);
		if(!isDOTdamage) GetComponent<AudioSource>().PlayOneShot(painSounds[Random.Range(0, painSounds.Length)]);

		if (health <= 0) {
			Die(killer);
		} else {
			splashSpawner.SpawnSmallSplash();
			// The potion hint appears once health falls to 30% of max or lower.
			if (health <= maxHealth * .3f)
				Singleton<AdviceHelper>.Instance.ShowAdvice ("PotionHint");
		}
		Singleton<RTInterface>.Instance.UpdateHearts();
	}

	/// <summary>
	/// An empty killer skips the "Killed by" metric but is still passed to GameController. The
	/// weapons are destroyed; the sheathed copies on the head are not touched here.
	/// </summary>
	public virtual void Die(string killer) {
		isDead = true;
		lastDeathTS = Time.time;
		splashSpawner.SpawnBigSplash();
		if(killer != string.Empty) Singleton<StatisticsHelper>.Instance.UpdateMetric("Killed by :" + killer, 1, Metric.TYPE_COUNTING);
		Singleton<GameController>.Instance.PlayerDead(killer);

		Destroy(weapon);
		Destroy(secondaryWeapon);
		Destroy(secondaryBackUpWeapon);
		dustSpawner.SetDPSToZero();

		// A dead sprite replaces the helmet and hides the eyes; otherwise dead eyes alone are used
		// if set.
		if (deadSprite) {
			helmet.GetComponent<SpriteRenderer>().sprite = deadSprite;
			eyes.SetActive(false);
		} else if (deadEyes) {
			eyes.GetComponent<SpriteRenderer> ().sprite = deadEyes;
		}
	}

	/// <summary>
	/// A broken crown spawns a broken-crown visual. An unbroken one spawns a fallen crown carrying
	/// its sprite, class and remaining health, truncated to int, for a later PutCrownOn.
	/// </summary>
	public void DropCrown(bool broken) {
		crown.GetComponentInChildren<SpriteRenderer>().enabled = false;
		isCrownOn = false;

		if (broken) {
			GameObject newCrown = Instantiate(Singleton<CrownHelper>.Instance.droppedCrown, crown.transform.position, crown.transform.rotation) as GameObject;
			newCrown.GetComponentInChildren<SpriteRenderer>().sprite = Singleton<CrownHelper>.Instance.brokenCrowns[crownClass];
			GetComponent<AudioSource>().PlayOneShot(Singleton<CrownHelper>.Instance.crownBreak);
		} else {
			GameObject newCrown = Instantiate(Singleton<PrefabsHelper>.Instance.fallenCrown, crown.transform.position, crown.transform.rotation) as GameObject;
			newCrown.GetComponent<FallenCrownBehaviour>().SetSprite(crown.GetComponentInChildren<SpriteRenderer>().sprite);
			newCrown.GetComponent<FallenCrownBehaviour>().crownClass = crownClass;
			newCrown.GetComponent<FallenCrownBehaviour>().crownHealth = (int) crownHealth;
		}
	}

	/// <summary>
	/// A crown already worn is dropped unbroken first. A _crownHealth of -1 means the class's full
	/// health.
	/// </summary>
	public void PutCrownOn(Sprite sprite, int _crownClass, int _crownHealth) {
		if (isCrownOn) {
			DropCrown(false);
		}
		crown.GetComponentInChildren<SpriteRenderer>().enabled = true;
		crown.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
		isCrownOn = true;
		crownClass = _crownClass;
		crownHealth = _crownHealth == -1 ? Singleton<CrownHelper>.Instance.crownHealthPerClass[crownClass] : _crownHealth;
		Singleton<AdviceHelper>.Instance.ShowAdvice("CrownPickUp");
		GetComponent<AudioSource>().PlayOneShot(Singleton<CrownHelper>.Instance.crownPickUp);
	}

	/// <summary>
	/// Health and speed upgrades add the fixed steps from Start, while agility adds its argument.
	/// Potions are clamped to the new maximum: max 3 and 2 held plus 2 more gives 3.
	/// </summary>
	public void Upgrade(float healthUpgrade, float agilityUpgrade, float speedUpgrade, float morePotions, float potionsUpgrade, float repair, float ammo) {
        if (healthUpgrade > 0) {
            Singleton<RTInterface>.Instance.ShowPopup("HeartsPopup", "one more heart");
            maxHealth += healthPerHeart;
            health += healthPerHeart;
            Singleton<RTInterface>.Instance.UpdateHearts();
		}
		if (agilityUpgrade > 0) {
			Singleton<RTInterface>.Instance.ShowPopup("UpgradePopup", "agility improved");
			agility += agilityUpgrade;
		}
		if (speedUpgrade > 0) {
			Singleton<RTInterface>.Instance.ShowPopup("UpgradePopup", "speed improved");
			speed += speedPerUpgrade;
		}
		maxPotions += (int)potionsUpgrade;
		potions += (int)morePotions;
		if (potions > maxPotions) potions = maxPotions;
		if (potionsUpgrade > 0) {
			Singleton<RTInterface>.Instance.ShowPopup("PotionsPopup", "larger bottle");
		} else if (morePotions > 0) {
			if (canCount) {
				Singleton<RTInterface>.Instance.ShowPopup("PotionsPopup", "two potions");
			} else {
				Singleton<RTInterface>.Instance.ShowPopup("PotionsPopup", "more potions");
			}
		}
		if (repair > 0) {
			// Below 75% of capacity, repair adds that percent of capacity, floored and capped. For
			// example, capacity 200, current 100 and repair 30 gives 160. Otherwise the weapon
			// tries to upgrade.
			if (weaponController.currentResource < weaponController.resource * 0.75f) {
				weaponController.currentResource += Mathf.Floor(weaponController.resource * (repair / 100));
				if (weaponController.currentResource > weaponController.resource) {
					weaponController.currentResource = weaponController.resource;
					Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "fully repaired");
				} else if (canCount) {
					Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "" + repair + "% repaired");
				} else {
					Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "repaired");
				}
				Singleton<AdviceHelper>.Instance.ShowAdvice("Repair");
			} else {
				int previousGrade = weaponController.currentGradeId;
				weaponController.Upgrade();
				// If the grade did not change, the weapon is refilled; if it upgraded, it starts
				// at 25% of the new grade's resource.
				if (previousGrade == weaponController.currentGradeId) {
					weaponController.currentResource = Mathf.Floor(weaponController.resource);
					Singleton<AdviceHelper>.Instance.ShowAdvice("Repair");
					Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "fully repaired");
				} else {
					weaponController.currentResource = Mathf.Floor(weaponController.resource * (25.0f / 100));
					Singleton<AdviceHelper>.Instance.ShowAdvice("RepairUpgrade");
					Singleton<RTInterface>.Instance.ShowPopup("WeaponPopup", "upgraded");
				}
			}
		}
		if (ammo > 0 && secondaryWeaponController.isRechargable) {
			// Ammo is a percentage of maxAmmo, floored: maxAmmo 10 with 25 gives 2. It is not
			// capped here.
			int addedAmmo =  Mathf.FloorToInt (secondaryWeaponController.maxAmmo * ammo / 100);
			secondaryWeaponController.currentAmmo += addedAmmo;
			if (canCount) {
				Singleton<RTInterface>.Instance.ShowPopup("SecondaryPopup", addedAmmo + " " + secondaryWeaponController.ammoName + "s");
			} else {
				Singleton<RTInterface>.Instance.ShowPopup("SecondaryPopup", "more " + secondaryWeaponController.ammoName + "s");
			}
		}
	}

	/// <summary>
	/// With no potions it does nothing. Otherwise it heals potionHeal percent and clears every DOT
	/// and its icon.
	/// </summary>
	public void UsePotion(){
        if (potions == 0)
        {
            return;
        }
        potions--;
		HealPercent (potionHeal);
		Singleton<StatisticsHelper>.Instance.UpdateMetric ("Potions drank", 1, Metric.TYPE_DEFAULT);
		transform.FindChild("Sound_PotionDrink").gameObject.GetComponent<AudioSource>().Play();

		// удаляем все DOT
		List<DOT> toDelete = new List<DOT>();
		// Looping over a copy lets DOTs be changed inside the loop; removing from a List while
		// enumerating it throws.
		toDelete.AddRange(DOTs);
		foreach (DOT dot in toDelete) {
			DOTs.Remove(dot);
			RemoveStatusIcon(dot.type);
			Debug.Log("Removing " + dot.type);
		}
	}

	/// <summary>
	/// The heal is rounded: maxHealth 100 at 35% adds 35. "Fully healed" shows only when the heal
	/// would pass the maximum, and the metric records the real gain after clamping.
	/// </summary>
	public void HealPercent(float percent) {
		if (percent <= 0) return;
		float healAmount = Mathf.Round(maxHealth * (percent / 100));
		float previousHealth = health;
		health += healAmount;
		if (health > maxHealth) {
			health = maxHealth;
			Singleton<RTInterface>.Instance.ShowPopup("HeartsPopup", "fully healed");
		} else if (canCount) {
			Singleton<RTInterface>.Instance.ShowPopup("HeartsPopup", "" + percent + "% healed");
		} else {
			Singleton<RTInterface>.Instance.ShowPopup("HeartsPopup", "healed");
		}
		Singleton<StatisticsHelper>.Instance.UpdateMetric ("Health recovered", health - previousHealth, Metric.TYPE_DEFAULT);
		Singleton<RTInterface>.Instance.UpdateHearts();
	}

	/// <summary>
	/// A DOT returning -1 is removed with its icon, and a positive value deals quiet DOT damage. A
	/// copy is iterated because DOTs changes inside the loop.
	/// </summary>
	protected void CheckDOTDamage() {
		List<DOT> dotsToDelete = new List<DOT>();
		dotsToDelete.AddRange(DOTs);
		foreach (DOT dot in dotsToDelete) {
			float dmg = dot.GetDamage();
			if (dmg == -1) {
				DOTs.Remove(dot);
				RemoveStatusIcon(dot.type);
				Debug.Log("Removing " + dot.type);
			} else if (dmg > 0) {
				Damage(dmg, dot.owner, true);
			}
		}
	}

	/// <summary>
	/// A new knockback replaces any running one. Zeroing z keeps the motion in the 2D plane.
	/// </summary>
	public void ThrowBack(Vector3 direction, float speed, float duration) {
		direction.z = 0;
		throwBackDirection = direction;
		throwBackSpeed = speed;
		throwBackFinishTS = Time.time + duration;
	}

	/// <summary>
	/// The metric counts every call, refreshes included. An icon is added only for a new type.
	/// </summary>
	public void AddDOT(string type, float duration, float interval, float damage, string owner) {
		Singleton<StatisticsHelper>.Instance.UpdateMetric ("DOTs received", 1, Metric.TYPE_DEFAULT);
		if (CheckForDOTType(type)) {
			Debug.Log("Existing DOT");
			DOT existingDot = FindDOT(type);
			existingDot.Update(duration, interval, damage, owner);
		} else {
			Debug.Log("New DOT");
			DOT dot = new DOT(type, duration, interval, damage, owner);
			DOTs.Add(dot);
			AddStatusIcon(dot.type, dot.icon);
		}
	}

	public DOT FindDOT(string type) {
		foreach(DOT dot in DOTs) {
			if (dot.type == type) return dot;
		}
		return null;
	}

	protected bool CheckForDOTType(string type) {
		foreach(DOT dot in DOTs) {
			if (dot.type == type) return true;
		}
		return false;
	}

	/// <summary>
	/// A first slow sets its percent and end time. While slowed, the stronger percent is kept and
	/// the new duration extends the end: 0.3 for 2 s, then 0.5 for 1 s, gives 0.5 until 3 s after
	/// the first.
	/// </summary>
	public void AddSpeedReduction(float percent, float duration) {
		if (speedReduction == 0) {
			speedReduction = percent;
			speedReductionFinishTS = Time.time + duration;
			AddStatusIcon("Speed reduction", Singleton<AdditionalSpritesHelper>.Instance.icon_slow);
		} else {
			speedReduction = Mathf.Max(speedReduction, percent);
			speedReductionFinishTS += duration;
		}
	}

	protected void AddStatusIcon(string name, Sprite icon) {
		StatusIcon newIcon = new StatusIcon(name, icon);
		newIcon.obj = Instantiate(statusIconObject, statusIconsPivot.position, statusIconsPivot.rotation) as GameObject;
		newIcon.obj.transform.parent = statusIconsPivot;
		newIcon.obj.GetComponent<StatusIconBehaviour>().SetIcon(newIcon.icon);
		statusIcons.Add(newIcon);
	}

	/// <summary>
	/// Removes only the first icon with that name. Returning right after Remove stops the
	/// enumeration before the changed list is read again.
	/// </summary>
	protected void RemoveStatusIcon(string name) {
		foreach(StatusIcon icon in statusIcons) {
			if (icon.name == name) {
				statusIcons.Remove(icon);
				icon.Destroy();
				return;
			}
		}
	}

	protected void AdjustStatusIcons() {
		// Icons fan out 30 degrees apart, centred on 0: three icons sit at -30, 0 and 30, and one
		// sits at 0.
		float angleStep = 30;
		float totalWidth = (statusIcons.Count - 1) * angleStep;
		float firstIconAngle = -totalWidth / 2;

		int i = 0;
		foreach(StatusIcon icon in statusIcons) {
			StatusIconBehaviour sib = icon.obj.GetComponent<StatusIconBehaviour>();
			sib.angle = firstIconAngle + i * angleStep;
			i++;
		}
	}

	public void ChangeWeapon(GameObject newWeapon, int grade, float resource = -1) {
		Destroy(weapon);
		SetWeapon(newWeapon, grade, resource);
	}

	/// <summary>
	/// The grade is applied before the optional resource override, and -1 keeps the grade's
	/// default. The old sheathed copy is destroyed so the next draw shows the new weapon. A custom
	/// hand replaces every child sprite named "hand".
	/// </summary>
	protected virtual GameObject SetWeapon(GameObject newWeapon, int grade, float resource = -1) {
		GameObject pawn = Instantiate(newWeapon, weaponPivot.transform.position, weaponPivot.transform.rotation) as GameObject;
		pawn.transform.parent = weaponPivot.transform;
		weapon = pawn;
		Destroy(hiddenWeapon);
		weaponController = pawn.GetComponent<WeaponController>();
		weaponController.ChangeToGrade(grade);
		if (resource > -1) {
			weaponController.currentResource = resource;
		}
		if (customHand) {
			SpriteRenderer[] renderers = pawn.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer r in renderers) {
				if (r.gameObject.name == "hand") {
					r.sprite = customHand;
				}
			}
		}

		return pawn;
	}

	public void ChangeSecondary(GameObject newSecondary, int ammo = -1) {
		Destroy(secondaryWeapon);
		SetSecondary(newSecondary, ammo);
	}

	/// <summary>
	/// A backup is stored in its own fields. A main secondary hides the backup, drops the old
	/// sheathed copy, and takes ammo unless it is -1.
	/// </summary>
	public virtual GameObject SetSecondary(GameObject newSecondary, int ammo = -1, bool isBackUp = false) {
		GameObject pawn = Instantiate(newSecondary, weaponPivot.transform.position, weaponPivot.transform.rotation) as GameObject;
		pawn.transform.parent = weaponPivot.transform;
		if (isBackUp) {
			secondaryBackUpWeapon = pawn;
			secondaryBackUpWeaponController = pawn.GetComponent<SecondaryWeaponController>();
		} else {
			secondaryBackUpWeapon.SetActive(false);
			Destroy(hiddenSecondary);
			secondaryWeapon = pawn;
			secondaryWeaponController = pawn.GetComponent<SecondaryWeaponController>();
			if (ammo != -1) {
				secondaryWeaponController.currentAmmo = ammo;
			}
		}
		if (customHand) {
			SpriteRenderer[] renderers = pawn.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer r in renderers) {
				if (r.gameObject.name == "hand") {
					r.sprite = customHand;
				}
			}
		}

		return pawn;
	}

	/// <summary>
	/// Once the secondary is destroyed, IsSecondaryAvailable returns false and the backup takes its
	/// place.
	/// </summary>
	public void DropSecondary() {
		Destroy(secondaryWeapon);
	}

	/// <summary>
	/// Usable if it exists and is either mid-action, ignoring ammo, or does not need ammo or still
	/// has some.
	/// </summary>
	protected bool IsSecondaryAvailable() {
		if (!secondaryWeapon) return false;
		if (secondaryWeaponController.IsActive()) return true;
		if ((secondaryWeaponController.isNeedAmmo) && (secondaryWeaponController.currentAmmo <= 0)) return false;
		return true;
	}
}
