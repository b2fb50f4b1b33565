/*
 * Builds the fifteen enemy prefabs that BuildEnemies stores in Enemies, the array WireMenuScene
 * clones into LevelGenerator. Each kind starts from Enemy (directly or through Country), which
 * creates the tagged, layered root, its components and the shared child hierarchy. Stats then sets
 * the level-1 and level-20 values, and kind-specific helpers (Weapon, Barrier, BodySlam,
 * SmokeBombs) and fields follow. Asset turns the finished root into a prefab. Order matters:
 * Stats, Weapon and the head lookups find children by name, so Enemy must create them first, and
 * the shared effect objects are read from static fields that Ensure fills before it calls
 * BuildEnemies.
 */
using UnityEngine;

/// <summary>
/// One prefab per EnemyBehaviour subclass. Root tagged Enemy on layer 14 with a solid circle and a
/// body; "EnemyHead" (EnemyEyes, Crown, BagPivot), "StatusIcon", "shadow"; melee by claws
/// (Left/RightClawPivot) or by a weapon on the head's "WeaponPivot". Speeds are thousandths of a
/// unit per physics step; throwbacks on enemies are seconds of flight; chances are percents.
/// Six kinds start every run; the others join as the player's unlocks come (EnemyBehaviour.unlock).
/// </summary>
public static partial class GamePrefabs
{
	static void BuildEnemies()
	{
		// The array order is the order LevelGenerator receives the kinds. The first six (Rat
		// through Poland) pass an empty unlock; the nine after them each name a character or
		// weapon.
		Enemies = new[] {
			Rat(), Zombie(), Skeleton(), Bandit(), Wolf(), Poland(),
			Potato(), MadBird(), Troll(), Japan(), Sorcerer(), Britain(), France(), Dragon(), Cthulhu() };
	}

	static GameObject Rat()
	{
		// claws is true, so Enemy builds the two claw pivots and leaves hasCustomAttack false.
		// "blood" selects bloodSplash and the blood_* sprite names.
		var e = Enemy<RatBehaviour>("Rat", "Squeaks", "Rat", "", 0.3f, true, "blood", new[] {
			"Squeak squeak. That means you lost.", "Cheese first, knights later.", "You were the biggest crumb I ever found." });
		// Stats trace: max health starts at 40 and rises to 200 at level 20. The claw's
		// AttackPosition moves to 0.7 - 0.25 = 0.45 units out, replacing the 0.3 + 0.3 = 0.6 that
		// Claws set.
		Stats(e, 40, 200, 6, 20, 0.6f, 0.3f, 0.3f, 0.15f, 60, 0.7f, 0.15f, 90);
		e.isNeedFlip = true;
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.woundChance = 30; e.woundDamage = 2; e.woundDuration = 4; e.woundInterval = 1;
		e.evadeChance = 25;
		e.bigSmokeBombObject = smokeBig; e.smallSmokeBombObject = smokeSmall;
		e.smokeBombRecharge = 8; e.smokeBombDistance = 3; e.smokeBombMaxHealth = 0.5f;
		e.regenDelay = 3; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		return Asset(e.gameObject);
	}

	static GameObject Zombie()
	{
		// The "slime" argument selects slimeSplash and slime_* splash sprites, the same as Potato
		// and Cthulhu.
		var e = Enemy<ZombieBehaviour>("Zombie", "Bob", "Zombie", "", 0.32f, true, "slime", new[] {
			"Braaains... oh, a bucket. Never mind.", "I was a knight too, once.", "Slow and steady wins the crawl." });
		Stats(e, 80, 350, 10, 30, 1.2f, 0.7f, 0.5f, 0.3f, 30, 0.8f, 0.2f, 90);
		e.poisonObject = poisonDrop; e.poisonDelay = 0.5f;
		e.acidBurnChance = 30; e.acidBurnDamage = 2; e.acidBurnDuration = 5; e.acidBurnInterval = 1;
		e.slowdownChance = 30; e.slowdownPenalty = 0.4f; e.slowdownDuration = 2;
		e.regenDelay = 4; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		e.revivalDelay = 5; e.revivalHeal = 0.5f;
		return Asset(e.gameObject);
	}

	static GameObject Skeleton()
	{
		var e = Enemy<SkeletonBehaviour>("Skeleton", "Sir Rattles", "Skeleton", "", 0.3f, true, "bone", new[] {
			"I have a bone to pick with you. Several, actually.", "Nothing personal. I have no person left.", "Rattle on, rattle on." });
		Stats(e, 50, 250, 8, 25, 1f, 0.5f, 0.4f, 0.2f, 45, 0.8f, 0.15f, 90);
		// Instead of falling over, the skeleton swaps to the bone-pile sprite set on the next
		// line.
		e.fallsOnDeath = false;
		e.deadSprite = Spr("skeleton_bone_pile");
		// The thrown bone sits on the enemy projectile layer, which WireMenuScene sets to ignore
		// the enemy layer, so bones pass through other enemies.
		e.boneObject = Shot("Bone", "bone", EnemyProjectileLayer, 0.08f, 0.12f, 3f, boneShards, null, 0, 0, true);
		e.throwReload = 3; e.throwDamage = 6; e.throwDamagePerLevel = 1;
		e.evadeChance = 25;
		e.throwbackChance = 30; e.throwbackSpeed = 120; e.throwbackDuration = 0.15f;
		e.revivalDelay = 4; e.revivalHeal = 0.4f;
		return Asset(e.gameObject);
	}

	static GameObject Bandit()
	{
		// claws is false: no claw pivots are built, hasCustomAttack becomes true, and the knife
		// from Weapon does the hitting.
		var e = Enemy<BanditBehaviour>("Bandit", "Scar", "Bandit", "", 0.32f, false, "blood", new[] {
			"Your money or your life. I took both.", "Nice bucket. Mine now.", "Smoke and steel, friend." });
		Stats(e, 70, 300, 10, 30, 0.9f, 0.5f, 0.4f, 0.2f, 50, 0.9f, 0.2f, 90);
		// Only attackPoint is requested, so this is the bandit-like swing: charge to a side, then
		// strike at AttackPoint.
		Weapon(e.gameObject, "bandit_knife", 0.25f, true, false, false);
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.evadeChance = 30;
		e.woundChance = 35; e.woundDamage = 3; e.woundDuration = 4; e.woundInterval = 1;
		e.bigSmokeBombObject = smokeBig; e.smallSmokeBombObject = smokeSmall;
		e.smokeBombRecharge = 10; e.smokeBombDistance = 3; e.smokeBombMaxHealth = 0.5f;
		e.smokeObject = smokeCloud; e.smokeCloudRecharge = 12; e.smokeCloudDistance = 4;
		return Asset(e.gameObject);
	}

	static GameObject Wolf()
	{
		// Ralf growls a longer name with every perk: R-ralf, R-r-ralf...
		var e = Enemy<WolfBehaviour>("Wolf", "Ralf", "Wolf", "", 0.32f, true, "blood", new[] {
			"Ralf! Ralf!", "Who's a good boy? Not you.", "Fetch this, tin can." });
		Stats(e, 60, 260, 9, 28, 0.7f, 0.35f, 0.3f, 0.15f, 70, 0.8f, 0.15f, 90);
		e.isNeedFlip = true;
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.woundChance = 35; e.woundDamage = 3; e.woundDuration = 4; e.woundInterval = 1;
		e.regenDelay = 3; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		return Asset(e.gameObject);
	}

	static GameObject Poland()
	{
		// A small (radius 0.32), tilting hat ball with claws. Country fills in the countryball
		// defaults, and this method adds only the stats.
		var e = Country<CountryBallBehaviour>("Poland", "Poland", "", false, "poland_hat", true, true, new[] {
			"Poland can into victory!", "Into the bucket you go.", "Kurwa... I mean, well played." });
		Stats(e, 60, 260, 8, 26, 1f, 0.5f, 0.4f, 0.2f, 45, 0.8f, 0.15f, 90);
		return Asset(e.gameObject);
	}

	static GameObject Potato()
	{
		// Radius 0.34 with no claws, so the mace from Weapon is its only striking part.
		var e = Enemy<PotatoBehaviour>("Potato", "Spud", "Potato Knight", "Axe", 0.34f, false, "slime", new[] {
			"You have been mashed.", "Peel before me!", "A potato never forgets. It has many eyes." });
		Stats(e, 90, 380, 12, 35, 1.1f, 0.6f, 0.5f, 0.25f, 35, 0.85f, 0.25f, 90);
		// EnemyHead exists only because Enemy built it; FindChild would return null before that.
		Pic(e.transform.FindChild("EnemyHead").gameObject, "EnemyHelmet", "potato_helmet", 0, 0.2f, "Characters");
		// readyPoints gives the potato-like sweep between ready points and the opposite side's
		// charge point.
		Weapon(e.gameObject, "potato_mace", 0.3f, false, true, false);
		e.woundChance = 30; e.woundDamage = 3; e.woundDuration = 4; e.woundInterval = 1;
		e.throwbackChance = 30; e.throwbackSpeed = 150; e.throwbackDuration = 0.2f;
		e.evadeChance = 20;
		e.revivalDelay = 6; e.revivalHeal = 0.3f;
		// BodySlam picks its Potato branch by a runtime type test on e.
		BodySlam(e);
		return Asset(e.gameObject);
	}

	static GameObject MadBird()
	{
		var e = Enemy<MadBirdBehaviour>("MadBird", "Polly", "Mad Bird", "Crossbow", 0.3f, false, "blood", new[] {
			"Polly wants a knight!", "Caw! Caw! Gotcha!", "Feathers everywhere. Yours, too." });
		Stats(e, 45, 220, 8, 24, 0.8f, 0.4f, 0.35f, 0.2f, 75, 0.8f, 0.2f, 90);
		e.isNeedFlip = true;
		e.hasCustomAttack = true;
		// The claws point along the head's local -x (the bird faces left until flipped); the swing
		// runs from the charge angle through straight-at-target to the attack angle.
		var head = e.transform.FindChild("EnemyHead").gameObject;
		// Built by hand because claws was false in the Enemy call, so no Left/RightClawPivot
		// exist.
		var claws = Child(head, "ClawsPivot");
		var clawPivot = Child(claws, "ClawPivot");
		// The claw sits 0.5 units along the pivot's -x, matching the leftward facing described
		// above.
		var claw = Pic(clawPivot, "claw", "mad_bird_claw", -0.5f, 0, "Characters");
		// Tagged EnemyWeapon with a trigger circle, like every striking part built in this file.
		claw.tag = "EnemyWeapon";
		Circle(claw, 0.3f, true);
		Pic(head, "BackClawPivot", "mad_bird_back_claw", 0.15f, -0.2f, "Characters");
		// The three rotation markers are z angles in degrees: attack 25, rest -30, charge -70. The
		// swing therefore covers 95 degrees from charge to attack.
		Child(head, "AttackRotation", 0, 0, 25);
		Child(head, "RestRotation", 0, 0, -30);
		Child(head, "ChargeRotation", 0, 0, -70);
		Pic(head, "Wings", "mad_bird_wings", 0, 0.1f, "Characters").AddComponent<Animator>();
		e.woundChance = 30; e.woundDamage = 2; e.woundDuration = 4; e.woundInterval = 1;
		e.evadeChance = 30;
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.slowdownChance = 25; e.slowdownPenalty = 0.3f; e.slowdownDuration = 2;
		e.bigSmokeBombObject = smokeBig; e.bigFeathersObject = feathersBig;
		e.smallSmokeBombObject = smokeSmall; e.smallFeathersObject = feathersSmall;
		e.smokeBombRecharge = 8; e.smokeBombDistance = 3; e.smokeBombMaxHealth = 0.5f;
		return Asset(e.gameObject);
	}

	static GameObject Troll()
	{
		// At radius 0.45, the body, shadow, status icon and crown all sit further out, since Enemy
		// places them relative to the radius.
		var e = Enemy<TrollBehaviour>("Troll", "Grumpus", "Troll", "Ironbraids", 0.45f, false, "blood", new[] {
			"Troll smash. Troll smash good.", "Bridge toll was one knight.", "Small shiny man go crunch." });
		// Stats sets the claw AttackPosition only for clawed enemies; the Troll has no claw
		// pivots, so that step finds nothing.
		Stats(e, 150, 600, 18, 50, 1.5f, 0.9f, 0.7f, 0.4f, 30, 1.1f, 0.3f, 90);
		e.healthBarPosition = -0.6f;
		// trollPoints adds the hand sprite and the separate left and right attack points. With
		// readyPoints also set, it gets the ready points too.
		Weapon(e.gameObject, "troll_club", 0.35f, false, true, true);
		e.throwbackChance = 40; e.throwbackSpeed = 180; e.throwbackDuration = 0.25f;
		e.woundChance = 25; e.woundDamage = 4; e.woundDuration = 4; e.woundInterval = 1;
		e.regenDelay = 4; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		BodySlam(e);
		return Asset(e.gameObject);
	}

	static GameObject Japan()
	{
		// Japan and France both pass through SmokeBombs, which takes TeleportingCountryBehaviour,
		// so both of their behaviour types must be compatible with it.
		var e = Country<TeleportingCountryBehaviour>("Japan", "Japan", "Hammer", false, "japan_headband", false, true, new[] {
			"Smoke, bow, vanish.", "You never saw me. Nobody does.", "Honourable defeat. Yours." });
		Stats(e, 55, 240, 9, 27, 0.9f, 0.45f, 0.35f, 0.18f, 55, 0.8f, 0.15f, 90);
		SmokeBombs(e);
		return Asset(e.gameObject);
	}

	static GameObject Sorcerer()
	{
		var e = Enemy<SorcererBehaviour>("Sorcerer", "Zoltan", "Sorcerer", "Lightning", 0.3f, false, "blood", new[] {
			"Abracadabra. You are dead.", "Fire is the answer. What was the question?", "Magic always wins." });
		Stats(e, 60, 260, 8, 25, 1.2f, 0.7f, 0.5f, 0.3f, 40, 0.9f, 0.2f, 90);
		// Weapon returns the pivot, so the casting markers can be hung on it and on its "weapon"
		// child.
		var pivot = Weapon(e.gameObject, "sorcerer_staff", 0.25f, true, true, false);
		Child(pivot, "CastingPoint", 0, 0.5f, 90);
		// The glow starts fully transparent (alpha 0) and is parented to the staff sprite, so it
		// moves with the staff.
		var cast = Pic(pivot.transform.FindChild("weapon").gameObject, "CastingPivot", "sorcerer_casting_glow", 0.35f, 0, "Effects");
		cast.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		// The barrier sprite is placed on the head so it follows the sorcerer's facing.
		Barrier(e.transform.FindChild("EnemyHead").gameObject);
		e.throwbackChance = 30; e.throwbackSpeed = 150; e.throwbackDuration = 0.2f;
		e.barrierHealthTreshold = 0.3f; e.barrierDuration = 3; e.barrierRecharge = 10;
		e.fireball = Shot("SorcererFireball", "fireball", EnemyProjectileLayer, 0.1f, 0.1f, 3f, enemyExplosion, null, 0, 0);
		e.fireballDistance = 3; e.fireballRecharge = 4; e.fireballCastTime = 1;
		return Asset(e.gameObject);
	}

	static GameObject Britain()
	{
		// big is true, so the radius is 0.42 and the hat sits at 0.4 instead of 0.3.
		// healthBarPosition is lowered to match.
		var e = Country<SmokeCountryBehaviour>("Britain", "Britain", "Dagger", true, "britain_top_hat", true, true, new[] {
			"Fancy a spot of fog?", "Keep calm and carry on stabbing.", "Rule, Britannia! Rule this dungeon!" });
		Stats(e, 90, 350, 10, 30, 1.1f, 0.6f, 0.45f, 0.25f, 40, 0.9f, 0.2f, 90);
		e.healthBarPosition = -0.55f;
		e.smokeObject = smokeCloud; e.smokeCloudRecharge = 10; e.smokeCloudDistance = 4; e.smokeCloudMaxHealth = 0.6f;
		return Asset(e.gameObject);
	}

	static GameObject France()
	{
		// Hat does not tilt (hatMovement 0), and claws is false, so the rapier from Weapon is the
		// striking part.
		var e = Country<FranceBehaviour>("France", "France", "Bow", false, "france_beret", true, false, new[] {
			"En garde! Too late.", "Touche. And again, touche.", "Your technique, it is... how you say... dead." });
		Stats(e, 60, 260, 10, 28, 0.9f, 0.45f, 0.35f, 0.18f, 50, 0.9f, 0.15f, 90);
		Weapon(e.gameObject, "france_rapier", 0.25f, true, false, false);
		SmokeBombs(e);
		return Asset(e.gameObject);
	}

	static GameObject Dragon()
	{
		var e = Enemy<DragonBehaviour>("Dragon", "Smouldra", "Dragon", "Plunger", 0.45f, true, "blood", new[] {
			"Crunchy outside, soft inside.", "I collect knights. And their buckets.", "You were warm for a moment." });
		// The last argument, attackArc, is 120 here; every other kind in this file passes 90.
		Stats(e, 130, 550, 15, 45, 1.2f, 0.7f, 0.5f, 0.3f, 45, 1f, 0.2f, 120);
		e.isNeedFlip = true;
		e.healthBarPosition = -0.6f;
		Pic(e.transform.FindChild("EnemyHead").gameObject, "Wings", "dragon_wings", 0, 0.15f, "Characters").AddComponent<Animator>();
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.throwbackChance = 35; e.throwbackSpeed = 180; e.throwbackDuration = 0.25f;
		e.slowdownChance = 25; e.slowdownPenalty = 0.4f; e.slowdownDuration = 2;
		e.woundChance = 30; e.woundDamage = 4; e.woundDuration = 4; e.woundInterval = 1;
		e.regenDelay = 4; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		return Asset(e.gameObject);
	}

	static GameObject Cthulhu()
	{
		// No claws: the tentacles built below are its melee parts.
		var e = Enemy<CthulhuBehaviour>("Cthulhu", "Cthulhu", "Great Old One", "Fireball", 0.45f, false, "slime", new[] {
			"Ph'nglui mglw'nafh... oh, you're dead already.", "Your sanity tasted of rust.", "I was dreaming. You woke me. Bad idea." });
		Stats(e, 140, 600, 14, 40, 1.3f, 0.8f, 0.6f, 0.35f, 30, 1f, 0.3f, 90);
		e.isNeedFlip = true;
		e.healthBarPosition = -0.6f;
		// Tentacles reach along their pivot's local +y; the head flips to face right.
		var head = e.transform.FindChild("EnemyHead").gameObject;
		// The left pivot holds both tentacle states: an idle sprite and an active one that carries
		// the trigger. The charge and rest points sit along +y.
		var left = Child(head, "LeftTentaclePivot", -0.3f, -0.1f);
		Barrier(Pic(left, "IdleTentacle", "cthulhu_tentacle_idle", 0, 0, "Characters"));
		var active = Pic(left, "ActiveTentacle", "cthulhu_tentacle_attack", 0, 0.45f, "Characters");
		active.tag = "EnemyWeapon";
		Circle(active, 0.45f, true);
		Barrier(active);
		Child(left, "ChargePoint", 0, 0.25f);
		Child(left, "RestingPoint", 0, 0);
		// The right pivot holds only one sprite, named ActiveTentacle but using the idle art, and
		// has no collider.
		var right = Child(head, "RightTentaclePivot", 0.3f, -0.1f);
		Barrier(Pic(right, "ActiveTentacle", "cthulhu_tentacle_idle", 0, 0.2f, "Characters"));
		Child(head, "SpitPivot", 0, 0.1f);
		// Barrier is added to the head and to three tentacle sprites, so four MagicBarrier
		// children exist.
		Barrier(head);
		e.poisonObject = poisonDrop; e.poisonDelay = 0.6f;
		e.throwbackChance = 30; e.throwbackSpeed = 180; e.throwbackDuration = 0.25f;
		e.slowdownChance = 25; e.slowdownPenalty = 0.4f; e.slowdownDuration = 2;
		e.barrierHealthTreshold = 0.3f; e.barrierDuration = 3; e.barrierRecharge = 12;
		e.spitSound = Clip("cthulhu_spit");
		e.spitObject = Shot("CthulhuSpit", "cthulhu_spit", EnemyProjectileLayer, 0.08f, 0.1f, 3f, spitSplash, null, 0, 0);
		e.spitReload = 3; e.spitDamage = 8; e.spitDamagePerLevel = 1.5f;
		e.inkObject = inkCloud; e.inkCloudRecharge = 10; e.inkCloudDistance = 3;
		// The body slam is set here because BodySlam covers only the Potato and the Troll. These
		// values match its Troll branch.
		e.bodySlamAOE = bodySlam; e.bodySlamRecharge = 8; e.bodySlamDamage = 30; e.bodySlamDuration = 1.2f;
		e.bodySlamMinDistance = 2; e.bodySlamHeight = 0.8f;
		return Asset(e.gameObject);
	}

	// ---- shared parts ----

	/// <summary>The common enemy: what EnemyBehaviour.Start looks up, its sounds, blood and dust.</summary>
	static T Enemy<T>(string name, string display, string className, string unlock, float radius, bool claws, string blood, string[] flavour) where T : EnemyBehaviour
	{
		// Lower-cased name used as the sprite and sound prefix, e.g. "MadBird" gives
		// "madbird_head" and "madbird_death".
		string key = name.ToLowerInvariant();
		// The Enemy tag and layer 14 are what the projectile collision rules in WireMenuScene rely
		// on.
		var go = Build.Go(name, null, "Enemy");
		go.layer = EnemyLayer;
		Body(go);
		Circle(go, radius, false);
		go.AddComponent<Animator>();
		Audio(go, key + "_death");
		var splash = go.AddComponent<SplashSpawner>();
		// Any blood value other than "bone" or "slime" falls back to bloodSplash. The same string
		// also prefixes the sprite names, e.g. "bone_small_1" to "bone_small_3".
		splash.splashObject = blood == "bone" ? boneSplash : blood == "slime" ? slimeSplash : bloodSplash;
		splash.smallSprites = Sprs(blood + "_small", 3);
		splash.bigSprites = Sprs(blood + "_big", 2);
		splash.splatterObject = splatter;
		splash.splatterSprites = Sprs(blood + "_splatter", 3);
		var dust = go.AddComponent<DustSpawner>();
		// The dust comes from the bottom of the body circle, the same height as the shadow below.
		dust.yOffset = -radius;
		dust.xOffset = 0.1f;
		dust.highSpeedDPS = 5;
		dust.lowSpeedDPS = 1;
		dust.dustObject = footDust;

		Pic(go, "shadow", "character_shadow", 0, -radius, "CharShadows");
		// The status icon floats 0.35 above the circle's top, e.g. at 0.65 for radius 0.3. It
		// starts with no sprite.
		Pic(go, "StatusIcon", null, 0, radius + 0.35f, "Effects");
		var head = Pic(go, "EnemyHead", key + "_head", 0, 0.05f, "Characters");
		Pic(head, "EnemyEyes", key + "_eyes", 0, 0.05f, "Characters");
		// The crown rests 0.1 above the circle's top edge, measured from the head.
		var crown = Child(head, "Crown", 0, radius + 0.1f);
		Sr(Child(crown, "sprite"), "crown_1", "Effects");
		// The carried bag sits at the body's right edge (x = radius), under its own pivot.
		Pic(Child(head, "BagPivot"), "bag", "carried_bag", radius, -0.05f, "Characters");
		if (claws) Claws(go, radius);

		var e = go.AddComponent<T>();
		e.displayName = display;
		e.className = className;
		e.unlock = unlock;
		e.portrait = Spr(key + "_portrait");
		e.flavourLines = flavour;
		e.attackSounds = Clips(key + "_attack", 2);
		e.slash = slash;
		e.crownMove = 10;
		// Enemies without claws are marked as having a custom attack; kinds that build their own
		// weapon rely on this.
		e.hasCustomAttack = !claws;
		// Each prefab gets its own empty perk list, so prefabs do not share one list object.
		e.activePerks = new System.Collections.Generic.List<int>();
		return e;
	}

	static void Stats(EnemyBehaviour e, float health1, float health20, float damage1, float damage20, float delay1, float delay20,
		float charge1, float charge20, float speed, float attackDistance, float attackDuration, float attackArc)
	{
		// The level-1 and level-20 pairs are the endpoints of each stat.
		e.maxHealthAtLevel1 = health1; e.maxHealthAtLevel20 = health20;
		e.damageAtLevel1 = damage1; e.damageAtLevel20 = damage20;
		e.attackDelayAtLevel1 = delay1; e.attackDelayAtLevel20 = delay20;
		e.chargeDurationAtLevel1 = charge1; e.chargeDurationAtLevel20 = charge20;
		// Current values start at the level-1 ones, so a freshly spawned prefab carries level-1
		// numbers until something rescales them.
		e.maxHealth = health1; e.damage = damage1; e.attackDelay = delay1; e.chargeDuration = charge1;
		e.speed = speed;
		e.attackDistance = attackDistance;
		e.attackDuration = attackDuration;
		e.attackArc = attackArc;
		// The claw reaches the player standing at attackDistance.
		foreach (var side in new[] { "LeftClawPivot", "RightClawPivot" }) {
			// The pivots are direct children of the root, as Claws makes them; for clawless
			// enemies both lookups return null and the step is skipped.
			var pivot = e.transform.FindChild(side);
			// The 0.25 offset sits between the claw and the player at attackDistance; e.g.
			// Troll-sized 1.1 would give 0.85.
			if (pivot != null) pivot.FindChild("Claw/AttackPosition").localPosition = new Vector3(attackDistance - 0.25f, 0, 0);
		}
	}

	/// <summary>Two claws that aim at the attack, wind up and sweep (EnemyBehaviour.AttackAction).</summary>
	static void Claws(GameObject root, float radius)
	{
		foreach (var side in new[] { "Left", "Right" }) {
			// The pivots sit 0.2 either side of centre and turn at 720 degrees per second, as the
			// player's pivots do.
			var pivot = Child(root, side + "ClawPivot", side == "Left" ? -0.2f : 0.2f, 0);
			pivot.AddComponent<WeaponAim>().speed = 720;
			var claw = Child(pivot, "Claw");
			var sprite = Pic(claw, "sprite", "claw", radius, 0, "Characters");
			// The claw sprite starts invisible (alpha 0); only its trigger circle of 0.25 can hit.
			sprite.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			sprite.tag = "EnemyWeapon";
			Circle(sprite, 0.25f, true);
			Child(claw, "RestPosition", radius, 0);
			// This is a default of radius + 0.3; Stats overwrites it from attackDistance.
			Child(claw, "AttackPosition", radius + 0.3f, 0);
		}
	}

	/// <summary>
	/// A held weapon on the head's "WeaponPivot" (aimed at the attack): the "weapon" that hits and
	/// the points it moves between. Bandit-like: charge to a side, strike at AttackPoint. Potato-like:
	/// ready points, and the strike sweeps to the other side's charge point. Troll: strike points per side.
	/// </summary>
	static GameObject Weapon(GameObject root, string sprite, float radius, bool attackPoint, bool readyPoints, bool trollPoints)
	{
		// Requires the EnemyHead child from Enemy. The pivot is on the head, so it moves with the
		// head.
		var pivot = Child(root.transform.FindChild("EnemyHead").gameObject, "WeaponPivot");
		pivot.AddComponent<WeaponAim>().speed = 720;
		// The weapon starts at the same position and angle as RestingPoint, (0.35, -0.2) at -45
		// degrees.
		var weapon = Pic(pivot, "weapon", sprite, 0.35f, -0.2f, "Characters", -45);
		weapon.tag = "EnemyWeapon";
		Circle(weapon, radius, true);
		if (trollPoints) Pic(weapon, "hand", "troll_hand", -0.1f, 0, "Characters");
		Child(pivot, "RestingPoint", 0.35f, -0.2f, -45);
		// The charge points mirror each other across the pivot's x axis (y ±0.55, angle ±60). The
		// ready points below mirror the same way at ±0.3 and ±30.
		Child(pivot, "RightChargePoint", 0.6f, -0.55f, -60);
		Child(pivot, "LeftChargePoint", 0.6f, 0.55f, 60);
		if (attackPoint) Child(pivot, "AttackPoint", 0.75f, 0);
		if (readyPoints) {
			Child(pivot, "RightReadyPoint", 0.5f, -0.3f, -30);
			Child(pivot, "LeftReadyPoint", 0.5f, 0.3f, 30);
		}
		if (trollPoints) {
			Child(pivot, "AttackPointRight", 0.9f, -0.1f);
			Child(pivot, "AttackPointLeft", 0.9f, 0.1f);
		}
		return pivot;
	}

	/// <summary>A country ball: claws, a hat that tilts ("EnemyHat") or stays ("EnemyHatNO"), dead eyes.</summary>
	static T Country<T>(string name, string display, string unlock, bool big, string hat, bool tilting, bool claws, string[] flavour) where T : CountryBallBehaviour
	{
		// Every country ball shares the class name "Countryball" and a blood splash. Only the
		// radius depends on big: 0.42 or 0.32.
		var e = Enemy<T>(name, display, "Countryball", unlock, big ? 0.42f : 0.32f, claws, "blood", flavour);
		Pic(e.transform.FindChild("EnemyHead").gameObject, tilting ? "EnemyHat" : "EnemyHatNO", hat, 0, big ? 0.4f : 0.3f, "Characters");
		e.isBigCountry = big;
		e.deadEyes = Spr(name.ToLowerInvariant() + "_dead_eyes");
		// A hat that tilts moves by 10; an "EnemyHatNO" hat gets 0.
		e.hatMovement = tilting ? 10 : 0;
		e.rageTreshold = 0.3f; e.rageDmgBonus = 1.5f;
		e.evadeChance = 25;
		e.throwbackChance = 30; e.throwbackSpeed = 150; e.throwbackDuration = 0.2f;
		e.slowdownChance = 25; e.slowdownPenalty = 0.3f; e.slowdownDuration = 2;
		e.woundChance = 30; e.woundDamage = 3; e.woundDuration = 4; e.woundInterval = 1;
		e.regenDelay = 4; e.regenPeriod = 1; e.healthPercentPerRegen = 0.05f;
		e.revivalDelay = 5; e.revivalHeal = 0.4f;
		// The default body slam for all country balls; a kind can overwrite these fields after
		// Country returns.
		e.bodySlamAOE = bodySlam; e.bodySlamRecharge = 7; e.bodySlamDamage = 20; e.bodySlamDuration = 1;
		e.bodySlamMinDistance = 1.5f; e.bodySlamHeight = 0.6f;
		return e;
	}

	static void SmokeBombs(TeleportingCountryBehaviour e)
	{
		// Uses the same shared smoke prefabs and numbers as the Rat and the Mad Bird.
		e.bigSmokeBombObject = smokeBig; e.smallSmokeBombObject = smokeSmall;
		e.smokeBombRecharge = 8; e.smokeBombDistance = 3; e.smokeBombMaxHealth = 0.5f;
	}

	static void BodySlam(EnemyBehaviour e)
	{
		// A type pattern picks the values; any other enemy type passes through unchanged. The
		// Potato's slam differs from the country-ball default only in its recharge, 6 instead of
		// 7.
		if (e is PotatoBehaviour p) {
			p.bodySlamAOE = bodySlam; p.bodySlamRecharge = 6; p.bodySlamDamage = 20; p.bodySlamDuration = 1;
			p.bodySlamMinDistance = 1.5f; p.bodySlamHeight = 0.6f;
		} else if (e is TrollBehaviour t) {
			t.bodySlamAOE = bodySlam; t.bodySlamRecharge = 8; t.bodySlamDamage = 30; t.bodySlamDuration = 1.2f;
			t.bodySlamMinDistance = 2; t.bodySlamHeight = 0.8f;
		}
	}

	/// <summary>The magic barrier shown while it blocks damage (hidden by the behaviour's Start).</summary>
	static void Barrier(GameObject parent)
	{
		// The sprite is added visible; per the summary, the behaviour's Start hides it at runtime.
		Pic(parent, "MagicBarrier", "magic_barrier", 0, 0, "Effects");
	}
}
