/*
 * Checks how a level ends. Killing every enemy opens the portal, and walking into it starts the
 * finish. After fixed frame waits, the billboard shows experience, bonuses and monster info before
 * the next level, a stage payout or the run's finish screen. Static helpers find enemies by tag,
 * kill them with a maxHealth hit, walk the player to the portal until GameController reports
 * isFinishingLevel, and read UI text by object name. Tests change stage, progression and game
 * settings before a run and assert experience totals traced through the bonuses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelFinishTests
{
	/// <summary>
	/// Both are looked up on each access, so they follow the current level's objects.
	/// </summary>
	static GameController Game => Play.Find<GameController>();
	static PortalBehaviour Portal => PortalBehaviour.Instance;

	static EnemyBehaviour[] Enemies() =>
		GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<EnemyBehaviour>()).ToArray();

	static void Kill(EnemyBehaviour e) => e.GetDamage(e.maxHealth, Vector3.zero);

	static void KillAll()
	{
		foreach (EnemyBehaviour e in Enemies()) Kill(e);
		// One frame runs after the kills, before callers check the portal.
		Play.Input("frames 1");
	}

	/// <summary>Walks the player by the arrow axes into the portal until the level starts finishing.</summary>
	static void EnterPortal()
	{
		WalkIntoPortal();
		Assert.True(Game.isFinishingLevel);
	}

	/// <summary>
	/// Stops walking once isFinishingLevel is true but asserts nothing, so it can also be used
	/// where the portal must stay shut.
	/// </summary>
	static void WalkIntoPortal() => Play.WalkTo(Portal.transform.position, () => Game.isFinishingLevel);

	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	[Fact]
	public void TheLastKillOpensThePortalAndEnteringItShowsTheBillboardAndBuildsTheNextLevel()
	{
		Play.ToMenu();
		Play.StartRun();
		// The portal stays shut while enemies live.
		Assert.False(Portal.isActive);
		KillAll();
		Assert.True(Portal.isActive);

		EnterPortal();
		Assert.Equal(1, Game.levelsCompleted);
		Assert.Equal(150, Game.expForLastLevel); // The Dungeon's 100 exp, within its par time: 1.5 times
		// 220 frames bring up the billboard.
		Play.Input("frames 220");
		Assert.Equal("+150", Text("NewExp"));
		Assert.Equal("150", Text("TotalExp"));
		Assert.Same(BillboardBehaviour.Instance.parTimeBonus, GameObject.Find("BonusesBlock1/Bonus1").GetComponent<Image>().sprite);
		Transform[] infos = GameObject.Find("MonsterInfoPanel").transform.Cast<Transform>().ToArray();
		// Both name lists are sorted before comparing, so the billboard must list exactly the
		// level's enemies in any order.
		Assert.Equal(Enemies().Select(e => e.displayName).OrderBy(n => n), infos.Select(i => i.FindChild("Name").GetComponent<Text>().text).OrderBy(n => n));
		Assert.Contains(LevelHelper.Instance.GetShieldForLevel(2), infos.Select(i => i.FindChild("Level").GetComponent<Image>().sprite));

		// 230 more frames must build level 2 with fresh, living enemies.
		Play.Input("frames 230");
		Assert.Equal(2, Game.GetLevelNumber());
		Assert.False(Game.isControlDisabled());
		Assert.False(Portal.isActive);
		Assert.All(Enemies(), e => Assert.False(e.isDead));
		Assert.Contains(Enemies(), e => e.level == 2);
	}

	[Fact]
	public void ParTimeAndCrownBonusesMultiplyFlooredAndHealWhenTheBillboardUpdates()
	{
		Play.ToMenu();
		Stage dungeon = StageHelper.Instance.stages[0];
		// With 105 exp and a par time of 0, the first level gets no bonus: exactly 105 exp and no
		// bonus images.
		dungeon.expPerLevel = 105;
		dungeon.parTime = 0;
		Play.StartRun();
		KillAll();
		EnterPortal();
		Assert.Equal(105, Game.expForLastLevel);
		Play.Input("frames 220");
		Assert.False(GameObject.Find("BonusesBlocks").GetComponentsInChildren<Image>().Any());

		Play.Input("frames 230");
		// For the second level the par time is 60, the player is hurt by 60, and a crown with 1000
		// health is put on.
		dungeon.parTime = 60;
		PlayerController player = Play.Player;
		player.Damage(60, "Squeaks");
		player.PutCrownOn(CrownHelper.Instance.crowns[0], 0, 1000); // a crown that takes any trap on the way
		float hurt = player.health;
		KillAll();
		EnterPortal();
		Assert.Equal(188, Game.expForLastLevel); // 105 * 1.5 = 157, 157 * 1.2 = 188
		// 293 is 105 plus 188.
		Assert.Equal(293, Game.expForThisRun);
		// Health is unchanged until the billboard updates.
		Assert.Equal(hurt, player.health);
		Play.Input("frames 220");
		Assert.Equal(hurt + 25, player.health); // 10% for the par time, 15% for the crown
		Assert.Same(BillboardBehaviour.Instance.parTimeBonus, GameObject.Find("BonusesBlock2/Bonus1").GetComponent<Image>().sprite);
		Assert.Same(BillboardBehaviour.Instance.crownBonus, GameObject.Find("BonusesBlock2/Bonus2").GetComponent<Image>().sprite);
		Assert.Equal("293", Text("TotalExp"));
	}

	[Fact]
	public void AStageChangePaysTheRunOnceWithItsSealsAndMaxLevelsEndsTheRunWithTheFinishScreen()
	{
		Play.ToMenu();
		// A stage duration of 1 ends the stage after the first level, and maxLevels 2 ends the run
		// after the second.
		StageHelper.Instance.stageDuration = 1;
		Game.maxLevels = 2;
		ProgressionHelper progression = ProgressionHelper.Instance;
		progression.save.exp = 400;
		Play.StartRun();
		KillAll();
		EnterPortal();
		Assert.Equal(1, progression.save.level); // 400 + 150 passes the first 500
		Assert.Equal(50, progression.save.exp);
		Assert.Equal(new[] { "Axe" }, progression.save.unlocked);
		Assert.Equal("Stage I", Text("StageCompletedNumber"));
		// The seal sprite must change only after the 220-frame wait.
		Image seal = MainMenu.Instance.PauseMenuPanel.transform.FindChild("SealsPanel/Seal1").GetComponent<Image>();
		Assert.NotSame(progression.unlocksInfo[0].seal, seal.sprite);
		Play.Input("frames 220");
		Assert.Same(progression.unlocksInfo[0].seal, seal.sprite);

		Play.Input("frames 290");
		Assert.Equal(2, Game.GetLevelNumber());
		Assert.False(Game.isControlDisabled());
		KillAll();
		EnterPortal();
		Assert.Equal(225, Game.expForLastLevel); // The Crypt's 150 within par time
		// After 420 frames the finish screen must show instead of game over. Exp must be 50 plus
		// 225, which is 275, the finish music must play, and the statistics file must be saved.
		Play.Input("frames 420");
		Assert.True(GameObject.Find("GameFinish"));
		Assert.False(GameObject.Find("GameOver"));
		Assert.Equal(275, progression.save.exp); // the second stage's 225 paid once
		Assert.Same(Game.gameFinishMusic, AmbientMusicPlayer.Instance.GetComponent<AudioSource>().clip);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Play.Saves, "statistics.drs")));
		// 100 more frames must leave controls disabled and exp still at 275.
		Play.Input("frames 100");
		Assert.True(Game.isControlDisabled());
		Assert.Equal(275, progression.save.exp);
	}

	[Fact]
	public void ThePortalStaysShutWhileARevivedEnemyLivesAndOpensOnlyThen()
	{
		Play.ToMenu();
		Play.StartRun();
		Play.Player.godMode = true;
		// Walking into the closed portal while enemies live must not start the finish.
		WalkIntoPortal();
		Assert.False(Game.isFinishingLevel);

		EnemyBehaviour[] enemies = Enemies();
		EnemyBehaviour skeleton = enemies.Single(e => e is SkeletonBehaviour);
		skeleton.activePerks.Add(PerkHelper.REVIVAL);
		Kill(skeleton);
		// Runs up to 300 single frames until the revived skeleton stands again.
		for (int i = 0; i < 300 && skeleton.isDead; i++) Play.Input("frames 1");
		Assert.False(skeleton.isDead);
		// With the rest dead, the portal stays shut while the revived skeleton lives. It opens on
		// the skeleton's second death without a frame being run.
		foreach (EnemyBehaviour e in enemies.Where(e => e != skeleton)) Kill(e);
		Play.Input("frames 1");
		Assert.False(Portal.isActive);
		Kill(skeleton);
		Assert.True(Portal.isActive);
		EnterPortal();
		Assert.Equal(1, Game.levelsCompleted);
	}
}
