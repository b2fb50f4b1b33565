/*
 * Moves a projectile forward each physics step along its own heading, optionally spinning its
 * sprite, keeping a flat shadow under it and curving it downward. Hits are handled by side. Enemy
 * shots damage the player, while player shots damage, knock back, possibly stun and aggro enemies;
 * a shot that meets another projectile destroys both. A player's melee weapon that is damaging can
 * also swat enemy shots. Every ending goes through LeaveSpot, which destroys the projectile and
 * may leave a spot object, a pickable ammo spot or a broken one under SplashObjects.
 */
using UnityEngine;
using System;

public class ProjectileBehaviour : MonoBehaviour {
    public float speed;
    
    public float damage;
    
    public float throwBack;
    
    public float maxLifetime;
    
    private float birthTS;
	
	public float stunChance;
	
	public float stunDuration;
    
    public bool isPlayerProjectile;
	
	public bool useGravity;
	
	public bool isRotating;
	
	public float rotationSpeed;
	
	public GameObject spotObject;
	
	private GameObject sprite;
	
	private GameObject shadow;
    
    public Vector3 direction; // (1; 1; 0) for angle = 45*
    
    public string owner;
	
	[Header("Dropped ammo")]
	public bool canLeaveAmmo;
	public GameObject brokenSpotObject;
	
	public AudioClip longSound;
	
	private Vector3 startingPosition;
	
	public bool spawnSplatters = true;

	void Start()
	{
		
		// Direction (1, 1, 0) becomes a 45° rotation; a zero direction stays zero and keeps the
		// rotation as placed.
		direction.Normalize();
		if (direction.magnitude != 0)
		{
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(0, 0, angle);
		}
		
		if (transform.FindChild("sprite"))
			sprite = transform.FindChild("sprite").gameObject;
		Transform shadowTransform = transform.FindChild("shadow");
		if (shadowTransform)
			shadow = shadowTransform.gameObject;
		birthTS = Time.time;
        startingPosition = transform.position;

		Singleton<AmbientMusicPlayer>.Instance.PlayOneShot(longSound);
	}
	
	// obsolete, better use trigger
	void OnCollisionStay2D(Collision2D coll)
	{
		string targetTag = isPlayerProjectile ? "Enemy" : "Player";
		if (coll.gameObject.tag == targetTag)
		{
			if (!isPlayerProjectile)
				coll.gameObject.GetComponent<PlayerController>().Damage(damage, owner == string.Empty ? "Projectile" : owner);
			else
			{
				float stunTime = 0.0f;
				// Random.Range(0, 100) yields 0 to 99, so stunChance works as a percentage: 25
				// stuns on 25 of the 100 values.
				if (stunChance > 0 && UnityEngine.Random.Range(0, 100) < stunChance)
					stunTime = stunDuration;
                coll.gameObject.GetComponent<EnemyBehaviour>().ForceAggro(startingPosition);
                Vector3 throwDirection = (coll.gameObject.transform.position - transform.position).normalized * throwBack;
                coll.gameObject.GetComponent<EnemyBehaviour>().GetDamage(damage, throwDirection, stunTime, spawnSplatters);
            }
			
            // The argument is the percent chance of leaving a pickable ammo spot: 50 for a target
            // or projectile hit, 20 for anything else, and 0 for a swatted shot.
            LeaveSpot(50f);
        }
        else if (coll.gameObject.tag == "Projectile")
        {
            Debug.Log(name + " is destroying " + coll.gameObject.name + "!");
            coll.gameObject.GetComponent<ProjectileBehaviour>().Destroy();
            LeaveSpot(50f);
        }
        else
        {
            LeaveSpot(20f);
        }
	}
	
	protected virtual void OnTriggerStay2D(Collider2D other)
	{
            if (!isPlayerProjectile && other.gameObject.tag == "PlayerWeapon") // bonus for melee weapons
            {
                WeaponController weaponController = GameObject.FindWithTag("Player").GetComponent<PlayerController>().weaponController;
                if (weaponController.isDamaging)
                {
                    LeaveSpot();
                    // Marking the weapon as having hit lets it spend durability for the block.
                    weaponController.damageDone = true;
                    Singleton<StatisticsHelper>.Instance.UpdateMetric("Projectiles destroyed", 1, Metric.TYPE_DEFAULT);
                }
			}
	}
	
	public void Destroy()
	{
		Debug.Log(name + " destroyed!");
		LeaveSpot(50f);
	}
	
	void FixedUpdate()
	{
		// Translate works in local space, so each step follows the current rotation, including any
		// gravity turn.
		transform.Translate(Vector2.right * speed);
		
		if (isRotating)
			sprite.transform.Rotate(Vector3.forward * rotationSpeed);
		
		if (shadow)
		{
			shadow.transform.rotation = Quaternion.Euler(0, 0, 0);
			shadow.transform.position = sprite.transform.position + new Vector3(0.0f, -0.15f);
		}
		if (maxLifetime != 0 && Time.time > birthTS + maxLifetime)
		{
			LeaveSpot(50f);
		}
		if (useGravity)
		{
			float rotation;
			Vector3 currentRotation = transform.rotation.eulerAngles;
			// Turns the heading 0.2° per step toward straight down: clockwise when facing right
			// and counterclockwise when facing left, so the arc bends downward either way.
			if (currentRotation.z < 90 || currentRotation.z > 270)
				rotation = -0.2f;
			else
				rotation = 0.2f;
			transform.transform.Rotate(0, 0, rotation);
		}
	}
	
    void LeaveSpot(float ammoChance = 0)
    {
        // Unity destroys the object at the end of the frame, so the spot below is still placed
        // from this object's position.
        Destroy(gameObject);
        if (!spotObject)
            return;
		GameObject spot;
		if (canLeaveAmmo)
		{
			if (UnityEngine.Random.Range(0, 100) < ammoChance)
			{
				// The spot lands two steps back along the launch direction, and the random z
				// offset below gives it a varied depth among other spots.
				spot = (GameObject)Instantiate(spotObject, transform.position - (direction * speed * 2), transform.rotation);
				Singleton<AdviceHelper>.Instance.ShowAdvice("ArrowPickUp");
			}
			else
				spot = (GameObject)Instantiate(brokenSpotObject, transform.position - (direction * speed * 2), transform.rotation);
		}
		else
		{				
			spot = (GameObject)Instantiate(spotObject, transform.position - (direction * speed * 2), transform.rotation);
		}
		spot.transform.Translate(0, 0, UnityEngine.Random.Range(-0.1f, 0.1f));
		spot.transform.parent = GameObject.Find("SplashObjects").transform;

		if (spot.GetComponent<AudioSource>())
			spot.GetComponent<AudioSource>().Play();

		if (spot.GetComponent<AOEBehaviour>())
		{
				spot.GetComponent<AOEBehaviour>().owner = owner == string.Empty ? "Player" : owner;
		}
    }
}
