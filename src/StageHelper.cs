/*
 * Maps the current level to a stage config and plays a random track from that stage's tile set.
 * Each block of levels past the end of the list reuses the last stage with a fresh random tile
 * set.
 */
using UnityEngine;
using System;

[Serializable]
public class Stage {
	public string name;
	public int tileSetId;
	public float playerLightAngle;
	public int expPerLevel;
	public int parTime;

	[Header("Drop settings")]
	public int doubleChestChance;
	public int bagChance;
	public int doubleBagChance;

	[Header("Traps settings")]
	public int maxAxeCount;
	public int maxSpearCount;
	public int maxDartCount;
	public int maxSpikeLineCount;
	public int maxTorchCount;
}

public class StageHelper : Singleton<StageHelper> {
	public int stageDuration;
	public Stage[] stages;

	private int lastExtraStage;
	
	public void Start() {
		foreach (var stage in stages) {
			// A tileSetId of -1 asks for a random tile set, picked once at start.
			if (stage.tileSetId == -1) stage.tileSetId = UnityEngine.Random.Range(0, TileSetHelper.Instance.tileSets.Length);
		}
	}

	public Stage GetCurrentStage() {
		return stages[GetCurrentStageNumber()];
	}

	public int GetCurrentStageNumber(bool real = false) {
		int currentLevel = GameController.Instance.GetLevelNumber() - 1;
		// Levels are 1-based, so stageDuration 5 and level 12 give (12 - 1) / 5 = stage 2.
		int stageNumber = currentLevel / stageDuration;

		if (real) {
			return stageNumber;
		}

		if (stageNumber > stages.Length - 1) {
			// Rerolls only when a new block starts, so repeated calls within one block keep the
			// same tile set.
			if (stageNumber != lastExtraStage) {
				lastExtraStage = stageNumber;

				int randomTileSetId = UnityEngine.Random.Range(0, TileSetHelper.Instance.tileSets.Length);
				stages[stages.Length - 1].tileSetId = randomTileSetId;
				Debug.Log("Selected random TileSet: " + TileSetHelper.Instance.tileSets[randomTileSetId].name);
			} 
			stageNumber = stages.Length - 1;
		}

		return stageNumber;
	}

	public void ChangeMusic() {
		var currentTileSet = TileSetHelper.Instance.tileSets[GetCurrentStage().tileSetId];
		var currentMusic = currentTileSet.music[UnityEngine.Random.Range(0, currentTileSet.music.Length)];

		AmbientMusicPlayer.Instance.SetMusic(currentMusic);
	}
}
