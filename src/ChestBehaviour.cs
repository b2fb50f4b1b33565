/*
 * Runs a chest that the player opens with the interact key or gamepad button while inside its
 * trigger. Opening drops one weighted random pick-up: a stat upgrade, a primary weapon or a
 * secondary weapon. Start caches the lid, shine and pivot children, closes the chest and builds
 * the unlocked weapon lists; Reset clears the pick-up, rebuilds those lists and defers Close to
 * the next FixedUpdate. Taking a weapon leaves the player's old one in the chest, while upgrades
 * and ammo refills empty it. The isPickUpWeapon and isPickUpSecondary flags set during the drop
 * choose the use path.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestBehaviour : MonoBehaviour {
	private GameObject openLid;
	private GameObject shine;
	private GameObject closedLid;
	private Transform pickUpPivot;

	private bool isOpened;
	private bool resetting;
	private bool isPlayerHere;
	/// <summary>
	/// Together with actionDelay this throttles presses; it is updated only when a press made in
	/// range is handled.
	/// </summary>
	private float lastActionTS;
	public float actionDelay;

	[Header("Collections")]
	public GameObject[] upgrades;
	public GameObject[] weapon;
	/// <summary>
	/// Copies of the prefab arrays that keep only the entries the progression has unlocked, rebuilt
	/// by UpdateContent on Start and on Reset.
	/// </summary>
	private List<GameObject> unlockedWeapon;
	public GameObject[] secondaryWeapon;
	private List<GameObject> unlockedSecondary;

	private GameObject pickUp;

	private bool isPickUpHere;
	private bool isPickUpWeapon;
	private bool isPickUpSecondary;

	[Header("Chances")]
	public int upgradeChance;
	public int weaponChance;
	public int secondaryWeaponChance;

	private PlayerController player;

	void Start () {
		openLid = transform.FindChild("Chest_Opened").gameObject;
		shine = transform.FindChild("Chest_Shine").gameObject;
		closedLid = transform.FindChild("Chest_Closed").gameObject;
		pickUpPivot = transform.FindChild("PickUpPivot");
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		Close();
		UpdateContent();
	}

	/// <summary>
	/// Starts from full copies and removes each locked prefab; List.Remove does nothing for an item
	/// already gone.
	/// </summary>
	void UpdateContent () {
		unlockedWeapon = new List<GameObject>(weapon);
		string removedNames = string.Empty;
		foreach (GameObject weap in weapon) {
			PickUpWeaponBehaviour pick = weap.GetComponent<PickUpWeaponBehaviour>();
			string unlock = pick.unlock;
			if (!Singleton<ProgressionHelper>.Instance.IsUnlocked(unlock)) {
				unlockedWeapon.Remove(weap);
				removedNames += unlock + ", ";
			}
		}
		if (removedNames.Length > 0) {
			Debug.Log("Removing " + removedNames + "from weapon list");
		}

		unlockedSecondary = new List<GameObject>(secondaryWeapon);
		removedNames = string.Empty;
		foreach (GameObject weap in secondaryWeapon) {
			PickUpSecondaryWeaponBehaviour pick = weap.GetComponent<PickUpSecondaryWeaponBehaviour>();
			string unlock = pick.unlock;
			if (!Singleton<ProgressionHelper>.Instance.IsUnlocked(unlock)) {
				unlockedSecondary.Remove(weap);
				removedNames += unlock + ", ";
			}
			// Magic secondaries are also dropped while the player does not know magic; one that is
			// also locked is removed once but named twice in the log.
			if (pick.isMagic && !player.knowsMagic) {
				unlockedSecondary.Remove(weap);
				removedNames += pick.DisplayName + ", ";
			}
		}
		if (removedNames.Length > 0) {
			Debug.Log("Removing " + removedNames + "from secondary weapon list");
		}
	}

	void FixedUpdate () {
		// Close runs one physics step after Reset raises the flag.
		if (resetting) {
			resetting = false;
			Close();
		}
	}

	void Update () {
		if (Time.time < lastActionTS + actionDelay) {
			return;
		}
		if (isPlayerHere) {
			if (Input.GetKeyDown(KeyCode.E) || GamepadHelper.Interact()) {
				if (!isOpened) {
					Open();
					// The drop is rolled only when the chest opens, so it reflects the unlocks and
					// upgrade counts at that moment.
					DropPickUp();
				} else {
					if (isPickUpHere) {
						UsePickUp();
					}
				}
				lastActionTS = Time.time;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		// An entry while controls are disabled is not recorded, so the player must leave the
		// trigger and enter again to interact.
		if (!Singleton<GameController>.Instance.isControlDisabled() && other.tag == "PlayerActivator") {
			isPlayerHere = true;
			Singleton<AdviceHelper>.Instance.ShowAdvice("ChestOpen");
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.tag == "PlayerActivator") {
			isPlayerHere = false;
		}
	}
	void DropPickUp() {
		// The int overload excludes the upper bound, so each chance is that many rolls. No
		// secondary is rolled while none is unlocked; with nothing to roll the chest stays empty.
		int secondaryChance = unlockedSecondary.Count > 0 ? secondaryWeaponChance : 0;
		// Example: upgrade 5, weapon 3 and secondary 2 give a roll of 0 to 9. 0 to 4 is an
		// upgrade, 5 to 7 a weapon and 8 or 9 a secondary.
		int rand = Random.Range(0, upgradeChance + weaponChance + secondaryChance);
		if (rand < upgradeChance) {
			if (InstantiateRandomUpgrade ()) {
				isPickUpWeapon = false;
				isPickUpSecondary = false;
			} else {
				// When every upgrade is maxed, it rolls again for a weapon or a secondary; with
				// neither, the chest stays empty.
				if (weaponChance + secondaryChance > 0) {
					// The repeated call can land in the upgrade slice again, which fails and calls
					// once more, until a weapon or secondary is rolled.
					DropPickUp();
				}
				return;
			}
		} else if (rand < upgradeChance + weaponChance) {
			InstantiateRandomWeapon ();
			isPickUpWeapon = true;
			isPickUpSecondary = false;
		} else if (secondaryChance > 0) {
			InstantiateRandomFrom (unlockedSecondary.ToArray());
			isPickUpWeapon = false;
			isPickUpSecondary = true;
		} else {
			return;
		}
		// Reached only when a pick-up was created; every early return leaves the chest open and
		// empty.
		isPickUpHere = true;
	}

	void UsePickUp(){
		string advice = pickUp.GetComponent<PickUpBehaviour>().GetAdviceName();
		if(advice != string.Empty){
			Singleton<AdviceHelper>.Instance.ShowAdvice(advice);
		}
		// Only upgrades log their display message here.
		if (!isPickUpWeapon && !isPickUpSecondary) {
			Debug.Log(pickUp.GetComponent<PickUpBehaviour>().GetDisplayMessage());
		}
		if (isPickUpWeapon) {
			PickUpWeaponBehaviour pick = pickUp.GetComponent<PickUpWeaponBehaviour>();
			// The current weapon, grade and resource are saved before ChangeWeapon, so the old
			// weapon can be rebuilt on the pivot with the same state. pickUp then points at that
			// weapon and isPickUpHere stays true, so the player can swap back.
			float saveResource = player.weaponController.currentResource;
			int saveGrade = player.weaponController.currentGradeId;
			GameObject saveObject = player.weaponController.pickUp;
			player.ChangeWeapon(pick.weapon, pick.savedGrade, pick.savedResource);
			Destroy(pickUp);
			pickUp = Instantiate(saveObject, pickUpPivot.position, pickUpPivot.rotation) as GameObject;
			pickUp.transform.parent = pickUpPivot;
			pickUp.GetComponent<PickUpWeaponBehaviour>().savedResource = saveResource;
			pickUp.GetComponent<PickUpWeaponBehaviour>().savedGrade = saveGrade;
			transform.FindChild("Sound_Weapon").gameObject.GetComponent<AudioSource>().Play();
		} else if (isPickUpSecondary) {
			PickUpSecondaryWeaponBehaviour pick = pickUp.GetComponent<PickUpSecondaryWeaponBehaviour>();
			Destroy(pickUp);
			SecondaryWeaponController secondaryController = player.secondaryWeaponController;
			if (secondaryController) {
				if (secondaryController.isRechargable && secondaryController.displayName == pick.DisplayName) {
					// A savedAmmo of -1 counts as a full load. With maxAmmo 5 the player gains 5,
					// and the popup shows 5 and the ammo name with an s, or "some" when the player
					// cannot count; an amount of exactly 1 drops the s.
					int pickedAmmo = pick.savedAmmo == -1 ? secondaryController.maxAmmo : pick.savedAmmo;
					secondaryController.currentAmmo += pickedAmmo;
					Singleton<RTInterface>.Instance.ShowPopup("SecondaryPopup", (player.canCount ? pickedAmmo.ToString() : "some") + " " + secondaryController.ammoName + ((pickedAmmo != 1) ? "s" : System.String.Empty));
					shine.SetActive(false);
					isPickUpHere = false;
				} else {
					// A different or non-rechargeable secondary is swapped: the current one is
					// rebuilt on the pivot with its ammo before ChangeSecondary, so the chest
					// still holds a pick-up.
					int savedAmmo = player.secondaryWeaponController.currentAmmo;
					GameObject saveObject = player.secondaryWeaponController.pickUp;
					pickUp = Instantiate(saveObject, pickUpPivot.position, pickUpPivot.rotation) as GameObject;
					pickUp.transform.parent = pickUpPivot;
					pickUp.GetComponent<PickUpSecondaryWeaponBehaviour>().savedAmmo = savedAmmo;
					player.ChangeSecondary(pick.weapon, pick.savedAmmo);
				}
			} else {
				// With no secondary equipped the player simply takes it, and the chest empties.
				shine.SetActive(false);
				isPickUpHere = false;
				player.ChangeSecondary(pick.weapon, pick.savedAmmo);
			}
			transform.FindChild("Sound_Weapon").gameObject.GetComponent<AudioSource>().Play();
		} else {
			PickUpUpgradeBehaviour pick = pickUp.GetComponent<PickUpUpgradeBehaviour>();
			player.Upgrade(pick.healthUpgrade, pick.agilityUpgrade, pick.speedUpgrade, pick.newPotions, pick.morePotions, pick.repair, pick.ammo);
			Destroy(pickUp);
			shine.SetActive(false);
			isPickUpHere = false;
			transform.FindChild("Sound_Upgrade").gameObject.GetComponent<AudioSource>().Play();
			// Counts dropped upgrades per kind by display name and shows a final advice when a
			// kind reaches its cap: 10 for health and 4 for each other kind, the same caps
			// CheckMaxUpgrades enforces.
			switch (pick.DisplayName) {
				case "health upgrade":
					player.healthUpgradesDropped++;
					Debug.Log("Health upgrade " + player.healthUpgradesDropped + "/10");
					if (player.healthUpgradesDropped == 10) {
						Singleton<AdviceHelper>.Instance.ShowAdvice("LastHealthUp");
					}
					break;
				case "speed upgrade":
					player.speedUpgradesDropped++;
					Debug.Log("Speed upgrade " + player.speedUpgradesDropped + "/4");
					if (player.speedUpgradesDropped == 4) {
						Singleton<AdviceHelper>.Instance.ShowAdvice("LastSpeedUp");
					}
					break;
				case "agility upgrade":
					player.agilityUpgradesDropped++;
					Debug.Log("Agility upgrade " + player.agilityUpgradesDropped + "/4");
					if (player.agilityUpgradesDropped == 4) {
						Singleton<AdviceHelper>.Instance.ShowAdvice("LastAgilityUp");
					}
					break;
				case "potions upgrade":
					player.potionsUpgradesDropped++;
					Debug.Log("Potions upgrade " + player.potionsUpgradesDropped + "/4");
					if (player.potionsUpgradesDropped == 4) {
						Singleton<AdviceHelper>.Instance.ShowAdvice("LastPotionUp");
					}
					break;
				default:
					Debug.LogError("UNKNOWN UPGRADE!!!");
					break;
			}
		}
	}

	void InstantiateRandomWeapon() {
		// Draws until it finds a weapon whose dropFromStage is at most the current stage number
		// plus one; at stage 2, weapons for stages up to 3 qualify.
		GameObject wpn = unlockedWeapon[0];
		bool isFound = false;
		while (!isFound) {
			wpn = unlockedWeapon[Random.Range(0, unlockedWeapon.Count)];
			PickUpWeaponBehaviour pwb = wpn.GetComponent<PickUpWeaponBehaviour>();
			if (pwb.dropFromStage <= Singleton<StageHelper>.Instance.GetCurrentStageNumber() + 1) {
				isFound = true;
			} else {
				Debug.Log("Too early for " + pwb.DisplayName + "!");
			}
		}
		pickUp = Instantiate(wpn, pickUpPivot.position, pickUpPivot.rotation) as GameObject;
		pickUp.transform.parent = pickUpPivot;
	}

	bool InstantiateRandomUpgrade() {
		// 22 is the sum of the per-kind caps, 10 + 4 + 4 + 4, so reaching it means every kind is
		// maxed.
		if (player.speedUpgradesDropped + player.potionsUpgradesDropped + player.healthUpgradesDropped + player.agilityUpgradesDropped >= 22) {
			Debug.Log("No more upgrades!");
			return false;
		}
		GameObject upg = upgrades[0];
		bool isFound = false;
		while (!isFound) {
			// A kind already at its cap is logged and drawn again.
			upg = upgrades[Random.Range(0, upgrades.Length)];
			PickUpUpgradeBehaviour upgradePick = upg.GetComponent<PickUpUpgradeBehaviour>();
			if (CheckMaxUpgrades(upgradePick.DisplayName)) {
				isFound = true;
			} else {
				Debug.Log("Too many " + upgradePick.DisplayName + "s!");
			}
		}
		pickUp = Instantiate(upg, pickUpPivot.position, pickUpPivot.rotation) as GameObject;
		pickUp.transform.parent = pickUpPivot;
		return true;
	}

	/// <summary>
	/// Returns true while that kind is under its cap; an unrecognised name logs an error but is
	/// still allowed.
	/// </summary>
	bool CheckMaxUpgrades(string upgradeName) {
		switch (upgradeName) {
			case "health upgrade":
				return player.healthUpgradesDropped < 10;
			case "speed upgrade":
				return player.speedUpgradesDropped < 4;
			case "agility upgrade":
				return player.agilityUpgradesDropped < 4;
			case "potions upgrade":
				return player.potionsUpgradesDropped < 4;
			default:
				Debug.LogError("UNKNOWN UPGRADE!!!");
				return true;
		}
	}

	void InstantiateRandomFrom(GameObject[] array) {
		pickUp = Instantiate(array[Random.Range(0, array.Length)], pickUpPivot.position, pickUpPivot.rotation) as GameObject;
		pickUp.transform.parent = pickUpPivot;
	}

	void Open(){
		Singleton<StatisticsHelper>.Instance.UpdateMetric("Chests opened", 1);
		openLid.SetActive(true);
		shine.SetActive (true);
		closedLid.SetActive (false);
		isOpened = true;
		GetComponent<AudioSource>().Play();
	}
	void Close(){
		openLid.SetActive(false);
		shine.SetActive (false);
		closedLid.SetActive (true);
		// Clearing isOpened makes the next press open the chest again and roll a new drop.
		isOpened = false;
		isPickUpHere = false;
	}

	public void Reset(){
		resetting = true;
		// Destroys whatever sits on the pivot, including a weapon the player swapped in, before
		// the unlocked lists are refreshed.
		Destroy(pickUp);
		isPickUpHere = false;
		UpdateContent();
	}
}
