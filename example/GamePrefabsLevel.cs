/*
 * Builds the template objects for effects, loot, traps, level pieces and level editor slots, and
 * stores each one in a static field of the partial class. Each one starts from Build.Go, gets its
 * children, colliders, audio and behaviour fields set, and is passed through Asset before it is
 * stored. Small factories (Splash, Decal, Puff, Aoe, Stun, Upgrade, Food, Trap, Slot) give
 * families of similar objects a shared setup. Call order matters: Aoe reads hammerCrack and
 * scorch, and the weapon builders read several effect fields, so BuildEffects must run first.
 * BuildLoot copies ChestWeapons and ChestSecondaries, so BuildWeapons must run before it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects, loot, traps, level objects and the level editor's slots.
/// </summary>
public static partial class GamePrefabs
{
	// Effects shared by characters, weapons and enemies.
	static GameObject footDust, bloodSplash, boneSplash, slimeSplash, splatter, dashCloud, slash, poisonDrop, statusIcon;
	static GameObject smokeBig, smokeSmall, smokeCloud, feathersBig, feathersSmall, inkCloud, hammerDust, lightningSmoke;
	static GameObject hammerCrack, scorch, rubble, ashes, burntScroll, brokenBolt, brokenArrow, boneShards, spitSplash;
	static GameObject playerExplosion, enemyExplosion, bodySlam;

	/// <summary>
	/// The decals must be built before the three Aoe calls, because Aoe picks hammerCrack or scorch
	/// as its splash at the moment it runs.
	/// </summary>
	static void BuildEffects()
	{
		var dust = Build.Go("FootDust");
		Sr(dust, "foot_dust", "CharShadows").color = new Color(1, 1, 1, 0.3f);
		// Three foot_dust frames; the behaviour gets the set of sprites, not just the single
		// sprite passed to Sr above.
		dust.AddComponent<FootDustBehaviour>().sprites = Sprs("foot_dust", 3);
		footDust = Asset(dust);

		bloodSplash = Splash("BloodSplash", "blood_splash");
		boneSplash = Splash("BoneDust", "bone_dust");
		slimeSplash = Splash("SlimeSplash", "slime_splash");

		var sp = Build.Go("Splatter");
		Sr(sp, "splatter", "Effects");
		var spb = sp.AddComponent<SplatterBehaviour>();
		spb.maxSize = 1.5f;
		spb.durationModifier = 1;
		splatter = Asset(sp);

		// The arguments are maxScale, then growDuration, then an optional alpha (default 0.8). The
		// smoke and ink clouds use 3, 4 and 0.9: they are larger, slower and more opaque than the
		// short puffs.
		dashCloud = Puff("DashCloud", "dash_cloud", 1.5f, 0.5f);
		smokeBig = Puff("SmokeBombBig", "smoke_bomb_big", 2f, 0.8f);
		smokeSmall = Puff("SmokeBombSmall", "smoke_bomb_small", 1f, 0.5f);
		smokeCloud = Puff("SmokeCloud", "smoke_cloud", 3f, 4f, 0.9f);
		feathersBig = Puff("FeathersBig", "feathers_big", 1.8f, 0.8f);
		feathersSmall = Puff("FeathersSmall", "feathers_small", 1f, 0.5f);
		inkCloud = Puff("InkCloud", "ink_cloud", 3f, 4f, 0.9f);
		hammerDust = Puff("HammerDust", "hammer_dust", 1.2f, 0.4f);
		lightningSmoke = Puff("LightningSmoke", "lightning_smoke", 0.6f, 0.4f);

		// Each of these gets a SplashBehaviour with its default fields, unlike the Splash factory,
		// which sets them.
		hammerCrack = Decal("HammerCrack", "ground_crack");
		scorch = Decal("Scorch", "scorch_mark");
		rubble = Decal("Rubble", "stone_rubble");
		ashes = Decal("Ashes", "fireball_ashes");
		burntScroll = Decal("BurntScroll", "burnt_scroll");
		brokenBolt = Decal("BrokenBolt", "broken_bolt");
		brokenArrow = Decal("BrokenArrow", "broken_arrow");
		boneShards = Decal("BoneShards", "bone_shards");
		spitSplash = Decal("SpitSplash", "spit_splash");

		var s = Build.Go("Slash");
		Sr(s, "claw_slash", "Effects");
		// Removed 0.25 s after it appears.
		s.AddComponent<DieOnTime>().time = 0.25f;
		slash = Asset(s);

		// A puddle left by zombies and the old one: hurts the player standing in it.
		var p = Build.Go("PoisonDrop");
		Sr(p, "poison_drop_1", "Floor");
		p.AddComponent<Animator>();
		Audio(p, "poison_sizzle");
		Circle(p, 0.3f, true);
		var pd = p.AddComponent<PoisonDropBehaviour>();
		// The puddle lasts 4 s and deals 3 to the player, with playerDamageDelay set to 0.6 s.
		pd.lifeTime = 4;
		pd.playerDamage = 3;
		pd.playerDamageDelay = 0.6f;
		pd.sprites = Sprs("poison_drop", 3);
		poisonDrop = Asset(p);

		// The arguments are radius, damage, forMonsters, monstersThrowBack, playerSpeed,
		// playerDuration and hurtsCreator. The player's fireball is the only one that damages
		// monsters (40 damage). The sorcerer's blast and the body slam deal 20 and do not. The
		// body slam has the widest radius (1.2) and the strongest player throwback speed (200),
		// and it does not hurt its creator.
		playerExplosion = Aoe("FireballExplosion", 1f, 40, true, 0.4f, 150, 0.2f, true);
		enemyExplosion = Aoe("SorcererExplosion", 1f, 20, false, 0.3f, 150, 0.2f, true);
		bodySlam = Aoe("BodySlam", 1.2f, 20, false, 0.3f, 200, 0.2f, false);

		var icon = Build.Go("StatusIcon");
		icon.AddComponent<StatusIconBehaviour>();
		Pic(icon, "icon", null, 0, 0.75f, "Effects");
		statusIcon = Asset(icon);

		// PrefabsHelper's own: the enemies' trap and lightning sensor, their health bar, stun marks.
		var act = Build.Go("EnemyActivator", null, "EnemyActivator");
		Circle(act, 0.4f, true);
		EnemyActivator = Asset(act);

		// The left half fills first, then the right; the red bars' authored x scale (40) is the
		// full width of a half.
		var hb = Build.Go("HealthBar");
		// The bar's root holds the behaviour; the frame, the halves and the level shield are all
		// children of it.
		hb.AddComponent<HealthBarBehaviour>();
		var frame = Pic(hb, "Frame", "healthbar_frame", 0, 0, "Effects");
		var right = Child(frame, "RightBar", 0.2f, 0);
		var left = Child(frame, "LeftBar", -0.2f, 0);
		// Mirroring the left half means its bars, which are scaled the same way as the right ones,
		// extend away from the centre in the opposite direction.
		left.transform.localScale = new Vector3(-1, 1, 1);
		foreach (var bar in new[] { Pic(right, "RedR", "healthbar_red", 0, 0, "Effects"), Pic(right, "GreenR", "healthbar_green", 0, 0, "Effects"),
			Pic(left, "RedL", "healthbar_red", 0, 0, "Effects"), Pic(left, "GreenL", "healthbar_green", 0, 0, "Effects") })
			bar.transform.localScale = new Vector3(40, 4, 1);
		// The shield sprite sits 0.3 left of the frame's centre.
		Pic(hb, "Level", "level_shield_1", -0.3f, 0, "Effects");
		HealthBar = Asset(hb);

		StunStars = Stun("StunStars", "stun_stars");
		StunFeathers = Stun("StunFeathers", "stun_feathers");
		StunPoland = Stun("StunPoland", "stun_flags");
	}

	/// <summary>A blood-like splash: grows, lasts a few levels fading, cleaned by tag "Splash".</summary>
	static GameObject Splash(string name, string sprite)
	{
		var go = Build.Go(name, null, "Splash");
		Sr(go, sprite, "Floor");
		var s = go.AddComponent<SplashBehaviour>();
		s.appearDuration = 0.3f;
		s.dissapearDuration = 0.3f;
		s.isContinuous = true;
		// These are the only templates with levelsToLast set (3); Decal leaves the field at its
		// default.
		s.levelsToLast = 3;
		return Asset(go);
	}

	/// <summary>A mark on the floor, gone at the next level.</summary>
	static GameObject Decal(string name, string sprite)
	{
		var go = Build.Go(name, null, "Splash");
		Sr(go, sprite, "Floor");
		go.AddComponent<SplashBehaviour>();
		return Asset(go);
	}

	/// <summary>A cloud that grows to maxScale while fading and removes itself.</summary>
	static GameObject Puff(string name, string sprite, float maxScale, float grow, float alpha = 0.8f)
	{
		var go = Build.Go(name);
		Sr(go, sprite, "Effects").color = new Color(1, 1, 1, alpha);
		// Every cloud reuses DashCloudBehaviour; only maxScale and growDuration differ.
		var p = go.AddComponent<DashCloudBehaviour>();
		p.maxScale = maxScale;
		p.growDuration = grow;
		return Asset(go);
	}

	/// <summary>An area hit (tag "AOE"): damages once each, within damageTime of its start.</summary>
	static GameObject Aoe(string name, float radius, float damage, bool forMonsters, float monstersThrowBack, float playerSpeed, float playerDuration, bool hurtsCreator)
	{
		var go = Build.Go(name, null, "AOE");
		// Asset names come from the prefab name in lower case. For example, "FireballExplosion"
		// looks up "fireballexplosion_flash", "fireballexplosion_sound" and
		// "fireballexplosion_rumble", so renaming a prefab changes which sprite and clips it
		// loads.
		Sr(go, name.ToLowerInvariant() + "_flash", "Effects");
		Circle(go, radius, true);
		Audio(go, name.ToLowerInvariant() + "_sound");
		var a = go.AddComponent<AOEBehaviour>();
		a.isDamagingForMonsters = forMonsters;
		a.isDamagingCreator = hurtsCreator;
		// The area lives 0.5 s but deals damage only during its first 0.1 s.
		a.lifetime = 0.5f;
		a.damageTime = 0.1f;
		a.damage = damage;
		a.monstersThrowBack = monstersThrowBack;
		a.playerThrowBackSpeed = playerSpeed;
		a.playerThrowBackDuration = playerDuration;
		// The choice is made by exact string match, so only the prefab named "BodySlam" leaves a
		// ground crack. Both fields must already be set, which BuildEffects ensures by building
		// its decals first.
		a.splash = name == "BodySlam" ? hammerCrack : scorch;
		// Each of the three templates gets its own list, so they do not share one.
		a.damaged = new List<GameObject>();
		a.owner = "";
		a.longSound = Clip(name.ToLowerInvariant() + "_rumble");
		return Asset(go);
	}

	static GameObject Stun(string name, string sprite)
	{
		var go = Build.Go(name);
		go.AddComponent<Animator>();
		go.AddComponent<DieOnTime>();
		Pic(go, "sprite", sprite, 0, 0.45f, "Effects");
		return Asset(go);
	}

	// ---- loot ----

	static void BuildLoot()
	{
		// Each lambda runs on the new component after DisplayName is set. The potions upgrade sets
		// two fields, raising both morePotions and newPotions by 1.
		ChestUpgrades = new[] {
			Upgrade("HealthUpgrade", "health upgrade", "pickup_heart", u => u.healthUpgrade = 1),
			Upgrade("SpeedUpgrade", "speed upgrade", "pickup_boots", u => u.speedUpgrade = 1),
			Upgrade("AgilityUpgrade", "agility upgrade", "pickup_feather", u => u.agilityUpgrade = 1),
			Upgrade("PotionsUpgrade", "potions upgrade", "pickup_big_bottle", u => { u.morePotions = 1; u.newPotions = 1; }) };

		var c = Build.Go("Chest");
		Audio(c, "chest_open");
		Box(c, 0.9f, 0.7f, false);
		Pic(c, "Chest_Closed", "chest_closed", 0, 0, "Characters");
		Pic(c, "Chest_Opened", "chest_opened", 0, 0, "Characters");
		Pic(c, "Chest_Shine", "chest_shine", 0, 0.2f, "Effects");
		Child(c, "PickUpPivot", 0, 0.55f);
		Sound(c, "Sound_Weapon", "chest_weapon_taken");
		Sound(c, "Sound_Upgrade", "chest_upgrade_taken");
		var cb = c.AddComponent<ChestBehaviour>();
		cb.actionDelay = 0.25f;
		cb.upgrades = ChestUpgrades;
		// These arrays are read at this moment; if BuildWeapons has not run yet, the chest stores
		// null.
		cb.weapon = ChestWeapons;
		cb.secondaryWeapon = ChestSecondaries;
		// The three chances sum to 100: 40 for an upgrade, 35 for a weapon and 25 for a secondary.
		cb.upgradeChance = 40;
		cb.weaponChance = 35;
		cb.secondaryWeaponChance = 25;
		Chest = Asset(c);

		var b = Build.Go("Bag", null, "Bag");
		Sr(b, "bag_closed", "Characters");
		Audio(b, "bag_open");
		Box(b, 0.5f, 0.45f, false);
		Child(b, "PickUpPivot", 0, 0.45f);
		Sound(b, "Sound_Food", "bag_food_eaten");
		Sound(b, "Sound_Potion", "bag_potion_taken");
		Sound(b, "Sound_Upgrade", "bag_upgrade_taken");
		var bb = b.AddComponent<BagBehaviour>();
		bb.openSprite = Spr("bag_opened");
		bb.actionDelay = 0.1f;
		// A potion gives two (the popup reads "two potions"), up to the bottle size.
		bb.potion = Upgrade("Potion", "potion", "pickup_potion", u => u.newPotions = 2);
		// The five bag chances also sum to 100: potion 20, apple 30, chicken 15, repair 20, ammo
		// 15.
		bb.potionChance = 20;
		bb.apple = Food("Apple", "apple", "pickup_apple", 20);
		bb.appleChance = 30;
		// The chicken heals 50, two and a half times the apple's 20.
		bb.chicken = Food("Chicken", "chicken", "pickup_chicken", 50);
		bb.chickenChance = 15;
		bb.repair = Upgrade("RepairKit", "repair kit", "pickup_repair_kit", u => u.repair = 30);
		bb.repairChance = 20;
		bb.ammo = Upgrade("AmmoBundle", "ammo bundle", "pickup_ammo_bundle", u => u.ammo = 50);
		bb.ammoChance = 15;
		Bag = Asset(b);

		// A boss's crown, or a whole one the player swapped: taken with E.
		var fc = Build.Go("FallenCrown", null, "FallenCrown");
		Circle(fc, 0.35f, true);
		fc.AddComponent<FallenCrownBehaviour>();
		Pic(fc, "sprite", "crown_1", 0, 0, "Characters");
		FallenCrown = Asset(fc);

		// What is left of a crown broken on the player's head.
		BrokenCrown = Decal("BrokenCrown", "crown_broken_1");
	}

	static GameObject Upgrade(string name, string displayName, string sprite, System.Action<PickUpUpgradeBehaviour> set)
	{
		var go = Build.Go(name);
		var u = go.AddComponent<PickUpUpgradeBehaviour>();
		// Because DisplayName is set before the lambda runs, the lambda could still overwrite it.
		u.DisplayName = displayName;
		set(u);
		Pic(go, "sprite", sprite, 0, 0, "Items");
		return Asset(go);
	}

	static GameObject Food(string name, string displayName, string sprite, float heal)
	{
		var go = Build.Go(name);
		var f = go.AddComponent<PickUpFoodBehaviour>();
		f.DisplayName = displayName;
		f.heal = heal;
		Pic(go, "sprite", sprite, 0, 0, "Items");
		return Asset(go);
	}

	// ---- traps and torch (TrapsHelper; each is placed on a wall tile, turned by -90 per variant,
	// with the free tiles on its local +x side) ----

	static void BuildTraps()
	{
		// Corner axe: swings from the wall over the three free tiles of the corner.
		var axe = Trap<AxeTrapBehaviour>("AxeTrap", "Axe Trap", 30, 0.5f, 0.6f, 2f, 150, 0.2f, 0.4f);
		Circle(axe, 1.5f, true);
		var axeArm = Child(axe, "Trap");
		Pic(axeArm, "handle", "axe_trap_handle", 0.5f, 0, "Characters");
		var blade = Pic(axeArm, "blade", "axe_trap_blade", 1f, 0, "Characters");
		// Only the blade is tagged Trap and has its own 0.45 circle; the 1.5 circle on the root
		// spans the swing.
		blade.tag = "Trap";
		Circle(blade, 0.45f, true);
		Pic(axe, "base", "axe_trap_base", 0, 0, "Characters");
		AxeTrap = Asset(axe);

		// Wall spear: thrusts two tiles out.
		var spear = Trap<SpearTrapBehaviour>("SpearTrap", "Spear Trap", 25, 0.6f, 0.2f, 1.5f, 120, 0.15f, 0.3f);
		// The 2-wide box centred at x 1.5 spans x 0.5 to 2.5, which is the two tiles past the wall
		// tile.
		Box(spear, 2f, 0.9f, true, 1.5f, 0);
		// The spear starts at x -1, drawn back into the wall.
		var shaft = Pic(spear, "Trap", "spear_trap_spear", -1f, 0, "Characters");
		shaft.tag = "Trap";
		Circle(shaft, 0.35f, true);
		Pic(spear, "base", "spear_trap_base", 0, 0, "Characters");
		SpearTrap = Asset(spear);

		// Dart launcher: a row of five free tiles in front of it.
		var dart = Build.Go("Dart");
		Body(dart);
		Circle(dart, 0.06f, false);
		Pic(dart, "sprite", "dart_poison", 0, 0, "Characters");
		dart.AddComponent<DieOnTime>().time = 4;
		var db = dart.AddComponent<DartBehaviour>();
		db.speed = 6;
		db.damageForEnemy = 10;
		db.DOTDuration = 4;
		db.DOTInterval = 1;
		db.DOTDamage = 3;
		// Besides the poison over time (3 damage every 1 s for 4 s), the dart has a 40% speed
		// reduction lasting 2 s, paired with the slowdown sprite below.
		db.speedReduction = 0.4f;
		db.speedReductionDuration = 2;
		db.poisonDart = Spr("dart_poison");
		db.slowDownDart = Spr("dart_slowdown");
		// Zero damage and zero throwback on the launcher itself; its hits come from the darts.
		var darts = Trap<DartTrapBehaviour>("DartTrap", "Dart Trap", 0, 0.3f, 0.1f, 2f, 0, 0, 0);
		// This box is 5 wide and centred at x 3, so it spans x 0.5 to 5.5, the five free tiles.
		Box(darts, 5f, 0.9f, true, 3f, 0);
		Child(darts, "Trap", 0.7f, 0);
		Pic(darts, "base", "dart_trap_base", 0, 0, "Characters");
		// The dart passes through Asset here, before the launcher that holds a reference to it.
		darts.GetComponent<DartTrapBehaviour>().dart = Asset(dart);
		DartTrap = Asset(darts);

		// Floor spikes on a free tile, in lines across corridors.
		var spikes = Trap<SpikesTrapBehaviour>("SpikesTrap", "Spikes Trap", 20, 0.4f, 0.5f, 1.5f, 0, 0, 0.2f);
		Box(spikes, 0.9f, 0.9f, true);
		Sr(spikes, "spikes_idle", "Floor");
		var points = Child(spikes, "Trap");
		points.tag = "Trap";
		// The tagged child's 0.8 box sits inside the root's 0.9 box.
		Box(points, 0.8f, 0.8f, true);
		var st = spikes.GetComponent<SpikesTrapBehaviour>();
		st.idleSprite = Spr("spikes_idle");
		st.readySprite = Spr("spikes_ready");
		st.attackSprite = Spr("spikes_attack");
		SpikesTrap = Asset(spikes);

		// A torch slides out of the wall toward the free side (x scale -1 for the left) and lights.
		var torch = Build.Go("Torch");
		torch.AddComponent<Animator>();
		torch.AddComponent<TorchBehaviour>();
		var stick = Pic(torch, "sprite", "torch", 0, 0, "Characters");
		var fire = Pic(stick, "fire", "torch_fire", 0, 0.3f, "Effects");
		var light = fire.AddComponent<Light>();
		light.range = 4;
		light.intensity = 1.5f;
		light.color = new Color(1f, 0.75f, 0.45f);
		Torch = Asset(torch);
	}

	/// <summary>
	/// Unlike the other factories, this one returns the object without calling Asset, so each
	/// caller can add its colliders and children first and then call Asset itself. The clip names
	/// derive from the prefab name, for example "AxeTrap" gives "axetrap_click" and
	/// "axetrap_launch".
	/// </summary>
	static GameObject Trap<T>(string name, string displayName, float damage, float wait, float launch, float recharge, float throwbackSpeed, float throwbackDuration, float enemyThrowback) where T : TrapBehaviour
	{
		var go = Build.Go(name);
		Audio(go, null);
		var t = go.AddComponent<T>();
		t.displayName = displayName;
		t.damage = damage;
		t.waitDuration = wait;
		t.launchDuration = launch;
		t.rechargeDuration = recharge;
		t.throwbackSpeed = throwbackSpeed;
		t.throwbackDuration = throwbackDuration;
		t.enemyThrowback = enemyThrowback;
		t.activationSound = Clip(name.ToLowerInvariant() + "_click");
		t.launchSound = Clip(name.ToLowerInvariant() + "_launch");
		return go;
	}

	// ---- level objects (LevelGenerator) ----

	static void BuildLevelObjects()
	{
		var small = Build.Go("SmallPillar");
		// Both pillars go on WallLayer.
		small.layer = WallLayer;
		small.AddComponent<LevelObjectBehaviour>().type = LevelObjectBehaviour.ObjectType.SmallPillar;
		Sr(small, "small_pillar", "Characters");
		Box(small, 1, 1, false);
		SmallPillar = Asset(small);

		// Placed at its origin tile: covers that tile and the ones right, up and up-right of it.
		var big = Build.Go("BigPillar");
		big.layer = WallLayer;
		big.AddComponent<LevelObjectBehaviour>().type = LevelObjectBehaviour.ObjectType.BigPillar;
		// A 2 by 2 box offset by (0.5, 0.5) puts its centre between the four tiles it covers; the
		// sprite uses the same offset.
		Box(big, 2, 2, false, 0.5f, 0.5f);
		Pic(big, "sprite", "big_pillar", 0.5f, 0.5f, "Characters");
		BigPillar = Asset(big);

		// The waypoint has no components of its own beyond what Build.Go gives it; its third
		// argument is "WayPoint".
		WayPoint = Asset(Build.Go("WayPoint", null, "WayPoint"));

		var col = Build.Go("Collectible");
		Sr(col, "collectible", "Items");
		Collectible = Asset(col);
	}

	// ---- level editor slots (LevelEditorController): what each tile number places ----

	static void BuildEditorSlots()
	{
		SmallPillarSlot = Slot("SmallPillarSlot", "editor_small_pillar", 0, 1);
		// The big pillar's slot uses offset 0.5 and scale 2, matching the BigPillar footprint; all
		// the other slots use 0 and 1.
		BigPillarSlot = Slot("BigPillarSlot", "editor_big_pillar", 0.5f, 2);
		MonsterSpawnSlot = Slot("MonsterSpawnSlot", "editor_monster_spawn", 0, 1);
		WayPointSlot = Slot("WayPointSlot", "editor_waypoint", 0, 1);
		PlayerSpawnSlot = Slot("PlayerSpawnSlot", "editor_player_spawn", 0, 1);
		ChestSlot = Slot("ChestSlot", "editor_chest", 0, 1);
		PortalSlot = Slot("PortalSlot", "editor_portal", 0, 1);
		CollectibleSlot = Slot("CollectibleSlot", "editor_collectible", 0, 1);
	}

	static GameObject Slot(string name, string sprite, float offset, float scale)
	{
		var go = Build.Go(name);
		go.AddComponent<LevelEditorInstrumentBehaviour>();
		// The one offset value is used for both x and y.
		var pic = Pic(go, "sprite", sprite, offset, offset);
		pic.transform.localScale = new Vector3(scale, scale, 1);
		return Asset(go);
	}
}
