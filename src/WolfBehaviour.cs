/*
 * Wolf enemy that copies its rage, bleeding-wound and regeneration values from the inspector into
 * the shared enemy fields before base.Start runs. It starts with no perks and offers a fixed list
 * of perk ids. Each perk activation lengthens its display name.
 */
using UnityEngine;

public class WolfBehaviour : EnemyBehaviour
{
    #region wolf specials
    [Header("Wolf special - Rage")]
    public float rageTreshold;
    public float rageDmgBonus;

    [Header("Wolf special - BleedingWound")]
    public float woundChance;
    public float woundDamage;
    public float woundDuration;
    public float woundInterval;

    [Header("Wolf special - Regeneration")]
    public float regenDelay;
    public float regenPeriod;
    public float healthPercentPerRegen;
    #endregion

    /// <summary>
    /// Grows by "-r" on every perk activation and is inserted into displayName.
    /// </summary>
    private string rs = string.Empty;

    #region MonoBehaviour
    override protected void Start()
    {
        // defining enemy perks
        startingPerks = new int[] { };
        availablePerks = new int[] 
        { 
            10, 11, 1, 
            6,  8,  20, 
            19
        };

        // getting parameters defined in inspector
        enragedDmgBonus = rageDmgBonus;
        enragedTreshold = rageTreshold;
        
        DOTchance = woundChance;
        DOTduration = woundDuration;
        DOTinterval = woundInterval;
        DOTdamage = woundDamage;
        
        regenerationDelay = regenDelay;
        regenerationPeriod = regenPeriod;
        healthPercentPerRegeneration = healthPercentPerRegen;

        // All the fields above are set before the base start logic runs.
        base.Start();
    }
    #endregion

    #region EnemyBehaviour
    override protected void ActivatePerk()
    {
        base.ActivatePerk();
        // After one activation displayName is "R-ralf", and after two it is "R-r-ralf".
        rs += "-r";
        displayName = "R" + rs + "alf";
    }
    #endregion
}
