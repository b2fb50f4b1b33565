/*
 * Each physics tick, rotates this object toward a target direction stored by SetTargetPosition or
 * SetTargetDirection. It stops when there are no children, when isNeedFreeze is set and the parent
 * player has aim disabled, during a child WeaponController's launched attack before recovery, or
 * when a secondary weapon forbids aiming.
 */
using UnityEngine;

public class WeaponAim : MonoBehaviour
{
    Vector2 targetDirection;

    public float speed;
    public bool isNeedFreeze = true;

    void FixedUpdate()
    {
        if (transform.childCount == 0)
            return;

        if(isNeedFreeze && GetComponentInParent<PlayerController>() && GetComponentInParent<PlayerController>().IsAimDisabled())
            return;
        WeaponController weapon = GetComponentInChildren<WeaponController>();
        if (weapon && weapon.isAttackLaunched && !weapon.isRecovering)
            return;

        SecondaryWeaponController secWeapon = GetComponentInChildren<SecondaryWeaponController>();
        if (secWeapon && secWeapon.IsAimForbidden())
            return;

        if (transform.FindChild("arrow"))
        {
            // The arrow's x offset is the raw length of targetDirection, measured before
            // normalizing, so it reflects the distance to the target.
            float magnitude = targetDirection.magnitude;
            transform.FindChild("arrow").localPosition = new Vector2(magnitude, 0);
        }

        targetDirection.Normalize();
        float targetAngle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

        Quaternion targetRotation = Quaternion.Euler(0.0f, 0.0f, targetAngle);

        float angle = Quaternion.Angle(transform.rotation, targetRotation);
        if (weapon)
            speed = weapon.rotationSpeed;
        // time is the seconds needed to cover the gap at speed degrees per second, and k is the
        // share covered per tick; a 90° gap at speed 180 takes 0.5 s, giving k = 0.04 with a 0.02
        // s fixedDeltaTime.
        float time = angle / speed;
        float k = Mathf.Min(1.0f, Time.fixedDeltaTime / time);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, k);
    }

    public void SetTargetPosition(Vector3 target)
    {
        targetDirection = target - transform.position;
    }

    public void SetTargetDirection(Vector3 target)
    {
        targetDirection = target;
    }
}
