/*
 * Checks that the debug keys act only when the platform is an editor. On WindowsEditor the number
 * keys give a weapon and grade, Y, T and U change the grade, and the same number keys with LeftAlt
 * held set or clear the secondary weapon. R refills its ammo, G toggles god mode (J cannot kill
 * while it is on), K kills every enemy and Z rebuilds the level. On the default player platform
 * the same keys change nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J14: TestController's debug keys during a run.</summary>
public class DebugKeysTests
{
	static EnemyBehaviour[] Enemies => GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<EnemyBehaviour>()).ToArray();

	[Fact]
	public void OnAnEditorPlatformTheKeysArmUpgradeProtectKillDamageAndRestart()
	{
		Play.ToMenu(RuntimePlatform.WindowsEditor);
		Play.StartRun();
		PlayerController player = Play.Player;
		// Alpha2 is expected to give the Axe at grade 3. Y then sets grade 1, and T followed by U
		// ends at grade 2 with damage 1000.
		Play.Input("tap Alpha2");
		Assert.Equal("Axe", player.weaponController.displayName);
		Assert.Equal(3, player.weaponController.currentGradeId);
		Play.Input("tap Y");
		Assert.Equal(1, player.weaponController.currentGradeId);
		Play.Input("tap T\ntap U");
		Assert.Equal(2, player.weaponController.currentGradeId);
		Assert.Equal(1000, player.weaponController.damage);

		// With LeftAlt held, the number keys act on the secondary weapon: Alpha2 gives a crossbow
		// clone and Alpha1 clears it.
		Play.Input("press LeftAlt\ntap Alpha2");
		Assert.Equal("Crossbow(Clone)", player.secondaryWeapon.name);
		Play.Input("tap Alpha1");
		Assert.False(player.secondaryWeapon);
		// Holds the secondary fire button for 100 frames with the pointer right of screen centre
		// (x 1400 of 1920), so some crossbow ammo is spent before R is tested.
		Play.Input("tap Alpha2\nrelease LeftAlt\nmouse 1400 540\npress Mouse1\nframes 100\nrelease Mouse1\nframes 2");
		SecondaryWeaponController crossbow = player.secondaryWeaponController;
		Assert.True(crossbow.currentAmmo < crossbow.maxAmmo);
		Play.Input("tap R");
		Assert.Equal(crossbow.maxAmmo, crossbow.currentAmmo);

		Play.Input("tap G");
		Assert.True(player.godMode);
		float health = player.health;
		Play.Input("tap J");
		Assert.False(player.isDead);
		Assert.Equal(health, player.health);
		Play.Input("tap G");
		Assert.False(player.godMode);
		Play.Input("tap K");
		EnemyBehaviour[] killed = Enemies;
		Assert.NotEmpty(killed);
		Assert.All(killed, e => Assert.True(e.isDead));

		// Z starts a rebuild. The 230 frames that follow let it finish, after which the player and
		// every enemy are new objects.
		Play.Input("tap Z");
		Assert.True(Play.Find<GameController>().isRebuildingLevel);
		Play.Input("frames 230");
		Assert.False(Play.Find<GameController>().isRebuildingLevel);
		Assert.NotSame(player, Play.Player);
		Assert.NotEmpty(Enemies);
		Assert.Empty(Enemies.Intersect(killed));

		Play.Input("tap J");
		Assert.True(Play.Player.isDead);
	}

	[Fact]
	public void OnAPlayerPlatformTheKeysDoNothing()
	{
		Play.ToMenu();
		Play.StartRun();
		PlayerController player = Play.Player;
		// ToMenu without an argument uses the default platform, a player build, on which none of
		// these taps may have an effect.
		Play.Input("tap Alpha2\ntap G\ntap J\ntap K\ntap Z\nframes 5");
		Assert.Equal("Sword", player.weaponController.displayName);
		Assert.False(player.godMode);
		Assert.False(player.isDead);
		Assert.All(Enemies, e => Assert.False(e.isDead));
		Assert.False(Play.Find<GameController>().isRebuildingLevel);
	}
}
