using UnityEngine;

public class DartBehaviour : MonoBehaviour {

	public const int TYPE_POISON = 0;
	public const int TYPE_SLOWDOWN = 1;

	//Speed of the dart
	public float speed;
	//Damage on contact with enemy
	public float damageForEnemy;
	//Properties of dart depending on the type
	public float DOTDuration;
	public float DOTInterval;
	public float DOTDamage;
	public float speedReduction;
	public float speedReductionDuration;
	//Type of the dart even as a sprite
	public int type;
	public Sprite poisonDart;
	public Sprite slowDownDart;

	// Use this for initialization
	void Start () {
		// Each dart picks its type at spawn, with an even chance of poison or slowdown.
		if (Random.Range(0,2) == 0) {
			type = TYPE_POISON;
			GetComponentInChildren<SpriteRenderer>().sprite = poisonDart;
		} else {
			type = TYPE_SLOWDOWN;
			GetComponentInChildren<SpriteRenderer>().sprite = slowDownDart;
		}
	}
	
	// FixedUpdate is called every physics step
	void FixedUpdate () {
		// Moves along the local x axis, so the launcher's rotation sets the dart's direction.
		transform.Translate(new Vector2(speed*Time.fixedDeltaTime,0));
	}

	// On collision
	void OnCollisionStay2D (Collision2D coll) {
		//If we reach an enemy
		if (coll.gameObject.tag == "Enemy") {
			EnemyBehaviour curEnemy = coll.gameObject.GetComponent<EnemyBehaviour>();
			curEnemy.GetDamage(damageForEnemy,Vector3.zero,0,true);
			curEnemy.ForceRun(1);
			if (curEnemy.HasPerk(PerkHelper.TRAP_HATER)) {
				// The rage lasts damageForEnemy seconds from now.
				curEnemy.forcedRageFinishTS = Time.time + damageForEnemy;
			}
		}
		//If we reach a player
		if (coll.gameObject.tag == "Player") {
			PlayerController curPlayer = coll.gameObject.GetComponent<PlayerController>();
			if (curPlayer.IsInvincible()) {
				// An invincible player is passed through by this dart instead of destroying it.
				Physics2D.IgnoreCollision(GetComponent<Collider2D>(), coll.collider);
				return;
			}
			//Add a debuff depening on type
			switch (type) {
				case TYPE_POISON:
					curPlayer.AddDOT(DOT.DOT_ACID,DOTDuration,DOTInterval,DOTDamage,"Dart Trap");
					break;
				case TYPE_SLOWDOWN:
					curPlayer.AddSpeedReduction(speedReduction,speedReductionDuration);
					break;
			}
		}
		//Destroy itself after collision
		Destroy(gameObject);
	}

	//On trigger stays
	protected virtual void OnTriggerStay2D(Collider2D other)
	{
		//If we hit by the weapon
		if (other.gameObject.tag == "PlayerWeapon") {
			WeaponController weaponController = GameObject.FindWithTag("Player").GetComponent<PlayerController>().weaponController;
			// A weapon touch destroys the dart only while the swing is dealing damage.
			if (weaponController.isDamaging) {
				Destroy(gameObject);
				weaponController.damageDone = true;
				Singleton<StatisticsHelper>.Instance.UpdateMetric("Projectiles destroyed", 1, Metric.TYPE_DEFAULT);
			}
		}
	}
}
