/*
 * Deals one hit of the parent SecondaryWeaponController's damage to each enemy activator that
 * stays inside the trigger. The damage is halved when the ray to the enemy first meets something
 * not tagged "Enemy". Enemies are remembered by displayName until Reset is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaDamage : MonoBehaviour {
    private List<string> damagedEnemies;

    void Start() {
        damagedEnemies = new List<string>();
    }

	void OnTriggerStay2D(Collider2D other) {
		if (other.tag == "EnemyActivator") {
			EnemyBehaviour enemy = other.gameObject.GetComponentInParent<EnemyBehaviour>();

            // Any enemy whose displayName is already listed is skipped, so two enemies with the
            // same name get only one hit between them.
            if (damagedEnemies.Contains(enemy.displayName)) {
                return;
            }
            
            SecondaryWeaponController weapon = GetComponentInParent<SecondaryWeaponController>();
			Vector3 rayToEnemy = other.transform.position - transform.position;
            // The throwback points from this area's centre to the enemy and is scaled to
            // weapon.throwBack.
            Vector3 throwback = (enemy.gameObject.transform.position - transform.position).normalized * weapon.throwBack;
		    float currentDamage = weapon.damage;
            
            int layerMask = (1 << 13) | (1 << 14);
            // The ray only tests layers 13 and 14 and reaches 10 units. With weapon.damage 10, a
            // first hit tagged anything other than "Enemy" makes the enemy run for 3 seconds and
            // take 5.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, rayToEnemy, 10.0f, layerMask);
            
            if (hit && hit.collider.gameObject.tag != "Enemy") {
                enemy.ForceRun(3.0f);
                currentDamage /= 2.0f;
            }

            enemy.GetDamage(currentDamage, throwback, 0.0f, false);
            
            damagedEnemies.Add(enemy.displayName);
        }
	}
    
    public void Reset() {
        damagedEnemies = new List<string>();
    }
}
