/*
 * Holds crown tuning values, sprites and sounds, and promotes enemies to bosses once per level
 * threshold in each run. CheckForBoss tests the thresholds 5, 10, 15, 18 and 20 in order and uses
 * the lowest one not yet taken; MakeABoss then picks the boss mode from the enemy's own level.
 * Restart clears every threshold flag.
 */
using UnityEngine;

public class CrownHelper : Singleton<CrownHelper>
{
	public float crownHeal;
	public float crownExpBonus;
	public int[] crownHealthPerClass;
	public Sprite[] crowns;

	[Header ("Audio")]
	public AudioClip crownPickUp;
	public AudioClip crownBreak;
	public AudioClip crownHit;
	
	[Header ("Broken crowns")]
	public Sprite[] damagedCrowns;
	public Sprite[] brokenCrowns;
	public GameObject droppedCrown;

	[Header ("Bosses")]
	public bool level5BossInitiated = false;
	public bool level10BossInitiated = false;
	public bool level15BossInitiated = false;
	public bool level18BossInitiated = false;
	public bool level20BossInitiated = false;

	public void CheckForBoss(EnemyBehaviour enemy){
		// Only one flag is set per call, so if a level 20 enemy comes first, it takes the level 5
		// slot yet still gets mode 4 from MakeABoss.
		if (enemy.level >= 5 && !level5BossInitiated) {
			MakeABoss (enemy);
			level5BossInitiated = true;
		} else if (enemy.level >= 10 && !level10BossInitiated) {
			MakeABoss (enemy);
			level10BossInitiated = true;
		} else if (enemy.level >= 15 && !level15BossInitiated) {
			MakeABoss (enemy);
			level15BossInitiated = true;
		} else if (enemy.level >= 18 && !level18BossInitiated) {
			MakeABoss (enemy);
			level18BossInitiated = true;
		} else if (enemy.level >= 20 && !level20BossInitiated) {
			MakeABoss (enemy);
			level20BossInitiated = true;
		}
	}

	public void MakeABoss(EnemyBehaviour enemy){
		// Levels below 10 get mode 0, levels 10 to 14 mode 1, 15 to 17 mode 2, 18 to 19 mode 3,
		// and 20 or above mode 4.
		if (enemy.level >= 20) {
			enemy.SetBossMode(4);
		} else if (enemy.level >= 18) {
			enemy.SetBossMode(3);
		} else if (enemy.level >= 15) {
			enemy.SetBossMode(2);
		} else if (enemy.level >= 10) {
			enemy.SetBossMode(1);
		} else {
			enemy.SetBossMode(0);
		}
	}

	public void Restart(){
		level5BossInitiated = false;
		level10BossInitiated = false;
		level15BossInitiated = false;
		level18BossInitiated = false;
		level20BossInitiated = false;
	
	}

}
