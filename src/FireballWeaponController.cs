/*
 * Extends the stone thrower with a fire animation on the ammo. The Animator is disabled and the
 * Fire sprite cleared at start, after each throw and on draw, and the Animator is enabled only
 * while charging.
 */
using UnityEngine;

public class FireballWeaponController : StoneWeaponController
{
    private Animator animator;

    public override void Start()
    {
        base.Start();
        animator = hand.transform.FindChild("Ammo").GetComponent<Animator>();
        if (animator)
        {
            animator.enabled = false;
            hand.transform.FindChild("Ammo").FindChild("Fire").GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    protected override void ChargeAction()
    {
        base.ChargeAction();
        // This runs on every charge tick of the base FixedUpdate, so the animator stays enabled
        // for the whole charge.
        animator.enabled = true;
    }

    protected override void AfterAttackAction()
    {
        base.AfterAttackAction();
        animator.enabled = false;
        hand.transform.FindChild("Ammo").FindChild("Fire").GetComponent<SpriteRenderer>().sprite = null;
    }

    public override void Draw()
    {
        base.Draw();
        animator.enabled = false;
        hand.transform.FindChild("Ammo").FindChild("Fire").GetComponent<SpriteRenderer>().sprite = null;
    }
}
