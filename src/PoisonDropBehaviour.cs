/*
 * A poison puddle with a random rotation and sprite that hurts the player on contact. After
 * lifeTime it stops animating and shrinks away over half a second before it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PoisonDropBehaviour : MonoBehaviour {
		
		private float spawnedTS;
		public float lifeTime;
		/// <summary>
		/// Static, so all drops share one damage cooldown: standing in several puddles still deals
		/// damage at most once per delay.
		/// </summary>
		private static float lastPlayerDamageTS = 0;
		public float playerDamage;
		public float playerDamageDelay;
		
		public Sprite[] sprites;
		
		public string owner;
		
		// Use this for initialization
		void Start () 
		{
			spawnedTS = Time.time;
			transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
			GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
		}
		
		void FixedUpdate () 
		{
			if (Time.time >= spawnedTS + lifeTime)
			{
				GetComponent<Animator>().enabled = false;
				if (Time.time > spawnedTS + lifeTime + 0.5f)
				{
					Destroy(gameObject);
				}
				else
				{
					// For example, 0.25 s past lifeTime gives progress 0.5 and scale 0.5.
					float shrinkProgress = (Time.time - (spawnedTS + lifeTime)) / 0.5f;
					float newScale = Mathf.Lerp(1f, 0f, shrinkProgress);
					transform.localScale = new Vector3(newScale, newScale, newScale);
				}
			}
		}
		
		void OnTriggerStay2D(Collider2D other)
		{
			if (other.tag != "PlayerActivator")
				return;
			PlayerController pc = other.gameObject.GetComponentInParent<PlayerController>();
			if (Time.time < lastPlayerDamageTS + playerDamageDelay || pc.IsInvincible())
				return;
			Singleton<StatisticsHelper>.Instance.UpdateMetric("Stepped into poison", 1, Metric.TYPE_DEFAULT);
			// Credit goes to owner, or to Poison when no owner was set.
			pc.Damage(playerDamage, owner != string.Empty ? owner : "Poison");
			lastPlayerDamageTS = Time.time;
			GetComponent<AudioSource>().Play();
		}
}
