/*
 * Two static helpers that blend a transform's rotation and position by a fraction, either from its
 * own pose toward a target or between two other transforms.
 */
using UnityEngine;

public class Helper : MonoBehaviour
{

	public static void TransformLerp(ref Transform from, Transform to, float part){
		from.rotation = Quaternion.Lerp (from.rotation, to.rotation, part);
		from.position = Vector3.Lerp (from.position, to.position, part);
	}

	public static void TransformLerp(ref Transform what, Transform from, Transform to, float part){
		what.rotation = Quaternion.Lerp (from.rotation, to.rotation, part);
		what.position = Vector3.Lerp (from.position, to.position, part);
	}

}
