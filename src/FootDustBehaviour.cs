/*
 * Animates one dust puff with a random sprite and rotation. It grows from 20% to 100% of maxSize
 * while its alpha fades from 0.3 to 0 over 0.6 seconds, and it is destroyed at 0.9 seconds.
 */
using System;
using UnityEngine;

public class FootDustBehaviour : MonoBehaviour 
{
    public Sprite[] sprites;
    private float birthTime;
    public float maxSize = 1f;

    void Start () 
	{
        transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        transform.localScale = new Vector3(0, 0, 0);
        GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
        birthTime = Time.time;

        // For the extra 0.3 seconds the puff stays at full size with zero alpha, because Lerp
        // clamps once t passes 1.
        Destroy(gameObject, 0.6f + 0.3f);
	}

    void FixedUpdate()
    {
        float newSize = Mathf.Lerp(0.2f * maxSize, maxSize, (Time.time - birthTime) / 0.6f);
        transform.localScale = new Vector3(newSize, newSize, newSize);

        float newOpacity = Mathf.Lerp(0.3f, 0.0f, (Time.time - birthTime) / 0.6f);
        Color c = GetComponent<SpriteRenderer>().color;
        c.a = newOpacity;
        GetComponent<SpriteRenderer>().color = c;
    }
}
