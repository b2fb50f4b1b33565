/*
 * Swings the spark by interpolating this object's local rotation from sparkFrom to sparkTo, while
 * the scale animation acts on its sprite child.
 */
using UnityEngine;

public class WeaponSparkRotatingBehaviour : WeaponSparkBehaviour
{
	protected override void Start()
	{
		base.Start();
		spark = transform.FindChild("sprite");
	}

    protected override void Move(float part)
    {
        transform.localRotation = Quaternion.Lerp(start.localRotation, finish.localRotation, part);
    }
}
