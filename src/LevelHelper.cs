/*
 * Maps a level to a shield sprite (one per level, capped at 20) and to a health-bar frame for each
 * block of five levels.
 */
using UnityEngine;


public class LevelHelper : Singleton<LevelHelper>
{
	public Sprite[] levelShields;
	public Sprite[] healthbarFrames;
	
	public Sprite GetShieldForLevel(int level){
		if (level > 20)
			level = 20;
		return levelShields [level - 1];
	}
	
	public Sprite GetFrameForLevel(int level){
		// Levels 1 to 5 give frame 0, 16 to 19 give frame 3, and 20 or above give frame 4.
		return level < 20 ? healthbarFrames[(level-1) / 5] : healthbarFrames[4];
	}
}
