/*
 * Checks that a run's metrics and the First Blood achievement are saved when the run ends and
 * shown on the next visit to the statistics panel. Kill and Player.Damage drive the run directly
 * rather than through input. Rows opens the panel with a click and reads each metric row as name,
 * last, average and max.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatisticsTests
{
	/// <summary>
	/// Takes whichever object sits at index i in the array returned by FindGameObjectsWithTag.
	/// </summary>
	static EnemyBehaviour Enemy(int i) => GameObject.FindGameObjectsWithTag("Enemy")[i].GetComponent<EnemyBehaviour>();

	/// <summary>
	/// Deals damage equal to the enemy's maxHealth, from the origin.
	/// </summary>
	static void Kill(EnemyBehaviour e) => e.GetDamage(e.maxHealth, Vector3.zero);

	/// <summary>The statistics panel's rows from the top: name, last, average and max.</summary>
	static string[][] Rows()
	{
		Play.Input("click StatisticsButton\nframes 1");
		return GameObject.Find("MetricsContainer").transform.Cast<Transform>()
			.Where(t => t.name != "HeaderLine" && t.name != "MetricLine")
			.Select(t => new[] { "Name", "Last", "Average", "Max" }.Select(c => t.FindChild(c).GetComponent<Text>().text).ToArray())
			.ToArray();
	}

	[Fact]
	public void ARunsMetricsAreSavedAtItsEndAndListedByPriorityOnTheNextStartWithFirstBlood()
	{
		Play.ToMenu();
		Play.StartRun();
		Kill(Enemy(0));
		// The achievement file is written as soon as the first kill counts.
		Assert.Equal(1, AchievementHelper.Instance.GetAchievementRecord("First Blood").progress);
		Assert.True(File.Exists(Path.Combine(Play.Saves, "achievements.drs")));
		// A 1000-point hit attributed to Squeaks ends the run, which writes statistics.drs.
		Play.Player.Damage(1000, "Squeaks");
		Assert.True(File.Exists(Path.Combine(Play.Saves, "statistics.drs")));

		Play.Start();
		Play.Input("frames 70");
		Assert.Equal(1, Play.Find<FirstBloodAchievement>().progress);
		string[][] rows = Rows();
		// Runs started comes first and shows only its Last value; the next seven rows follow a
		// fixed priority.
		Assert.Equal(new[] { "Runs started", "1", "", "" }, rows[0]);
		Assert.Equal(new[] { "Levels completed", "Run time", "Experience gained", "Enemies killed", "Damage received", "Damage inflicted", "Killed by Squeaks" },
			rows.Skip(1).Take(7).Select(r => r[0]));
		Assert.Equal(new[] { "Enemies killed", "1", "1.0", "1" }, rows[4]);
	}

	[Fact]
	public void EachRunEndSummarizesEveryMetricIntoLastAverageAndMaxAndCountsTheCountingOnes()
	{
		Play.ToMenu();
		Play.StartRun();
		Kill(Enemy(0));
		Play.Player.Damage(1000, "Squeaks");
		Play.Input("frames 50\nclick RestartButton\nframes 220");
		Assert.False(GameController.Instance.isControlDisabled());
		// Three kills in the second run; First Blood stays at 1.
		for (int i = 0; i < 3; i++) Kill(Enemy(i));
		Assert.Equal(1, AchievementHelper.Instance.GetAchievementRecord("First Blood").progress);
		Play.Player.Damage(1000, "Squeaks");
		Play.Input("frames 50\nclick GameOverMainMenuButton\nframes 10");

		string[][] rows = Rows();
		Assert.Equal(new[] { "Runs started", "2", "", "" }, rows[0]);
		// Enemies killed over runs of 1 and 3 gives Last 3, Average (1 + 3) / 2 = 2.0 and Max 3.
		Assert.Contains(new[] { "Enemies killed", "3", "2.0", "3" }, rows);
		Assert.Contains(new[] { "Killed by Squeaks", "2", "", "" }, rows);
	}
}
