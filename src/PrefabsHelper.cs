/*
 * A singleton that holds prefab references for bags, enemy activators, health bars, stun
 * animations and the fallen crown.
 */
using UnityEngine;

public class PrefabsHelper : Singleton<PrefabsHelper>
{
	public GameObject bag;
	public GameObject enemyActivator;
	public GameObject healthBar;
	public GameObject stunAnimation;
	public GameObject alternativeStunAnimation;
	public GameObject polandStunAnimation;
	public GameObject fallenCrown;
}
