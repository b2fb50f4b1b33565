using UnityEngine;

/// <summary>
/// The two characters. Root tagged Player on layer 12 (what the enemies' sight ray looks for),
/// a small solid circle and a body; children as PlayerController and its subclasses find them.
/// Speeds are thousandths of a unit per physics step: 80 walks 4 tiles a second.
/// </summary>
public static partial class GamePrefabs
{
	static void BuildCharacters()
	{
		var bucket = Character<SirBucketController>("SirBucket", "Sir Bucket", "sir_bucket");
		bucket.speed = 80;
		bucket.canCount = true;
		bucket.knowsMagic = true;
		bucket.startWeapon = Sword;
		bucket.deadEyes = Spr("sir_bucket_dead_eyes");
		// A roll: half a second of spinning at 2.5 times the speed, untouchable; ready again after
		// 3 s, or 1.2 s at full agility.
		bucket.rollDuration = 0.4f;
		bucket.rollSpeedMultiplyer = 2.5f;
		bucket.rollRechargeOnMinAgility = 3;
		bucket.rollRechargeOnMaxAgility = 1.2f;
		bucket.rollSound = Clip("sir_bucket_roll");
		SirBucket = Asset(bucket.gameObject);

		var braids = Character<BarbarianController>("Ironbraids", "Ironbraids", "ironbraids");
		braids.speed = 75;
		// A barbarian: counts "some", and no magic scroll ever comes out of a chest for him.
		braids.canCount = false;
		braids.knowsMagic = false;
		braids.startWeapon = Axe;
		braids.customHand = Spr("ironbraids_hand");
		braids.deadEyes = Spr("ironbraids_dead_eyes");
		Pic(braids.transform.FindChild("PlayerHead").gameObject, "Beard", "ironbraids_beard", 0, -0.12f, "Characters");
		// A dash along the aim: hits each enemy on the way once, harder the more hearts he has.
		braids.dashDuration = 0.3f;
		braids.dashSpeedMultiplyer = 3;
		braids.dashRechargeOnMinAgility = 4;
		braids.dashRechargeOnMaxAgility = 1.5f;
		braids.dashDamageOnMinHP = 15;
		braids.dashDamageOnMaxHP = 45;
		braids.dashThrowback = 0.3f;
		braids.dashStunChance = 30;
		braids.dashStunDuration = 1;
		braids.dustCloud = dashCloud;
		braids.dashSound = Clip("ironbraids_dash");
		braids.dashHitSound = Clip("ironbraids_dash_hit");
		Ironbraids = Asset(braids.gameObject);
	}

	static T Character<T>(string name, string display, string key) where T : PlayerController
	{
		var go = Build.Go(name, null, "Player");
		go.layer = PlayerLayer;
		Body(go);
		Circle(go, 0.25f, false);
		Audio(go, null);
		var splash = go.AddComponent<SplashSpawner>();
		splash.splashObject = bloodSplash;
		splash.smallSprites = Sprs("blood_small", 3);
		splash.bigSprites = Sprs("blood_big", 2);
		splash.splatterObject = splatter;
		splash.splatterSprites = Sprs("blood_splatter", 3);
		var dust = go.AddComponent<DustSpawner>();
		dust.yOffset = -0.25f;
		dust.xOffset = 0.1f;
		dust.highSpeedDPS = 6;
		dust.lowSpeedDPS = 2;
		dust.dustObject = footDust;

		Pic(go, "shadow", "character_shadow", 0, -0.25f, "CharShadows");
		var head = Child(go, "PlayerHead");
		Pic(head, "Helmet", key + "_helmet", 0, 0, "Characters");
		Pic(head, "Eyes", key + "_eyes", 0, 0.02f, "Characters");
		var crown = Child(head, "Crown", 0, 0.3f);
		Sr(Child(crown, "sprite"), "crown_1", "Effects").enabled = false;
		Child(head, "PlayerWeaponPivot").AddComponent<WeaponAim>().speed = 720;
		var recharge = Pic(go, "AbilityRecharge", "ability_recharge", 0, -0.35f, "Effects");
		recharge.AddComponent<Animator>();
		var target = Child(go, "PlayerTargetPivot");
		target.AddComponent<WeaponAim>().speed = 720;
		Pic(target, "arrow", "aim_arrow", 1, 0, "Effects");
		Child(go, "StatusIconsPivot", 0, 0.1f);
		Sound(go, "Sound_PotionDrink", "potion_drink");
		var bubble = Pic(Child(go, "Advice", 0, 0.9f), "bubble", null, 0, 0, "Effects");
		bubble.transform.localScale = new Vector3(0, 0, 1);
		// What chests, bags, crowns, traps, poison and the portal feel.
		var activator = Child(go, "PlayerActivator");
		activator.tag = "PlayerActivator";
		Circle(activator, 0.5f, true);

		var p = go.AddComponent<T>();
		p.displayName = display;
		p.portrait = Spr(key + "_portrait");
		p.winPortrait = Spr(key + "_win_portrait");
		// Five hearts of 20; each heart upgrade adds one more.
		p.maxHealth = 100;
		p.health = 100;
		p.agility = 0;
		p.maxPotions = 2;
		p.potions = 2;
		p.potionHeal = 50;
		p.startWeaponGrade = 1;
		p.secondaryBackUp = BackupStone;
		p.deathBySpikes = Spr(key + "_death_by_spikes");
		p.deathBySpears = Spr(key + "_death_by_spears");
		p.deathByAxe = Spr(key + "_death_by_axe");
		p.deathByDart = Spr(key + "_death_by_dart");
		p.painSounds = Clips(key + "_pain", 3);
		p.eyesMovement = 0.07f;
		p.statusIconObject = statusIcon;
		return p;
	}
}
