using UnityEngine;

/// <summary>
/// Primary weapons with their grades, sheathed and pick-up objects; secondaries with their
/// projectiles, ammo left on the floor and pick-ups. A weapon sits on the character's
/// PlayerWeaponPivot (its local +x is the aim). Projectile speeds are per physics step (0.02 s).
/// </summary>
public static partial class GamePrefabs
{
	static readonly string[] gradeNames = { "Broken", "Rusty", "Iron", "Steel" };

	static void BuildWeapons()
	{
		// Grade 0 is the broken weapon (no wear); loot upgrades stop at 2 (Iron); 3 comes from
		// debug keys only and wears down straight to 1.
		var sword = Primary<SwordWeaponController>("Sword", "Sword", gradeNames, 720, 0.15f, new[] {
			Grade("Broken", 12, 0.10f, 0, 0.5f, 0, 0.05f, 0.2f, 0.35f, 0.2f, 0.25f, 0.1f),
			Grade("Rusty", 25, 0.15f, 0, 0.5f, 30, 0.05f, 0.2f, 0.35f, 0.2f, 0.25f, 0.1f),
			Grade("Iron", 35, 0.18f, 5, 0.75f, 50, 0.05f, 0.2f, 0.3f, 0.18f, 0.22f, 0.1f),
			Grade("Steel", 50, 0.2f, 10, 1f, 80, 0.05f, 0.2f, 0.3f, 0.15f, 0.2f, 0.08f) }, 0.55f, 0.3f);
		var sc = sword.GetComponent<SwordWeaponController>();
		sc.attackArk = 120;
		sc.chargeArk = 30;
		Sword = Asset(sword);

		var axe = Primary<AxeWeaponController>("Axe", "Axe", gradeNames, 540, 0.2f, new[] {
			Grade("Broken", 18, 0.2f, 5, 0.75f, 0, 0.1f, 0.3f, 0.5f, 0.3f, 0.35f, 0.15f),
			Grade("Rusty", 35, 0.25f, 10, 0.75f, 25, 0.1f, 0.3f, 0.5f, 0.3f, 0.35f, 0.15f),
			Grade("Iron", 50, 0.28f, 15, 1f, 40, 0.1f, 0.3f, 0.45f, 0.28f, 0.3f, 0.15f),
			Grade("Steel", 70, 0.3f, 20, 1f, 60, 0.1f, 0.3f, 0.45f, 0.25f, 0.3f, 0.12f) }, 0.6f, 0.32f);
		var ac = axe.GetComponent<AxeWeaponController>();
		ac.attackArk = 100;
		ac.chargeArk = 40;
		Axe = Asset(axe);

		// The hammer's swing takes the first third of attackDuration; then it cracks the ground and
		// its AOECollider hits around the head for 0.05 s at half damage.
		var hammer = Primary<HammerWeaponController>("Hammer", "Hammer", gradeNames, 360, 0.45f, new[] {
			Grade("Broken", 25, 0.3f, 15, 1f, 0, 0.15f, 0.4f, 0.7f, 0.4f, 0.5f, 0.25f),
			Grade("Rusty", 45, 0.35f, 25, 1.2f, 20, 0.15f, 0.4f, 0.7f, 0.4f, 0.5f, 0.25f),
			Grade("Iron", 65, 0.4f, 35, 1.5f, 35, 0.15f, 0.4f, 0.65f, 0.38f, 0.45f, 0.22f),
			Grade("Steel", 90, 0.45f, 45, 2f, 50, 0.15f, 0.4f, 0.6f, 0.35f, 0.45f, 0.2f) }, 0.65f, 0.3f);
		var hc = hammer.GetComponent<HammerWeaponController>();
		hc.attackArk = 80;
		hc.chargeArk = 60;
		hc.crackObject = hammerCrack;
		hc.dustCloudObject = hammerDust;
		var head = hammer.transform.FindChild("weapon").gameObject;
		Child(head, "CrackPivot", 0.75f, 0);
		var quake = Child(head, "AOECollider", 0.75f, 0);
		quake.tag = "PlayerWeapon";
		Circle(quake, 0.8f, true);
		Hammer = Asset(hammer);

		// The dagger stabs: the blade moves from its resting point back to a charge point on its
		// side, then forward to the attack point.
		var dagger = Primary<DaggerWeaponController>("Dagger", "Dagger", gradeNames, 1080, 0.1f, new[] {
			Grade("Broken", 8, 0.05f, 0, 0.5f, 0, 0, 0.05f, 0.15f, 0.08f, 0.1f, 0.05f),
			Grade("Rusty", 15, 0.05f, 0, 0.5f, 40, 0, 0.05f, 0.15f, 0.08f, 0.1f, 0.05f),
			Grade("Iron", 22, 0.08f, 5, 0.5f, 60, 0, 0.05f, 0.13f, 0.07f, 0.1f, 0.05f),
			Grade("Steel", 30, 0.1f, 10, 0.75f, 100, 0, 0.05f, 0.12f, 0.06f, 0.08f, 0.04f) }, 0.2f, 0.18f);
		dagger.transform.FindChild("weapon").localPosition = new Vector3(0.3f, -0.15f, 0);
		Child(dagger, "RestingPoint", 0.3f, -0.15f);
		Child(dagger, "ChargePointRight", 0.15f, -0.35f, -30);
		Child(dagger, "ChargePointLeft", 0.15f, 0.35f, 30);
		Child(dagger, "AttackPoint", 0.7f, 0);
		Dagger = Asset(dagger);

		var plunger = Primary<PlungerWeaponController>("Plunger", "Plunger", new[] { "Broken", "Used", "Clean", "Golden" }, 720, 0.15f, new[] {
			Grade("Broken", 10, 0.4f, 20, 1f, 0, 0.05f, 0.2f, 0.35f, 0.2f, 0.25f, 0.1f),
			Grade("Used", 18, 0.45f, 30, 1.2f, 30, 0.05f, 0.2f, 0.35f, 0.2f, 0.25f, 0.1f),
			Grade("Clean", 26, 0.5f, 40, 1.5f, 45, 0.05f, 0.2f, 0.3f, 0.18f, 0.22f, 0.1f),
			Grade("Golden", 35, 0.6f, 50, 2f, 70, 0.05f, 0.2f, 0.3f, 0.15f, 0.2f, 0.08f) }, 0.55f, 0.3f);
		var pc = plunger.GetComponent<PlungerWeaponController>();
		pc.attackArk = 120;
		pc.chargeArk = 30;
		pc.pops = Clips("plunger_pop", 3);
		Plunger = Asset(plunger);

		ChestWeapons = new[] {
			WeaponPickUp(Sword, "", 1), WeaponPickUp(Axe, "Axe", 1), WeaponPickUp(Hammer, "Hammer", 2),
			WeaponPickUp(Dagger, "Dagger", 1), WeaponPickUp(Plunger, "Plunger", 2) };

		BuildSecondaries();
	}

	static WeaponGradeInfo Grade(string name, float damage, float throwBack, float stunChance, float stunDuration, float resource,
		float penalty, float chargePenalty, float charge, float chargeMaxAgility, float recover, float recoverMaxAgility)
	{
		return new WeaponGradeInfo {
			name = name, damage = damage, throwBack = throwBack, stunChance = stunChance, stunDuration = stunDuration, resource = resource,
			speedPenalty = penalty, speedPenaltyOnCharge = chargePenalty, chargeDuration = charge, chargeDurationOnMaxAgility = chargeMaxAgility,
			recoverDuration = recover, recoverDurationOnMaxAgility = recoverMaxAgility };
	}

	/// <summary>
	/// Root: the controller and its swing sound. "weapon": what moves, with one "sprite:grade" child
	/// per grade, the "hand" (recoloured by a character's customHand) and the "blade" that hits
	/// (tag PlayerWeapon). The sheathed copy shown while a secondary is out, one sprite per grade.
	/// </summary>
	static GameObject Primary<T>(string name, string display, string[] grades, float rotationSpeed, float attackDuration, WeaponGradeInfo[] info,
		float bladeDistance, float bladeRadius) where T : WeaponController
	{
		string key = name.ToLowerInvariant();
		var go = Build.Go(name);
		Audio(go, key + "_swing");
		var w = go.AddComponent<T>();
		w.displayName = display;
		w.rotationSpeed = rotationSpeed;
		w.attackDuration = attackDuration;
		for (int i = 0; i < info.Length; i++) info[i].interfaceIcon = Spr("icon_" + key + "_" + grades[i].ToLowerInvariant());
		w.grades = info;
		w.currentGradeId = 1;
		var moving = Child(go, "weapon");
		foreach (var g in grades) Pic(moving, "sprite:" + g, key + "_" + g.ToLowerInvariant(), bladeDistance * 0.6f, 0, "Weapons");
		Pic(moving, "hand", "hand", 0.1f, 0, "Weapons");
		var blade = Child(moving, "blade", bladeDistance, 0);
		blade.tag = "PlayerWeapon";
		Circle(blade, bladeRadius, true);

		var sheathed = Build.Go(name + "Sheathed");
		var sb = sheathed.AddComponent<SheathedWeaponBehaviour>();
		sb.spritesPerGrade = new Sprite[grades.Length];
		for (int i = 0; i < grades.Length; i++) sb.spritesPerGrade[i] = Spr(key + "_" + grades[i].ToLowerInvariant() + "_sheathed");
		Pic(sheathed, "sprite", null, -0.2f, 0.15f, "Weapons", 45);
		w.sheathedObject = Asset(sheathed);
		return go;
	}

	/// <summary>The chest's weapon offer; the weapon keeps a link back for swaps.</summary>
	static GameObject WeaponPickUp(GameObject weapon, string unlock, int dropFromStage)
	{
		var c = weapon.GetComponent<WeaponController>();
		var go = Build.Go(weapon.name + "PickUp");
		var p = go.AddComponent<PickUpWeaponBehaviour>();
		p.DisplayName = c.displayName;
		p.weapon = weapon;
		p.unlock = unlock;
		p.dropFromStage = dropFromStage;
		p.savedGrade = 1;
		p.savedResource = -1;
		Pic(go, "sprite", weapon.name.ToLowerInvariant() + "_pickup", 0, 0, "Items");
		c.pickUp = Asset(go);
		return c.pickUp;
	}

	// ---- secondaries ----

	static void BuildSecondaries()
	{
		// Crossbow: a bolt per shot, then a reload during which the bearer is slowed.
		var xbow = Secondary<CrossbowWeaponController>("Crossbow", "Crossbow", "bolt", 8, true, 35, 0.3f, 0.35f, 0.4f, 0.5f, 0.1f, 0.01f, 1.2f);
		Pic(xbow, "hand", "hand", 0.1f, 0, "Weapons");
		Pic(xbow, "Ammo", "crossbow_bolt", 0.7f, 0, "Weapons");
		xbow.GetComponent<CrossbowWeaponController>().reloadSound = Clip("crossbow_reload");
		xbow.GetComponent<SecondaryWeaponController>().projectile = Shot("Bolt", "bolt", PlayerProjectileLayer, 0.05f, 0, 3f,
			AmmoSpot("PickableBolt", "Crossbow", "pickable_bolt"), brokenBolt, 30, 1.5f);
		Crossbow = Asset(xbow);

		// Lightning: magic; after a full charge each charge feeds the beam for ammoDuration while held.
		var bolt = Secondary<LightningWeaponController>("Lightning", "Lightning", "charge", 4, false, 30, 0.25f, 0, 0.5f, 0.6f, 0.1f, 0.2f, 0.5f);
		var lc = bolt.GetComponent<LightningWeaponController>();
		lc.customAmmoUse = true;
		lc.ammoDuration = 1;
		lc.lightningSound = Clip("lightning_strike");
		lc.restingCross = Spr("cross_resting");
		lc.attackingCross = Spr("cross_attacking");
		lc.smoke = lightningSmoke;
		lc.wasteObject = burntScroll;
		var hand = Pic(bolt, "hand", "hand", 0.3f, -0.1f, "Weapons");
		Pic(hand, "Cross", "cross_resting", 0.1f, 0, "Weapons");
		Child(bolt, "RestingPoint", 0.3f, -0.1f);
		Child(bolt, "AttackPoint", 0.45f, 0);
		var beam = Child(bolt, "Lightning");
		var strike = Pic(beam, "bolt", "lightning_bolt", 0, 0, "Effects");
		Box(strike, 5f, 0.6f, true, 2.9f, 0);
		strike.AddComponent<AreaDamage>();
		Pic(beam, "SideBolt1", "lightning_side_bolt_1", 1.5f, 0.3f, "Effects", 20);
		Pic(beam, "SideBolt2", "lightning_side_bolt_2", 3f, -0.3f, "Effects", -20);
		Child(beam, "light1", 0.5f, 0);
		Child(beam, "light2", 2.5f, 0);
		Child(beam, "light3", 5f, 0);
		beam.SetActive(false);
		Lightning = Asset(bolt);

		// Stones: thrown at the end of the swing; they stun and can be picked up again.
		Stone = Thrower<StoneWeaponController>("Stone", "Stone", "stone", 10, true, 12, 0.25f, 0.22f, 0.2f, 0.5f, 0.1f, 0.3f, 0.2f,
			0.3f, 0.15f, 0.7f, false, Shot("ThrownStone", "stone", PlayerProjectileLayer, 0.08f, 0, 2f,
				AmmoSpot("PickableStone", "Stone", "pickable_stone"), rubble, 40, 1.5f, true));

		// The backup: every character's fallback when there is no usable secondary; endless, weaker,
		// and its stones break.
		BackupStone = Thrower<StoneWeaponController>("BackupStone", "Stone", "stone", 0, false, 8, 0.2f, 0.2f, 0.2f, 0.5f, 0.1f, 0.3f, 0.4f,
			0.3f, 0.15f, 0.7f, false, Shot("BackupThrownStone", "stone", PlayerProjectileLayer, 0.08f, 0, 2f, rubble, null, 30, 1.2f, true));

		// Bow: the arrow leaves at the start of the swing, from the drawn string.
		var bow = Thrower<BowWeaponController>("Bow", "Bow", "arrow", 12, true, 30, 0.2f, 0.4f, 0.5f, 0.7f, 0.15f, 0.25f, 0.3f,
			0.5f, 0.3f, 0.55f, true, Shot("Arrow", "arrow", PlayerProjectileLayer, 0.05f, 0, 3f,
				AmmoSpot("PickableArrow", "Bow", "pickable_arrow"), brokenArrow, 0, 0));
		var bc = bow.GetComponent<BowWeaponController>();
		bc.sprite = Spr("bow");
		bc.sprite1 = Spr("bow_half_drawn");
		bc.sprite2 = Spr("bow_drawn");
		Pic(Child(bow, "Hand2", 0.5f, 0), "Bow", "bow", 0, 0, "Weapons");
		Bow = bow;

		// Fireball: magic; bursts where it lands (hurting whoever stands there, the thrower too).
		var fire = Thrower<FireballWeaponController>("Fireball", "Fireball", "fireball", 5, false, 25, 0.3f, 0.18f, 0.3f, 0.6f, 0.1f, 0.3f, 0.5f,
			0.3f, 0.15f, 0.7f, false, Shot("PlayerFireball", "fireball", PlayerProjectileLayer, 0.1f, 0, 3f, playerExplosion, null, 0, 0));
		fire.GetComponent<SecondaryWeaponController>().wasteObject = ashes;
		var ammo = fire.transform.FindChild("Hand/Ammo").gameObject;
		ammo.AddComponent<Animator>();
		Pic(ammo, "Fire", "fire", 0, 0.1f, "Effects").AddComponent<AlwaysVertical>();
		Fireball = fire;

		ChestSecondaries = new[] {
			SecondaryPickUp(Crossbow, "Crossbow", false), SecondaryPickUp(Lightning, "Lightning", true), SecondaryPickUp(Stone, "", false),
			SecondaryPickUp(Bow, "Bow", false), SecondaryPickUp(Fireball, "Fireball", true) };
		foreach (var s in new[] { Stone, BackupStone, Bow, Fireball }) Asset(s);
	}

	/// <summary>Root: the controller and its sound; a sheathed copy for the head.</summary>
	static GameObject Secondary<T>(string name, string display, string ammoName, int ammo, bool rechargeable, float damage, float throwBack, float speed,
		float chargeSlow, float charge, float minCharge, float attack, float reload) where T : SecondaryWeaponController
	{
		string key = name.ToLowerInvariant();
		var go = Build.Go(name);
		Audio(go, key + "_shot");
		Pic(go, "sprite", key, 0.35f, 0, "Weapons");
		var s = go.AddComponent<T>();
		s.displayName = display;
		s.interfaceSprite = Spr("icon_" + key);
		s.damage = damage;
		s.throwBack = throwBack;
		s.speed = speed;
		s.chargeSpeedReduction = chargeSlow;
		s.rotationSpeed = 540;
		s.chargeDuration = charge;
		s.minChargeDuration = minCharge;
		s.attackDuration = attack;
		s.reloadDuration = reload;
		s.isNeedAmmo = ammo > 0;
		s.currentAmmo = ammo;
		s.maxAmmo = ammo;
		s.ammoName = ammoName;
		s.isRechargable = rechargeable;
		var sheathed = Build.Go(name + "Sheathed");
		Pic(sheathed, "sprite", key + "_sheathed", 0.2f, 0.15f, "Weapons", -45);
		s.sheathedObject = Asset(sheathed);
		return go;
	}

	/// <summary>A stone-style thrower: the "Hand" holding the "Ammo" moves along x (rest, pulled back, thrown).</summary>
	static GameObject Thrower<T>(string name, string display, string ammoName, int ammo, bool rechargeable, float damage, float throwBack, float speed,
		float chargeSlow, float charge, float minCharge, float attack, float reload, float rest, float pulled, float utmost, bool instant, GameObject projectile)
		where T : StoneWeaponController
	{
		var go = Secondary<T>(name, display, ammoName, ammo, rechargeable, damage, throwBack, speed, chargeSlow, charge, minCharge, attack, reload);
		var t = go.GetComponent<T>();
		t.restPosition = rest;
		t.chargePosition = pulled;
		t.utmostPosition = utmost;
		t.isInstantLaunch = instant;
		t.projectile = projectile;
		var hand = Pic(go, "Hand", "hand", rest, 0, "Weapons");
		Pic(hand, "Ammo", ammoName, 0.05f, 0, "Weapons");
		return go;
	}

	/// <summary>The chest's secondary offer; the weapon keeps a link back for swaps.</summary>
	static GameObject SecondaryPickUp(GameObject weapon, string unlock, bool magic)
	{
		var c = weapon.GetComponent<SecondaryWeaponController>();
		var go = Build.Go(weapon.name + "PickUp");
		var p = go.AddComponent<PickUpSecondaryWeaponBehaviour>();
		p.DisplayName = c.displayName;
		p.weapon = weapon;
		p.unlock = unlock;
		p.isMagic = magic;
		p.savedAmmo = -1;
		Pic(go, "sprite", weapon.name.ToLowerInvariant() + "_pickup", 0, 0, "Items");
		c.pickUp = Asset(go);
		return c.pickUp;
	}

	/// <summary>
	/// A projectile (tag Projectile) that hits by collision: "sprite" (spun when rotating) and
	/// "shadow". spot is what it leaves; with a broken spot, spot is left only by ammoChance.
	/// </summary>
	static GameObject Shot(string name, string sprite, int layer, float radius, float speed, float lifetime, GameObject spot, GameObject brokenSpot,
		float stunChance, float stunDuration, bool rotating = false)
	{
		var go = Build.Go(name, null, "Projectile");
		go.layer = layer;
		Body(go);
		Circle(go, radius, false);
		Pic(go, "sprite", sprite, 0, 0, "Characters");
		Pic(go, "shadow", "projectile_shadow", 0, -0.15f, "CharShadows");
		var p = go.AddComponent<ProjectileBehaviour>();
		p.speed = speed;
		p.maxLifetime = lifetime;
		p.isPlayerProjectile = layer == PlayerProjectileLayer;
		p.stunChance = stunChance;
		p.stunDuration = stunDuration;
		p.isRotating = rotating;
		p.rotationSpeed = 15;
		p.spotObject = spot;
		p.canLeaveAmmo = brokenSpot != null;
		p.brokenSpotObject = brokenSpot;
		p.owner = "";
		p.longSound = Clip(name.ToLowerInvariant() + "_whoosh");
		return Asset(go);
	}

	/// <summary>Ammo lying on the floor: taken by touch when it fits the bearer's secondary.</summary>
	static GameObject AmmoSpot(string name, string weaponName, string sprite)
	{
		var go = Build.Go(name, null, "Splash");
		go.AddComponent<SplashBehaviour>();
		Audio(go, null);
		Circle(go, 0.25f, true);
		Pic(go, "sprite", sprite, 0, 0, "Floor");
		var a = go.AddComponent<PickableAmmoBehaviour>();
		a.weaponName = weaponName;
		a.pickupSound = Clip("ammo_picked_up");
		return Asset(go);
	}
}
