/*
 * Drives an octopus-like enemy on top of EnemyBehaviour. Start copies inspector tuning into the
 * base poison, throwback and slow-down fields before base.Start runs, then finds the head's
 * tentacle, spit and barrier child objects. FixedUpdate runs the base update and then, unless dead
 * or control is disabled, does several things in order: it advances a perk-gated body slam, checks
 * the ink cloud, animates a tentacle strike started by AttackPlayer, fires poison spit and expires
 * the barrier. GetDamage ignores hits while the barrier is up and may raise it after a hit leaves
 * health low. Die and Revive hide and restore the tentacles.
 */
using System.Collections.Generic;
using UnityEngine;

public class CthulhuBehaviour : EnemyBehaviour
{
    private GameObject tentaclePivot;
    /// <summary>
    /// World rotation of the left tentacle pivot captured in Start; strikes rotate away from it and
    /// the pivot eases back to it between strikes.
    /// </summary>
    private Quaternion baseTentacleRotation;
    private GameObject idleTentacle;
    private Transform idleTentacleTransform;
    private GameObject attackTentacle;
    /// <summary>
    /// Target rotation for the current strike, computed once in AttackPlayer and reached at the end
    /// of the charge phase.
    /// </summary>
    private Quaternion attackRotation;
    /// <summary>
    /// The idle tentacle slides from restingPoint to chargePoint while charging and drifts back to
    /// restingPoint afterwards.
    /// </summary>
    private Transform chargePoint;
    private Transform restingPoint;

    [Header("Octopus special - PoisonTrail")]
    public GameObject poisonObject;
    public float poisonDelay;

    [Header("Octopus special - ThrowBack")]
    public float throwbackChance;
    public float throwbackSpeed;
    public float throwbackDuration;

    [Header("Octopus special - SlowDown")]
    public float slowdownChance;
    public float slowdownPenalty;
    public float slowdownDuration;

    [Header("Octopus special - MagicBarrier")]
    public float barrierHealthTreshold; //Fraction of max health
    public float barrierDuration;
    public float barrierRecharge;
    /// <summary>
    /// Starts at 0, so with a positive barrierRecharge the barrier cannot rise until Time.time
    /// exceeds barrierRecharge; both expiry and recharge are measured from this timestamp.
    /// </summary>
    private float barrierActivatedTS;
    private bool isBarrierActive;
    /// <summary>
    /// Barrier visuals on the head, both left tentacles and the right active tentacle, always
    /// toggled together.
    /// </summary>
    private List<GameObject> barrierObjects;

    [Header("Octopus special - PoisonSpit")]
    public AudioClip spitSound;
    public GameObject spitObject;
    private GameObject spitPivot;
    public float spitReload;
    /// <summary>
    /// Starts at 0, so the first spit waits until Time.time exceeds spitReload.
    /// </summary>
    private float lastSpit;
    public float spitDamage;
    public float spitDamagePerLevel;

    [Header("Octopus special - InkCloud")]
    public GameObject inkObject;
    /// <summary>
    /// Starting at -100 lets the first ink cloud appear at once unless inkCloudRecharge is 100
    /// seconds or more.
    /// </summary>
    private float lastInkUsedTS = -100;
    public float inkCloudRecharge;
    public float inkCloudDistance;

    [Header("Octopus special - BodySlam")]
    public GameObject bodySlamAOE;
    public float bodySlamRecharge;
    public float bodySlamDamage;
    public float bodySlamDuration;
    public float bodySlamMinDistance;
    public float bodySlamHeight;
    /// <summary>
    /// Head local position captured when a slam starts; the rise and fall lerp around it and Die
    /// restores it.
    /// </summary>
    private Vector3 baseHeadPosition;
    private bool isBodySlamLaunched;
    private float bodySlamStartedTS = -100;

    protected override void Start()
    {
        // These assignments come before base.Start() so the base fields already hold the inspector
        // values when it executes.
        startingPerks = new int[] { };
        availablePerks = new int[] { PerkHelper.SHARP_EYED, PerkHelper.POISONTRAIL, PerkHelper.POISONSPIT, PerkHelper.MAGIC_BARRIER, PerkHelper.INK_CLOUD, PerkHelper.THROWBACK, PerkHelper.SLOW_DOWN, PerkHelper.TOUGH_GUY, PerkHelper.SMART_GUY, PerkHelper.TRAP_HATER, PerkHelper.BODY_SLAM };

        poisonDrop = poisonObject;
        poisonDropDelay = poisonDelay;

        throwBackChance = throwbackChance;
        throwBackDuration = throwbackDuration;
        throwBackSpeed = throwbackSpeed;

        slowDownChance = slowdownChance;
        slowDownDuration = slowdownDuration;
        slowDownPenalty = slowdownPenalty;

        base.Start();

        // Child names must match the prefab hierarchy exactly; if FindChild finds nothing, the
        // .gameObject access throws.
        tentaclePivot = head.transform.FindChild("LeftTentaclePivot").gameObject;
        baseTentacleRotation = tentaclePivot.transform.rotation;
        idleTentacle = tentaclePivot.transform.FindChild("IdleTentacle").gameObject;
        attackTentacle = tentaclePivot.transform.FindChild("ActiveTentacle").gameObject;
        chargePoint = tentaclePivot.transform.FindChild("ChargePoint");
        restingPoint = tentaclePivot.transform.FindChild("RestingPoint");

        spitPivot = head.transform.FindChild("SpitPivot").gameObject;

        barrierObjects = new List<GameObject> { head.transform.FindChild("MagicBarrier").gameObject, idleTentacle.transform.FindChild("MagicBarrier").gameObject, attackTentacle.transform.FindChild("MagicBarrier").gameObject, head.transform.FindChild("RightTentaclePivot/ActiveTentacle/MagicBarrier").gameObject };

        // Iterates a copy so spritesToFlash can be modified inside the loop; sprites on objects
        // named MagicBarrier are taken out of it.
        var spritesToRemove = new List<SpriteRenderer>(spritesToFlash);
        foreach (var sprite in spritesToRemove)
        {
            if (sprite.gameObject.name == "MagicBarrier")
            {
                spritesToFlash.Remove(sprite);
            }
        }


        // The barrier starts hidden and inactive, and the strike tentacle stays hidden until a
        // strike reaches its attack phase.
        DeactivateBarrier();

        attackTentacle.SetActive(false);

    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // base.FixedUpdate has already run at this point, even for a dead enemy.
        if (isDead || Singleton<GameController>.Instance.isControlDisabled())
            return;

        if (HasPerk(PerkHelper.BODY_SLAM))
        {
            if (isBodySlamLaunched)
            {
                // The Animator is disabled on every slam step so it cannot overwrite the head
                // position set by hand below.
                GetComponent<Animator>().enabled = false;
                if (Time.time - bodySlamStartedTS < bodySlamDuration)
                {
                    
                    // The first 80% of bodySlamDuration lifts the head by bodySlamHeight and the
                    // last 20% drops it back; with a 1 s duration, at 0.4 s progress is 0.4/0.8 =
                    // 0.5 (half way up), and at 0.9 s it is (0.9-0.8)/0.2 = 0.5 (half way down).
                    if(Time.time - bodySlamStartedTS < bodySlamDuration * 0.8f)
                    {
                        var progress = (Time.time - bodySlamStartedTS)/(bodySlamDuration * 0.8f);
                        head.transform.localPosition = Vector3.Lerp(baseHeadPosition, baseHeadPosition + new Vector3(0,bodySlamHeight), progress);
                    }
                    else 
                    {
                        var progress = (Time.time - (bodySlamStartedTS + bodySlamDuration * 0.8f))/(bodySlamDuration * 0.2f);
                        head.transform.localPosition = Vector3.Lerp(baseHeadPosition + new Vector3(0,bodySlamHeight), baseHeadPosition, progress);
                    }
                }
                else
                {
                    // When the slam ends, an AOE is spawned 0.4 units below the enemy with the
                    // slam damage and owner data, and the enemy is free to act again.
                    var aoe = Instantiate(bodySlamAOE, transform.position + new Vector3(0, -0.4f), transform.rotation) as GameObject;
                    aoe.GetComponent<AOEBehaviour>().damage = bodySlamDamage;
                    aoe.GetComponent<AOEBehaviour>().owner = displayName;
                    aoe.GetComponent<AOEBehaviour>().creator = gameObject;
                    isBusy = false;

                    GetComponent<Animator>().enabled = true;
                    isBodySlamLaunched = false;
                }
            }
            else
            {
                // A slam starts only when not stunned, when bodySlamRecharge has passed since the
                // previous start and when the seen player is within bodySlamMinDistance. Setting
                // isBusy blocks spit, the ink cloud and barrier activation until it lands.
                if (!isStunned)
                {
                    if (Time.time - bodySlamStartedTS > bodySlamRecharge)
                    {
                        if (isPlayerSeen && toTarget.magnitude <= bodySlamMinDistance)
                        {
                            isBodySlamLaunched = true;
                            bodySlamStartedTS = Time.time;
                            isBusy = true;
                            baseHeadPosition = head.transform.localPosition;
                        }
                    }
                }
            }
        }

        if (HasPerk(PerkHelper.INK_CLOUD))
        {
            CheckInkCloud();
        }

        if (isAttackLaunched)
        {
            // A strike has three phases timed from attackLaunchedTS: charge, then damage, then
            // reset. With chargeDuration 0.5 s and attackDuration 0.2 s, damage runs from 0.5 s to
            // 0.7 s.
            if (Time.time < attackLaunchedTS + chargeDuration)
            {
                var progress = (Time.time - attackLaunchedTS) / chargeDuration;
                tentaclePivot.transform.rotation = Quaternion.Lerp(baseTentacleRotation, attackRotation, progress);
                idleTentacle.transform.position = Vector3.Lerp(restingPoint.position, chargePoint.position, progress);
                // The flag is cleared while charging so the attack sound plays only once, on the
                // first attack-phase step.
                isAttackSoundLaunched = false;
            }
            else if (Time.time < attackLaunchedTS + chargeDuration + attackDuration)
            {
                // isDamaging is only raised while damageDone is false, which AttackPlayer clears
                // at each new strike.
                if (!damageDone)
                { 
                    isDamaging = true;
                }


                if (attackSounds.Length > 0 && !isAttackSoundLaunched)
                {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);   
                    isAttackSoundLaunched = true;
                }

                idleTentacle.SetActive(false);
                attackTentacle.SetActive(true);
            }

            else
            {
                isDamaging = false;
                isAttackLaunched = false;
                // Because lastAttackTS is stamped when the strike ends, attackDelay counts from
                // the end of a strike, not from its launch.
                lastAttackTS = Time.time;

                idleTentacle.SetActive(true);
                attackTentacle.SetActive(false);

            }
        }
        else
        {
            // Between strikes the pivot and the idle tentacle close 6 × fixedDeltaTime of the
            // remaining gap each step, which is 12% per step with a 0.02 s fixed step.
            tentaclePivot.transform.rotation = Quaternion.Lerp(tentaclePivot.transform.rotation, baseTentacleRotation, Time.fixedDeltaTime * 6);
            idleTentacle.transform.position = Vector3.Lerp(idleTentacle.transform.position, restingPoint.position, Time.fixedDeltaTime * 6);
        }


        if (!isStunned && !isBusy)
        {
            if (isPlayerSeen)
            {
                // Spit fires only at targets at or beyond attackDistance, so the tentacle covers
                // close range and spit covers longer range.
                if (HasPerk(PerkHelper.POISONSPIT) && (Time.time - lastSpit > spitReload) && (toTarget.magnitude >= attackDistance))
                {
                    Spit();
                    lastSpit = Time.time;
                }
            }
        }

        if (isBarrierActive)
        {
            if (Time.time > barrierActivatedTS + barrierDuration)
            {
                DeactivateBarrier();
            }
        }

    }

    /// <summary>
    /// Spawns an ink cloud at the enemy when it is free to act, sees the player within
    /// inkCloudDistance and inkCloudRecharge has passed; FixedUpdate calls it only with the
    /// INK_CLOUD perk.
    /// </summary>
    public void CheckInkCloud()
    {
        if (!isStunned && !isBusy)
        {
            if (isPlayerSeen)
            {
                if (toTarget.magnitude < inkCloudDistance)
                {
                    if (Time.time - lastInkUsedTS > inkCloudRecharge)
                    {
                        Instantiate(inkObject, transform.position, transform.rotation);
                        lastInkUsedTS = Time.time;
                    }
                }
            }
        }
    }

    public override void GetDamage(float damage, Vector3 throwBack, float stun = 0, bool spawnSplatters = true)
    {
        // While the barrier is up, the whole hit is ignored, including its throwback and stun.
        if(isBarrierActive) 
        {
        }
        else
        {
            base.GetDamage(damage, throwBack, stun, spawnSplatters);
                    
            if (!isStunned && !isBusy)
            {
                if (HasPerk(PerkHelper.MAGIC_BARRIER))
                {
                    // The fraction uses health after the hit: with maxHealth 100, threshold 0.3
                    // and health 25, 0.25 < 0.3 so the barrier may rise. A hit that stuns blocks
                    // it.
                    var healthFraction = health / maxHealth;

                    if (!isStunned && !isDead && healthFraction < barrierHealthTreshold)
                    {
                        if (Time.time > barrierActivatedTS + barrierRecharge)
                        {
                            ActivateBarrier();
                        }
                    }
                }
            }
        }
    }

    protected override bool IsFlipAllowed()
    {
        // Flipping is blocked for the whole strike, so the facing used to compute attackRotation
        // holds until the strike ends.
        return !isAttackLaunched;
    }

    protected override void AttackPlayer()
    {
        // A new strike starts only when none is running and attackDelay has passed since the last
        // one ended.
        if (!isAttackLaunched && Time.time > lastAttackTS + attackDelay)
        {
            isAttackLaunched = true;
            attackLaunchedTS = Time.time;

            //compute rotation

            Vector3 basePoint = tentaclePivot.transform.localPosition;
            // The pivot offset is mirrored on x for a target on the right and the normalized
            // direction is mirrored for a target on the left. Atan2(x, y) gives the angle from
            // straight up; a direction of (1, 0) gives 90°.
            if (toTarget.x > 0) basePoint.x *= -1;

            var dir = toTarget - basePoint;
            dir.Normalize();

            if (toTarget.x < 0) dir.x *= -1;

            var zRotation = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;

            attackRotation = Quaternion.Euler(0, 0, zRotation);
            damageDone = false;
        }
    }

    private void Spit()
    {
        // The projectile is spawned at spitPivot and its damage grows with level; spitDamage 10,
        // spitDamagePerLevel 2 and level 3 give 10 + 2 × 2 = 14.
        var spit = Instantiate(spitObject, spitPivot.transform.position, transform.rotation) as GameObject;
        ProjectileBehaviour spitProjectile = spit.GetComponent<ProjectileBehaviour>();
        spitProjectile.direction = toTarget;
        spitProjectile.damage = spitDamage + (level - 1) * spitDamagePerLevel;
        spitProjectile.owner = displayName;

        gameObject.GetComponent<AudioSource>().PlayOneShot(spitSound);
    }

    private void ActivateBarrier()
    {
        // Shows every barrier visual and starts the duration and recharge clock.
        foreach (var obj in barrierObjects)
        {
            obj.SetActive(true);
        }

       
        isBarrierActive = true;
        barrierActivatedTS = Time.time;
    }

    private void DeactivateBarrier()
    {
        // Hides every barrier visual; barrierActivatedTS is kept so the recharge still counts from
        // the last activation.
        foreach (var obj in barrierObjects)
        {
            obj.SetActive(false);
        }
       

        isBarrierActive = false;
    }

    protected override void Die()
    {
        base.Die();
        // An unfinished slam is cancelled and the head is returned to its pre-slam position.
        if (isBodySlamLaunched)
        {
            isBodySlamLaunched = false;
            head.transform.localPosition = baseHeadPosition;
        }
        // Both tentacle pivots are hidden on death, and Revive shows them again.
        tentaclePivot.SetActive(false);
        head.transform.FindChild("RightTentaclePivot").gameObject.SetActive(false);
    }

    public override void Revive(bool nextLevel =true)
    {
        base.Revive(nextLevel);

        tentaclePivot.SetActive(true);
        head.transform.FindChild("RightTentaclePivot").gameObject.SetActive(true);
    }
}
