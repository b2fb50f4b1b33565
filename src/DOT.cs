/*
 * Tracks one damage-over-time effect that callers poll through GetDamage. Update stacks a
 * reapplied effect: its duration is added to the end time, and the shorter interval and the larger
 * damage are kept. GetDamage returns the damage once per interval, 0 between ticks and -1 after
 * expiry.
 */
using UnityEngine;

[System.Serializable]
public class DOT {
	public const string DOT_ACID = "poison";
	public const string DOT_BLEED = "bleeding";
	public string type;
	private float ending;
	private float lastDamage;
	private float interval;
	private float damage;
	public Sprite icon;
	public string owner;

	public DOT(string _type, float _duration, float _interval, float _damage, string _owner) {
		type = _type;
		interval = _interval;
		damage = _damage;
		ending = Time.time + _duration;
		lastDamage = Time.time;
		owner = _owner;
		switch (type) {
		case DOT_ACID:
			icon = Singleton<AdditionalSpritesHelper>.Instance.icon_acid;
			break;
		case DOT_BLEED:
			icon = Singleton<AdditionalSpritesHelper>.Instance.icon_bleed;
			break;
		default:
			icon = Singleton<AdditionalSpritesHelper>.Instance.icon_bleed;
			break;
		}
	}

	public void Update(float _duration, float _interval, float _damage, string _owner) {
		ending += _duration;
		interval = Mathf.Min (interval, _interval);
		damage = Mathf.Max (damage, _damage);
		owner = _owner;
	}

	public float GetDamage() {
		// Half an interval of grace lets the last tick land: with duration 3 and interval 1 from
		// time 0, ticks come near 1, 2 and 3, and expiry follows after 3.5.
		if (Time.time > ending + interval / 2) {
			return -1;
		} else if (Time.time >= lastDamage + interval) {
			lastDamage = Time.time;
			return damage;
		} else {
			return 0f;
		}
	}
}
