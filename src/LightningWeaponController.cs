/*
 * Drives a lightning weapon that, once fully charged, raises a bolt lasting ammoDuration and
 * spends one ammo per bolt. ChargeAction moves the hand toward AttackPoint, switches the cross
 * sprite, starts bolts through ActivateLightning (which schedules side bolts with Invoke), and
 * renews or ends them on a timer. While a bolt holds ammo, IsChargeForced keeps the base
 * FixedUpdate charging, aiming stays locked and hiding is refused. AttackAction clears all bolt
 * state and eases the hand back to RestingPoint.
 */
using UnityEngine;

public class LightningWeaponController : SecondaryWeaponController
{
    [Header("Lightning settings")]
    public AudioClip lightningSound;
    public float ammoDuration;
    /// <summary>
    /// The time the current bolt expires; 0 means no bolt timer is running, and AttackAction
    /// restores that value.
    /// </summary>
    private float nextChargeDepleteTS;

    public Sprite restingCross;
    public Sprite attackingCross;
    public GameObject smoke;

    protected GameObject pivot;
    protected bool isFlipped;

    private Transform handTransform;
    private Transform restingPoint;
    private Transform attackPoint;
    private GameObject lightning;
    private bool isLightningActive;
    private GameObject cross;
    private bool isAmmoInUse;

    protected void Start()
    {
        pivot = transform.parent.gameObject;
        handTransform = transform.FindChild("hand");

        restingPoint = transform.FindChild("RestingPoint");
        attackPoint = transform.FindChild("AttackPoint");

        lightning = transform.FindChild("Lightning").gameObject;
        cross = handTransform.FindChild("Cross").gameObject;
    }

    protected override void ChargeAction()
    {
        // The factor is charge progress, for example 0.5 one second into a 2 s chargeDuration.
        Helper.TransformLerp(ref handTransform, attackPoint, (Time.time - chargeStartedTS) / chargeDuration);

        if (chargeState >= 1f)
        {
            // When release was already requested and no bolt holds ammo, the bolt logic is skipped
            // so the base can start the attack.
            if (!isAmmoInUse)
            {
                if (isAttackAllowed)
                    return;
            }

            cross.GetComponent<SpriteRenderer>().sprite = attackingCross;

            // The timer is set only on the first fully charged tick after a reset.
            if (nextChargeDepleteTS == 0f)
                nextChargeDepleteTS = Time.time + ammoDuration;
                
            if (!isLightningActive)
            {
                ActivateLightning();
                // One ammo is spent each time a bolt starts.
                currentAmmo--;
                isAmmoInUse = true;
                isLightningActive = true;
            }

            // Hiding the bolt early also clears isAmmoInUse, which lifts the forced charge and the
            // aim lock; with ammoDuration 1, this is the final 0.17 s.
            if (nextChargeDepleteTS - Time.time < ammoDuration * 0.17f) // lightning is too close to disappearing
            {
                isAmmoInUse = false;
                lightning.SetActive(false);
            }

            // On expiry the weapon is dropped if ammo is gone; otherwise the timer restarts, and
            // because isLightningActive is now false, the next tick starts a new bolt.
            if (Time.time > nextChargeDepleteTS)
            {
                isLightningActive = false;
                if (currentAmmo <= 0)
                    Drop();
                else
                    nextChargeDepleteTS = Time.time + ammoDuration;
            }
        }
        else
            isLightningActive = false;
    }

    protected void ActivateLightning()
    {
        lightning.SetActive(true);
        lightning.transform.FindChild("SideBolt1").gameObject.SetActive(false);
        // Side bolts appear 0.1 s and 0.2 s after the start and vanish 0.2 s and 0.1 s before
        // ammoDuration ends; Invoke finds these methods by name, so renaming them breaks the
        // schedule.
        Invoke("ActivateSideBolt1", 0.1f);
        Invoke("DeactivateSideBolt1", ammoDuration - 0.2f);
        lightning.transform.FindChild("SideBolt2").gameObject.SetActive(false);
        Invoke("ActivateSideBolt2", 0.2f);
        Invoke("DeactivateSideBolt2", ammoDuration - 0.1f);
        Instantiate(smoke, lightning.transform.FindChild("light1").position, transform.rotation);
        Instantiate(smoke, lightning.transform.FindChild("light2").position, transform.rotation);
        Instantiate(smoke, lightning.transform.FindChild("light3").position, transform.rotation);
        Singleton<AmbientMusicPlayer>.Instance.PlayOneShot(lightningSound);
        lightning.GetComponentInChildren<AreaDamage>().Reset();
    }

    protected void ActivateSideBolt1()
    {
        lightning.transform.FindChild("SideBolt1").gameObject.SetActive(true);
    }

    protected void DeactivateSideBolt1()
    {
        lightning.transform.FindChild("SideBolt1").gameObject.SetActive(false);
    }

    protected void ActivateSideBolt2()
    {
        lightning.transform.FindChild("SideBolt2").gameObject.SetActive(true);
    }

    protected void DeactivateSideBolt2()
    {
        lightning.transform.FindChild("SideBolt2").gameObject.SetActive(false);
    }

    protected override bool IsChargeForced()
    {
        // A bolt holding ammo keeps charging forced, so the base defers the attack until the
        // bolt's ammo window ends.
        return base.IsChargeForced() || isAmmoInUse;
    }

    public override bool IsAimForbidden()
    {
        return base.IsAimForbidden() || isAmmoInUse;
    }

    public override bool CanHide()
    {
        return base.CanHide() && !isAmmoInUse;
    }

    protected override void AttackAction()
    {
        // AttackAction runs on every tick of attackDuration, so this reset repeats while the hand
        // eases back to RestingPoint.
        isLightningActive = false;
        isAmmoInUse = false;
        nextChargeDepleteTS = 0.0f;
        lightning.SetActive(false);
        cross.GetComponent<SpriteRenderer>().sprite = restingCross;
        Helper.TransformLerp(ref handTransform, restingPoint, (Time.time - attackStartedTS) / attackDuration);
    }

    protected virtual void Update()
    {
        // While aim is disabled the facing is frozen; otherwise the same dead-zone flip bands as
        // the other weapons apply.
        if (GetComponentInParent<PlayerController>().IsAimDisabled())
            return;

        float angle = pivot.transform.rotation.eulerAngles.z;
        if (isFlipped)
        {
            if (angle > 300 || angle < 60)
            {
                transform.localScale = new Vector3(1, 1, 1);
                isFlipped = false;
            }
        }
        else
        {
            if (angle > 120 && angle < 240)
            {
                transform.localScale = new Vector3(1, -1, 1);
                isFlipped = true;
            }
        }
    }

    public override void Draw()
    {
        base.Draw();
        // Draw can run before Start, so references are set up on demand when lightning is still
        // unset.
        if(!lightning)
            Start();
        lightning.SetActive(false);
        cross.GetComponent<SpriteRenderer>().sprite = restingCross;
        handTransform.position = restingPoint.position;
    }
}
