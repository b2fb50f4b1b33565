/*
 * Spawns a timed area effect and decides which objects it may hurt. Start records the birth time,
 * schedules the object's destruction after lifetime, places a splash copy under the
 * "SplashObjects" object and plays longSound once. isDamaging then answers, for each candidate
 * object, whether it should take damage right now.
 */
using UnityEngine;
using System.Collections.Generic;

public class AOEBehaviour : MonoBehaviour {
	public bool isDamagingForMonsters = true;
    public bool isDamagingCreator = true;
	private float birthTS;
	public float lifetime;
	public float damageTime;
	public float damage;
	public float monstersThrowBack;
	public float playerThrowBackSpeed;
	public float playerThrowBackDuration;
	public GameObject splash;
	public List<GameObject> damaged;
	public string owner;
    public GameObject creator;
    public AudioClip longSound;
    
    // Use this for initialization
    void Start () {
		birthTS = Time.time;
		Destroy(this.gameObject, lifetime);
		// The list only exists once Start has run, so isDamaging must not be called before that.
		damaged = new List<GameObject>();

 		GameObject splashRun = Instantiate(splash, transform.position, transform.rotation) as GameObject;
       	splashRun.transform.parent = GameObject.Find("SplashObjects").transform;
        
        Singleton<AmbientMusicPlayer>.Instance.PlayOneShot(longSound);
	}

    /// <summary>
    /// True only if the object is not already listed in damaged, is not an excluded creator, and
    /// the damage window is still open. For example, with birthTS 10.0 and damageTime 0.5, the
    /// result is true until Time.time reaches 10.5.
    /// </summary>
    public bool isDamaging(GameObject other) {
        if (damaged.Contains(other)) {
            return false;
        }

        if (!isDamagingCreator && creator == other) {
            return false;
        }

        return Time.time < birthTS + damageTime;
    }
}
