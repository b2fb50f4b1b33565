/*
 * Zombie enemy whose Start copies the poison-trail, acid-burn, slowdown, regeneration and revival
 * values from the inspector into the shared enemy fields, then calls base.Start. It overrides
 * nothing else, so every other behaviour is inherited unchanged.
 */
using UnityEngine;

public class ZombieBehaviour : EnemyBehaviour
{
    #region zombie specials
    [Header("Zombie special - PoisonTrail")]
    public GameObject poisonObject;
    public float poisonDelay;

    [Header("Zombie special - AcidBurn")]
    public float acidBurnChance;
    public float acidBurnDamage;
    public float acidBurnDuration;
    public float acidBurnInterval;

    [Header("Zombie special - SlowDown")]
    public float slowdownChance;
    public float slowdownPenalty;
    public float slowdownDuration;

    [Header("Zombie special - Regeneration")]
    public float regenDelay;
    public float regenPeriod;
    public float healthPercentPerRegen;

    [Header("Zombie special - Revival")]
    public float revivalDelay;
    public float revivalHeal;
    #endregion

    #region MonoBehaviour
    override protected void Start ()
    {
        // defining enemy perks
        startingPerks = new int[] { };
        // No starting perks are set, and the perks it can gain are given as numeric ids.
        availablePerks = new int[] 
        { 
            2,  5,  8, 
            9,  16, 19,  20 
        };

        // getting parameters defined in inspector
        poisonDrop = poisonObject;
        poisonDropDelay = poisonDelay;
        
        DOTchance = acidBurnChance;
        DOTduration = acidBurnDuration;
        DOTinterval = acidBurnInterval;
        DOTdamage = acidBurnDamage;

        // The three slowdown values map one to one onto the base fields; only the capitalisation
        // of the names differs.
        slowDownChance = slowdownChance;
        slowDownDuration = slowdownDuration;
        slowDownPenalty = slowdownPenalty;

        regenerationDelay = regenDelay;
        regenerationPeriod = regenPeriod;
        healthPercentPerRegeneration = healthPercentPerRegen;

        // revivalDelay feeds reviveDelay and revivalHeal feeds reviveHealth.
        reviveDelay = revivalDelay;
        reviveHealth = revivalHeal;

        // The assignments above come before base.Start, so the fields already hold the inspector
        // values when it runs.
        base.Start();
    }
    #endregion
}
