/*
 * Drives a thrown weapon by moving the hand along local x. While charging, the hand moves from
 * restPosition toward chargePosition; in the first third of the attack it moves to utmostPosition,
 * and over the remaining two thirds it returns to restPosition. Launch fires the projectile once
 * per attack, during the first third if isInstantLaunch is set, otherwise at the start of the
 * return. Launch hides the Ammo child until AfterAttackAction shows it again, and Update mirrors
 * the weapon to match the aim angle.
 */
using UnityEngine;

public class StoneWeaponController : SecondaryWeaponController
{
    [Header("Animation parameters")]
    public float restPosition;
    public float chargePosition;
    public float utmostPosition;
    public bool isInstantLaunch;

    protected GameObject hand;
    protected GameObject pivot;
    public bool isFlipped = false;
    protected bool isLaunched;

    public virtual void Start()
    {
        hand = transform.FindChild("Hand").gameObject;
        pivot = transform.parent.gameObject;
    }

    protected override void ChargeAction()
    {
        // Cleared on every charge tick so the next attack can launch once.
        isLaunched = false;
        float progress = (Time.time - chargeStartedTS) / chargeDuration;
        // Lerp clamps progress at 1, so holding past chargeDuration keeps the hand at
        // chargePosition.
        float xPos = Mathf.Lerp(restPosition, chargePosition, progress);
        hand.transform.localPosition = new Vector2(xPos, 0);
    }

    protected override void AttackAction()
    {
        if (Time.time - attackStartedTS < attackDuration / 3)
        {
            if (!isLaunched && isInstantLaunch)
            {
                Launch();
            }
            float progress = (Time.time - attackStartedTS) / (attackDuration / 3);
            // Lerp starts from the current x rather than a fixed start, so each tick closes a
            // growing share of the remaining gap, reaching utmostPosition when progress hits 1 at
            // attackDuration / 3.
            float xPos = Mathf.Lerp(hand.transform.localPosition.x, utmostPosition, progress);
            hand.transform.localPosition = new Vector2(xPos, 0);
        }
        else
        {
            // A weapon without instant launch releases at the peak, on the first tick after a
            // third of attackDuration.
            if (!isLaunched && !isInstantLaunch)
            {
                Launch();
            }
            // e.g. attackDuration 0.9: at 0.6 s, progress = (0.6 - 0.3) / 0.6 = 0.5.
            float progress = (Time.time - (attackStartedTS + attackDuration / 3)) / (attackDuration / 3 * 2);
            float xPos = Mathf.Lerp(utmostPosition, restPosition, progress);
            hand.transform.localPosition = new Vector2(xPos, 0);
        }
    }

    protected override void AfterAttackAction()
    {
        hand.transform.FindChild("Ammo").gameObject.SetActive(true);
    }

    protected virtual void Update()
    {
        // While aim is disabled the facing is frozen; the flip and unflip bands leave dead zones
        // near vertical.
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

    protected void Launch()
    {
        gameObject.GetComponent<AudioSource>().Play();
        isLaunched = true;
        Transform ammo = hand.transform.FindChild("Ammo");
        ammo.gameObject.SetActive(false);
        GameObject stone = Instantiate(projectile, ammo.position, transform.rotation) as GameObject;
        stone.GetComponent<ProjectileBehaviour>().damage = damage;
        // Speed and knockback scale with chargeState, so a full charge gives the full values.
        stone.GetComponent<ProjectileBehaviour>().speed = speed * chargeState;
        stone.GetComponent<ProjectileBehaviour>().throwBack = throwBack * chargeState;
    }

    public override void Draw()
    {
        // Draw may run before Start, so references are set up on demand.
        if (!hand)
            Start();

        base.Draw();
        // Showing the ammo and resetting the hand undoes an attack interrupted mid-swing.
        hand.transform.FindChild("Ammo").gameObject.SetActive(true);
        hand.transform.localPosition = new Vector2(restPosition, 0);
        if (displayName == "Stone")
            Singleton<AdviceHelper>.Instance.ShowAdvice("StoneStun");
    }
}
