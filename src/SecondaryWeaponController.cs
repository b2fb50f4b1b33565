/*
 * Base for secondary weapons, running a charge, attack and reload cycle from FixedUpdate. Charge
 * starts the timing; each charge tick calls ChargeAction and, once minChargeDuration has passed,
 * grows chargeState toward 1. Attack either cancels a charge that has not built or allows the
 * attack. The attack phase plays the sound, spends ammo and calls AttackAction for attackDuration,
 * then calls AfterAttackAction, may drop the weapon, and opens the reload window that blocks
 * Charge. Subclasses steer the cycle through IsChargeForced, IsAimForbidden, CanHide and Draw.
 */
using UnityEngine;

public abstract class SecondaryWeaponController : MonoBehaviour
{
    public string displayName;
    public GameObject sheathedObject;
    public Sprite interfaceSprite;

    [Header("Stats")]
    public float damage;
    public float throwBack;
    public float speed;
    public float chargeSpeedReduction;
    public float rotationSpeed;

    protected float chargeStartedTS;
    public float chargeDuration;
    public float minChargeDuration; /// Minimum amount of time required to start chraging

    protected float attackStartedTS;
    public float attackDuration;

    public float reloadDuration;
    protected float reloadStartedTS;

    public GameObject pickUp;
    [Header("Ammo")]
    public GameObject projectile;
    public bool isNeedAmmo;
    public int currentAmmo;
    public int maxAmmo;
    public string ammoName;
    public bool isRechargable;
    public GameObject wasteObject;
    public bool customAmmoUse;

    [Header("States")]
    public bool isAttackLaunched;
    protected bool isCharging;
    protected bool isAttackAllowed;

    public float chargeState;

    public virtual void Charge()
    {
        // Charge is ignored within reloadDuration after an attack ends; with reloadDuration 1, a
        // press 0.4 s after the attack does nothing.
        if (Time.time - reloadStartedTS < reloadDuration)
            return;
        chargeStartedTS = Time.time;
        isCharging = true;
    }

    public virtual void Attack()
    {
        // A release before minChargeDuration has passed cancels the charge instead of firing.
        if (chargeState == 0)
            isCharging = false;
        else
            isAttackAllowed = true;
    }

    public bool IsActive()
    {
        // This includes the attack phase, because chargeState stays non-zero until the attack
        // finishes.
        return isCharging || chargeState != 0;
    }

    protected abstract void ChargeAction();
    protected virtual void AfterAttackAction()
    {
    }
    protected abstract void AttackAction();

    protected virtual bool IsChargeForced()
    {
        return false;
    }

    public virtual float GetSpeedReduction()
    {
        if (isCharging || IsChargeForced())
            return chargeSpeedReduction;
        else
            return 0f;
    }

    protected virtual void FixedUpdate()
    {   
        if (isCharging || IsChargeForced())
        {
            ChargeAction();

            // Shorter holds keep chargeState at 0, so releasing early cancels in Attack; e.g. 0.5 s
            // held with chargeDuration 2 gives 0.25.
            if (Time.time - chargeStartedTS >= minChargeDuration)
            {
                chargeState = (Time.time - chargeStartedTS) / chargeDuration;
                // The clamp keeps chargeState at most 1, so charge-scaled speed and knockback
                // never exceed their set values.
                if (chargeState > 1f)
                    chargeState = 1f;
            }
        }

        // A forced charge holds off the attack until the subclass stops forcing it.
        if (chargeState != 0 && isAttackAllowed && !IsChargeForced())
        {
            // isAttackLaunched makes this block run once per attack.
            if (!isAttackLaunched)
            {
                isCharging = false;
                isAttackLaunched = true;
                attackStartedTS = Time.time;
                if (GetComponent<AudioSource>())
                    GetComponent<AudioSource>().Play();
                // customAmmoUse leaves spending ammo to the subclass.
                if (!customAmmoUse)
                    currentAmmo--;

                if (isNeedAmmo && currentAmmo <= 0)
                {
                    Singleton<AdviceHelper>.Instance.ShowAdvice("AmmoDepleted");
                }
            }
            // AttackAction runs on every tick for attackDuration; cleanup happens on the first
            // tick after that.
            if (Time.time - attackStartedTS <= attackDuration)
            {
                AttackAction();
            }
            else
            {
                AfterAttackAction();
                // A weapon that is not rechargeable and has no ammo left is dropped once its last
                // attack ends.
                if (isNeedAmmo && currentAmmo <= 0 && !isRechargable)
                    Drop();
                isAttackLaunched = false;
                isAttackAllowed = false;
                chargeState = 0;
                // This starts the lockout that Charge checks.
                reloadStartedTS = Time.time;
            }
        }
            
    }

    public virtual bool IsAimForbidden()
    {
        return false;
    }

    public virtual bool CanHide()
    {
        return true;
    }

    /// <summary>
    /// Resets the cycle so a re-equipped weapon starts idle.
    /// </summary>
    public virtual void Draw()
    {
        isCharging = false;
        chargeState = 0;
        isAttackLaunched = false;
        isAttackAllowed = false;
    }

    protected void Drop()
    {
        if (wasteObject)
        {
            GameObject waste = Instantiate(wasteObject, transform.position, transform.rotation) as GameObject;
            // The leftover object is parented under the scene's SplashObjects object.
            waste.transform.parent = GameObject.Find("SplashObjects").transform;
        }
        gameObject.GetComponentInParent<PlayerController>().DropSecondary();
    }

}
