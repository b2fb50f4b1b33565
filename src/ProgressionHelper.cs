/*
 * Tracks experience and levels, grants one named unlock from unlocksInfo for each level reached,
 * and persists the ProgressionSave to a binary file. Start must run first to set the file path and
 * load; AddExp then levels up, records unlocks for the current stage and the whole run, and writes
 * the file.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class ProgressionSave {
	public int exp;
	public int expForNextLevel;
	public int level;
	public List<string> unlocked;
}

[System.Serializable]
public class UnlockInfo {
	public string name;
	public string description;
	public Sprite seal;

	public bool isUnlocked() {
		return ProgressionHelper.Instance.IsUnlocked(name);
	}
}

public class ProgressionHelper : Singleton<ProgressionHelper> {
	public int expForFirstLevel;
	public int expGrowPerLevel;
	public int expForCollectible;
	public float expBonusForParTime;
	public UnlockInfo[] unlocksInfo;

	private List<string> unlocksThisStage;
	private List<int> unlocksThisRun;
		
	public ProgressionSave save;
	private string saveFile;

	public void Start() {
		saveFile = Application.persistentDataPath + "/progression.drs";
		Load();
		// The threshold is recomputed from the level instead of being taken from the file, so the
		// current inspector values apply.
		save.expForNextLevel = expForFirstLevel + save.level * expGrowPerLevel;
		unlocksThisRun = new List<int>();
	}

	public void AddExp(int newExp) {
		save.exp += newExp;
		unlocksThisStage = new List<string>();

		// Example: first level 100, growth 50, level 0, exp 0, AddExp(180) unlocks unlocksInfo[0],
		// sets level 1 and exp 80, and the threshold becomes 150, so the loop ends. The loop
		// relies on the threshold being positive.
		while (save.exp >= save.expForNextLevel) {
			// Levels beyond the unlocksInfo array still raise the level but grant nothing.
			if (unlocksInfo.Length >= save.level + 1) {
				save.unlocked.Add(unlocksInfo[save.level].name);
				unlocksThisStage.Add(unlocksInfo[save.level].name);
				// Stores level indices into unlocksInfo, not names.
				unlocksThisRun.Add(save.level);
			}
			save.level ++;
			save.exp -= save.expForNextLevel;
			save.expForNextLevel = expForFirstLevel + save.level * expGrowPerLevel;
		}

		Save();
	}

	public int GetExpTillNextLevel() {
		return save.expForNextLevel - save.exp;
	}

	public List<int> GetUnlocksThisRun() {
		return unlocksThisRun;
	}

	/// <summary>
	/// Joins this stage's unlock names with ", ": names A and B give "A, B", and no names give
	/// string.Empty.
	/// </summary>
	public string GetUnlocksThisStage() {
		string output = string.Empty;

		for (var i = 0; i < unlocksThisStage.Count; i++) {
			if (i == 0) {
				output += unlocksThisStage[0];
			} else {
				output += ", ";
				output += unlocksThisStage[i];
			}
		}

		return output;
	}

	public bool IsUnlocked(string name) {
		if (name == string.Empty) {
			return true;
		}

		if (save.unlocked.Contains(name)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// With reset, the file is deleted and the in-memory save is left as it is.
	/// </summary>
	public void Save(bool reset = false) {
		if (!reset) {
			var formatter = new BinaryFormatter();
			var fileStream = File.Open(saveFile, FileMode.Create);
			formatter.Serialize(fileStream, save);
			fileStream.Close();
		} else {
			if (File.Exists(saveFile)) File.Delete(saveFile);
		}
	}

	public void Load() {
		if (File.Exists(saveFile)) {
			var formatter = new BinaryFormatter();
			var fileStream = File.Open(saveFile, FileMode.Open);
			// A corrupt file keeps the default save.
			try {
				save = formatter.Deserialize(fileStream) as ProgressionSave;
			} catch (System.Exception) {
			} finally {
				fileStream.Close();
			}
		}
	}
}
