/*
 * Tracks which collectibles are unlocked, gives out a random locked one and stores the unlock
 * flags in a binary file. The file holds the array length followed by one boolean per collectible
 * in array order, so Save and Load rely on that order staying stable. Unlock saves at once;
 * GetLockedCollectible returns null when nothing is locked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CollectibleHelper : Singleton<CollectibleHelper>
{
	public Collectible[] collectibles;
	private string saveFile;

	public void Start(){
		saveFile = Application.persistentDataPath + "/collectibles.drs";
		Load ();
	}

	public Collectible GetLockedCollectible(){
		// Collects the locked entries so each has an equal chance; Random.Range with integer
		// bounds excludes the upper bound, so the index is always valid.
		List<Collectible> lockedCollectibles = new List<Collectible> ();
		foreach (Collectible collectible in collectibles) {
			if(!collectible.isUnlocked)
				lockedCollectibles.Add(collectible);
		}
		
		// When everything is unlocked there is no collectible to give.
		if(lockedCollectibles.Count>0)
			return lockedCollectibles[Random.Range(0, lockedCollectibles.Count)];
		return null;
	}

	public void Unlock(Collectible collectible){
		foreach (Collectible c in collectibles) {
			// Matches by name, not by reference, and stops at the first match, so only the first
			// entry with that name is unlocked.
			if(c.name == collectible.name){
				c.isUnlocked = true;
				break;
			}
		}
		Save ();
	}

	public int GetNumberOfLocked(){
		int result = 0;
		foreach (Collectible collectible in collectibles) {
			if(!collectible.isUnlocked)
				result++;
		}
		return result;
	}

	public int GetNumberOfUnlocked()
	{
		return collectibles.Length - GetNumberOfLocked ();
	}

	public void Save (bool reset = false)
	{
		// With reset, every flag is saved as false while the in-memory isUnlocked values stay as
		// they are.
		bool[] states = new bool[this.collectibles.Length];
		if (!reset) {
			for (int i = 0; i < states.Length; i++) {
				states [i] = this.collectibles [i].isUnlocked;
			}
		}
		
		FileStream file = File.Open (saveFile, FileMode.OpenOrCreate);
		BinaryWriter writer = new BinaryWriter (file);
		writer.Write (states.Length);
		foreach (bool state in states)
			writer.Write (state);
		writer.Flush ();
		file.Close ();
	}
	
	public void Load ()
	{
		if (File.Exists (saveFile)) {
			FileStream file = File.Open (saveFile, FileMode.Open);
			bool[] states = new bool[this.collectibles.Length];
			int count;
			try {
				BinaryReader reader = new BinaryReader (file);
				// Reads no more flags than there are collectibles; extra saved flags are ignored,
				// and entries beyond a shorter file keep their state.
				count = Mathf.Min (reader.ReadInt32 (), states.Length);
				for (int i = 0; i < count; i++) {
					states [i] = reader.ReadBoolean ();
				}
			} catch (System.Exception) {
				// Returning here skips applying states that were only partly read.
				return;
			} finally {
				file.Close ();
			}
			for (int i = 0; i < count; i++) {
				this.collectibles [i].isUnlocked = states [i];
			}
		}
	}

}

[System.Serializable]
public class Collectible{
	public string name;
	public Sprite sprite;
	public string flavorText;
	public bool isUnlocked;
}
