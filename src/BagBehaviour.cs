/*
 * Lets the player open a bag with the interact key or gamepad button while inside its trigger, and
 * take one random pick-up from it. The first press calls Open, which swaps the sprite and rolls a
 * weighted pick-up onto the pivot child. The next press calls UsePickUp, which heals or upgrades
 * the player and leaves the bag as a flat prop that no longer blocks movement. The isPickUpFood
 * and isUpgrade flags set during the roll choose the use path and the sound.
 */
using UnityEngine;

public class BagBehaviour : MonoBehaviour {
    public Sprite openSprite;

	private GameObject pickUpPivot;
	private GameObject pickUp;

	/// <summary>
	/// Minimum seconds between two handled presses; lastActionTS is set only after a press made in
	/// range.
	/// </summary>
	public float actionDelay = 0.1f;
	private float lastActionTS = 0;
	
	[Header("Potion")]
	public GameObject potion;
	public float potionChance;
	[Header("Apple")]
	public GameObject apple;
	public float appleChance;
	[Header("Chicken")]
	public GameObject chicken;
	public float chickenChance;
	[Header("Repair")]
	public GameObject repair;
	public float repairChance;
	[Header("Ammo")]
	public GameObject ammo;
	public float ammoChance;

	/// <summary>
	/// isOpened stays true after the pick-up is used, so later presses do nothing unless
	/// isPickUpHere is set.
	/// </summary>
	private bool isOpened;
	private bool isPickUpHere;
	private bool isPickUpFood;
	private bool isPlayerHere;
	private bool isUpgrade;

	private PlayerController player;

	void Start () {
        isOpened = false;
		pickUpPivot = transform.FindChild("PickUpPivot").gameObject;
		player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

	void Update () {
		if (Time.time < lastActionTS + actionDelay) {
			return;
		}
		if (isPlayerHere) {
			if (Input.GetKeyDown(KeyCode.E) || GamepadHelper.Interact()) {
				if (!isOpened) {
					Open();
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
		if (other.tag == "PlayerActivator") {
			isPlayerHere = true;
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.tag == "PlayerActivator") {
			isPlayerHere = false;
		}
	}

	void Open() {
		Singleton<StatisticsHelper>.Instance.UpdateMetric("Bags opened", 1);
		GetComponent<SpriteRenderer>().sprite = openSprite;
		// The flags are cleared before the roll so the use path and sound follow only the pick-up
		// created now.
		isPickUpFood = false;
		isUpgrade = false;
		// Rolls again until a pick-up exists. The ammo slice gives nothing when the secondary
		// weapon is missing, not rechargeable or at least 60% full; with only ammo chance set the
		// bag then stays empty.
		while (!isPickUpHere) {
			// The float overload can return either bound, and each test uses <=, so a tie goes to
			// the earlier slice. Example: potion 1, apple 2, chicken 1, repair 0, ammo 1 gives a
			// roll in 0 to 5: 0.5 is a potion, 2.5 an apple, 3.5 a chicken and 4.5 ammo.
			float rand = Random.Range(0, potionChance + appleChance + chickenChance + repairChance + ammoChance);
			if (rand <= potionChance) {
				CreatePickUp(potion);
			} else if (rand <= potionChance + appleChance) {
				CreatePickUp(apple);
				isPickUpFood = true;
			} else if (rand <= potionChance + appleChance + chickenChance) {
				CreatePickUp(chicken);
				isPickUpFood = true;
			} else if (rand <= potionChance + appleChance + chickenChance + repairChance) {
				CreatePickUp(repair);
				isUpgrade = true;
			} else if (player.secondaryWeaponController && player.secondaryWeaponController.isRechargable && player.secondaryWeaponController.currentAmmo < player.secondaryWeaponController.maxAmmo * 0.6f) {
				CreatePickUp(ammo);
				isUpgrade = true;
			} else if (potionChance + appleChance + chickenChance + repairChance <= 0) {
				break;
			}
		}
		isOpened = true;
		GetComponent<AudioSource>().Play();
	}
	/// <summary>
	/// Parenting keeps the clone on the pivot, and setting isPickUpHere both ends the roll loop in
	/// Open and enables UsePickUp.
	/// </summary>
	void CreatePickUp(GameObject pickUpObject){
		pickUp = Instantiate(pickUpObject, pickUpPivot.transform.position, pickUpPivot.transform.rotation) as GameObject;
		pickUp.transform.parent = pickUpPivot.transform;
		isPickUpHere = true;
	}
	void UsePickUp(){
		string advice = pickUp.GetComponent<PickUpBehaviour>().GetAdviceName();
		if(advice != string.Empty){
			Singleton<AdviceHelper>.Instance.ShowAdvice(advice);
		}
		Debug.Log(pickUp.GetComponent<PickUpBehaviour>().GetDisplayMessage());
		// Food only heals, by the percent in its heal field; every other pick-up is read as an
		// upgrade, and its fields are passed to Upgrade.
		if(isPickUpFood){
			PickUpFoodBehaviour pick = pickUp.GetComponent<PickUpFoodBehaviour>();
			player.HealPercent(pick.heal);
			Destroy(pickUp);
			isPickUpHere = false;
			transform.FindChild("Sound_Food").gameObject.GetComponent<AudioSource>().Play();
			Singleton<StatisticsHelper>.Instance.UpdateMetric("Food chewed", 1);
		} else {
			PickUpUpgradeBehaviour pick = pickUp.GetComponent<PickUpUpgradeBehaviour>();
			player.Upgrade(pick.healthUpgrade, pick.agilityUpgrade, pick.speedUpgrade, pick.newPotions, pick.morePotions, pick.repair, pick.ammo);
			Destroy(pickUp);
			isPickUpHere = false;
			// isUpgrade is set only for repair and ammo, so a potion plays the potion sound.
			if (!isUpgrade) {
				transform.FindChild("Sound_Potion").gameObject.GetComponent<AudioSource>().Play();
			} else {
				transform.FindChild("Sound_Upgrade").gameObject.GetComponent<AudioSource>().Play();
			}
		}
		Destroy(pickUp);
		isPickUpHere = false;
		// As a trigger the bag no longer blocks movement, and on the shadow layer at order -1 it
		// draws beneath characters.
		GetComponent<Collider2D>().isTrigger = true;
		GetComponent<SpriteRenderer>().sortingLayerName = "CharShadows";
		GetComponent<SpriteRenderer>().sortingOrder = -1;
	}
}
