/*
 * Kills the player in a seeded fight and checks the game over view: killer name, portrait and
 * flavour line, run time, levels completed, music, and the saved progression and statistics files.
 * It then takes both exits. Restart gives a fresh player with full health and six living enemies.
 * The main menu button loads scene 1 with no game launched.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J7: the player's death, the game over view and its two ways on.</summary>
public class DeathTests
{
	static string Text(string path) => GameObject.Find("GameOverInfoPanel").transform.FindChild(path).GetComponent<Text>().text;

	[Fact]
	public void KilledByAnEnemyTheViewNamesItWithPortraitFlavourTimeAndLevelsSavesThenRestartsOrGoesToTheMenu()
	{
		// Fixes the random seed so the fight, and so the killing enemy, come out the same on every
		// run.
		UnityEngine.Random.InitState(4);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		GameController game = Play.Find<GameController>();
		Fighter.Fight(null, 0, 0.5f, () => false, 1500);
		Assert.True(p.isDead);
		Assert.True(game.isGameOver);

		// The killer is the one enemy whose display name fills the KillerText line. Single throws
		// if none or more than one matches.
		EnemyBehaviour killer = Object.FindObjectsOfType<EnemyBehaviour>().Single(e => Text("GameOver/KillerText") == "Killed by\n" + e.displayName + ".");
		Assert.Same(killer.portrait, GameObject.Find("GameOverInfoPanel/GameOver/KillerPortrait").GetComponent<Image>().sprite);
		Assert.Contains(Text("GameOver/FlavourText").Trim('"'), killer.flavourLines);
		float time = StatisticsHelper.Instance.GetMetricValue("Run time");
		Assert.True(time > 5);
		// The expected text builds the number with the same float-to-string conversion, so the
		// comparison is exact.
		Assert.Equal("Spent time: " + time + " s", Text("TimeScore"));
		Assert.Equal("Levels completed: 0", Text("LevelScore"));
		Assert.Same(game.gameOverMusic, Play.Find<AmbientMusicPlayer>().GetComponent<AudioSource>().clip);
		Assert.Equal(game.expForThisRun, ProgressionHelper.Instance.save.exp);
		Assert.True(File.Exists(Path.Combine(Play.Saves, "progression.drs")));
		Assert.True(File.Exists(Path.Combine(Play.Saves, "statistics.drs")));
		// The metric name is spelled with a space before the colon, as the statistics code keys
		// it.
		Assert.Equal(1, StatisticsHelper.Instance.metrics.Single(m => m.name == "Killed by :" + killer.displayName).summary);

		Play.Input("click RestartButton\nframes 200");
		Assert.False(GameObject.Find("GameOverPanel"));
		Assert.False(game.isGameOver);
		Assert.NotSame(p, Play.Player);
		Assert.Equal(100, Play.Player.health);
		// After a restart the level is expected to hold six living enemies again.
		Assert.Equal(6, Object.FindObjectsOfType<EnemyBehaviour>().Count(e => !e.isDead));
		Assert.Equal(1, StatisticsHelper.Instance.GetMetricValue("Runs started", Metric.TYPE_COUNTING));

		Fighter.Fight(null, 0, 0.5f, () => false, 1500);
		Assert.True(Play.Player.isDead);
		Play.Input("click GameOverMainMenuButton\nframes 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(GameObject.Find("StartGameButton"));
		Assert.False(Play.Find<GameController>().isGameLaunched);
	}
}
