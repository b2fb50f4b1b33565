/*
 * Configures a skeleton enemy whose own logic is a ranged bone throw. Start copies the revival,
 * evasion and throwback tuning into the base fields. FixedUpdate throws a bone whenever the perk
 * and conditions allow it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkeletonBehaviour : EnemyBehaviour {

	[Header("Skeleton special - BoneThrow")]
	public GameObject boneObject;
	public float throwReload;
	public float throwDamage;
	public float throwDamagePerLevel;
	/// <summary>
	/// Defaults to 0, so the first throw waits until throwReload seconds into play.
	/// </summary>
	float lastThrow;
	
	
	[Header("Skeleton special - Evasion")]
	public float evadeChance;
	
	[Header("Skeleton special - ThrowBack")]
	public float throwbackChance;
	public float throwbackSpeed;
	public float throwbackDuration;
	
	[Header("Skeleton special - Revival")]
	public float revivalDelay;
	public float revivalHeal;
	
	
	
	
	
	protected override void Start (){
		startingPerks = new int[]{};
		availablePerks = new int[]{PerkHelper.STEALTH, PerkHelper.BONETHROW, PerkHelper.REVIVAL, PerkHelper.THROWBACK, PerkHelper.EVASION, PerkHelper.UNSTOPABLE, PerkHelper.TOUGH_GUY, PerkHelper.TRAP_HATER};

		reviveDelay = revivalDelay;
		reviveHealth = revivalHeal;
		
		evasionChance = evadeChance;
		
		throwBackChance = throwbackChance;
		throwBackDuration = throwbackDuration;
		throwBackSpeed = throwbackSpeed;

		base.Start();
	}

	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (isDead || Singleton<GameController>.Instance.isControlDisabled()){
			return;
		}
		
		// Throws only at range, at least attackDistance from the target, and only when free, not
		// stunned, seeing the player and reloaded.
		if(!isStunned && !isBusy && isPlayerSeen && HasPerk(PerkHelper.BONETHROW) && (Time.time - lastThrow > throwReload) && toTarget.magnitude >= attackDistance){
			ThrowBone();
			lastThrow = Time.time;
		}
	}
	
	
	private void ThrowBone()
	{
		GameObject boneThrow = Instantiate(boneObject, transform.position, transform.rotation) as GameObject;
		ProjectileBehaviour projectile = boneThrow.GetComponent<ProjectileBehaviour>();
		projectile.direction = toTarget;
		// Damage grows per level above 1: throwDamage 10, throwDamagePerLevel 2 and level 3 give
		// 14.
		projectile.damage = throwDamage + ((level - 1) * throwDamagePerLevel);
		projectile.owner = displayName;
	}
	
}
