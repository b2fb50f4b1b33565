/*
 * Grows a splatter from 0.2 to 1.2 times maxSize over maxSize * durationModifier / 3 seconds and
 * fades it out over the second half. It is destroyed one second after Start regardless of size.
 */
using UnityEngine;

public class SplatterBehaviour : MonoBehaviour {
    public float maxSize;
    public float durationModifier = 1;
    float realDuration;

	float appearedTS;

	void Start () {
        appearedTS = Time.time;

        Destroy(gameObject, 1);
        transform.localScale = new Vector3(0f, 0f, 0f);
    }

	void FixedUpdate () {
        // maxSize 3 with durationModifier 1 gives one second, which matches the fixed lifetime.
        realDuration = maxSize * durationModifier / 3;
        float progress = (Time.time - appearedTS) / realDuration;
        transform.localScale = Vector3.Lerp(new Vector3(maxSize * 0.2f, maxSize * 0.2f, maxSize * 0.2f), new Vector3(maxSize * 1.2f, maxSize * 1.2f, maxSize * 1.2f), progress);
        if (progress > 0.5f) {
            float alpha = Mathf.Lerp(1f, 0f, (progress - 0.5f) * 2);
            Color col = GetComponent<SpriteRenderer>().color;
            col.a = alpha;
            GetComponent<SpriteRenderer>().color = col;
        }
    }
}
