/*
 * Checks experience gain, level-ups and unlocks on ProgressionHelper, and that a new start loads
 * the raised level from the save folder. A run started after an unlock is expected to drop weapons
 * that are still locked and to spawn an enemy tied to the new unlock.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressionTests
{
	[Fact]
	public void ExperiencePastTheLevelRaisesItUnlocksTheNextEntryAndANewStartLoadsIt()
	{
		Play.ToMenu();
		ProgressionHelper.Instance.AddExp(600);
		Assert.Equal(1, ProgressionHelper.Instance.save.level);

		// No file is written here, so the level that is read back comes from what AddExp saved.
		MenuTests.Restart();
		ProgressionHelper progression = ProgressionHelper.Instance;
		Assert.Equal(1, progression.save.level);
		Assert.True(progression.IsUnlocked("Axe"));
		Assert.False(progression.IsUnlocked("Crossbow"));
		Assert.Equal(650, progression.GetExpTillNextLevel());

		// Console output is captured to read the weapon-list log line; the finally block restores
		// it.
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { Play.StartRun(); }
		finally { Console.SetOut(console); }
		Assert.Contains("Removing Hammer, Dagger, Plunger, from weapon list", log.ToString());
		Assert.Contains(GameObject.FindGameObjectsWithTag("Enemy"), e => e.GetComponent<EnemyBehaviour>().unlock == "Axe");
	}

	[Fact]
	public void OneGainMayRaiseSeveralLevelsAndUnlocksStopAtTheEndOfTheList()
	{
		Play.ToMenu();
		ProgressionHelper progression = ProgressionHelper.Instance;
		// A single gain of 1300 is expected to raise two levels at once.
		progression.AddExp(1300);
		Assert.Equal(2, progression.save.level);
		Assert.Equal("Axe, Crossbow", progression.GetUnlocksThisStage());
		Assert.Equal(950, progression.GetExpTillNextLevel());

		progression.AddExp(100000);
		Assert.Equal(27, progression.save.level);
		// After a very large gain, the saved unlocks equal every unlocksInfo name, in that list's
		// order.
		Assert.Equal(progression.unlocksInfo.Select(u => u.name), progression.save.unlocked);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, progression.GetUnlocksThisRun());
		Assert.True(progression.IsUnlocked("Ironbraids"));
		Assert.True(progression.IsUnlocked(""));
	}
}
