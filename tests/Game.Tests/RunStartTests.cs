/*
 * Checks how a run's levels are built. Pillars, enemies, chests, the portal and torches are
 * expected on the tiles of one shipped level file, and the HUD shows the starting player. LevelAt
 * picks that file by matching the player's position against each file's code-5 tile. On asserts
 * that objects stand on tile centres of the given codes. The last test upgrades the player and
 * checks the heart animator triggers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunStartTests
{
	/// <summary>The shipped level whose player spawn is at the point: tile centres by tile code.</summary>
	static ILookup<int, Vector3> LevelAt(Vector3 spawn)
	{
		foreach (string file in Directory.GetFiles(Application.streamingAssetsPath + "/Levels/Standart", "*.drl"))
		{
			int[,] map;
			using (FileStream s = File.OpenRead(file)) map = (int[,])new BinaryFormatter().Deserialize(s);
			// Each .drl file is deserialized as a 19 by 19 int grid. Indices 0 to 18 map to world
			// coordinates -9 to 9, so map[0, 18] is the tile centred at (-9, 9). The lookup groups
			// these centres by tile code.
			var tiles = (from x in Enumerable.Range(0, 19) from y in Enumerable.Range(0, 19) select (map[x, y], new Vector3(x - 9, y - 9))).ToLookup(t => t.Item1, t => t.Item2);
			// Single throws if a file has no code-5 tile or more than one, so such a file ends the
			// search with an exception rather than being skipped.
			if (tiles[5].Single() == spawn) return tiles;
		}
		return null;
	}

	/// <summary>
	/// Passes only if every component's position equals one of the given tile centres; an empty
	/// component list passes.
	/// </summary>
	static void On(IEnumerable<Component> all, IEnumerable<Vector3> tiles) =>
		Assert.All(all, c => Assert.Contains(tiles, t => t == c.transform.position));

	static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

	static string Hud(string name) => GameObject.Find(name).GetComponent<Text>().text;

	[Fact]
	public void ARunsFirstLevelIsBuiltFromAShippedFileAndTheHudShowsThePlayer()
	{
		Play.ToMenu();
		Play.Input("click StartGameButton\nframes 5\nclick TutorialPanel\nframes 40");
		PlayerController player = Play.Player;
		Assert.Equal("Sir Bucket", player.displayName);
		ILookup<int, Vector3> level = LevelAt(player.transform.position);
		var pillars = GameObject.Find("Objects").GetComponentsInChildren<LevelObjectBehaviour>().ToLookup(o => o.type);
		// The counts of small and big pillars must match the file's code-1 and code-2 tiles before
		// their positions are checked.
		Assert.Equal((level[1].Count(), level[2].Count()), (pillars[LevelObjectBehaviour.ObjectType.SmallPillar].Count(), pillars[LevelObjectBehaviour.ObjectType.BigPillar].Count()));
		On(pillars[LevelObjectBehaviour.ObjectType.SmallPillar], level[1]);
		On(pillars[LevelObjectBehaviour.ObjectType.BigPillar], level[2]);
		TileSet tiles = TileSetHelper.Instance.tileSets[StageHelper.Instance.GetCurrentStage().tileSetId];
		Assert.All(pillars[LevelObjectBehaviour.ObjectType.SmallPillar], p => Assert.Contains(p.GetComponent<SpriteRenderer>().sprite, tiles.smallPillars));
		Assert.Same(tiles.floor, GameObject.Find("Floor").GetComponent<SpriteRenderer>().sprite);
		Assert.True(GameObject.Find("Sunlight"));

		// One enemy of each kind unlocked from the start, each at its own monster spawn.
		EnemyBehaviour[] enemies = All<EnemyBehaviour>();
		// Six enemies at six distinct positions, none of them needing an unlock, all on code-3
		// tiles.
		Assert.Equal(6, enemies.Select(e => e.transform.position).Distinct().Count());
		Assert.All(enemies, e => Assert.Equal("", e.unlock));
		On(enemies, level[3]);
		On(All<ChestBehaviour>(), level[6]);
		On(new[] { PortalBehaviour.Instance }, level[7]);
		Assert.False(PortalBehaviour.Instance.isActive);

		// The Dungeon's traps: no axe, at most a spear and a dart, up to four torches on the walls.
		Assert.Equal((0, true, true), (All<AxeTrapBehaviour>().Length, All<SpearTrapBehaviour>().Length < 2, All<DartTrapBehaviour>().Length < 2));
		Assert.InRange(All<TorchBehaviour>().Length, 1, 4);
		// Torches must stand on tiles coded 1, 2 or 8.
		On(All<TorchBehaviour>(), level[1].Concat(level[2]).Concat(level[8]));

		// After 110 more frames control is given. The HUD then shows five hearts, the starting
		// weapons and potions, the first sand sprite and clear marks.
		Play.Input("frames 110");
		Assert.False(GameController.Instance.isControlDisabled());
		RTInterface hud = RTInterface.Instance;
		for (int i = 1; i <= 5; i++)
			Assert.Same(hud.hearts[0], GameObject.Find("Heart" + i).GetComponent<Image>().sprite);
		Assert.Equal(("Rusty Sword", "30 / 30", "Stone", "2 / 2"), (Hud("PrimaryWeaponName"), Hud("PrimaryWeaponResource"), Hud("SecondaryWeaponName"), Hud("PotionsText")));
		Assert.Same(hud.sand[0], GameObject.Find("Sand").GetComponent<Image>().sprite);
		Assert.Equal(Color.clear, GameObject.Find("Marks").GetComponent<Image>().color);
	}

	[Fact]
	public void UnlockedEnemiesJoinASecondChestComesByChanceAndTheRunIsCarriedToTheNextLevel()
	{
		Play.ToMenu();
		// The unlock is added to the in-memory save before the run starts, and a chance of 100 is
		// expected to yield the second chest.
		ProgressionHelper.Instance.save.unlocked.Add("Axe");
		Stage stage = StageHelper.Instance.stages[0];
		stage.doubleChestChance = 100;
		Play.StartRun();
		PlayerController player = Play.Player;
		EnemyBehaviour[] enemies = All<EnemyBehaviour>();
		// Seven enemies: the six of a fresh save plus one tied to Axe.
		Assert.Equal(7, enemies.Length);
		Assert.Contains(enemies, e => e.unlock == "Axe");
		Assert.Equal(2, All<ChestBehaviour>().Length);

		// A random empty tile is a free tile's centre, never the tile the asker stands on.
		ILookup<int, Vector3> level = LevelAt(player.transform.position);
		Vector3 from = level[0].First();
		for (int i = 0; i < 2000; i++)
		{
			// The asker stands 0.4 right of and 0.4 below a code-0 tile's centre, which still
			// rounds to that tile. The 2000 draws check that every result is another code-0
			// centre.
			Vector3 p = LevelGenerator.Instance.GetRandomEmptyTilePosition(from + new Vector3(0.4f, -0.4f));
			Assert.Contains(p, level[0]);
			Assert.NotEqual(from, p);
		}

		// The chance is reset to 0, so the next level is expected to hold exactly one chest.
		stage.doubleChestChance = 0;
		GameController.Instance.NextLevel();
		Play.Input("frames 60");
		Assert.Same(player, Play.Player);
		// The same enemy objects, compared by name order, are carried over to the next level and
		// placed on its code-3 tiles.
		Assert.Equal(enemies.OrderBy(e => e.name), All<EnemyBehaviour>().OrderBy(e => e.name));
		level = LevelAt(player.transform.position);
		On(enemies, level[3]);
		On(new[] { All<ChestBehaviour>().Single() }, level[6]);
	}

	[Fact]
	public void WithAHeartMoreTheBigRowHidesItsSpareHeartsAndAHitThatKeepsTheSpriteBouncesTheLastHeart()
	{
		Play.ToMenu();
		Play.StartRun();
		PlayerController player = Play.Player;
		player.Upgrade(1, 0, 0, 0, 0, 0, 0);
		// The "00" format gives the names Heart01 to Heart15.
		Image[] hearts = Enumerable.Range(1, 15).Select(i => GameObject.Find("Heart" + i.ToString("00")).GetComponent<Image>()).ToArray();
		// After Upgrade(1, ...), six of the fifteen hearts are expected white.
		Assert.Equal(6, hearts.Count(h => h.color.Equals(Color.white)));
		Animator sixth = hearts[5].GetComponent<Animator>();
		// The sixth heart's animator is expected to get HeartsChange on a 5-point hit and
		// HeartsBounce on the 1-point hit that follows.
		player.Damage(5);
		Assert.Equal("HeartsChange", sixth.lastTrigger);
		player.Damage(1);
		Assert.Equal("HeartsBounce", sixth.lastTrigger);
	}
}
