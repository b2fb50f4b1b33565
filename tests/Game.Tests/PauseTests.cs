/*
 * Checks the pause menu that Escape opens during a run. Time stops and the music is lowered, seals
 * show unlock progress with tooltips, and Escape, Restart or Main Menu leave the pause with the
 * time scale back at 1. Each test reaches a run through Play.ToMenu and Play.StartRun; the seal
 * test first writes a progression save with MenuTests.Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests
{
	/// <summary>
	/// The property is read on each use, so every check sees the ambient player's current volume
	/// and clip.
	/// </summary>
	static AudioSource Music => AmbientMusicPlayer.Instance.GetComponent<AudioSource>();

	[Fact]
	public void EscapePausesWithSealsTooltipsAndQuieterMusicAndEscapeAgainUnpauses()
	{
		Play.ToMenu();
		Play.StartRun();
		float full = Music.volume;
		Play.Input("tap Escape\nframes 2");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(MainMenu.Instance.isPaused);
		Assert.True(GameObject.Find("PauseVersion"));
		// Only a drop below the volume read before pausing is required; unpausing must restore it
		// exactly.
		Assert.True(Music.volume < full);

		// With a fresh save, hovering the first seal is expected to show the locked text and the
		// experience still needed.
		Play.Input("mouse 600 400\nhover Seal1\nframes 1");
		GameObject tooltip = MainMenu.Instance.HUDTooltip;
		Assert.True(tooltip.activeSelf);
		Assert.Equal("Locked", tooltip.transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Equal("Earn 500 more experience points for next unlock.", tooltip.transform.FindChild("Description").GetComponent<Text>().text);

		Play.Input("tap Escape\nframes 30");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MainMenu.Instance.isPaused);
		Assert.False(MainMenu.Instance.PauseMenuPanel.activeSelf);
		Assert.False(tooltip.activeSelf);
		Assert.Equal(full, Music.volume);
	}

	[Fact]
	public void OnlyPlayPausesAndTheSealsFollowTheUnlocksSortedByName()
	{
		Play.ToMenu();
		// On the main menu, Escape changes nothing: there is no pause and time stays at scale 1.
		Play.Input("tap Escape\nframes 2");
		Assert.False(MainMenu.Instance.isPaused);
		Assert.Equal(1f, Time.timeScale);

		// The save lists Crossbow before Axe, yet Seal2 is expected to show Crossbow with
		// unlocksInfo[1]'s description. So the seals are checked against unlocksInfo's order. Only
		// the first slot past the unlocks reads Locked, and the next one is blank.
		MenuTests.Restart("progression.drs", MenuTests.Progress(2, "Crossbow", "Axe"));
		Play.StartRun();
		Play.Input("tap Escape\nframes 2");
		ProgressionHelper progression = ProgressionHelper.Instance;
		Transform seals = MainMenu.Instance.PauseMenuPanel.transform.FindChild("SealsPanel");
		ShowTooltip Seal(int n) => seals.FindChild("Seal" + n).GetComponent<ShowTooltip>();
		Assert.Same(progression.unlocksInfo[0].seal, Seal(1).GetComponent<Image>().sprite);
		Assert.Equal("Crossbow", Seal(2).text);
		Assert.Equal(progression.unlocksInfo[1].description, Seal(2).description);
		Assert.Equal("Locked", Seal(3).text);
		Assert.Equal("Earn 1000 more experience points for next unlock.", Seal(3).description);
		Assert.Equal(string.Empty, Seal(4).text);
	}

	[Fact]
	public void RestartFromPauseBuildsAFreshRunAndMainMenuGoesBackToTheMenu()
	{
		Play.ToMenu();
		Play.StartRun();
		PlayerController first = Play.Player;
		Play.Input("tap Escape\nframes 2\nclick PauseRestartButton\nframes 200");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MainMenu.Instance.isPaused);
		// A destroyed Unity object converts to false, so this shows the restart replaced the old
		// player.
		Assert.False(first);
		Assert.True(Play.Player);
		Assert.False(GameController.Instance.isControlDisabled());

		Play.Input("tap Escape\nframes 2\nclick MainMenuButton\nframes 10");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameObject.Find("StartGameButton"));
		Assert.False(GameController.Instance.isGameLaunched);
		Assert.Same(MainMenu.Instance.music, Music.clip);
	}
}
