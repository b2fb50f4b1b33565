/*
 * Drives a crossbow that has to reload before it can charge or fire again. Attack and Charge do
 * nothing until isReloaded is set. FixedUpdate first plays a reload phase lasting reloadDuration
 * after Start and after each shot: it tilts the weapon, slides the ammo object back and plays the
 * reload clip once. Only then does it set isReloaded and hand control to the base charge and
 * attack cycle. AfterAttackAction restarts the reload, and Update keeps the sprite mirrored to the
 * side it faced when the reload began.
 */
using UnityEngine;

public class CrossbowWeaponController : SecondaryWeaponController
{
    protected GameObject pivot;
    public bool isFlipped = false;
    public AudioClip reloadSound;
    private bool reloadSoundLaunched;
    /// <summary>
    /// Side captured when a reload starts; the reload tilt and Update use it instead of the live
    /// aim angle, so the crossbow does not flip during a reload.
    /// </summary>
    private bool lookedRight = true;
    
    private float reloadingStartedTS;
    private bool isReloaded;
    private Quaternion savedRotation;
    private GameObject ammo;

    public void Start()
    {
        pivot = this.transform.parent.gameObject;
        ammo = this.transform.Find("Ammo").gameObject;
        isReloaded = false;
        reloadingStartedTS = Time.time;
        savedRotation = this.transform.rotation;
        // Starting as true makes the first reload after Start silent, unless Draw clears the flag
        // first.
        reloadSoundLaunched = true;
    }

    public override void Attack()
    {
        if (isReloaded)
            base.Attack();
    }

    /// <summary>
    /// Unlike the base, this does not check the reload window; charging is gated on isReloaded.
    /// </summary>
    public override void Charge()
    {
        if (isReloaded)
        {
            chargeStartedTS = Time.time;
            isCharging = true;
        }
    }

    /// <summary>
    /// No per-tick charge animation; the base FixedUpdate still builds chargeState.
    /// </summary>
    protected override void ChargeAction()
    {
    }

    protected override void AttackAction()
    {
        Launch();
    }

	protected override void AfterAttackAction()
	{
		isReloaded = false;
		reloadingStartedTS = Time.time;
		savedRotation = this.transform.rotation;
		// The reload pose keeps the side the crossbow was facing when it fired.
		lookedRight = !isFlipped;
		reloadSoundLaunched = false;
	}

    protected void Launch()
    {
        gameObject.GetComponent<AudioSource>().Play();
        GameObject bullet = Instantiate(projectile, ammo.transform.position, this.transform.rotation) as GameObject;
        bullet.GetComponent<ProjectileBehaviour>().damage = damage;
        // chargeState is between 0 and 1, so a half charge gives half the speed and half the
        // knockback.
        bullet.GetComponent<ProjectileBehaviour>().speed = speed * chargeState;
        bullet.GetComponent<ProjectileBehaviour>().throwBack = throwBack * chargeState;
    }

    public override void Draw()
    {
        if (!pivot)
            Start();

        isCharging = false;
        chargeState = 0;
        isAttackAllowed = false;
        reloadingStartedTS = Time.time;
        reloadSoundLaunched = false;
        float angle = pivot.transform.rotation.eulerAngles.z;
        // An angle above 270 or below 90 means the pivot points right, so the scale is set to
        // unmirrored.
        if (angle > 270 || angle < 90)
        {
            transform.localScale = new Vector3(1, 1, 1);
            lookedRight = true;
        }
        else
            lookedRight = false;
    }

    protected override void FixedUpdate()
    {
        if (!isReloaded && Time.time - reloadingStartedTS < reloadDuration)
        {
            if (!GetComponentInParent<PlayerController>().IsAimDisabled())
            {
                // Lerp clamps t above 1, so the tilt to -30° (right) or -150° (left) finishes
                // within 0.1 s; at 0.05 s it is halfway.
                this.transform.rotation = Quaternion.Lerp(savedRotation, Quaternion.Euler(0f, 0f, lookedRight ? -30 : -150), (Time.time - reloadingStartedTS) / 0.1f);
            }

            // The ammo slides from local x 0.7 to 0.25 over the whole reload; halfway through
            // reloadDuration it sits at 0.475.
            ammo.transform.localPosition = new Vector3(Mathf.Lerp(0.7f, 0.25f, (Time.time - reloadingStartedTS) / reloadDuration), ammo.transform.localPosition.y, ammo.transform.localPosition.z);
            if (!reloadSoundLaunched)
            {
                GetComponent<AudioSource>().PlayOneShot(reloadSound);
                reloadSoundLaunched = true;
            }
        }
        else
        {
            // After the reload, each tick closes 8 × fixedDeltaTime of the remaining rotation
            // toward zero, then the base charge and attack logic runs.
            transform.localRotation = Quaternion.Lerp(transform.localRotation,
                                                       Quaternion.Euler(0f, 0f, 0f), Time.fixedDeltaTime * 8f);
            isReloaded = true;
            base.FixedUpdate();
        }
    }

    public override float GetSpeedReduction()
    {
        // Movement is slowed only while reloading, not while charging as in the base.
        if (!isReloaded && Time.time - reloadingStartedTS < reloadDuration)
        {
            return chargeSpeedReduction;
        }
        else
            return 0;
    }

    protected void Update()
    {
        if (!isReloaded)
        {
            if (lookedRight)
            {
                this.transform.localScale = new Vector3(1, 1, 1);
                isFlipped = false;
            }
            else
            {
                this.transform.localScale = new Vector3(1, -1, 1);
                isFlipped = true;
            }

            return;
        }

        float angle = pivot.transform.rotation.eulerAngles.z;
        // The flip band (120–240) and the unflip band (above 300 or below 60) leave dead zones, so
        // aiming near vertical does not toggle the sprite; at 100°, an unflipped crossbow stays
        // unflipped.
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
}
