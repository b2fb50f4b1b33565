/*
 * Animates a spark that travels from the parent's sparkFrom child to its sparkTo child over
 * animationTime. A new run begins once a random delay between minSparkDelay and maxSparkDelay has
 * passed since the previous start. The spark grows from zero over the first 30% of a run, shrinks
 * back over the last 30%, and stays at zero scale between runs. Subclasses change the movement by
 * overriding Move.
 */
using UnityEngine;

public class WeaponSparkBehaviour : MonoBehaviour
{
    public float animationTime;
    public float minSparkDelay;
    public float maxSparkDelay;
    public float rotationSpeed;
    protected float nextSparkTS;
    protected float sparkLaunchedTS;
    protected Transform spark;
    protected Transform start;
    protected Transform finish;

    protected virtual void Start()
    {
        start = transform.parent.FindChild("sparkFrom");
        finish = transform.parent.FindChild("sparkTo");
        spark = transform;
    }

    protected void FixedUpdate()
    {
        if (Time.time > nextSparkTS)
        {
            sparkLaunchedTS = Time.time;
            nextSparkTS = Time.time + Random.Range(minSparkDelay, maxSparkDelay);
        }

        if (Time.time - sparkLaunchedTS < animationTime)
        {
            float part = (Time.time - sparkLaunchedTS) / animationTime;
            Move(part);

            if (part < 0.3f)
            {
                // At part 0.15 the scale is 0.5 while growing; at part 0.85 it is 0.5 while
                // shrinking.
                float scale = Mathf.Lerp(0, 1, part / 0.3f);
                spark.localScale = new Vector3(scale, scale, 1);
            }

            if (part > 0.7f)
            {
                float scale = Mathf.Lerp(1, 0, (part - 0.7f) / 0.3f);
                spark.localScale = new Vector3(scale, scale, 1);
            }
        }
        else
            spark.localScale = new Vector3(0, 0, 0);
    }

	protected virtual void Move(float part)
	{
		transform.localPosition = Vector3.Lerp(start.localPosition, finish.localPosition, part);
        // Adds rotationSpeed degrees per fixed tick, so the spin rate depends on the fixed
        // timestep.
        transform.Rotate(0f, 0f, rotationSpeed);
	}
}
