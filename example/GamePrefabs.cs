using UnityEngine;

/// <summary>
/// The prefabs the scripts instantiate, as the engine's editor would hold them: built once in code
/// (assets survive scene loads; EngineHost.Start destroys them, and the next wiring builds them
/// again), then handed to the prefab-typed inspector fields of the scene being loaded.
/// Art and sound are blank placeholders named after what they stand for.
/// Layers: 12 the player, 13 walls (pillars), 14 enemies, 8 player projectiles, 9 enemy
/// projectiles; the rest 0. Sizes are in world units, a tile being 1.
/// </summary>
public static partial class GamePrefabs
{
	public const int PlayerLayer = 12, WallLayer = 13, EnemyLayer = 14, PlayerProjectileLayer = 8, EnemyProjectileLayer = 9;

	// The two characters.
	public static GameObject SirBucket, Ironbraids;
	// Primary weapons, secondaries (the backup stone is every character's fallback).
	public static GameObject Sword, Axe, Hammer, Dagger, Plunger;
	public static GameObject Crossbow, Lightning, Stone, Bow, Fireball, BackupStone;
	// One enemy prefab per EnemyBehaviour subclass, in the order LevelGenerator gets them.
	public static GameObject[] Enemies;
	// Loot and level objects.
	public static GameObject Chest, Bag, FallenCrown, BrokenCrown, SmallPillar, BigPillar, WayPoint, Collectible;
	public static GameObject[] ChestUpgrades, ChestWeapons, ChestSecondaries;
	public static GameObject AxeTrap, SpearTrap, DartTrap, SpikesTrap, Torch;
	// What PrefabsHelper hands out.
	public static GameObject EnemyActivator, HealthBar, StunStars, StunFeathers, StunPoland;
	// The level editor's slot objects.
	public static GameObject SmallPillarSlot, BigPillarSlot, MonsterSpawnSlot, WayPointSlot, PlayerSpawnSlot, ChestSlot, PortalSlot, CollectibleSlot;

	/// <summary>Called by the builder of scene 1 at its end, while EngineHost.Loading.</summary>
	public static void WireMenuScene()
	{
		Ensure();
		// The project's layer collision matrix: shots pass through whoever fires them.
		Physics2D.IgnoreLayerCollision(PlayerProjectileLayer, PlayerLayer);
		Physics2D.IgnoreLayerCollision(EnemyProjectileLayer, EnemyLayer);

		var prefabs = Object.FindObjectOfType<PrefabsHelper>();
		if (prefabs != null) {
			prefabs.bag = Bag;
			prefabs.enemyActivator = EnemyActivator;
			prefabs.healthBar = HealthBar;
			prefabs.stunAnimation = StunStars;
			prefabs.alternativeStunAnimation = StunFeathers;
			prefabs.polandStunAnimation = StunPoland;
			prefabs.fallenCrown = FallenCrown;
		}
		var traps = Object.FindObjectOfType<TrapsHelper>();
		if (traps != null) {
			traps.axeTrap = AxeTrap;
			traps.spearTrap = SpearTrap;
			traps.dartTrap = DartTrap;
			traps.spikesTrap = SpikesTrap;
			traps.torch = Torch;
		}
		var generator = Object.FindObjectOfType<LevelGenerator>();
		if (generator != null) {
			generator.smallPillarObject = SmallPillar;
			generator.bigPillarObject = BigPillar;
			generator.wayPointObject = WayPoint;
			generator.chestObject = Chest;
			generator.collectibleObject = Collectible;
			generator.enemies = (GameObject[])Enemies.Clone();
		}
		var config = Object.FindObjectOfType<GameConfig>();
		if (config != null) config.player = SirBucket;
		var menu = Object.FindObjectOfType<MainMenu>();
		// The character select panel is inactive at load, so it is reached through MainMenu.
		var select = menu != null && menu.GameConfigPanel != null ? menu.GameConfigPanel.GetComponent<GameConfigPanel>() : Object.FindObjectOfType<GameConfigPanel>();
		if (select != null) {
			select.sirBucket = SirBucket;
			select.ironbraids = Ironbraids;
		}
		var crowns = Object.FindObjectOfType<CrownHelper>();
		if (crowns != null) crowns.droppedCrown = BrokenCrown;
		var test = Object.FindObjectOfType<TestController>();
		if (test != null) {
			// Keys 1..9 and 0 pick weapons 0..9; Alt+2..5 pick secondaries 0..3 (the stone, last,
			// is every character's backup anyway).
			test.weapons = new GameObject[] { Sword, Axe, Hammer, Dagger, Plunger, Sword, Axe, Hammer, Dagger, Plunger };
			test.secondary = new GameObject[] { Crossbow, Lightning, Bow, Fireball, Stone };
		}
	}

	/// <summary>Called by the builder of scene 2 at its end, while EngineHost.Loading.</summary>
	public static void WireEditorScene()
	{
		Ensure();
		var editor = Object.FindObjectOfType<LevelEditorController>();
		if (editor == null) return;
		editor.smallPillarSlotObject = SmallPillarSlot;
		editor.bigPillarSlotObject = BigPillarSlot;
		editor.monsterSpawnObject = MonsterSpawnSlot;
		editor.wayPointObject = WayPointSlot;
		editor.playerSpawnObject = PlayerSpawnSlot;
		editor.chestSlotObject = ChestSlot;
		editor.portalSlotObject = PortalSlot;
		editor.collectibleSlotObject = CollectibleSlot;
	}

	/// <summary>Builds every prefab unless they exist (a destroyed prefab compares equal to null).</summary>
	public static void Ensure()
	{
		if (SirBucket != null && CollectibleSlot != null) return;
		BuildEffects();
		BuildWeapons();
		BuildLoot();
		BuildLevelObjects();
		BuildTraps();
		BuildCharacters();
		BuildEnemies();
		BuildEditorSlots();
	}

	// ---- small builders ----

	static Sprite Spr(string name) => Build.Sprite(name);

	static Sprite[] Sprs(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Build.Sprite(name + "_" + (i + 1));
		return sprites;
	}

	static AudioClip Clip(string name) => Build.Clip(name);

	static AudioClip[] Clips(string name, int count)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Build.Clip(name + "_" + (i + 1));
		return clips;
	}

	/// <summary>A child object at a local position and angle.</summary>
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float angle = 0)
	{
		var go = Build.Go(name, parent != null ? parent.transform : null);
		go.transform.localPosition = new Vector3(x, y, 0);
		if (angle != 0) go.transform.localRotation = Quaternion.Euler(0, 0, angle);
		return go;
	}

	static SpriteRenderer Sr(GameObject go, string sprite, string layer = null, int order = 0)
	{
		var r = go.AddComponent<SpriteRenderer>();
		r.sprite = sprite != null ? Spr(sprite) : null;
		if (layer != null) r.sortingLayerName = layer;
		r.sortingOrder = order;
		return r;
	}

	/// <summary>A child carrying only a sprite.</summary>
	static GameObject Pic(GameObject parent, string name, string sprite, float x = 0, float y = 0, string layer = null, float angle = 0)
	{
		var go = Child(parent, name, x, y, angle);
		Sr(go, sprite, layer);
		return go;
	}

	static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
	{
		var c = go.AddComponent<CircleCollider2D>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float ox = 0, float oy = 0)
	{
		var c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.offset = new Vector2(ox, oy);
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>A body the physics step sends collision messages for; nothing moves it.</summary>
	static void Body(GameObject go)
	{
		var rb = go.AddComponent<Rigidbody2D>();
		rb.gravityScale = 0;
		rb.freezeRotation = true;
	}

	/// <summary>A sound effect source (not played on awake) that follows the SFX volume.</summary>
	static AudioSource Audio(GameObject go, string clip)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = clip != null ? Clip(clip) : null;
		a.playOnAwake = false;
		go.AddComponent<VolumeControl>();
		return a;
	}

	/// <summary>A child named "Sound_..." with its own source, as the scripts look them up.</summary>
	static void Sound(GameObject parent, string name, string clip)
	{
		Audio(Child(parent, name), clip);
	}

	static GameObject Asset(GameObject root) => EngineHost.MakePrefab(root);
}
