/*
 * Debug keys that work only in the editor: restart, choosing primary or secondary weapons by
 * number key, refilling ammo, raising damage, toggling god mode, killing every enemy or the
 * player, upgrading or degrading the weapon, and changing speed. It finds the player by tag and
 * tries again each frame until one exists. The number keys index the weapons and secondary arrays,
 * so their order sets which key gives which weapon.
 */
using UnityEngine;

public class TestController: MonoBehaviour
{
	public GameObject[] weapons;
	public GameObject[] secondary;

	private GameObject player;
	private PlayerController playerController;

	// Use this for initialization
	void Start ()
	{
		player = GameObject.FindWithTag ("Player");
		if (!player)
			return;

		playerController = player.GetComponent<PlayerController> ();

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Trying again each frame picks up a player that appears after this component started.
		if (!player)
			Start ();
	
		// Only the macOS and Windows editor cases act, so any other platform ignores every key.
		switch (Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:

			// Restart is skipped while the vault is being entered or the level is being rebuilt.
			if (!Singleton<GameController>.Instance.isEnteringTheVault && !Singleton<GameController>.Instance.isRebuildingLevel && Input.GetKeyDown (KeyCode.Z)) {
				Singleton<GameController>.Instance.Restart ();
			}

			// With Left Alt held, 1 drops the secondary and 2 to 5 pick secondaries 0 to 3;
			// without it, 1 to 9 pick weapons 0 to 8 and 0 picks weapon 9.
			if (Input.GetKey (KeyCode.LeftAlt)) {
				if (Input.GetKeyDown (KeyCode.Alpha1))
					SetSecondary (-1);
				if (Input.GetKeyDown (KeyCode.Alpha2))
					SetSecondary (0);
				if (Input.GetKeyDown (KeyCode.Alpha3))
					SetSecondary (1);
				if (Input.GetKeyDown (KeyCode.Alpha4))
					SetSecondary (2);
				if (Input.GetKeyDown (KeyCode.Alpha5))
					SetSecondary (3);
			
			} else {
				if (Input.GetKeyDown (KeyCode.Alpha1))
					SetWeapon (0);
				if (Input.GetKeyDown (KeyCode.Alpha2))
					SetWeapon (1);
				if (Input.GetKeyDown (KeyCode.Alpha3))
					SetWeapon (2);
				if (Input.GetKeyDown (KeyCode.Alpha4))
					SetWeapon (3);
				if (Input.GetKeyDown (KeyCode.Alpha5))
					SetWeapon (4);
				if (Input.GetKeyDown (KeyCode.Alpha6))
					SetWeapon (5);
				if (Input.GetKeyDown (KeyCode.Alpha7))
					SetWeapon (6);
				if (Input.GetKeyDown (KeyCode.Alpha8))
					SetWeapon (7);
				if (Input.GetKeyDown (KeyCode.Alpha9))
					SetWeapon (8);
				if (Input.GetKeyDown (KeyCode.Alpha0))
					SetWeapon (9);
			}

			if (Input.GetKeyDown (KeyCode.R)) {
				if (playerController.secondaryWeaponController && playerController.secondaryWeaponController.isNeedAmmo)
					playerController.secondaryWeaponController.currentAmmo = playerController.secondaryWeaponController.maxAmmo;
			}

			if (Input.GetKeyDown (KeyCode.U)) {
				playerController.weaponController.damage = 1000;
				playerController.weaponController.currentResource = 10000;
			}

			if (Input.GetKeyDown (KeyCode.G)) {
				if (playerController.godMode) {
					playerController.godMode = false;
					Debug.Log ("You are just a human!");
				} else {
					playerController.godMode = true;
					Debug.Log ("You are a GOD!");
				}
			}

			if (Input.GetKeyDown (KeyCode.K)) {
				GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemy");
				foreach (GameObject enemy in enemies) {
					var behavior = enemy.GetComponent<EnemyBehaviour> ();
					// Deals each enemy damage equal to its full maxHealth.
					behavior.GetDamage (behavior.maxHealth, Vector3.zero, 0, true);
				}
			}
			
			if (Input.GetKeyDown (KeyCode.J)) {
				GameObject.FindWithTag ("Player").GetComponent<PlayerController> ().Damage (1000, "Player");
			}

			if (Input.GetKeyDown (KeyCode.T)) {
				playerController.weaponController.Upgrade ();
			}

			if (Input.GetKeyDown (KeyCode.Y)) {
				playerController.weaponController.Degrade ();
			}

			if (Input.GetKeyDown (KeyCode.L)) {
				playerController.AddSpeedReduction (-2, 2);
			}

			break;

		}

	}

	void SetWeapon (int n)
	{
		playerController.ChangeWeapon (weapons [n], 3, -1f);
	}

	void SetSecondary (int n)
	{
		// -1 drops the current secondary, if there is one, instead of indexing the array.
		if (n == -1) {
			if (playerController.secondaryWeapon)
				playerController.DropSecondary ();
			return;
		}
		
		playerController.ChangeSecondary (secondary [n], -1);
		
	}
}
