/*
 * Drives runs through the engine frame by frame and checks combat, movement, abilities, traps and
 * the camera. The static helper steers the player the way a person would: it points the mouse at
 * the nearest living enemy, sets the movement axes towards it, and holds and releases an attack
 * key in a timed cycle. Each test seeds Unity's Random, returns to the menu, starts or picks a run
 * and then feeds input. Every assertion reads the state left by the input just run. Some tests
 * change prefabs, enemy perks or weapon fields before or during the run to force a case.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Moves the player as a player would: mouse on the target, axes towards it, a button held and let go.</summary>
static class Fighter
{
	/// <summary>
	/// Returns null when no living enemy is tagged "Enemy". Distances are measured in 2D, because
	/// the Vector3 positions convert to Vector2 and drop z.
	/// </summary>
	public static EnemyBehaviour Nearest()
	{
		Vector3 p = Play.Player.transform.position;
		return GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<EnemyBehaviour>()).Where(e => !e.isDead)
			.OrderBy(e => Vector2.Distance(e.transform.position, p)).FirstOrDefault();
	}

	/// <summary>
	/// Converts a world point to screen coordinates with the main camera and places the mouse
	/// there.
	/// </summary>
	public static void Aim(Vector3 world) { Input.mousePosition = Camera.main.WorldToScreenPoint(world); }

	/// <summary>Walks to the nearest living enemy; within reach holds key (if any) for hold frames, lets go, waits.</summary>
	public static void Fight(KeyCode? key, int hold, float reach, Func<bool> done, int frames = 800)
	{
		PlayerController p = Play.Player;
		int charge = 0;
		// The loop stops when the frame budget runs out, the player dies, done returns true, or no
		// living enemy is left. done is checked before each frame, so it sees the state after the
		// previous frame.
		for (int f = 0; f < frames && !p.isDead && !done(); f++)
		{
			EnemyBehaviour e = Nearest();
			if (e == null) break;
			Aim(e.transform.position);
			// d points from the player to the enemy in 2D.
			Vector2 d = e.transform.position - p.transform.position;
			bool close = d.magnitude < reach;
			// Each axis is 0 within reach, or when the player is within 0.3 of the enemy on that
			// axis. Otherwise it is plus or minus 1 towards the enemy, so the player does not keep
			// flipping direction across the target.
			Input.SetAxis("Horizontal", close || Mathf.Abs(d.x) < 0.3f ? 0 : Mathf.Sign(d.x));
			Input.SetAxis("Vertical", close || Mathf.Abs(d.y) < 0.3f ? 0 : Mathf.Sign(d.y));
			// charge is 0 when idle, positive while counting held frames and negative during a
			// cooldown. With hold 20 the key goes down at charge 1 and is released when ++charge
			// reaches 21, 20 frames later. charge then drops to -15 and climbs back to 0 over 15
			// frames before the next press. charge only turns positive for a non-null key, so
			// key.Value is never read for a null key.
			if (key != null && close && charge == 0) { Input.SetKey(key.Value, true); charge = 1; }
			else if (charge > 0 && ++charge > hold) { Input.SetKey(key.Value, false); charge = -15; }
			else if (charge < 0) charge++;
			// Each pass advances the engine one frame, so frames is a frame budget.
			EngineHost.RunFrame();
		}
		// The key is released even if the loop ended mid-hold. The script then zeroes both axes
		// and runs one frame so the player is at rest before the caller asserts.
		if (key != null) Input.SetKey(key.Value, false);
		Play.Input("axis Horizontal 0\naxis Vertical 0\nframes 1");
	}

	/// <summary>
	/// Reads the non-public instance field health by reflection and casts it to float, so damage
	/// can be seen without killing the enemy.
	/// </summary>
	public static float Health(EnemyBehaviour e) =>
		(float)typeof(EnemyBehaviour).GetField("health", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(e);

	/// <summary>
	/// Returns one loaded object of type T, or null if there is none.
	/// </summary>
	public static T Enemy<T>() where T : EnemyBehaviour => UnityEngine.Object.FindObjectOfType<T>();

	/// <summary>Kills every enemy but the kept ones, as a run's fights would.</summary>
	public static void KillAllBut(params EnemyBehaviour[] kept)
	{
		// Except drops the kept enemies, so with no arguments every enemy is hit. A hit equal to
		// maxHealth is used as the lethal blow.
		foreach (EnemyBehaviour e in UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>().Except(kept)) e.GetDamage(e.maxHealth, Vector3.zero);
	}
}

/// <summary>J4: moving, aiming, weapons, abilities, enemies, traps and the camera in a run.</summary>
public class FightTests
{
	[Fact]
	public void SirBucketWalksAimsAndSwingsUntilAnEnemyDiesThenDrinksRollsAndZooms()
	{
		// Seeding Unity's Random makes the run repeat, so the fixed thresholds below hold.
		UnityEngine.Random.InitState(1);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		GameController game = Play.Find<GameController>();
		float x = p.transform.position.x;
		// Ten frames of full right input must move the player between 0.6 and 1 unit.
		Play.Input("axis Horizontal 1\nframes 10\naxis Horizontal 0\nframes 1");
		Assert.InRange(p.transform.position.x - x, 0.6f, 1f);

		// Captured before the fight so the killed enemy can be checked to be this one.
		EnemyBehaviour target = Fighter.Nearest();
		Fighter.Fight(KeyCode.Mouse0, 20, 1f, () => game.enemyDeadCount > 0);
		Assert.True(target.isDead);
		Assert.Equal(1, game.enemyDeadCount);
		Assert.Equal(1, StatisticsHelper.Instance.GetMetricValue("Enemies killed"));
		// Swinging must have worn the weapon below 30 and the enemy must have hit back. The damage
		// statistic must equal exactly the health lost from 100.
		Assert.True(p.weaponController.currentResource < 30);
		Assert.True(p.health < 100);
		Assert.Equal(100 - p.health, StatisticsHelper.Instance.GetMetricValue("Damage received"));

		float health = p.health;
		Play.Input("tap F");
		// A potion heals 50, capped at 100, and one potion must remain.
		Assert.Equal(Mathf.Min(100, health + 50), p.health);
		Assert.Equal(1, p.potions);

		// The cast throws unless the default run uses SirBucketController.
		SirBucketController bucket = (SirBucketController)p;
		x = p.transform.position.x;
		// The roll starts while moving left. It is checked right after the tap, so rolling and
		// invincibility are seen together.
		Play.Input("axis Horizontal -1\nframes 3\ntap Space");
		Assert.True(bucket.isRolling && bucket.IsInvincible());
		Play.Input("frames 25\naxis Horizontal 0\nframes 1");
		Assert.False(bucket.isRolling);
		// After the roll the player must be more than 2 units left of the start.
		Assert.True(x - p.transform.position.x > 2f);

		// Holding LeftShift for 30 frames sets the camera size to 10.5, and releasing it returns
		// it to 6.
		Play.Input("press LeftShift\nframes 30");
		Assert.Equal(10.5f, Camera.main.orthographicSize);
		Play.Input("release LeftShift\nframes 30");
		Assert.Equal(6f, Camera.main.orthographicSize);
	}

	[Fact]
	public void IronbraidsPickedInThePanelKillsWithHisAxeAndDashesThroughAnEnemy()
	{
		UnityEngine.Random.InitState(2);
		Play.ToMenu();
		// Experience is given before the character panel is used. The clicks then select
		// Ironbraids and wait 150 frames for the run.
		ProgressionHelper.Instance.AddExp(3500);
		Play.Input("click CharacterSelectButton\nframes 2\nclick Ironbraids\nframes 150");
		// IsType both checks and casts the player.
		BarbarianController p = Assert.IsType<BarbarianController>(Play.Player);
		Assert.Equal("Rusty Axe", p.weaponController.GetFullName());
		GameController game = Play.Find<GameController>();
		Fighter.Fight(KeyCode.Mouse0, 25, 1f, () => game.enemyDeadCount > 0);
		Assert.Equal(1, game.enemyDeadCount);
		Assert.True(p.weaponController.currentResource < 25);

		// After the first kill, the nearest remaining enemy becomes the dash target.
		EnemyBehaviour e = Fighter.Nearest();
		// With a null key and done always false, Fight only walks towards the enemy for up to 100
		// frames and stops within 2 units, never attacking.
		Fighter.Fight(null, 0, 2f, () => false, 100);
		// Health is read after the walk, so only the dash's damage is counted.
		float health = Fighter.Health(e);
		Vector3 from = p.transform.position;
		Fighter.Aim(e.transform.position);
		Play.Input("tap Space");
		Assert.True(p.isDashing);
		Play.Input("frames 20");
		Assert.False(p.isDashing);
		Assert.True(Vector2.Distance(from, p.transform.position) > 1.5f);
		// Dashing through the enemy must take exactly 15 from its health.
		Assert.Equal(health - 15, Fighter.Health(e));
	}

	[Fact]
	public void EveryPrimarySpendsResourceOnAHitAndEverySecondarySpendsAmmoOnAShot()
	{
		UnityEngine.Random.InitState(3);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		// God mode is set so the loops' fights are not cut short by the player's death.
		p.godMode = true;
		foreach (GameObject weapon in new[] { GamePrefabs.Sword, GamePrefabs.Axe, GamePrefabs.Hammer, GamePrefabs.Dagger, GamePrefabs.Plunger })
		{
			// Each primary is equipped with a second argument of 1, and one frame runs before its
			// controller is read.
			p.ChangeWeapon(weapon, 1);
			Play.Input("frames 1");
			WeaponController w = p.weaponController;
			Assert.True(w.gameObject.activeInHierarchy);
			float resource = w.currentResource, inflicted = StatisticsHelper.Instance.GetMetricValue("Damage inflicted");
			// The fight ends at the first drop in resource, so exactly one point spent per landed
			// hit is checked against the start value.
			Fighter.Fight(KeyCode.Mouse0, 30, 1f, () => w.currentResource < resource);
			Assert.Equal(resource - 1, w.currentResource);
			// The display name labels which weapon failed.
			Assert.True(StatisticsHelper.Instance.GetMetricValue("Damage inflicted") > inflicted, w.displayName);
		}
		foreach (GameObject weapon in new[] { GamePrefabs.Crossbow, GamePrefabs.Lightning, GamePrefabs.Stone, GamePrefabs.Bow, GamePrefabs.Fireball })
		{
			p.ChangeSecondary(weapon);
			SecondaryWeaponController s = p.secondaryWeaponController;
			// least holds the lowest ammo seen during the fight.
			int ammo = s.currentAmmo, least = ammo;
			float inflicted = StatisticsHelper.Instance.GetMetricValue("Damage inflicted");
			// least is updated on every call because it is the left operand of &&. A drop on any
			// frame is remembered even if currentAmmo later rises, and the fight ends only once
			// damage was also dealt.
			Fighter.Fight(KeyCode.Mouse1, 45, 2.5f, () => (least = Math.Min(least, s.currentAmmo)) < ammo
				&& StatisticsHelper.Instance.GetMetricValue("Damage inflicted") > inflicted);
			Assert.True(s.gameObject.activeSelf, s.displayName);
			Assert.True(least < ammo, s.displayName);
			// While the secondary was in use, the primary's object must be inactive.
			Assert.False(p.weaponController.gameObject.activeSelf);
			Play.Input("frames 60");
		}
	}

	[Fact]
	public void AHitWearsTheWeaponAMissDoesNotAtZeroItBreaksAndAStunStopsTheEnemy()
	{
		UnityEngine.Random.InitState(4);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		p.godMode = true;
		WeaponController w = p.weaponController;
		// With one point left, a miss must not spend it and the next hit must break the sword.
		w.currentResource = 1;
		// The swing at screen point 1900,1070 counts in hitNo but must leave the resource at 1.
		Play.Input("mouse 1900 1070\nframes 20\npress Mouse0\nframes 20\nrelease Mouse0\nframes 30");
		Assert.Equal(1, p.hitNo);
		Assert.Equal(1, w.currentResource);

		// The fight ends when the grade id reaches 0. The broken sword then has damage 12 and
		// resource 0.
		Fighter.Fight(KeyCode.Mouse0, 20, 1f, () => w.currentGradeId == 0);
		Assert.Equal("Broken Sword", w.GetFullName());
		Assert.Equal(12, w.damage);
		Assert.Equal(0, w.currentResource);

		// A stun chance of 100 makes the stun case certain for the next hit.
		w.stunChance = 100;
		EnemyBehaviour e = Fighter.Nearest();
		float health = Fighter.Health(e);
		// Ends at the first health drop or death.
		Fighter.Fight(KeyCode.Mouse0, 20, 1f, () => Fighter.Health(e) < health || e.isDead);
		// A hit with the broken sword spends nothing more and must not kill.
		Assert.Equal(0, w.currentResource);
		Assert.False(e.isDead);
		Play.Input("frames 10");
		// The test treats a DieOnTime child as the stun's sign. Across the next 10 frames the
		// enemy must not move, and after 30 more frames the child must be gone.
		Assert.NotNull(e.GetComponentInChildren<DieOnTime>());
		Vector3 at = e.transform.position;
		Play.Input("frames 10");
		Assert.Equal(at, e.transform.position);
		Play.Input("frames 30");
		Assert.Null(e.GetComponentInChildren<DieOnTime>());
	}

	[Fact]
	public void PillarsAndTheRoomsEdgeStopThePlayerAndAShotAtTheWallLandsInsideTheRoom()
	{
		UnityEngine.Random.InitState(5);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		// With no arguments every enemy dies, so only walls and pillars affect movement below.
		Fighter.KillAllBut();
		Bounds[] solids = Play.Solids();
		// Picks the first SmallPillar whose tile to the left is free against the solid bounds.
		// First throws if there is none.
		Vector3 pillar = UnityEngine.Object.FindObjectsOfType<LevelObjectBehaviour>().Where(o => o.type == LevelObjectBehaviour.ObjectType.SmallPillar)
			.Select(o => o.transform.position).First(t => Play.Free(t - Vector3.right, solids));
		Play.WalkTo(pillar - Vector3.right);
		// Pushing right for 50 frames must leave the player stopped against the pillar.
		Play.Input("axis Horizontal 1\nframes 50\naxis Horizontal 0\nframes 1");
		Assert.Equal(pillar.x - 0.75f, p.transform.position.x, 0.01f); // the pillar's half tile and the player's radius

		// Range(-9, 19) yields x from -9 to 9 at y 7. The first spot free in itself and in the two
		// cells above is chosen.
		Vector3 below = Enumerable.Range(-9, 19).Select(x => new Vector3(x, 7)).First(t => Play.Free(t, solids) && Play.Free(t + Vector3.up, solids) && Play.Free(t + Vector3.up * 2, solids));
		Play.WalkTo(below);
		// The crossbow is given with a second argument of 1 and aimed five units up, towards the
		// room's edge.
		p.ChangeSecondary(GamePrefabs.Crossbow, 1);
		Fighter.Aim(below + Vector3.up * 5);
		Play.Input("press Mouse1\nframes 70\nrelease Mouse1\nframes 60");
		// No projectile may remain after landing. Single requires exactly one bolt object,
		// pickable or broken, and its y must lie between 8.5 and 9.5.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ProjectileBehaviour>());
		Transform spot = UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "PickableBolt(Clone)" || t.name == "BrokenBolt(Clone)");
		Assert.InRange(spot.position.y, 8.5f, 9.5f);

		// Walking up for 50 frames must stop at y 9.25.
		Play.Input("axis Vertical 1\nframes 50\naxis Vertical 0\nframes 1");
		Assert.Equal(9.25f, p.transform.position.y, 0.01f);
	}

	[Fact]
	public void WithoutAmmoTheBackupStoneIsThrownAndSpentMagicIsDropped()
	{
		UnityEngine.Random.InitState(5);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		p.ChangeSecondary(GamePrefabs.Crossbow, 1);
		// The crossbow shot goes to screen point 1900,1070, then 80 frames pass. Ammo must be 0
		// while secondaryWeapon is still set.
		Play.Input("mouse 1900 1070\npress Mouse1\nframes 70\nrelease Mouse1\nframes 80");
		SecondaryWeaponController crossbow = p.secondaryWeaponController;
		Assert.Equal(0, crossbow.currentAmmo);
		Assert.True(p.secondaryWeapon);
		// Pressing again with no ammo must hide the crossbow and charge the backup stone. Single
		// requires it to be the only secondary controller under the player.
		Play.Input("press Mouse1\nframes 10");
		Assert.False(crossbow.gameObject.activeSelf);
		SecondaryWeaponController backup = p.GetComponentsInChildren<SecondaryWeaponController>().Single();
		Assert.StartsWith("BackupStone", backup.name);
		Assert.True(backup.chargeState > 0);
		// The projectile count is taken before release, so the throw must add exactly one.
		int stones = UnityEngine.Object.FindObjectsOfType<ProjectileBehaviour>().Length;
		Play.Input("frames 10\nrelease Mouse1\nframes 10");
		Assert.Equal(stones + 1, UnityEngine.Object.FindObjectsOfType<ProjectileBehaviour>().Length);

		Play.Input("frames 40");
		// Lightning is given with 1, held 100 frames and fired. Afterwards secondaryWeapon is
		// false, only the backup stone remains, and a BurntScroll lies under SplashObjects.
		p.ChangeSecondary(GamePrefabs.Lightning, 1);
		Play.Input("press Mouse1\nframes 100\nrelease Mouse1\nframes 20");
		Assert.False(p.secondaryWeapon);
		Assert.True(p.GetComponentsInChildren<SecondaryWeaponController>().Single() == backup);
		Assert.Contains(GameObject.Find("SplashObjects").transform.Cast<Transform>(), t => t.name.StartsWith("BurntScroll"));
	}

	[Fact]
	public void EnemyPerksBleedTheRatRegeneratesEverySecondTheZombieRevivesAndAPotionClearsDots()
	{
		UnityEngine.Random.InitState(6);
		Play.ToMenu();
		// This is set on the rat prefab before the run, so the rat spawned in it has woundChance
		// 100.
		GamePrefabs.Enemies[0].GetComponent<RatBehaviour>().woundChance = 100;
		Play.StartRun();
		PlayerController p = Play.Player;
		GameController game = Play.Find<GameController>();
		RatBehaviour rat = Fighter.Enemy<RatBehaviour>();
		ZombieBehaviour zombie = Fighter.Enemy<ZombieBehaviour>();
		rat.activePerks.AddRange(new[] { PerkHelper.DOT_BLEED, PerkHelper.REGENERATION });
		zombie.activePerks.Add(PerkHelper.REVIVAL);
		// Every other enemy dies, leaving only the rat and the zombie.
		Fighter.KillAllBut(rat, zombie);

		// The rat is hit for 30, and the zombie for 100, which kills it.
		rat.GetDamage(30, Vector3.zero);
		zombie.GetDamage(100, Vector3.zero);
		Assert.True(zombie.isDead);
		int dead = game.enemyDeadCount;
		// After 140 frames the rat must have 10 health, and after 120 more it must have 16. The
		// zombie must then be alive with 40 health, and enemyDeadCount must have dropped by one.
		Play.Input("frames 140");
		Assert.Equal(10, Fighter.Health(rat));
		Play.Input("frames 120");
		Assert.Equal(16, Fighter.Health(rat));
		Assert.False(zombie.isDead);
		Assert.Equal(40, Fighter.Health(zombie));
		Assert.Equal(dead - 1, game.enemyDeadCount);

		// Runs up to 1500 frames until the rat's bleed reaches the player. FindDOT returns null
		// while there is no such effect.
		for (int f = 0; f < 1500 && p.FindDOT("bleeding") == null; f++) EngineHost.RunFrame();
		Assert.Equal("Squeaks", p.FindDOT("bleeding").owner);
		// The bleed shows one status icon. Tapping F drinks a potion, which must remove both the
		// effect and the icon.
		Transform icons = p.transform.FindChild("StatusIconsPivot");
		Assert.Equal(1, icons.childCount);
		Play.Input("tap F\nframes 1");
		Assert.Null(p.FindDOT("bleeding"));
		Assert.Equal(0, icons.childCount);
	}

	[Fact]
	public void TheCrownTakesHitsFirstADotTicksAndATrapKillsNamedInTheGameOverView()
	{
		UnityEngine.Random.InitState(3);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		Fighter.KillAllBut();
		// The class 3 crown takes the first 20 whole. The player stays at 100, the crown keeps 5
		// health and shows its damaged sprite.
		p.PutCrownOn(CrownHelper.Instance.crowns[3], 3, -1);
		p.Damage(20, "Squeaks");
		Assert.Equal(100, p.health);
		Assert.Equal(5, p.crownHealth);
		Assert.Same(CrownHelper.Instance.damagedCrowns[3], p.transform.FindChild("PlayerHead/Crown").GetComponentInChildren<SpriteRenderer>().sprite);
		// The crown absorbs its last 5 and the player takes the other 15, going from 100 to 85.
		// One broken-crown sprite must appear.
		p.Damage(20, "Squeaks");
		Assert.False(p.isCrownOn);
		Assert.Equal(85, p.health);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.sprite == CrownHelper.Instance.brokenCrowns[3]);
		// A class 2 crown absorbs a whole 20-point hit as it falls off, so health stays at 85.
		p.PutCrownOn(CrownHelper.Instance.crowns[2], 2, -1);
		p.Damage(20, "Squeaks");
		Assert.False(p.isCrownOn);
		Assert.Equal(85, p.health);

		// After 160 frames the poison must be gone and health must have gone from 85 to 75.
		p.AddDOT("poison", 2, 1, 5, "Squeaks");
		Play.Input("frames 160");
		Assert.Null(p.FindDOT("poison"));
		Assert.Equal(75, p.health);

		// From 15 health, a death at -5 means the trap dealt 20.
		p.health = 15;
		SpikesTrapBehaviour trap = UnityEngine.Object.FindObjectsOfType<SpikesTrapBehaviour>()
			.OrderBy(t => Vector2.Distance(t.transform.position, p.transform.position)).First();
		// Walks to the nearest spikes trap, stopping on death, then runs up to 200 more frames for
		// the kill.
		Play.WalkTo(trap.transform.position, () => p.isDead);
		for (int f = 0; f < 200 && !p.isDead; f++) EngineHost.RunFrame();
		Assert.True(p.isDead);
		Assert.Equal(-5, p.health);
		// The game-over panel must name the trap and show the player's deathBySpikes sprite.
		Transform info = GameObject.Find("GameOverInfoPanel").transform;
		Assert.Equal("Killed by\nSpikes Trap.", info.FindChild("GameOver/KillerText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Same(p.deathBySpikes, info.FindChild("GameOver/KillerPortrait").GetComponent<UnityEngine.UI.Image>().sprite);
	}

	[Fact]
	public void ASharpEyedEnemySpotsThePlayerBeyondItsViewDistance()
	{
		UnityEngine.Random.InitState(1);
		Play.ToMenu();
		Play.StartRun();
		PlayerController p = Play.Player;
		// Last after an ascending sort picks the farthest enemy, and every other enemy is then
		// killed.
		EnemyBehaviour e = GameObject.FindGameObjectsWithTag("Enemy").Select(g => g.GetComponent<EnemyBehaviour>())
			.OrderBy(x => Vector2.Distance(x.transform.position, p.transform.position)).Last();
		Fighter.KillAllBut(e);
		e.activePerks.Add(PerkHelper.SHARP_EYED);
		Play.Input("frames 2");
		// The enemy is beyond its viewDistance, yet isPlayerSeen must be set after two frames.
		Assert.True(Vector2.Distance(e.transform.position, p.transform.position) > e.viewDistance);
		Assert.True(e.isPlayerSeen);
	}

	[Fact]
	public void AStartBowAndAnInspectorDurabilityAreKeptAndAnEarlyReleaseCancelsTheThrow()
	{
		UnityEngine.Random.InitState(7);
		Play.ToMenu();
		GamePrefabs.SirBucket.GetComponent<PlayerController>().startSecondary = GamePrefabs.Bow;
		GamePrefabs.Sword.GetComponent<WeaponController>().currentResource = 12;
		try { Play.StartRun(); }
		finally // the prefabs outlive the test
		{
			GamePrefabs.SirBucket.GetComponent<PlayerController>().startSecondary = null;
			GamePrefabs.Sword.GetComponent<WeaponController>().currentResource = 0;
		}
		PlayerController p = Play.Player;
		Fighter.KillAllBut();
		// The run must start with the bow, and the sword must keep the resource of 12 taken from
		// the prefab.
		Assert.Equal(("Bow", 12f), (p.secondaryWeaponController.displayName, p.weaponController.currentResource));

		// Let go before the bow's 0.15 s, then before the backup stone's 0.1 s: nothing flies.
		SecondaryWeaponController bow = p.secondaryWeaponController;
		// The bow released after 3 frames must keep 12 ammo and stay inactive.
		Play.Input("press Mouse1\nframes 3\nrelease Mouse1\nframes 30");
		Assert.Equal((12, false), (bow.currentAmmo, bow.IsActive()));
		// Once the bow is dropped, only the backup stone is left. Released after 2 frames, it
		// throws nothing.
		p.DropSecondary();
		Play.Input("press Mouse1\nframes 2\nrelease Mouse1\nframes 30");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ProjectileBehaviour>());
		Assert.False(p.GetComponentsInChildren<SecondaryWeaponController>().Single().IsActive());
	}
}
