/*
 * Spawns decals at this object's position. A splash takes a random small or big sprite, an offset
 * of up to splashScatter on each axis, a small random z and a random rotation, and is placed under
 * the SplashObjects object. A splatter faces the given direction and is placed under
 * TemporaryObjects.
 */
using UnityEngine;

public class SplashSpawner : MonoBehaviour {
	public GameObject splashObject;
	public Sprite[] smallSprites;
	public Sprite[] bigSprites;
	public float splashScatter = .1f;

	public GameObject splatterObject;
	public Sprite[] splatterSprites;

	public void SpawnSmallSplash() {
		Spawn(smallSprites);
	}
	public void SpawnBigSplash() {
		Spawn(bigSprites);
	}
	public void SpawnSplatters(float damage, Vector2 direction) {
		float projectileRotation = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		Quaternion quaternion = Quaternion.Euler(0f, 0f, projectileRotation);
		GameObject splatter = Instantiate(splatterObject, transform.position, quaternion) as GameObject;
		splatter.GetComponent<SpriteRenderer>().sprite = splatterSprites[Random.Range(0, splatterSprites.Length)];
		splatter.transform.parent = GameObject.Find("TemporaryObjects").transform;
	}
	private void Spawn(Sprite[] sprites) {
		float xOffset = Random.Range(-splashScatter, splashScatter);
		float yOffset = Random.Range(-splashScatter, splashScatter);
		Vector3 position = transform.position + new Vector3(xOffset, yOffset);
		position.z = Random.Range(-0.1f, 0.1f);
		// The int overload excludes 359, giving whole degrees from 0 to 358.
		float rotationZ = Random.Range(0, 359);
		Quaternion quaternion = Quaternion.Euler(0f, 0f, rotationZ);
		GameObject splash = Instantiate(splashObject, position, quaternion) as GameObject;
		splash.GetComponent<SpriteRenderer>().sprite = sprites[ Random.Range(0, sprites.Length) ];
		splash.transform.parent = GameObject.Find("SplashObjects").transform;
	}
}
