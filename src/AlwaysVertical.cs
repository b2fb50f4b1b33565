/*
 * Keeps a child sprite level each frame while aiming is allowed, turning it 180 degrees and
 * offsetting it by bugAngle when the parent StoneWeaponController is flipped.
 */
using UnityEngine;

public class AlwaysVertical : MonoBehaviour {
    public float bugAngle;

	// Update is called once per frame
	void Update () {
        var playerController = GetComponentInParent<PlayerController>();
        if (playerController.IsAimDisabled()) {
            return;
        }
        
        var isFlipped = gameObject.GetComponentInParent<StoneWeaponController>().isFlipped;

        if (!isFlipped) {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        } else {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            // This reads back the local angle that the world rotation just produced, so it must
            // come after the line above.
            transform.localRotation = Quaternion.Euler(0, 0, bugAngle - transform.localRotation.eulerAngles.z);
        }
	}
}
