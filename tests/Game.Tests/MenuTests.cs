/*
 * Drives the main menu through scripted clicks and frame counts, then checks the panels, scenes,
 * player types and saved settings that each path leads to. Each test starts from a fresh save
 * folder through Play.ToMenu. Restart writes a save in the game's own binary format and starts the
 * program again on the same folder, so a test can check what a later start loads. Progress builds
 * the progression save that Restart writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>Writes a save file as the game writes it, then starts the program again on it.</summary>
	internal static void Restart(string file = null, object save = null)
	{
		if (file != null)
			using (var stream = File.Open(Path.Combine(Play.Saves, file), FileMode.Create))
				new BinaryFormatter().Serialize(stream, save);
		Play.Start();
		Play.Input("frames 70");
	}

	internal static ProgressionSave Progress(int level, params string[] unlocked)
	{
		// The unlocks keep the order they are passed in; PauseTests passes them unsorted.
		return new ProgressionSave { level = level, unlocked = new List<string>(unlocked) };
	}

	[Fact]
	public void StartShowsTheTutorialFirstThenStartAgainBeginsTheRun()
	{
		Play.ToMenu();
		MainMenu menu = Play.Find<MainMenu>();
		// The first click only opens the tutorial panel; the run is not launched until the panel
		// itself is clicked.
		Play.Input("click StartGameButton\nframes 5");
		Assert.True(menu.TutorialPanel.activeSelf);
		Assert.False(menu.StartMenuPanel.activeSelf);
		Assert.False(GameController.Instance.isGameLaunched);

		Play.Input("click TutorialPanel\nframes 150");
		Assert.False(menu.TutorialPanel.activeSelf);
		Assert.IsType<SirBucketController>(Play.Player);
		// Assert.True on a GameObject uses Unity's implicit bool conversion, which is true only
		// for an object that exists and is not destroyed.
		Assert.True(GameObject.Find("HUDCanvas"));
	}

	[Fact]
	public void AVeteranSkipsTheTutorialAndMayPickIronbraidsOnceUnlocked()
	{
		Play.ToMenu();
		Play.Input("click CharacterSelectButton\nframes 2");
		// On a fresh save the character screen offers SirBucket and shows Ironbraids only as its
		// locked placeholder.
		Assert.True(GameObject.Find("SirBucket"));
		Assert.False(GameObject.Find("Ironbraids"));
		Assert.True(GameObject.Find("IronbraidsLocked"));

		// With level 4 and Ironbraids unlocked, the placeholder is gone, and choosing Ironbraids
		// starts a BarbarianController run with no tutorial panel.
		Restart("progression.drs", Progress(4, "Axe", "Crossbow", "Ironbraids", "Hammer"));
		Play.Input("click CharacterSelectButton\nframes 2");
		Assert.False(GameObject.Find("IronbraidsLocked"));
		Play.Input("click Ironbraids\nframes 150");
		Assert.False(MainMenu.Instance.TutorialPanel.activeSelf);
		Assert.IsType<BarbarianController>(Play.Player);
	}

	[Fact]
	public void StatisticsListTheSavedMetricsByPriorityOnceEachOpening()
	{
		Play.ToMenu();
		// The list order differs from the expected display order, so the name check proves the
		// panel applies its own priority. The colon in "Killed by :Rat" is expected to be dropped
		// from the shown name.
		var metrics = new List<Metric> {
			new Metric("Secret passages", 0), new Metric("Chests opened", 0), new Metric("Killed by :Rat", 1),
			new Metric("Runs started", Metric.TYPE_COUNTING), new Metric("Enemies killed", 0),
		};
		// Each metric records one run of 3. Chests opened then records a second run of 5, which
		// gives Last 5, Average (3 + 5) / 2 = 4.0 and Max 5.
		foreach (Metric m in metrics) { m.current = 3; m.Summarize(); }
		metrics[1].current = 5;
		metrics[1].Summarize();
		Restart("statistics.drs", metrics);

		// The panel is opened, closed and opened again; the exact five-name check then shows the
		// second opening adds no duplicate rows.
		Play.Input("click StatisticsButton\nframes 2\nclick BackButton\nframes 2\nclick StatisticsButton\nframes 2");
		// HeaderLine and MetricLine children are left out, leaving one child per metric.
		List<Transform> rows = GameObject.Find("MetricsContainer").transform.Cast<Transform>()
			.Where(t => t.name != "HeaderLine" && t.name != "MetricLine").ToList();
		string Cell(int row, string cell) => rows[row].FindChild(cell).GetComponent<Text>().text;
		Assert.Equal(new[] { "Runs started", "Enemies killed", "Killed by Rat", "Chests opened", "Secret passages" },
			rows.Select(r => r.FindChild("Name").GetComponent<Text>().text));
		Assert.Equal("3", Cell(0, "Last"));
		// The counting metric shows its Last value but an empty Average.
		Assert.Equal("", Cell(0, "Average"));
		Assert.Equal("5", Cell(3, "Last"));
		Assert.Equal("4.0", Cell(3, "Average"));
		Assert.Equal("5", Cell(3, "Max"));
	}

	[Fact]
	public void SettingsBackSavesTheSfxVolumeAndANewStartLoadsIt()
	{
		Play.ToMenu();
		// The slider value is expected to apply at once, both to GameConfig and to the slider's
		// own AudioSource, before Back is pressed.
		Play.Input("click SettingsButton\nframes 1\nslider SFXSlider 0.4\nframes 1");
		Assert.Equal(0.4f, GameConfig.Instance.SFXVolume);
		Assert.Equal(0.4f, GameObject.Find("SFXSlider").GetComponent<AudioSource>().volume);
		Play.Input("click BackButton\nframes 1");
		Assert.True(GameObject.Find("StartGameButton"));

		// The restart writes no file, so the volume must come from what the game saved on Back.
		// The controller's AudioSource is compared to three decimal places.
		Restart();
		Assert.Equal(0.4f, GameConfig.Instance.SFXVolume);
		Assert.Equal(0.4f, GameController.Instance.GetComponent<AudioSource>().volume, 3);
		Play.Input("click SettingsButton\nframes 1");
		Assert.Equal(0.4f, GameObject.Find("SFXSlider").GetComponent<Slider>().value);
	}

	[Fact]
	public void ExitQuitsOnAPlayerAndInTheEditorShowsTheSplashWithItsStoreButton()
	{
		Play.ToMenu();
		// On the default WindowsPlayer platform, Exit asks the engine host to quit.
		Play.Input("click ExitButton\nframes 10");
		Assert.True(EngineHost.QuitRequested);

		// A new menu on the editor platform: here Exit shows the splash panel instead of quitting.
		Play.ToMenu(RuntimePlatform.WindowsEditor);
		Play.Input("click ExitButton\nframes 60");
		Assert.True(MainMenu.Instance.ExitSplashPanel.activeSelf);
		Assert.False(MainMenu.Instance.StartMenuPanel.activeSelf);
		// Console output is captured so the store button's OpenURL line can be read. The finally
		// block restores the original writer even if the input script fails.
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { Play.Input("click StoreButton\nframes 1"); }
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL: ", log.ToString());
		Assert.False(EngineHost.QuitRequested);
	}

	[Fact]
	public void AClickOneFrameAfterTheMenuIsLoadedAgainMeetsTheStartedMenu()
	{
		Play.ToMenu();
		Play.StartRun();
		// Pause, go back to the main menu, then click Start after only one frame. The test expects
		// the start panel to stay shown, with no tutorial and no launched run.
		Play.Input("tap Escape\nframes 2\nclick MainMenuButton\nframes 1\nclick StartGameButton\nframes 5");
		Assert.True(MainMenu.Instance.StartMenuPanel.activeSelf);
		Assert.False(MainMenu.Instance.TutorialPanel.activeSelf);
		Assert.False(GameController.Instance.isGameLaunched);
	}

	[Fact]
	public void TheVaultIsEnteredAndEscapeLeavesItThenTheLevelEditorLoadsScene2()
	{
		Play.ToMenu();
		// After 150 frames the vault is entered with a player present and the vault music on the
		// ambient player.
		Play.Input("click EnterTheVaultButton\nframes 150");
		Assert.True(GameController.Instance.isEnteringTheVault);
		Assert.True(Play.Player);
		Assert.Same(MainMenu.Instance.vaultMusic, AmbientMusicPlayer.Instance.GetComponent<AudioSource>().clip);

		// Escape leaves the vault for scene 1, and time runs again at scale 1.
		Play.Input("tap Escape\nframes 10");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(GameController.Instance.isGameLaunched);
		Assert.Equal(1f, Time.timeScale);
		// The level editor button loads scene 2.
		Play.Input("click LevelEditorButton\nframes 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Play.Find<LevelEditorController>());
	}
}
