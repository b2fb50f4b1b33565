/*
 * Checks the vault and the collectibles. Unlocked collectibles appear in the vault, leaving
 * through its portal starts a run, a fifth-level collectible can be picked up, and
 * collectibles.drs is loaded by index. Placed finds collectibles on a level by matching object
 * names under Objects against CollectibleHelper's list. Play.WalkTo moves the player by axis input
 * onto the portal or the collectible.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VaultTests
{
	static Collectible[] Collectibles => CollectibleHelper.Instance.collectibles;

	/// <summary>
	/// GetComponentsInChildren includes Objects itself and every descendant; a name match is all
	/// that counts.
	/// </summary>
	static GameObject[] Placed() =>
		GameObject.Find("Objects").GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(o => Collectibles.Any(c => c.name == o.name)).ToArray();

	[Fact]
	public void EnterTheVaultShowsTheSavedCollectiblesWithAnOpenPortalAndLeavingItStartsARun()
	{
		Play.ToMenu();
		// The unlocks are expected to reach the save folder, since the restart that follows keeps
		// it.
		CollectibleHelper.Instance.Unlock(Collectibles[1]);
		CollectibleHelper.Instance.Unlock(Collectibles[4]);
		Play.Start();
		Play.Input("frames 70\nclick EnterTheVaultButton\nframes 150");
		GameObject[] placed = Placed();
		Assert.Equal(new[] { Collectibles[4].name, Collectibles[1].name }, placed.Select(o => o.name).OrderBy(n => n)); // Lucky Coin, Rusty Key
		Assert.All(placed, o => Assert.Same(Collectibles.First(c => c.name == o.name).sprite, o.GetComponentInChildren<SpriteRenderer>().sprite));
		// The vault holds no enemies, chests or traps, and its portal is already active.
		Assert.Equal((0, 0, 0), (Object.FindObjectsOfType<EnemyBehaviour>().Length, Object.FindObjectsOfType<ChestBehaviour>().Length, Object.FindObjectsOfType<TrapBehaviour>().Length));
		Assert.True(PortalBehaviour.Instance.isActive);

		Play.WalkTo(PortalBehaviour.Instance.transform.position);
		Play.Input("frames 250");
		// After walking onto the portal and waiting 250 frames, a run begins with six enemies and
		// no collectibles left on the level.
		Assert.Equal((false, false, false), (GameController.Instance.isEnteringTheVault, GameController.Instance.isControlDisabled(), PortalBehaviour.Instance.isActive));
		Assert.Equal((6, 0), (Object.FindObjectsOfType<EnemyBehaviour>().Length, Placed().Length));
		Assert.True(GameObject.Find("HUDCanvas"));
	}

	[Fact]
	public void TheFifthLevelsCollectibleIsUnlockedSavedShownAndCountedAndTheSaveLoadsByIndex()
	{
		Play.ToMenu();
		Play.StartRun();
		GameController game = GameController.Instance;
		game.levelsCompleted = 4; // a new player meets the first collectible on level 5
		game.NextLevel();
		Play.Input("frames 110");
		GameObject placed = Placed().Single();
		Collectible collectible = Collectibles.First(c => c.name == placed.name);
		Assert.False(collectible.isUnlocked);

		Play.WalkTo(placed.transform.position);
		// Walking onto the collectible unlocks and destroys it, counts one unlocked, and shows the
		// vault panel with its name and flavour text.
		Assert.Equal((true, 1, false, true), (collectible.isUnlocked, CollectibleHelper.Instance.GetNumberOfUnlocked(), (bool)placed, MainMenu.Instance.VaultPanel.activeSelf));
		Assert.Equal(collectible.name, GameObject.Find("CollectibleText").GetComponent<Text>().text);
		Assert.Equal(collectible.flavorText, GameObject.Find("CollectibleDescr").GetComponent<Text>().text);
		Assert.True(BillboardBehaviour.Instance.collectibleThisLevel);
		// The run's experience equals the collectible bonus alone.
		Assert.Equal(ProgressionHelper.Instance.expForCollectible, game.expForThisRun);
		Animator panel = MainMenu.Instance.VaultPanel.GetComponent<Animator>();
		// After 60 frames, rightward input is expected to slide the panel out.
		Play.Input("frames 60\naxis Horizontal 1\nframes 5\naxis Horizontal 0");
		Assert.Equal("VaultPanelSlideOut", panel.currentState);

		int index = System.Array.IndexOf(Collectibles, collectible);
		Play.Start();
		Play.Input("frames 70");
		// After a restart, only the picked-up index is unlocked.
		Assert.Equal(Enumerable.Range(0, Collectibles.Length).Select(i => i == index), Collectibles.Select(c => c.isUnlocked));

		// Saved states go by index; extra states are ignored and a cut-short file changes nothing.
		foreach (int written in new[] { 12, 1 })
		{
			// The file holds a count, then one bool per index. With 12 written, the count is 12
			// and even indices end up unlocked; states past the collectible list are ignored. With
			// 1 written, the count reads 8 but only one bool follows, and the states loaded before
			// stay unchanged.
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Play.Saves, "collectibles.drs"))))
			{
				w.Write(Mathf.Max(written, 8));
				for (int i = 0; i < written; i++) w.Write(i % 2 == 0);
			}
			CollectibleHelper.Instance.Load();
			Assert.Equal(Enumerable.Range(0, Collectibles.Length).Select(i => i % 2 == 0), Collectibles.Select(c => c.isUnlocked));
		}
		// With every collectible unlocked, none is left to offer.
		foreach (Collectible c in Collectibles) CollectibleHelper.Instance.Unlock(c);
		Assert.Null(CollectibleHelper.Instance.GetLockedCollectible());
	}

	[Fact]
	public void ARestartedRunMeetsItsFirstCollectibleOnItsOwnFifthLevel()
	{
		Play.ToMenu();
		Play.StartRun();
		GameController game = GameController.Instance;
		foreach (int run in new[] { 1, 2 })
		{
			// Each pass sets four completed levels so the next level is the fifth, expects one
			// collectible placed there, then restarts from the pause. The second pass checks that
			// the restarted run gets its own collectible.
			game.levelsCompleted = 4;
			game.NextLevel();
			Play.Input("frames 110");
			Assert.Single(Placed());
			Play.Input("tap Escape\nframes 2\nclick PauseRestartButton\nframes 200");
		}
	}
}
