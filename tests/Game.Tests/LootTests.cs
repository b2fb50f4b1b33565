/*
 * Tests what chests, enemy bags and boss crowns hand out and how taking them swaps, refills or
 * fills the player's gear. Helpers start a seeded run in god mode beside the first chest, and
 * reroll a chest by resetting it and pressing E. They also read the object held under a holder's
 * PickUpPivot, move an enemy beside the player before killing it, and drop ammo spots at the
 * player's feet. Tests set chest, bag and stage chances, unlock lists and upgrade counters to
 * force given rolls. They then compare names, ammo, resource and health against worked values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LootTests
{
	static GameObject Content(Component holder)
	{
		// Only the first child counts, and the result is null when the pivot is empty.
		Transform pivot = holder.transform.FindChild("PickUpPivot");
		return pivot.childCount > 0 ? pivot.GetChild(0).gameObject : null;
	}

	/// <summary>A run started (by the given input) with the player beside the first chest; god mode keeps the enemies off.</summary>
	static PlayerController AtTheChest(int seed, out ChestBehaviour chest, string start = null, params string[] unlocks)
	{
		Random.InitState(seed);
		Play.ToMenu();
		ProgressionHelper.Instance.save.unlocked.AddRange(unlocks);
		// A null start uses the default run. Otherwise the given menu script starts it.
		if (start == null) Play.StartRun(); else Play.Input(start);
		Play.Player.godMode = true;
		// First throws if the level has no chest.
		chest = Object.FindObjectsOfType<ChestBehaviour>().First();
		Play.WalkTo(chest.transform.position);
		return Play.Player;
	}

	/// <summary>Closes the chest and opens it again until it holds the named pick-up.</summary>
	static void OpenUntil(ChestBehaviour chest, string pickUp)
	{
		// i == 0 forces one reroll before any check. Rolling stops at the named pick-up or after
		// 50 rolls; if it never appears, the caller's assertions fail.
		for (int i = 0; i < 50 && (i == 0 || Content(chest).name != pickUp + "(Clone)"); i++)
			Reopen(chest);
	}

	/// <summary>Closes the chest and opens it again, rolling its pick-up anew.</summary>
	static void Reopen(ChestBehaviour chest)
	{
		// Reset closes the chest. Waiting 14 frames, tapping E and waiting 14 more reopens it with
		// a new roll.
		chest.Reset();
		Play.Input("frames 14\ntap E\nframes 14");
	}

	[Fact]
	public void EAtAChestOpensItAndEAgainTakesItsPickUp()
	{
		PlayerController player = AtTheChest(3, out ChestBehaviour chest);
		Play.Input("tap E\nframes 15");
		Assert.True(chest.transform.FindChild("Chest_Opened").gameObject.activeSelf);
		Assert.False(chest.transform.FindChild("Chest_Closed").gameObject.activeSelf);
		// The null-conditional reads leave both names null when the content is neither a weapon
		// nor a secondary, which means it is an upgrade.
		string weapon = Content(chest).GetComponent<PickUpWeaponBehaviour>()?.weapon.name;
		string secondary = Content(chest).GetComponent<PickUpSecondaryWeaponBehaviour>()?.DisplayName;
		float[] stats = { player.maxHealth, player.speed, player.agility, player.maxPotions };

		// The second E takes the content. An upgrade is checked only by some change in the four
		// stats.
		Play.Input("tap E\nframes 15");
		if (weapon != null) // swapped: the old weapon lies in the chest with its resource
			Assert.Equal((weapon + "(Clone)", 30f), (player.weapon.name, Content(chest).GetComponent<PickUpWeaponBehaviour>().savedResource));
		else if (secondary != null)
			Assert.Equal((secondary, null), (player.secondaryWeaponController.displayName, Content(chest)));
		else
			Assert.NotEqual(stats, new[] { player.maxHealth, player.speed, player.agility, player.maxPotions });
	}

	[Fact]
	public void ChestContentFollowsUnlocksStageMagicAndUpgradeCaps()
	{
		PlayerController player = AtTheChest(7, out ChestBehaviour chest, "click CharacterSelectButton\nframes 5\nclick Ironbraids\nframes 5\nclick TutorialPanel\nframes 150",
			"Axe", "Hammer", "Crossbow", "Lightning", "Ironbraids");
		Assert.False(player.knowsMagic);
		// With health at 10 and speed and agility at 4, the first 25 rolls can still give a
		// potions upgrade, as seen[0] expects.
		player.healthUpgradesDropped = 10;
		player.speedUpgradesDropped = player.agilityUpgradesDropped = 4;
		// i / 25 sends rolls 0 to 24 into seen[0] and rolls 25 to 49 into seen[1].
		var seen = new[] { new HashSet<string>(), new HashSet<string>() };
		for (int i = 0; i < 50; i++)
		{
			if (i == 25)
			{
				player.potionsUpgradesDropped = 4; // all 22 upgrades dropped
				GameController.Instance.levelsCompleted = 5; // the second stage lets hammers in
			}
			chest.Reset();
			Play.Input("frames 14\ntap E");
			// "PickUp(Clone)" is stripped before "(Clone)", so AxePickUp(Clone) becomes Axe and
			// Stone(Clone) becomes Stone.
			seen[i / 25].Add(Content(chest).name.Replace("PickUp(Clone)", "").Replace("(Clone)", ""));
		}
		// Lightning appears in neither set; Hammer appears only after the stage change.
		Assert.Equal(new[] { "Axe", "Crossbow", "PotionsUpgrade", "Stone", "Sword" }, seen[0].OrderBy(n => n));
		Assert.Equal(new[] { "Axe", "Crossbow", "Hammer", "Stone", "Sword" }, seen[1].OrderBy(n => n));
	}

	[Fact]
	public void TakingAWeaponOrASecondarySwapsItAndTheOldOneStaysInTheChest()
	{
		PlayerController player = AtTheChest(7, out ChestBehaviour chest, null, "Axe", "Crossbow", "Bow");
		// Chances of -1 and 101 force weapon rolls, and 0 rules out secondaries.
		chest.upgradeChance = -1;
		chest.weaponChance = 101;
		chest.secondaryWeaponChance = 0;
		OpenUntil(chest, "AxePickUp");
		player.weaponController.currentResource = 17;
		Play.Input("tap E\nframes 15");
		PickUpWeaponBehaviour old = Content(chest).GetComponent<PickUpWeaponBehaviour>();
		// The sword goes into the chest with grade 1 and 17 resource, and taking it back restores
		// both.
		Assert.Equal(("Axe(Clone)", "SwordPickUp(Clone)", 1, 17f), (player.weapon.name, old.name, old.savedGrade, old.savedResource));
		Play.Input("tap E\nframes 15");
		Assert.Equal(("Sword(Clone)", 1, 17f), (player.weapon.name, player.weaponController.currentGradeId, player.weaponController.currentResource));

		// The first secondary is taken whole, the same one again gives a full load, another swaps.
		chest.weaponChance = 0;
		chest.secondaryWeaponChance = 101;
		OpenUntil(chest, "CrossbowPickUp");
		Play.Input("tap E\nframes 15");
		SecondaryWeaponController taken = player.secondaryWeaponController;
		// The crossbow comes with 8 bolts and leaves the chest empty.
		Assert.Equal(("Crossbow", 8, null), (taken.displayName, taken.currentAmmo, Content(chest)));
		// Taking the same crossbow again must give 3 plus 8, which is 11.
		taken.currentAmmo = 3;
		OpenUntil(chest, "CrossbowPickUp");
		Play.Input("tap E\nframes 15");
		Assert.Equal((11, null), (taken.currentAmmo, Content(chest)));
		// The bow swaps in with 12 ammo, and the chest keeps the crossbow with its 11.
		OpenUntil(chest, "BowPickUp");
		Play.Input("tap E\nframes 15");
		Assert.Equal(("Bow", 12), (player.secondaryWeaponController.displayName, player.secondaryWeaponController.currentAmmo));
		Assert.Equal(11, Content(chest).GetComponent<PickUpSecondaryWeaponBehaviour>().savedAmmo);
	}

	[Fact]
	public void EachChanceIsExactNoLockedSecondaryIsRolledAndAChestWithNothingLeftToGiveStaysEmpty()
	{
		PlayerController player = AtTheChest(3, out ChestBehaviour chest);
		// With upgrade and secondary chances at 0, a weapon chance of just 1 must still give the
		// sword.
		chest.upgradeChance = chest.secondaryWeaponChance = 0;
		chest.weaponChance = 1;
		Reopen(chest);
		Assert.Equal("SwordPickUp(Clone)", Content(chest).name);

		// Only secondaries with a non-empty unlock remain, and this run adds no unlocks. At chance
		// 100 the roll must still fall to the sword.
		chest.secondaryWeapon = chest.secondaryWeapon.Where(s => s.GetComponent<PickUpSecondaryWeaponBehaviour>().unlock != "").ToArray();
		chest.secondaryWeaponChance = 100;
		Reopen(chest);
		Assert.Equal("SwordPickUp(Clone)", Content(chest).name);

		// All upgrades count as dropped, so an upgrade-only chest must open empty, and E leaves it
		// open and empty.
		player.healthUpgradesDropped = 10;
		player.speedUpgradesDropped = player.agilityUpgradesDropped = player.potionsUpgradesDropped = 4;
		chest.upgradeChance = 1;
		chest.weaponChance = 0;
		Reopen(chest);
		Play.Input("tap E\nframes 14");
		Assert.Equal((true, null), (chest.transform.FindChild("Chest_Opened").gameObject.activeSelf, Content(chest)));
	}

	/// <summary>Moves the enemy beside the player and kills it there.</summary>
	static void KillBeside(EnemyBehaviour enemy, float x)
	{
		// The enemy is placed x units beside the player on the same y. One frame runs before the
		// kill and two after it.
		enemy.transform.position = Play.Player.transform.position + new Vector3(x, 0);
		Play.Input("frames 1");
		enemy.GetDamage(enemy.maxHealth, Vector3.zero);
		Play.Input("frames 2");
	}

	/// <summary>
	/// Places a copy of the ammo spot left by this secondary's projectile at the player's position.
	/// </summary>
	static GameObject Spot(GameObject secondary) =>
		Object.Instantiate(secondary.GetComponent<SecondaryWeaponController>().projectile.GetComponent<ProjectileBehaviour>().spotObject, Play.Player.transform.position, Quaternion.identity) as GameObject;

	[Fact]
	public void ABagCarriedByAnEnemyDropsOnItsDeathAndGivesFoodPotionRepairOrAmmoAndFittingAmmoIsPickedUp()
	{
		Play.ToMenu();
		Play.StartRun();
		PlayerController player = Play.Player;
		player.godMode = true;
		player.ChangeSecondary(GamePrefabs.Crossbow);
		EnemyBehaviour[] enemies = Object.FindObjectsOfType<EnemyBehaviour>();
		string[] kinds = { "potion", "apple", "chicken", "repair", "ammo" };
		for (int k = 0; k < kinds.Length; k++)
		{
			// The k-th enemy carries a bag and dies 0.6 to the right, and the bag must then be
			// gone from its head.
			enemies[k].CarryBag();
			KillBeside(enemies[k], 0.6f);
			Assert.False(enemies[k].transform.FindChild("EnemyHead/BagPivot").gameObject.activeSelf);
			// The dropped bag is the one whose collider is not a trigger.
			BagBehaviour bag = Object.FindObjectsOfType<BagBehaviour>().Single(b => !b.GetComponent<Collider2D>().isTrigger);
			bag.potionChance = bag.appleChance = bag.chickenChance = bag.repairChance = bag.ammoChance = 0;
			// Reflection sets only the public field named kinds[k] plus "Chance" to 1, so each
			// pass forces one kind.
			typeof(BagBehaviour).GetField(kinds[k] + "Chance").SetValue(bag, 1f);
			// Stats are reset before each pick-up so the expected values below apply.
			player.potions = 0;
			player.health = 40;
			player.weaponController.currentResource = 5;
			player.secondaryWeaponController.currentAmmo = 2;
			Play.WalkTo(bag.transform.position);
			// The first E opens the bag and the second takes its content.
			Play.Input("tap E\nframes 10\ntap E\nframes 5");
			float[] expected = {
				k == 0 ? 2 : 0, // a potion gives two, up to the bottle
				k == 1 ? 60 : k == 2 ? 90 : 40, // an apple heals 20%, a chicken 50%
				k == 3 ? 14 : 5, // a repair kit adds 30% of the resource
				k == 4 ? 6 : 2 }; // an ammo bundle half the crossbow's 8 bolts
			Assert.Equal(expected, new[] { player.potions, player.health, player.weaponController.currentResource, player.secondaryWeaponController.currentAmmo });
		}

		// Ammo on the floor is taken once, and only for the secondary it fits.
		GameObject bolt = Spot(GamePrefabs.Crossbow), arrow = Spot(GamePrefabs.Bow);
		// After 60 frames the bolt must be taken, raising ammo from 6 to 7 and destroying it. The
		// arrow stays, since Unity objects convert to false once destroyed.
		Play.Input("frames 60");
		Assert.Equal((7, false, true), (player.secondaryWeaponController.currentAmmo, (bool)bolt, (bool)arrow));
	}

	[Fact]
	public void TheOnlyEnemyTakesADoubleBagRollAndItsBagWithOnlyAmmoForAPlayerWithoutASecondaryOpensEmpty()
	{
		Play.ToMenu();
		// Keeps only the first enemy without an unlock requirement.
		LevelGenerator.Instance.enemies = LevelGenerator.Instance.enemies.Where(e => e.GetComponent<EnemyBehaviour>().unlock == "").Take(1).ToArray();
		foreach (MonsterInfoBehaviour info in MainMenu.Instance.HUD.gameObject.GetComponentsInChildren<MonsterInfoBehaviour>(true).Skip(1))
			Object.Destroy(info.gameObject); // a billboard for one enemy
		StageHelper.Instance.stages[0].bagChance = StageHelper.Instance.stages[0].doubleBagChance = 100;
		Play.StartRun();
		Play.Player.godMode = true;
		// levelsCompleted 1 and NextLevel build a level with that single enemy, and 110 frames let
		// it appear carrying a bag.
		GameController.Instance.levelsCompleted = 1;
		GameController.Instance.NextLevel();
		Play.Input("frames 110");
		EnemyBehaviour enemy = Object.FindObjectOfType<EnemyBehaviour>();
		Assert.True(enemy.transform.FindChild("EnemyHead/BagPivot").gameObject.activeSelf);

		KillBeside(enemy, 0.6f);
		BagBehaviour bag = Object.FindObjectOfType<BagBehaviour>();
		// Only ammo can be rolled, and the player has no secondary.
		bag.potionChance = bag.appleChance = bag.chickenChance = bag.repairChance = 0;
		bag.ammoChance = 1;
		Play.WalkTo(bag.transform.position);
		// The input runs on a task with a 20-second wait, so an endless bag roll fails with this
		// message instead of hanging the test run.
		Assert.True(System.Threading.Tasks.Task.Run(() => Play.Input("tap E\nframes 10\ntap E\nframes 5")).Wait(20000), "the bag keeps rolling");
		Assert.Null(Content(bag));
	}

	[Fact]
	public void ABossCrownFallsWithItsClassAndTheWearerSwapsItForAnotherLeavingItWhole()
	{
		Play.ToMenu();
		Play.StartRun();
		PlayerController player = Play.Player;
		player.godMode = true;
		CrownHelper crowns = CrownHelper.Instance;
		EnemyBehaviour[] enemies = Object.FindObjectsOfType<EnemyBehaviour>();
		// Skip(2) keeps the first two enemies alive and kills the rest.
		foreach (EnemyBehaviour e in enemies.Skip(2)) e.GetDamage(e.maxHealth, Vector3.zero);
		enemies[0].level = 12; // the crown's class comes from the boss's level
		enemies[1].level = 20;
		crowns.CheckForBoss(enemies[0]);
		crowns.CheckForBoss(enemies[1]);
		// The two bosses die 2 units to the right and left, so their crowns fall apart.
		KillBeside(enemies[0], 2);
		KillBeside(enemies[1], -2);
		FallenCrownBehaviour[] fallen = Object.FindObjectsOfType<FallenCrownBehaviour>().OrderBy(c => c.crownClass).ToArray();
		// Levels 12 and 20 must give crown classes 1 and 4.
		Assert.Equal(new[] { 1, 4 }, fallen.Select(c => c.crownClass));
		Assert.Same(crowns.crowns[4], fallen[1].GetComponentInChildren<SpriteRenderer>().sprite);

		Play.WalkTo(fallen[0].transform.position);
		Play.Input("tap E\nframes 5");
		// The class 1 crown gives 15 crown health, and Damage(5) then leaves it 10.
		Assert.Equal((true, 1, 15f), (player.isCrownOn, player.crownClass, player.crownHealth));
		player.Damage(5); // taken by the crown
		Play.WalkTo(fallen[1].transform.position);
		Play.Input("tap E\nframes 5");
		// Taking the class 4 crown gives 30 crown health. The class 1 crown is left on the floor
		// with its 10.
		Assert.Equal((4, 30f), (player.crownClass, player.crownHealth));
		FallenCrownBehaviour whole = Object.FindObjectOfType<FallenCrownBehaviour>();
		Assert.Equal((1, 10), (whole.crownClass, whole.crownHealth));
	}
}
