/*
 * Troll enemy. Start fills the shared perk and special-ability fields from inspector values, then
 * finds the weapon and its anchor points under the head. Each FixedUpdate may run a body slam,
 * where the head rises and drops and then an area-damage object spawns. It then moves the weapon
 * through its rest, ready, charge and strike poses. AttackPlayer only arms a swing by stamping its
 * start time and direction; FixedUpdate plays the phases from that timestamp and raises isDamaging
 * during the strike window. Die and Revive hide and restore the weapon.
 */
using System;
using UnityEngine;

public class TrollBehaviour : EnemyBehaviour
{
    #region getters
    private GameObject weaponPivot;
    private GameObject weapon;
    private Transform weaponTransform; // cache
    private Transform leftChargePoint;
    private Transform rightChargePoint;
    private Transform restingPoint;
    /// <summary>
    /// Set by AttackPlayer and cleared on every FixedUpdate. The weapon therefore holds the ready
    /// pose only while AttackPlayer keeps being called.
    /// </summary>
    private bool canAttack = false;
    #endregion

    #region troll specials
    [Header("Troll special - ThrowBack")]
    public float throwbackChance;
    public float throwbackSpeed;
    public float throwbackDuration;

    [Header("Troll special - BleedingWound")]
    public float woundChance;
    public float woundDamage;
    public float woundDuration;
    public float woundInterval;

    [Header("Troll special - Regeneration")]
    public float regenDelay;
    public float regenPeriod;
    public float healthPercentPerRegen;

    [Header("Troll special - BodySlam")]
    public GameObject bodySlamAOE;
    public float bodySlamRecharge;
    public float bodySlamDamage;
    public float bodySlamDuration;
    public float bodySlamMinDistance;
    public float bodySlamHeight; 
    #endregion

    private Vector3 baseHeadPosition;
    private bool isBodySlamLaunched;
    /// <summary>
    /// Starting at -100 lets the first slam trigger at once, as long as bodySlamRecharge is under
    /// 100 seconds.
    /// </summary>
    private float bodySlamStartedTS = -100.0f;

    #region MonoBehaviour
    override protected void Start ()
    {
        // defining enemy perks
        startingPerks = new int[] { };
        availablePerks = new int[] 
        {  
            PerkHelper.SHARP_EYED, PerkHelper.THROWBACK, PerkHelper.TOUGH_GUY, 
            PerkHelper.TRAPPER, PerkHelper.DOT_BLEED, PerkHelper.REGENERATION, 
            PerkHelper.UNSTOPABLE, PerkHelper.BODY_SLAM
        };

        // getting parameters defined in inspector
        throwBackChance = throwbackChance;
        throwBackDuration = throwbackDuration;
        throwBackSpeed = throwbackSpeed;

        DOTchance = woundChance;
        DOTduration = woundDuration;
        DOTinterval = woundInterval;
        DOTdamage = woundDamage;

        regenerationDelay = regenDelay;
        regenerationPeriod = regenPeriod;
        healthPercentPerRegeneration = healthPercentPerRegen;

        // The inspector values are copied into the base fields before base.Start runs; the weapon
        // lookups come after it.
        base.Start();

        weaponPivot = head.transform.FindChild("WeaponPivot").gameObject;
        weapon = weaponPivot.transform.FindChild("weapon").gameObject;
        weaponTransform = weapon.transform;

        rightChargePoint = weaponPivot.transform.FindChild("RightChargePoint");
        leftChargePoint = weaponPivot.transform.FindChild("LeftChargePoint");
        restingPoint = weaponPivot.transform.FindChild("RestingPoint");
    }
	
	override protected void FixedUpdate ()
    {
        base.FixedUpdate();
        // A dead troll, or control disabled by the game controller, stops both the slam and the
        // weapon animation after the base update.
        if (isDead || GameController.Instance.isControlDisabled())
            return;

        //bodySlam
        if (HasPerk(PerkHelper.BODY_SLAM))
        {
            if (isBodySlamLaunched)
            {
                // The animator stays off for the whole slam and is enabled again only when the
                // slam lands.
                GetComponent<Animator>().enabled = false;
                if (Time.time - bodySlamStartedTS < bodySlamDuration)
                {
                    // The head rises during the first 80% of bodySlamDuration and falls back
                    // during the last 20%. With a 1 second slam it peaks at 0.8 s and lands at 1
                    // s.
                    if (Time.time - bodySlamStartedTS < bodySlamDuration * 0.8f)
                    {
                        float progress = (Time.time - bodySlamStartedTS) / (bodySlamDuration * 0.8f);
                        head.transform.localPosition = Vector3.Lerp(baseHeadPosition, 
                            baseHeadPosition + new Vector3(0, bodySlamHeight), progress);
                    }
                    else
                    {
                        float progress = (Time.time - (bodySlamStartedTS + bodySlamDuration * 0.8f)) / (bodySlamDuration * 0.2f);
                        head.transform.localPosition = Vector3.Lerp(baseHeadPosition + new Vector3(0, bodySlamHeight),
                            baseHeadPosition, progress);
                    }
                }
                else
                {
                    // The area object spawns 0.4 units below the troll and carries the slam
                    // damage, the display name as owner and this object as creator.
                    GameObject go = Instantiate(bodySlamAOE, transform.position + new Vector3(0, -0.4f), transform.rotation) as GameObject;
                    go.GetComponent<AOEBehaviour>().damage = bodySlamDamage;
                    go.GetComponent<AOEBehaviour>().owner = displayName;
                    go.GetComponent<AOEBehaviour>().creator = gameObject;

                    isBusy = false;
                    GetComponent<Animator>().enabled = true;
                    isBodySlamLaunched = false;
                }
            }
            else if (!isStunned && Time.time - bodySlamStartedTS > bodySlamRecharge)
            {
                // A slam launches only when the troll is not stunned, is recharged, sees the
                // player and is within bodySlamMinDistance. The head position captured here is
                // where the head returns when the slam ends.
                if (isPlayerSeen && toTarget.magnitude <= bodySlamMinDistance)
                {
                    isBodySlamLaunched = true;
                    bodySlamStartedTS = Time.time;
                    isBusy = true;

                    baseHeadPosition = head.transform.localPosition;
                }
            }
        }

        //weapon reset
        if (weaponPivot.transform.right.x > 0)
        {
            weapon.transform.FindChild("hand").localScale = new Vector3(1, 1, 1);
        }
        else
        {
            weapon.transform.FindChild("hand").localScale = new Vector3(-1, 1, 1);
        }

        if (!isAttackLaunched)
        {
            Transform targetPoint;
            if (canAttack)
            {
                if (attackDirection.x >= 0)
                    targetPoint = weaponPivot.transform.FindChild("RightReadyPoint");
                else
                    targetPoint = weaponPivot.transform.FindChild("LeftReadyPoint");
                Helper.TransformLerp(ref weaponTransform, targetPoint, Time.fixedDeltaTime * 6.0f);
                canAttack = false;
            }
            else
            {
                // With no attack requested, the aim resets to the right and the weapon eases
                // toward the resting point at a fixed rate of 6 per second of step time.
                weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(Vector2.right);
                Helper.TransformLerp(ref weaponTransform, restingPoint, Time.fixedDeltaTime * 6.0f);
            }
        }
        else
        {
            // The swing timeline runs from attackLaunchedTS. With chargeDuration 0.5 and
            // attackDuration 0.3, the charge lasts from 0 to 0.5 s and the strike from 0.5 to 0.8
            // s. After 0.8 s the attack ends and lastAttackTS starts the attackDelay cooldown.
            if (Time.time < attackLaunchedTS + chargeDuration)
            {
                Transform targetPoint;
                if (attackDirection.x >= 0)
                    targetPoint = rightChargePoint;
                else
                    targetPoint = leftChargePoint;
                // Here t grows from 0 to 1 across the charge, unlike the fixed rate used for the
                // rest and ready poses.
                float t = (Time.time - attackLaunchedTS) / chargeDuration;
                Helper.TransformLerp(ref weaponTransform, targetPoint, t);
                isAttackSoundLaunched = false;
            }
            else if (Time.time < attackLaunchedTS + chargeDuration + attackDuration)
            {
                // isDamaging is raised only while damageDone is still false; AttackPlayer resets
                // damageDone at each launch.
                if (!damageDone) isDamaging = true;
                // isAttackSoundLaunched was cleared during the charge, so one random sound plays
                // per strike.
                if (attackSounds.Length > 0 && !isAttackSoundLaunched)
                {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)]);
                    isAttackSoundLaunched = true;
                }
                Transform targetPoint;
                if (attackDirection.x >= 0)
                    targetPoint = weaponPivot.transform.FindChild("AttackPointRight");
                else
                    targetPoint = weaponPivot.transform.FindChild("AttackPointLeft");
                float t = (Time.time - (attackLaunchedTS+chargeDuration)) / attackDuration;
                Helper.TransformLerp(ref weaponTransform, targetPoint, t);
            }
            else
            {
                isDamaging = false;
                isAttackLaunched = false;
                lastAttackTS = Time.time;
            }
            canAttack = false;
        }
	}
    #endregion

    #region EnemyBehaviour
    override protected void AttackPlayer()
    {
        canAttack = true;
        // attackDirection is captured at launch, so the swing side and aim stay fixed through
        // every phase even if the target moves.
        if (!isAttackLaunched && Time.time > lastAttackTS + attackDelay)
        {
            isAttackLaunched = true;
            attackLaunchedTS = Time.time;
            attackDirection = toTarget;
            weaponPivot.GetComponent<WeaponAim>().SetTargetDirection(attackDirection);
            damageDone = false;
        }
    }

    override protected void Die()
    {
        base.Die();
        // A slam cut short by death puts the head back at its captured base position.
        if (isBodySlamLaunched)
        {
            isBodySlamLaunched = false;
            head.transform.localPosition = baseHeadPosition;
        }
        weaponPivot.SetActive(false);
    }

    public override void Revive(bool nextLevel = true)
    {
        base.Revive(nextLevel);
        weaponPivot.SetActive(true);
    }
    #endregion
}
