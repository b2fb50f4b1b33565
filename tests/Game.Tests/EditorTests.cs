/*
 * Drives the level editor (scene 2) with key taps and pointer clicks and checks the files it
 * writes. Each test gets a new instance, so the constructor copies the shipped StreamingAssets
 * into a fresh temp folder and points UNITY_STREAMING_ASSETS_PATH at it, and Dispose restores the
 * variable and deletes the folder. Place turns grid tiles into screen pixels. Read loads a saved
 * level as an int[,] indexed [x, y]. The tests cover building and saving a level, the save checks,
 * the big pillar's footprint, the numbering of save-as-new, and which folder and tiles each
 * platform may use.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J13: the level editor (scene 2), on a temp copy of the shipped StreamingAssets.</summary>
public class EditorTests : IDisposable
{
	/// <summary>
	/// A GUID in the name keeps each instance's copy apart from others and from earlier runs.
	/// </summary>
	readonly string assets = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read before the constructor overwrites it, so Dispose can put the variable back as it was.
	/// </summary>
	readonly string before = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH");

	public EditorTests()
	{
		string shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(assets, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", assets);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", before);
		Directory.Delete(assets, true);
	}

	string Custom => Path.Combine(assets, "Levels", "Custom");
	string Standart => Path.Combine(assets, "Levels", "Standart");

	static void ToEditor(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Play.ToMenu(platform);
		Play.Input("click LevelEditorButton\nframes 5");
		Assert.Equal(2, Application.loadedLevel);
	}

	/// <summary>Picks tool n (as typing its number), then clicks each tile (x, y) of the 19x19 grid.</summary>
	static void Place(int tool, params (int x, int y)[] tiles)
	{
		Play.Input("type " + tool + "\nframes 1");
		foreach (var (x, y) in tiles)
			Play.Input($"mouse {960 + (x - 9) * 540 / 10.5:F0} {540 + (y - 9) * 540 / 10.5:F0}\nframes 1\ntap Mouse0");
	}

	static void Erase(params (int x, int y)[] tiles)
	{
		// Space followed by tool 0 picks the eraser, so the clicks remove what lies on those
		// tiles.
		Play.Input("tap Space");
		Place(0, tiles);
	}

	static string Message => GameObject.Find("FloatingMessage").GetComponent<Text>().text;
	static string Selected => GameObject.Find("SelectedLevel").GetComponent<Text>().text;
	static int Objects => GameObject.Find("LevelObjects").transform.childCount;

	static int[,] Read(string path)
	{
		using (FileStream f = File.OpenRead(path))
			return (int[,])new BinaryFormatter().Deserialize(f);
	}

	/// <summary>
	/// Tool 5 places the player spawn, 7 the portal and 6 a chest, as the save messages in the
	/// second test show. Together with the six monsters this is the least a level needs to save.
	/// </summary>
	static void PlaceAllButMonsters()
	{
		Place(5, (9, 2));
		Place(7, (9, 16));
		Place(6, (3, 9));
	}

	static readonly (int, int)[] Monsters = { (3, 15), (15, 15), (3, 4), (15, 4), (9, 13), (6, 11) };

	[Fact]
	public void NewLevelIsBuiltByKeysAndClicksSavedToCustomBrowsedEditedAndLeft()
	{
		ToEditor();
		Assert.Equal("Selected level: NEW!", Selected);
		Assert.True(GameObject.Find("SelectorPanel"));

		Play.Input("tap N");
		Assert.True(GameObject.Find("EditorPanel"));
		Assert.False(GameObject.Find("SelectorPanel"));
		PlaceAllButMonsters();
		Place(3, Monsters);
		Place(1, (5, 9));
		// The pointer is outside the grid here, at about world (-16.7, 8.9). The held tool is
		// expected at the corner tile, world (-9, 9).
		Play.Input("mouse 100 1000\nframes 1");
		var tool = UnityEngine.Object.FindObjectsOfType<LevelEditorInstrumentBehaviour>().Single(o => !o.isPlaced);
		Assert.Equal(new Vector3(-9, 9, 0), tool.transform.position);
		Play.Input("tap S");
		Assert.Equal("Level 1.drl successfuly saved!", Message);
		int[,] map = Read(Path.Combine(Custom, "1.drl"));
		Assert.Equal(LevelEditorController.TILE_PLAYERSPAWN, map[9, 2]);
		Assert.Equal(LevelEditorController.TILE_SMALLPILLAR, map[5, 9]);
		Assert.Equal(6, map.Cast<int>().Count(t => t == LevelEditorController.TILE_MONSTERSPAWN));
		// The save went to Custom only; the three shipped Standart levels are untouched.
		Assert.Equal(3, Directory.GetFiles(Standart).Length);

		Erase((5, 9));
		// X saves as a new file, 2.drl, leaving 1.drl with its small pillar.
		Play.Input("tap X");
		Assert.Equal("Level 2.drl successfuly saved!", Message);
		Assert.Equal(LevelEditorController.TILE_EMPTY, Read(Path.Combine(Custom, "2.drl"))[5, 9]);
		Assert.Equal(LevelEditorController.TILE_SMALLPILLAR, Read(Path.Combine(Custom, "1.drl"))[5, 9]);

		Play.Input("tap Escape\nframes 2");
		Assert.True(GameObject.Find("SelectorPanel"));
		Assert.Equal("Selected level: 2.drl", Selected);
		var seen = new[] { "LeftArrow", "LeftArrow", "RightArrow" }.Select(key => { Play.Input("tap " + key); return Selected + " " + Objects; }).ToArray();
		// The browsing order is not pinned down, so the first two views are sorted before
		// comparing. 1.drl holds 10 objects (spawn, portal, chest, six monsters, pillar) and 2.drl
		// holds 9.
		Assert.Equal(new[] { "Selected level: 1.drl 10", "Selected level: 2.drl 9" }, seen.Take(2).OrderBy(s => s));
		// LeftArrow twice and then RightArrow should land back on the first level viewed.
		Assert.Equal(seen[0], seen[2]);

		Play.Input("tap Return");
		Assert.True(GameObject.Find("EditorPanel"));
		Assert.Equal(9 + (Selected.Contains("1.drl") ? 1 : 0), Objects);
		// The first Escape returns to the selector and the second leaves for scene 0.
		Play.Input("tap Escape\nframes 2\ntap Escape\nframes 2");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SaveChecksNameEachMissingPartInTurnAndWritesNothingUntilAllAreThere()
	{
		ToEditor();
		Play.Input("tap N\ntap S");
		Assert.Equal("There must be exactly one PlayerSpawn!", Message);
		// Two player spawns fail the same check as none.
		Place(5, (9, 2), (9, 3));
		Play.Input("tap S");
		Assert.Equal("There must be exactly one PlayerSpawn!", Message);
		Erase((9, 3));
		Assert.Equal(1, Objects);
		Play.Input("tap S");
		Assert.Equal("There must be exactly one PortalSlot!", Message);
		Place(7, (9, 16));
		Play.Input("tap S");
		Assert.Equal("There must be at least one ChestSlot!", Message);
		Place(6, (3, 9));
		// Five of the six monster spawns, one short of the required six, so the save is refused
		// and no .drl file is written.
		Place(3, Monsters.Skip(1).ToArray());
		Play.Input("tap S");
		Assert.Equal("There must be at least six MonsterSpawns!", Message);
		Assert.Empty(Directory.GetFiles(Custom, "*.drl"));
		Place(3, Monsters[0]);
		Play.Input("tap S");
		Assert.Equal("Level 1.drl successfuly saved!", Message);
	}

	[Fact]
	public void BigPillarNeedsItsFourTilesFreeBlocksThemAndIsErasedWholeFromItsOrigin()
	{
		ToEditor();
		Play.Input("tap N");
		Place(1, (6, 6));
		// The big pillar covers its tile and the ones at x+1 and y+1. (18, 5) and (5, 18) would
		// run past index 18, and (5, 5) and (6, 5) would overlap the small pillar at (6, 6), so
		// none of these is placed.
		Place(2, (18, 5), (5, 18), (5, 5), (6, 5));
		Assert.Equal(1, Objects);
		Place(2, (10, 10));
		Assert.Equal(2, Objects);
		// Tile (10, 10) is world (1, 1) because tile (9, 9) is the world origin.
		Assert.Equal(new Vector3(1, 1, 0), GameObject.Find("LevelObjects").transform.GetChild(1).position);
		Place(1, (11, 11), (10, 11), (11, 10));
		Assert.Equal(2, Objects);
		// Erasing a covered tile other than the origin leaves the pillar. Erasing its origin (10,
		// 10) removes it whole and frees (11, 11).
		Erase((11, 11));
		Assert.Equal(2, Objects);
		Erase((10, 10));
		Assert.Equal(1, Objects);
		Place(1, (11, 11));
		Assert.Equal(2, Objects);
	}

	[Fact]
	public void SaveAsNewTakesOneAboveTheLargestNumberAndLeavesOtherFilesAlone()
	{
		File.Copy(Path.Combine(Standart, "1.drl"), Path.Combine(Custom, "2.drl"));
		File.Copy(Path.Combine(Standart, "1.drl"), Path.Combine(Custom, "7.drl"));
		File.WriteAllText(Path.Combine(Custom, "9.txt"), "not a level");
		ToEditor();
		// Opens the selected level, a copy of Standart 1.drl, and saves it as new: the highest
		// .drl number in Custom is 7, so it becomes 8.drl, and 9.txt is not counted.
		Play.Input("tap Return\ntap X");
		Assert.Equal("Level 8.drl successfuly saved!", Message);
		Assert.Equal(File.ReadAllBytes(Path.Combine(Standart, "1.drl")), File.ReadAllBytes(Path.Combine(Custom, "8.drl")));
		Assert.Equal(5, Directory.GetFiles(Custom).Length);
	}

	[Fact]
	public void EditorPlatformWorksOnStandartWithCollectiblesPlayerPlatformOnCustomWithout()
	{
		ToEditor();
		Play.Input("tap N");
		// On a player platform tool 9 places nothing and no tool object appears.
		Place(9, (9, 9));
		Assert.Equal(0, Objects);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LevelEditorInstrumentBehaviour>());

		ToEditor(RuntimePlatform.WindowsEditor);
		// On the editor platform the selector starts on the Standart levels, and a save goes there
		// as 4.drl with the collectible tile kept.
		Assert.Matches("Selected level: [123].drl", Selected);
		Assert.True(Objects > 9);
		Play.Input("tap N");
		Place(9, (9, 9));
		PlaceAllButMonsters();
		Place(3, Monsters);
		Play.Input("tap S");
		Assert.Equal("Level 4.drl successfuly saved!", Message);
		Assert.Equal(LevelEditorController.TILE_COLLECTIBLE, Read(Path.Combine(Standart, "4.drl"))[9, 9]);
		Assert.Empty(Directory.GetFiles(Custom, "*.drl"));
	}
}
