/*
 * Builds scene 1 through one call chain: BuildMenu makes the world (camera with its zoom sizes,
 * light, floor, walls with four edge colliders, empty parents and the portal), then Managers fills
 * the helper objects with inspector values and data tables, then Hud and Menu build the two
 * canvases. Hud returns its tooltip so Menu can hand MainMenu both tooltips. The small factories
 * near the end derive sprite and clip keys from entry names, so renaming an entry also changes the
 * asset key it asks for. GamePrefabs wiring runs last, once every object exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene 1: the main menu with its panels, the HUD and the game's managers and level objects.</summary>
public static partial class Scenes
{
	static void BuildMenu()
	{
		// Camera, event system, light and the level's parents
		Camera camera = MainCamera(6f);
		// The zoomed-in size equals the 6 just given to MainCamera, so the camera starts at it;
		// 10.5 is half of 21 units, the height of the 19 tiles plus the wall boxes built below.
		CameraBehaviour zoom = camera.gameObject.AddComponent<CameraBehaviour>();
		zoom.zoomedInSize = 6f;
		zoom.zoomedOutSize = 10.5f; // the whole 19x19 level
		Events();
		Light sun = Build.Go<Light>("Sunlight");
		sun.intensity = 0.6f;
		sun.color = new Color(1f, 0.95f, 0.85f);

		Transform objects = Build.Go("Objects").transform;
		// These keys match what NewTileSet builds for the "dungeon" key (floor_ plus key, walls_
		// plus key), so the room starts with the first tile set's look.
		LevelObject("Floor", objects, LevelObjectBehaviour.ObjectType.Floor, "floor_dungeon");
		GameObject walls = LevelObject("Walls", objects, LevelObjectBehaviour.ObjectType.Walls, "walls_dungeon");
		// The room's edge: solid boxes just outside its 19 x 19 tiles, which run from -9.5 to 9.5.
		walls.layer = GamePrefabs.WallLayer;
		// For Vector2.up the offset is (0, 10) and, as x is 0, the size is 21 by 1, so the box
		// spans y 9.5 to 10.5 and x -10.5 to 10.5; a length of 21 rather than 19 lets each box
		// overlap the side boxes at the corners.
		foreach (Vector2 side in new[] { Vector2.up, -Vector2.up, Vector2.right, -Vector2.right })
		{
			BoxCollider2D edge = walls.AddComponent<BoxCollider2D>();
			edge.offset = side * 10f;
			edge.size = side.x == 0f ? new Vector2(21f, 1f) : new Vector2(1f, 21f);
		}
		// Empty objects with no components, made so the scene holds them under these names.
		Build.Go("LevelObjects");
		Build.Go("Traps");
		Build.Go("TemporaryObjects");
		Build.Go("SplashObjects");

		GameObject portal = Build.Go("Portal");
		portal.transform.position = new Vector3(0f, 2f, 0f);
		portal.AddComponent<SpriteRenderer>().sprite = Build.Sprite("portal");
		portal.AddComponent<Animator>();
		Audio(portal, "portal_hum");
		// A one-tile trigger, so it reports overlaps instead of blocking movement.
		BoxCollider2D portalTrigger = portal.AddComponent<BoxCollider2D>();
		portalTrigger.size = new Vector2(1f, 1f);
		portalTrigger.isTrigger = true;
		portal.AddComponent<PortalBehaviour>();

		// Hud runs before Menu because Menu needs the tooltip it returns.
		Managers();
		GameObject hudTooltip = Hud();
		Menu(hudTooltip);

		GamePrefabs.WireMenuScene();
	}

	/// <summary>
	/// Every level object gets a sprite and a LevelObjectBehaviour with its type; the object is
	/// returned so a caller can add more, as the walls do with their layer and colliders.
	/// </summary>
	static GameObject LevelObject(string name, Transform parent, LevelObjectBehaviour.ObjectType type, string sprite)
	{
		GameObject go = Build.Go(name, parent);
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(sprite);
		go.AddComponent<LevelObjectBehaviour>().type = type;
		return go;
	}

	// ---- managers ----

	static void Managers()
	{
		GameController game = Build.Go<GameController>("GameController");
		Audio(game.gameObject, "player_death");
		game.noobLevels = 2;
		game.maxLevels = 50;
		game.rebuildDuration = 2f;
		game.regularFinishingDuration = 6f; // billboard: launch 1 + update 2 + hide 3
		game.stageFinishingDuration = 8f;   // plus the unlocks delay and the stage notice
		game.levelFinishingDuration = 6f;
		game.gameOverMusic = Build.Clip("music_game_over");
		game.gameFinishMusic = Build.Clip("music_game_finish");

		Build.Go<LevelGenerator>("LevelGenerator").collectibleDistance = 0.5f;

		StageHelper stages = Build.Go<StageHelper>("StageHelper");
		// Each row follows NewStage's order: name, tile set index, player light angle, experience
		// per level, par time, double chest, bag and double bag chances, then the maximum axe,
		// spear, dart, spike line and torch counts. For example The Crypt uses tile set 1, par
		// time 70, at most 1 axe and 2 spears.
		stages.stageDuration = 5;
		stages.stages = new[] {
			NewStage("The Dungeon", 0, 70f, 100, 60, 10, 30, 10, 0, 1, 1, 1, 4),
			NewStage("The Crypt", 1, 60f, 150, 70, 15, 40, 15, 1, 2, 1, 1, 4),
			NewStage("The Sewers", 2, 55f, 200, 80, 20, 50, 20, 1, 2, 2, 2, 3),
			NewStage("The Lava Caves", 3, 50f, 250, 90, 25, 60, 25, 2, 3, 2, 2, 3),
			NewStage("The Abyss", -1, 45f, 300, 100, 30, 70, 30, 2, 3, 3, 3, 2),
		};

		TileSetHelper tiles = Build.Go<TileSetHelper>("TileSetHelper");
		// The key builds every asset name: "lava" gives floor_lava, walls_lava, big_pillar_lava_1
		// and _2, small_pillar_lava_1 to _3 and music_lava_1 and _2. Only Lava Caves sets
		// isLavaNeeded.
		tiles.tileSets = new[] {
			NewTileSet("Dungeon", "dungeon", false),
			NewTileSet("Crypt", "crypt", false),
			NewTileSet("Sewers", "sewers", false),
			NewTileSet("Lava Caves", "lava", true),
			NewTileSet("Ice Caves", "ice", false),
		};

		Build.Go<TrapsHelper>("TrapsHelper");

		ProgressionHelper progression = Build.Go<ProgressionHelper>("ProgressionHelper");
		progression.expForFirstLevel = 500;
		progression.expGrowPerLevel = 250;
		progression.expForCollectible = 250;
		progression.expBonusForParTime = 1.5f;
		// The save starts with an empty unlocked list rather than null.
		progression.save = new ProgressionSave { unlocked = new List<string>() };
		// Nine entries, as many as the seal cells Seals makes and the largest SealsBlock on the
		// game over panel; seal keys are seal_ plus the lowercased name, so Ironbraids asks for
		// seal_ironbraids.
		progression.unlocksInfo = new[] {
			Unlock("Axe", "Axes can be found in chests."),
			Unlock("Crossbow", "Crossbows can be found in chests."),
			Unlock("Ironbraids", "Ironbraids the barbarian joins the heroes."),
			Unlock("Hammer", "Hammers can be found in chests."),
			Unlock("Lightning", "Lightning staffs can be found in chests."),
			Unlock("Dagger", "Daggers can be found in chests."),
			Unlock("Bow", "Bows can be found in chests."),
			Unlock("Plunger", "Plungers can be found in chests."),
			Unlock("Fireball", "Fireball scrolls can be found in chests."),
		};

		Build.Go<StatisticsHelper>("StatisticsHelper").metrics = new List<Metric>();
		Build.Go<MetricsHelper>("MetricsHelper");
		// The helper's Start makes the event the achievements listen to, so it comes first.
		AchievementHelper achievements = Build.Go<AchievementHelper>("AchievementHelper");
		achievements.achievementRecords = new List<AchievementRecord>();
		// The achievement is made as a child of the helper's object, with a target of 1.
		FirstBloodAchievement firstBlood = Build.Go<FirstBloodAchievement>("FirstBlood", achievements.transform);
		firstBlood.displayName = "First Blood";
		firstBlood.description = "Kill your first enemy.";
		firstBlood.target = 1;

		AdviceHelper advice = Build.Go<AdviceHelper>("AdviceHelper");
		advice.adviceDuration = 5f;
		advice.adviceTimeOutTime = 11f;
		// The flags are forceShow and showEveryTime: only HelloWorld is forced without repeating,
		// and only WeaponBreak and AmmoDepleted set both. Bubble keys keep the name's case, as in
		// advice_HelloWorld.
		advice.advices = new[] {
			NewAdvice("HelloWorld", true, false), NewAdvice("LookAround", false, false),
			NewAdvice("SecondLevel", false, false), NewAdvice("BagOnLevel", false, false),
			NewAdvice("BagOpen", false, false), NewAdvice("ChestOpen", false, false),
			NewAdvice("PotionHint", false, false), NewAdvice("Traps", false, false),
			NewAdvice("SightGet", false, false), NewAdvice("SightLost", false, false),
			NewAdvice("Perk", false, false), NewAdvice("CrownOnLevel", false, false),
			NewAdvice("CrownPickUp", false, false), NewAdvice("WeaponBreak", true, true),
			NewAdvice("WeaponDownGrade", false, false), NewAdvice("WeaponDurability", false, false),
			NewAdvice("Repair", false, false), NewAdvice("RepairUpgrade", false, false),
			NewAdvice("AmmoDepleted", true, true), NewAdvice("ArrowPickUp", false, false),
			NewAdvice("BoltStun", false, false), NewAdvice("StoneStun", false, false),
			NewAdvice("LastHealthUp", false, false), NewAdvice("LastSpeedUp", false, false),
			NewAdvice("LastAgilityUp", false, false), NewAdvice("LastPotionUp", false, false),
		};

		CollectibleHelper collectibles = Build.Go<CollectibleHelper>("CollectibleHelper");
		// Sprite keys lowercase the name and turn spaces into underscores: Golden Bucket asks for
		// collectible_golden_bucket.
		collectibles.collectibles = new[] {
			NewCollectible("Golden Bucket", "Sir Bucket's grandfather wore it to his wedding."),
			NewCollectible("Rusty Key", "It opens no door you have ever seen."),
			NewCollectible("Dragon Egg", "Still warm. Better not wait for it to hatch."),
			NewCollectible("Old Map", "The dungeon was much smaller back then."),
			NewCollectible("Lucky Coin", "Both sides are heads."),
			NewCollectible("Troll Tooth", "Its owner did not give it up willingly."),
			NewCollectible("Wizard Hat", "Smells of smoke and bad decisions."),
			NewCollectible("Cursed Skull", "It keeps whispering the way out. It is always wrong."),
		};

		CrownHelper crowns = Build.Go<CrownHelper>("CrownHelper");
		crowns.crownHeal = 15f;
		crowns.crownExpBonus = 1.2f;
		// Five values, matching the five sprites in each crown array; with a count under ten
		// Sprites uses one digit, crown_1 to crown_5.
		crowns.crownHealthPerClass = new[] { 10, 15, 20, 25, 30 };
		crowns.crowns = Sprites("crown_", 5);
		crowns.damagedCrowns = Sprites("crown_damaged_", 5);
		crowns.brokenCrowns = Sprites("crown_broken_", 5);
		crowns.crownPickUp = Build.Clip("crown_pick_up");
		crowns.crownBreak = Build.Clip("crown_break");
		crowns.crownHit = Build.Clip("crown_hit");

		PerkHelper perks = Build.Go<PerkHelper>("PerkHelper");
		// Position i is perk id i, so inserting or reordering shifts every later perk. Icon keys
		// lowercase the name and replace only spaces, so Sharp-Eyed asks for perk_sharp-eyed with
		// its hyphen kept.
		perks.perkInfo = new[] { // indexed by the PerkHelper ids
			Perk("Stealth", "Fades from sight while it is not fighting."),
			Perk("Rage", "Hits harder and faster when badly hurt."),
			Perk("Poison Trail", "Leaves puddles of poison behind."),
			Perk("Poison Spit", "Spits poison from afar."),
			Perk("Bone Throw", "Throws bones from a distance."),
			Perk("Acid", "Its hits may burn with acid for a while."),
			Perk("Bleeding", "Its hits may make you bleed for a while."),
			Perk("Magic Barrier", "Shields itself with magic when badly hurt."),
			Perk("Regeneration", "Heals slowly when left alone."),
			Perk("Revival", "Rises again while the portal is closed."),
			Perk("Sharp-Eyed", "Sees you from any distance."),
			Perk("Trapper", "Walks over traps unharmed."),
			Perk("Ink Cloud", "Hides in a cloud of ink."),
			Perk("Smoke Bomb", "Escapes in a puff of smoke."),
			Perk("Throwback", "Its hits may throw you back."),
			Perk("Smoke Cloud", "Wrapped in choking smoke."),
			Perk("Slow Down", "Its hits may slow you down."),
			Perk("Evasion", "May dodge your attacks."),
			Perk("Fireball", "Casts fireballs from afar."),
			Perk("Unstoppable", "Stuns only make it angry."),
			Perk("Tough Guy", "More health, and it stands its ground."),
			Perk("Smart Guy", "Learns half as fast again."),
			Perk("Trap Hater", "Traps make it furious."),
			Perk("Body Slam", "Leaps and slams the ground."),
		};

		LevelHelper levels = Build.Go<LevelHelper>("LevelHelper");
		// Twenty shields make Sprites pad to two digits, level_shield_01 to level_shield_20, the
		// same key Billboard uses for its Level images; the five frames stay one digit.
		levels.levelShields = Sprites("level_shield_", 20);
		levels.healthbarFrames = Sprites("healthbar_frame_", 5);

		AdditionalSpritesHelper icons = Build.Go<AdditionalSpritesHelper>("AdditionalSpritesHelper");
		icons.icon_rage = Build.Sprite("icon_rage");
		icons.icon_acid = Build.Sprite("icon_acid");
		icons.icon_bleed = Build.Sprite("icon_bleed");
		icons.icon_slow = Build.Sprite("icon_slow");
		// Four sprites, potion_upgrade_1 to potion_upgrade_4.
		icons.potionUpgrades = Sprites("potion_upgrade_", 4);

		Build.Go<PrefabsHelper>("PrefabsHelper");
		Build.Go<GameConfig>("GameConfig");
		GameObject music = Build.Go("AmbientMusicPlayer");
		// No clip is set here, and sfx false keeps VolumeControl off this source, so the music
		// does not follow the SFX volume.
		Audio(music, null, 0.8f, false).loop = true;
		music.AddComponent<AmbientMusicPlayer>().quietVolume = 0.3f;
		Build.Go<TestController>("TestController");
	}

	/// <summary>
	/// Positional arguments map one to one onto Stage fields, so the rows in Managers must keep
	/// this order; swapping two of the many int arguments still compiles and changes a stage
	/// without notice.
	/// </summary>
	static Stage NewStage(string name, int tileSetId, float lightAngle, int exp, int parTime, int doubleChest, int bag, int doubleBag,
		int axes, int spears, int darts, int spikeLines, int torches)
	{
		return new Stage {
			name = name, tileSetId = tileSetId, playerLightAngle = lightAngle, expPerLevel = exp, parTime = parTime,
			doubleChestChance = doubleChest, bagChance = bag, doubleBagChance = doubleBag,
			maxAxeCount = axes, maxSpearCount = spears, maxDartCount = darts, maxSpikeLineCount = spikeLines, maxTorchCount = torches,
		};
	}

	/// <summary>
	/// Each tile set gets two big pillars, three small pillars and two music clips; Clips never
	/// pads, so the Crypt's music is music_crypt_1 and music_crypt_2.
	/// </summary>
	static TileSet NewTileSet(string name, string key, bool lava)
	{
		return new TileSet {
			name = name, isLavaNeeded = lava,
			bigPillars = Sprites("big_pillar_" + key + "_", 2), smallPillars = Sprites("small_pillar_" + key + "_", 3),
			floor = Build.Sprite("floor_" + key), walls = Build.Sprite("walls_" + key), music = Clips("music_" + key + "_", 2),
		};
	}

	/// <summary>
	/// Only lowercases, without replacing spaces; every current unlock name is a single word.
	/// </summary>
	static UnlockInfo Unlock(string name, string description)
	{
		return new UnlockInfo { name = name, description = description, seal = Build.Sprite("seal_" + name.ToLowerInvariant()) };
	}

	/// <summary>
	/// The bubble key keeps the name as given, upper case included.
	/// </summary>
	static Advice NewAdvice(string name, bool force, bool everyTime)
	{
		return new Advice { name = name, bubble = Build.Sprite("advice_" + name), forceShow = force, showEveryTime = everyTime };
	}

	/// <summary>
	/// Vault entries pair the display name with its flavour line and a sprite derived from the
	/// name.
	/// </summary>
	static Collectible NewCollectible(string name, string flavor)
	{
		return new Collectible { name = name, flavorText = flavor, sprite = Build.Sprite("collectible_" + name.Replace(' ', '_').ToLowerInvariant()) };
	}

	/// <summary>
	/// Same key rule as NewCollectible, with the perk_ prefix.
	/// </summary>
	static PerkInfo Perk(string name, string description)
	{
		return new PerkInfo { name = name, description = description, icon = Build.Sprite("perk_" + name.Replace(' ', '_').ToLowerInvariant()) };
	}

	// ---- HUD ----

	/// <summary>The HUD canvas; returns its tooltip for MainMenu.</summary>
	static GameObject Hud()
	{
		// Widgets are built first and RTInterface is added on the canvas at the end.
		GameObject hud = Ui("HUDCanvas", null);
		hud.AddComponent<Canvas>();
		Transform h = hud.transform;

		Transform health = Ui("HealthPanel", h).transform;
		// Heart1 to Heart5 here, while the second panel names its fifteen hearts with two digits,
		// Heart01 to Heart15, so each panel has its own name format.
		for (int i = 1; i <= 5; i++) AnimImg("Heart" + i, health);
		Transform healthMore = Ui("HealthMorePanel", h).transform;
		for (int i = 1; i <= 15; i++) AnimImg("Heart" + i.ToString("00"), healthMore);
		AnimTxt("HeartsPopup", h);

		Transform potions = Ui("PotionsPanel", h).transform;
		Img("PotionsImage", potions);
		Txt("PotionsText", potions);
		AnimTxt("PotionsPopup", potions);

		Transform weapon = Ui("WeaponPanel", h).transform;
		Img("WeaponImage", weapon);
		Txt("PrimaryWeaponName", weapon);
		Txt("PrimaryWeaponResource", weapon);
		AnimTxt("WeaponPopup", weapon);
		AnimTxt("UpgradePopup", weapon);

		Transform secondary = Ui("SecondaryPanel", h).transform;
		Img("SecondaryImage", secondary);
		Txt("SecondaryWeaponName", secondary);
		Txt("SecondaryWeaponAmmo", secondary);
		AnimTxt("SecondaryPopup", secondary);

		Transform level = Ui("LevelPanel", h).transform;
		// The stone carries a Marks child and the hourglass carries Sand and FallingSand children
		// plus the ticking sound.
		Image stone = Img("Stone", level, Build.Sprite("level_rock"));
		Img("Marks", stone.transform);
		Image hourglass = Img("Hourglass", level, Build.Sprite("hourglass"));
		Audio(hourglass.gameObject, "hourglass_ticking");
		Img("Sand", hourglass.transform, Build.Sprite("sand_01"));
		AnimImg("FallingSand", hourglass.transform, Build.Sprite("falling_sand"));
		AnimTxt("TimePopup", level);

		Billboard(h);
		GameObject tooltip = Tooltip("HUDTooltip", h);

		// Added after its widgets, as the engine would find them in the loaded scene.
		RTInterface rt = hud.AddComponent<RTInterface>();
		// Index 0 holds heart_4 and index 4 heart_0, so both heart arrays run from the highest
		// numbered sprite down.
		rt.hearts = new[] { Build.Sprite("heart_4"), Build.Sprite("heart_3"), Build.Sprite("heart_2"), Build.Sprite("heart_1"), Build.Sprite("heart_0") };
		rt.topHearts = new[] { Build.Sprite("top_heart_4"), Build.Sprite("top_heart_3"), Build.Sprite("top_heart_2"), Build.Sprite("top_heart_1"), Build.Sprite("top_heart_0") };
		rt.stone = Build.Sprite("secondary_stone");
		// Twenty-five marks, so the keys are padded: level_marks_01 to level_marks_25.
		rt.marks = Sprites("level_marks_", 25);
		rt.rock = Build.Sprite("level_rock");
		rt.rockSecondRun = Build.Sprite("level_rock_second_run");
		rt.sand = Sprites("sand_", 7);
		// One bottle per potion maximum from 2 to 8, each with a sprite for every count from 0 to the maximum.
		rt.bottles = new BottleSprites[7];
		// For max 2 the entry is bottles[0] with three sprites, bottle_2_1 to bottle_2_3, for
		// counts 0, 1 and 2; for max 8 it is bottles[6] with nine sprites, bottle_8_1 to
		// bottle_8_9.
		for (int max = 2; max <= 8; max++) rt.bottles[max - 2] = new BottleSprites { sprites = Sprites("bottle_" + max + "_", max + 1) };
		return tooltip;
	}

	static void Billboard(Transform parent)
	{
		// Like the HUD and the menu, the billboard builds its children first and adds
		// BillboardBehaviour at the end.
		GameObject board = Ui("Billboard", parent);
		board.AddComponent<Image>().sprite = Build.Sprite("billboard");
		board.AddComponent<Animator>();
		Audio(board, "billboard_slide");
		Transform b = board.transform;

		Transform monsters = Ui("MonsterInfoPanel", b).transform;
		Audio(monsters.gameObject, "billboard_update");
		// One panel per enemy of a run (a level has at least six monster spawns).
		for (int m = 1; m <= 6; m++)
		{
			Transform info = Ui("MonsterInfo" + m, monsters).transform;
			Image portrait = Img("Portrait", info);
			// The dead cross starts hidden over each portrait.
			Img("Dead", portrait.transform, Build.Sprite("portrait_dead_cross")).gameObject.SetActive(false);
			AnimImg("Level", info, Build.Sprite("level_shield_01"));
			Txt("Name", info);
			Txt("Class", info);
			Transform perks = Ui("Perks", info).transform;
			// Seven perk slots per monster, made with inMenu false because they sit on the in-game
			// billboard.
			for (int p = 1; p <= 7; p++) TipImg("Perk" + p, perks, Build.Sprite("perk_slot"), false);
			info.gameObject.AddComponent<MonsterInfoBehaviour>();
		}

		Transform exp = Ui("ExpPanel", b).transform;
		AnimTxt("NewExp", exp, "+0");
		AnimTxt("TotalExp", exp, "0");

		Transform blocks = Ui("BonusesBlocks", b).transform;
		for (int n = 1; n <= 3; n++)
		{
			Transform block = Ui("BonusesBlock" + n, blocks).transform;
			for (int i = 1; i <= n; i++) TipImg("Bonus" + i, block, Build.Sprite("bonus_slot"), false);
		}

		// The launch, update and hide delays add up to the 6 seconds GameController gets as
		// regularFinishingDuration, so changing one means revisiting those durations in Managers.
		BillboardBehaviour billboard = board.AddComponent<BillboardBehaviour>();
		billboard.launchDelay = 1f;
		billboard.updateDelay = 2f;
		billboard.unlocksUpdateDelay = 1f;
		billboard.hideDelay = 3f;
		billboard.parTimeBonus = Build.Sprite("bonus_par_time");
		billboard.parTimeBonusName = "Par time";
		billboard.parTimeBonusDescription = "Finished the level within par time: half as much experience again.";
		billboard.collectibleBonus = Build.Sprite("bonus_collectible");
		billboard.collectibleBonusName = "Collectible";
		billboard.collectibleBonusDescription = "Found a collectible: extra experience.";
		billboard.crownBonus = Build.Sprite("bonus_crown");
		billboard.crownBonusName = "Crown";
		billboard.crownBonusDescription = "Finished the level wearing a crown: more experience and some health.";
	}

	// ---- main menu and its panels ----

	static void Menu(GameObject hudTooltip)
	{
		GameObject canvas = Ui("MenuCanvas", null);
		canvas.AddComponent<Canvas>();
		GameObject main = Ui("MainMenu", canvas.transform);
		main.AddComponent<Image>().sprite = Build.Sprite("menu_backdrop");
		Transform m = main.transform;
		MainMenu menu = null; // added last, so the panels' own Start runs before MainMenu.Start hides them

		GameObject start = Ui("StartMenuPanel", m);
		start.AddComponent<Animator>();
		// Each lambda captures the local variable menu, not its current null value, so a click
		// calls the MainMenu assigned near the end of this method; a click before that assignment
		// would throw a NullReferenceException.
		Btn("StartGameButton", start.transform, "Start", () => menu.StartGame());
		Btn("CharacterSelectButton", start.transform, "Characters", () => menu.LaunchGameConfig());
		Btn("EnterTheVaultButton", start.transform, "Enter the Vault", () => menu.EnterTheVault());
		Btn("StatisticsButton", start.transform, "Statistics", () => menu.ShowStatisticsPanel());
		Btn("SettingsButton", start.transform, "Settings", () => menu.ShowSettingsPanel());
		Btn("LevelEditorButton", start.transform, "Level editor", () => menu.LevelEditor());
		Btn("ExitButton", start.transform, "Exit", () => menu.ShowExitSplash());

		// The tutorial is a full-screen button: Start again leaves it.
		Button tutorial = Btn("TutorialPanel", m, "Start", () => menu.StartGame(), false);
		// The controls picture sits inside the tutorial button, so clicking anywhere on it starts
		// the game.
		Img("TutorialImage", tutorial.transform, Build.Sprite("tutorial_controls"));

		GameObject config = Ui("GameConfigPanel", m, false);
		GameConfigPanel configPanel = config.AddComponent<GameConfigPanel>();
		Transform select = Ui("CharacterSelect", config.transform).transform;
		Btn("SirBucket", select, "Sir Bucket", () => configPanel.SelectCharacter(0));
		// The locked picture shows the unlock hint in the menu tooltip, while the Ironbraids
		// button below starts inactive; SelectCharacter takes 0 for Sir Bucket and 1 for
		// Ironbraids.
		ShowTooltip locked = TipImg("IronbraidsLocked", select, Build.Sprite("ironbraids_locked"), true);
		locked.text = "Locked";
		locked.description = "Gain experience to unlock Ironbraids.";
		Btn("Ironbraids", select, "Ironbraids", () => configPanel.SelectCharacter(1), false);
		Btn("BackButton", config.transform, "Back", () => configPanel.Back());

		GameObject stats = Ui("StatisticsPanel", m, false);
		StatisticsPanel statsPanel = stats.AddComponent<StatisticsPanel>();
		Seals(stats.transform, true);
		// Metric lines sit two levels down, under MetricsContainer inside ScrollView, with the
		// header line first.
		Transform container = Ui("MetricsContainer", Ui("ScrollView", stats.transform).transform).transform;
		MetricLine("HeaderLine", container, "Metric", "Last", "Average", "Max");
		MetricLine("MetricLine", container, "", "", "", "");
		// Both buttons call the same Reset; the Really? button starts inactive.
		Btn("ResetButton", stats.transform, "Reset", () => statsPanel.Reset());
		Btn("ReallyButton", stats.transform, "Really?", () => statsPanel.Reset(), false);
		Btn("BackButton", stats.transform, "Back", () => statsPanel.Back());

		GameObject settings = Ui("SettingsPanel", m, false);
		SettingsPanel settingsPanel = settings.AddComponent<SettingsPanel>();
		Txt("SFXLabel", settings.transform, "SFX volume");
		GameObject sfx = Ui("SFXSlider", settings.transform);
		Audio(sfx, "sfx_preview", 1f, false);
		VolumeSlider preview = sfx.AddComponent<VolumeSlider>();
		// The range is 0 to 1 and the value is set before either listener is added, so the initial
		// 1 reaches neither GameConfig nor the preview. Afterwards each change goes first to
		// GameConfig.Instance, read at event time, then to the preview, the order in which they
		// were added.
		Slider slider = sfx.AddComponent<Slider>();
		slider.minValue = 0f;
		slider.maxValue = 1f;
		slider.value = 1f;
		slider.onValueChanged.AddListener(v => GameConfig.Instance.SFXVolume = v);
		slider.onValueChanged.AddListener(preview.SetVolume);
		Btn("BackButton", settings.transform, "Back", () => settingsPanel.Back());

		GameObject exit = Ui("ExitSplashPanel", m, false);
		// Both the backdrop and the splash image start fully transparent, with alpha 0.
		exit.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		ExitSplashBehaviour exitSplash = exit.AddComponent<ExitSplashBehaviour>();
		Img("ExitSplashImage", exit.transform, Build.Sprite("exit_splash")).color = new Color(1f, 1f, 1f, 0f);
		Btn("StoreButton", exit.transform, "Store page", () => exitSplash.GoToSteam());

		// Unlike the other panels the pause panel starts active, with its PauseVersion group shown
		// and its StageVersion group hidden.
		GameObject pause = Ui("PauseMenuPanel", m);
		pause.AddComponent<Image>().sprite = Build.Sprite("pause_backdrop");
		pause.AddComponent<Animator>();
		Audio(pause, "seal_unlocked");
		pause.AddComponent<PauseMenu>();
		Transform pauseVersion = Ui("PauseVersion", pause.transform).transform;
		Txt("PauseTitle", pauseVersion, "Pause");
		Btn("GameButton", pauseVersion, "Resume", () => menu.UnpauseGame());
		Btn("PauseRestartButton", pauseVersion, "Restart", () => menu.RestartGame());
		Btn("MainMenuButton", pauseVersion, "Main menu", () => menu.BackToMainMenu());
		Transform stageVersion = Ui("StageVersion", pause.transform, false).transform;
		Txt("StageCompletedNumber", stageVersion, "Stage");
		Txt("StageCompletedText", stageVersion, "completed!");
		Seals(pause.transform, false);

		GameObject over = Ui("GameOverPanel", m, false);
		over.AddComponent<Image>().sprite = Build.Sprite("game_over_backdrop");
		over.AddComponent<Animator>();
		GameOverView overView = over.AddComponent<GameOverView>();
		// The killer name starts empty; each flavour line belongs to one kind of killer.
		overView.killerName = string.Empty;
		overView.spearFlavour = "Should have watched the walls.";
		overView.spikesFlavour = "Watch your step next time.";
		overView.dartFlavour = "Never saw it coming.";
		overView.axeFlavour = "Swing, swing, swing... hit.";
		overView.playerFlavour = "The worst enemy is the one inside.";
		Transform info = Ui("GameOverInfoPanel", over.transform).transform;
		Transform gameOver = Ui("GameOver", info).transform;
		Txt("KillerText", gameOver);
		Img("KillerPortrait", gameOver);
		Txt("FlavourText", gameOver);
		// The GameFinish group starts hidden next to the GameOver group.
		Transform gameFinish = Ui("GameFinish", info, false).transform;
		Txt("GameFinishText", gameFinish, "You made it through!");
		Img("PlayerPortrait", gameFinish);
		Transform overSeals = Ui("SealsPanel", info).transform;
		// One block per number of unlocks in a run (up to every entry of unlocksInfo), with that many cells.
		for (int n = 1; n <= 9; n++)
		{
			// SealsBlock1 gets Seal1 and SealsBlock9 gets Seal1 to Seal9, 45 cells in all; the
			// seal names repeat from block to block and are unique only within one block.
			Transform block = Ui("SealsBlock" + n, overSeals).transform;
			for (int i = 1; i <= n; i++) TipImg("Seal" + i, block, Build.Sprite("seal_locked"), true);
		}
		Txt("LevelScore", info);
		Txt("TimeScore", info);
		Btn("RestartButton", over.transform, "Restart", () => overView.Restart());
		Btn("GameOverMainMenuButton", over.transform, "Main menu", () => overView.GoToMainMenu());

		GameObject vault = Ui("VaultPanel", m, false);
		vault.AddComponent<Image>().sprite = Build.Sprite("vault_panel");
		vault.AddComponent<Animator>();
		Audio(vault, "vault_panel_slide");
		// The vault panel carries its own slide sound and a minimal duration of 1.
		vault.AddComponent<VaultPanelBehaviour>().minimalDuration = 1f;
		Txt("CollectibleText", vault.transform);
		Txt("CollectibleDescr", vault.transform);
		Img("CollectibleImage", vault.transform);
		Btn("VaultCloseButton", vault.transform, "Close", () => menu.HideVaultPanel());

		GameObject menuTooltip = Tooltip("MenuTooltip", m);
		// The floating message sits on the canvas itself, outside MainMenu, and flashes for 2
		// seconds as in the editor.
		FloatingMessage message = Txt("FloatingMessage", canvas.transform).gameObject.AddComponent<FloatingMessage>();
		message.flashDuration = 2f;

		// Added last among the menu's components; every panel field below points to an object
		// built above, and both tooltips reach it here.
		menu = main.AddComponent<MainMenu>();
		menu.StartMenuPanel = start;
		menu.GameConfigPanel = config;
		menu.PauseMenuPanel = pause;
		menu.StatisticsPanel = stats;
		menu.SettingsPanel = settings;
		menu.TutorialPanel = tutorial.gameObject;
		menu.GameOverPanel = over;
		menu.VaultPanel = vault;
		menu.ExitSplashPanel = exit;
		menu.MenuTooltip = menuTooltip;
		menu.HUDTooltip = hudTooltip;
		menu.music = Build.Clip("music_main_menu");
		menu.startMusic = Build.Clip("music_first_levels");
		menu.vaultMusic = Build.Clip("music_vault");
	}

	/// <summary>Seal1..Seal9 under "SealsPanel", one for each entry of unlocksInfo (sorted by name).</summary>
	static void Seals(Transform parent, bool inMenu)
	{
		// Nine locked seals; the statistics panel passes inMenu true and the pause panel false.
		Transform seals = Ui("SealsPanel", parent).transform;
		for (int i = 1; i <= 9; i++) TipImg("Seal" + i, seals, Build.Sprite("seal_locked"), inMenu);
	}

	static void MetricLine(string name, Transform parent, string metric, string last, string average, string max)
	{
		// One line holds four texts named Name, Last, Average and Max, filled from the four
		// arguments in that order.
		Transform line = Ui(name, parent).transform;
		Txt("Name", line, metric);
		Txt("Last", line, last);
		Txt("Average", line, average);
		Txt("Max", line, max);
	}
}
