/*
 * Configures a dragon enemy. Start copies inspector values for rage, throwback, slow-down, the
 * bleeding-wound damage over time and regeneration into the matching EnemyBehaviour fields, then
 * runs the base start. Death stops the Animator on the head's Wings child, and Revive restarts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragonBehaviour : EnemyBehaviour
{
    [Header("Dragon special - Rage")]
    public float rageTreshold;
    public float rageDmgBonus;

    [Header("Dragon special - ThrowBack")]
    public float throwbackChance;
    public float throwbackSpeed;
    public float throwbackDuration;

    [Header("Dragon special - SlowDown")]
    public float slowdownChance;
    public float slowdownPenalty;
    public float slowdownDuration;

    [Header("Dragon special - BleedingWound")]
    public float woundChance;
    public float woundDamage;
    public float woundDuration;
    public float woundInterval;

    [Header("Dragon special - Regeneration")]
    public float regenDelay;
    public float regenPeriod;
    public float healthPercentPerRegen;

    protected override void Start()
    {
        // The dragon starts with no perks; availablePerks lists the ones it may be given.
        startingPerks = new int[] { };
        availablePerks = new int[] { PerkHelper.SHARP_EYED, PerkHelper.REGENERATION, PerkHelper.DOT_BLEED, PerkHelper.RAGE, PerkHelper.THROWBACK, PerkHelper.SLOW_DOWN, PerkHelper.UNSTOPABLE, PerkHelper.SMART_GUY, PerkHelper.TRAP_HATER };

        // These assignments come before base.Start() so the base fields already hold the inspector
        // values when it executes.
        enragedDmgBonus = rageDmgBonus;
        enragedTreshold = rageTreshold;

        throwBackChance = throwbackChance;
        throwBackDuration = throwbackDuration;
        throwBackSpeed = throwbackSpeed;

        slowDownChance = slowdownChance;
        slowDownDuration = slowdownDuration;
        slowDownPenalty = slowdownPenalty;

        // The bleeding wound uses the base damage-over-time fields: woundChance per hit,
        // woundDamage every woundInterval for woundDuration.
        DOTchance = woundChance;
        DOTduration = woundDuration;
        DOTinterval = woundInterval;
        DOTdamage = woundDamage;

        regenerationDelay = regenDelay;
        regenerationPeriod = regenPeriod;
        healthPercentPerRegeneration = healthPercentPerRegen;


        base.Start();
    }

    protected override void Die()
    {
        base.Die();
        // Requires a child named Wings with an Animator; otherwise the lookup throws.
        head.transform.FindChild("Wings").gameObject.GetComponent<Animator>().enabled = false;
    }

    public override void Revive(bool nextLevel =true)
    {
        base.Revive(nextLevel);
        head.transform.FindChild("Wings").gameObject.GetComponent<Animator>().enabled = true;
    }
}
