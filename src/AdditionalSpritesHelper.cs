/*
 * A singleton that exposes status effect icon sprites and an array of potion upgrade sprites.
 */
using UnityEngine;

public class AdditionalSpritesHelper : Singleton<AdditionalSpritesHelper>
{
	public Sprite icon_rage;
	public Sprite icon_acid;
	public Sprite icon_bleed;
	public Sprite icon_slow;
	
	public Sprite[] potionUpgrades;
}
