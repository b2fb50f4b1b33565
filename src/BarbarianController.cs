/*
 * Implements a player dash ability on top of PlayerController. UseAbility only raises isDashing;
 * AbilityCheck then stamps the start time, fixes the direction from the current aim and spawns
 * dust, and AbilityAction moves the player on each call until dashDuration has passed. While
 * dashing, collisions with living enemies deal damage scaled by max health, knock them back and
 * may stun them, at most once per enemy name per dash. Control and aiming stay locked for the
 * whole dash, and the recharge time depends on agility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BarbarianController : PlayerController
{
    [Header("Ability")]
    public float dashDuration;
    public float dashSpeedMultiplyer;
    public float dashRechargeOnMinAgility;
    public float dashRechargeOnMaxAgility;
    public float dashDamageOnMinHP;
    public float dashDamageOnMaxHP;
    public float dashThrowback;
    public float dashStunChance;
    public float dashStunDuration;
    public GameObject dustCloud;

    /// <summary>
    /// Zero means no dash is running. AbilityCheck starts a dash only while this is zero, and
    /// AbilityAction sets it back to zero when the dash ends.
    /// </summary>
    protected float dashStartedTs;
    /// <summary>
    /// Kept after the dash ends so that CanUseAbility can measure the recharge from the last start.
    /// </summary>
    protected float lastDashStartedTs;
    protected Vector2 dashDirection;
    public bool isDashing;
    public AudioClip dashSound;
    public AudioClip dashHitSound;

    /// <summary>
    /// Holds the names of enemies already hit in the current dash and is cleared at each dash
    /// start. Two enemies that share a name therefore count as one.
    /// </summary>
    List<string> dashedEnemies;

    float dustCloudSize;
    Quaternion dustRotation;

    override protected void Start()
    {
        base.Start();
        dashedEnemies = new List<string>();
    }

    override protected void AbilityAction()
    {
        if (isDashing && dashStartedTs != 0)
        {

            if (Time.time - dashStartedTs < dashDuration)
            {
                // Speed is divided by 1000 before translating, so dashSpeedMultiplyer works
                // against that scale.
                transform.Translate(dashDirection * GetRealSpeed() * dashSpeedMultiplyer / 1000.0f);

                Quaternion goal;
                if (dashDirection.x > 0)
                    goal = Quaternion.Euler(0, 0, -15);
                else
                    goal = Quaternion.Euler(0, 0, 15);
                // Tilts the head 15 degrees against the dash direction, easing toward that angle
                // on each step.
                head.transform.rotation = Quaternion.Lerp(head.transform.rotation, goal, Time.fixedDeltaTime * 8.0f);
            }
            else
            {
                isDashing = false;
                dashStartedTs = 0;
                // Restores the dust spawner size that was raised to 1.5 when the dash began.
                dustSpawner.maxSize = 1f;
            }
        }
    }

    override protected void AbilityCheck()
    {
        if (isDashing && dashStartedTs == 0)
        {
            dashStartedTs = Time.time;
            lastDashStartedTs = dashStartedTs;
            dashDirection = aimDirection.normalized;
            dashedEnemies.Clear();
            dustSpawner.maxSize = 1.5f;

            dustCloudSize = 1.5f;
            dustRotation = weapon.transform.rotation;
            SpawnDust();
            // Three clouds spawn in all, at 0%, 30% and 60% of the dash. Each SpawnDust shrinks
            // the next cloud by 0.8, giving sizes 1.5, 1.2 and 0.96.
            Invoke("SpawnDust", dashDuration * 0.3f);
            Invoke("SpawnDust", dashDuration * 0.6f);

            GetComponent<AudioSource>().PlayOneShot(dashSound);
            isAbilityUsed = true;
        }
    }

    void SpawnDust()
    {
        GameObject go = Instantiate(dustCloud, transform.position + new Vector3(0, -0.3f), dustRotation) as GameObject;
        go.GetComponent<DashCloudBehaviour>().maxScale = dustCloudSize;
        dustCloudSize *= 0.8f;
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (isDashing && coll.gameObject.tag == "Enemy")
        {
            if (dashedEnemies.Contains(coll.gameObject.name))
                return;
            EnemyBehaviour enemy = coll.gameObject.GetComponent<EnemyBehaviour>();
            if (!enemy.isDead)
            {
                float stunTime = 0.0f;
                // Random.Range with ints returns 0 to 99, so dashStunChance works as a percentage;
                // 25 stuns a quarter of hits.
                if (UnityEngine.Random.Range(0, 100) < dashStunChance)
                    stunTime = dashStunDuration;
                // Maps max health counted in hearts: 5 hearts gives 0, 10 gives 0.5 and 15 gives
                // 1. Mathf.Lerp clamps values outside that range.
                float hpperc = (maxHealth - healthPerHeart * 5.0f) / (healthPerHeart*10.0f);
                float dmg = Mathf.Lerp(dashDamageOnMinHP, dashDamageOnMaxHP, hpperc);
                Vector3 throwDirection = (coll.gameObject.transform.position - transform.position).normalized * dashThrowback;
                enemy.GetDamage(dmg, throwDirection, stunTime, true);

                GetComponent<AudioSource>().PlayOneShot(dashHitSound);
            }
            // Added even for dead enemies so they are not checked again during this dash.
            dashedEnemies.Add(coll.gameObject.name);
        }
    }

    protected override bool IsControlDisabled()
    {
        return isDashing;
    }

    public override bool IsAimDisabled()
    {
        return base.IsAimDisabled() || isDashing;
    }

    protected override bool IsMoving()
    {
        return base.IsMoving() || isDashing;
    }

    protected override bool CanUseAbility()
    {
        // agility/4 picks a point between the two recharge times, clamped by Lerp; agility 2 gives
        // the midpoint. Because lastDashStartedTs starts at 0, the first dash waits until
        // Time.time passes that recharge.
        return (Time.time - lastDashStartedTs > Mathf.Lerp(dashRechargeOnMinAgility, dashRechargeOnMaxAgility, agility / 4.0f));
    }

    protected override void UseAbility()
    {
        isDashing = true;
    }

    protected override void UpdateDirection()
    {
        base.UpdateDirection();
        eyes.transform.localScale = new Vector3(1, 1, 1);
    }

    public override void Die(string killer)
    {
        base.Die(killer);
        head.transform.FindChild("Beard").gameObject.SetActive(false);
    }
}
