/*
 * Keeps an integer progress value per achievement name and stores the whole list in a binary file
 * in the persistent data folder. Start creates the event and the list, sets the file path and then
 * loads. UpdateRecord finds or creates a record by name, sets its progress and rewrites the file.
 * The file holds a record count followed by name and progress pairs, and Load reads that same
 * layout back.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.IO;

public class StatisticsEvent : UnityEvent<Metric> { }

public class AchievementHelper : Singleton<AchievementHelper>
{
	public StatisticsEvent statisticsEvent;
	public List<AchievementRecord> achievementRecords;
	private string saveFile;

	void Start ()
	{
		statisticsEvent = new StatisticsEvent ();
		achievementRecords = new List<AchievementRecord> ();

		saveFile = Application.persistentDataPath + "/achievements.drs";
		Load ();
	}

	public void UpdateRecord (string name, int progress)
	{
		// FindRecordByName creates a missing record here, so an unknown name adds a new entry
		// instead of returning null.
		var record = FindRecordByName (name);
		record.progress = progress;
		Save ();
	}

	/// <summary>
	/// Searches in order and returns the first exact name match, so if a loaded file held duplicate
	/// names, only the first would be found.
	/// </summary>
	private AchievementRecord FindRecordByName (string name, bool orCreate = true)
	{
		foreach (AchievementRecord record in achievementRecords) {
			if (record.name == name)
				return record;
		}

		if (orCreate) {
			var newRecord = new AchievementRecord (name);
			achievementRecords.Add (newRecord);
			return newRecord;
		} else {
			return null;
		}
	}

	void Reset ()
	{
		achievementRecords.Clear ();
	}

	public AchievementRecord GetAchievementRecord (string name)
	{
		// Passes false, so asking for an unknown name returns null and adds no empty record.
		return FindRecordByName (name, false);
	}

	public void Save (bool reset = false)
	{
		if (reset)
			Reset ();

		FileStream file = File.Open (saveFile, FileMode.OpenOrCreate);
		BinaryWriter writer = new BinaryWriter (file);
		writer.Write (achievementRecords.Count);
		foreach (AchievementRecord record in achievementRecords) {
			writer.Write (record.name ?? "");
			writer.Write (record.progress);
		}
		writer.Flush ();
		file.Close ();
	}

	public void Load ()
	{
		if (File.Exists (saveFile)) {
			FileStream file = File.Open (saveFile, FileMode.Open);
			try {
				BinaryReader reader = new BinaryReader (file);
				int count = reader.ReadInt32 ();
				var records = new List<AchievementRecord> ();
				for (int i = 0; i < count; i++) {
					var record = new AchievementRecord (reader.ReadString ());
					record.progress = reader.ReadInt32 ();
					records.Add (record);
				}
				// The list is swapped in only after every record has been read, so a truncated or
				// unreadable file leaves the current records unchanged.
				achievementRecords = records;
			} catch (System.Exception) {
			} finally {
				file.Close ();
			}
		}
	}
}
