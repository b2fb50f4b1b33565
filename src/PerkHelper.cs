/*
 * Numbers the perks with constants 0 to 23, which also serve as indices into perkInfo, where each
 * perk's display name, description and icon are kept. GetPerkName reads the name at that index, so
 * perkInfo must follow the same order as the constants and hold an entry for each perk number
 * used.
 */
using UnityEngine;

public class PerkHelper : Singleton<PerkHelper>
{
	public const int STEALTH = 0;
	public const int RAGE = 1;
	public const int POISONTRAIL = 2;
	public const int POISONSPIT = 3;
	public const int BONETHROW = 4;
	public const int DOT_ACID = 5;
	public const int DOT_BLEED = 6;
	public const int MAGIC_BARRIER = 7;
	public const int REGENERATION = 8;
	public const int REVIVAL = 9;
	public const int SHARP_EYED = 10;
	public const int TRAPPER = 11;
	public const int INK_CLOUD = 12;
	public const int SMOKE_BOMB = 13;
	public const int THROWBACK = 14;
	public const int SMOKE_CLOUD = 15;
	public const int SLOW_DOWN = 16;
	public const int EVASION = 17;
	public const int FIREBALL = 18;
	public const int UNSTOPABLE = 19;
	public const int TOUGH_GUY = 20;
	public const int SMART_GUY = 21;
	public const int TRAP_HATER = 22;
	public const int BODY_SLAM = 23;

	public PerkInfo[] perkInfo;

	public string GetPerkName (int perk)
	{
		return perkInfo [perk].name;
	}
}

[System.Serializable]
public class PerkInfo{
	public string name;
	public string description;
	public Sprite icon;
}
