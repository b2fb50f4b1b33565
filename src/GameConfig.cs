using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Settings of the menu: the character picked in GameConfigPanel for this session and the SFX
/// volume, which is kept between sessions in config.drs.
/// </summary>
public class GameConfig : Singleton<GameConfig> {
	public GameObject player;

	/// <summary>
	/// 0 to 1, multiplied into every VolumeControl's volume; the settings slider sets it.
	/// </summary>
	public float SFXVolume { get; set; } = 1f;

	private string saveFile;

	[System.Serializable]
	public class ConfigSave {
		public float sfxVolume;
	}

	void Awake() {
		saveFile = Application.persistentDataPath + "/config.drs";
		Load();
	}

	public void Save() {
		ConfigSave save = new ConfigSave();
		save.sfxVolume = SFXVolume;
		var formatter = new BinaryFormatter();
		var fileStream = File.Open(saveFile, FileMode.Create);
		formatter.Serialize(fileStream, save);
		fileStream.Close();
	}

	void Load() {
		if (File.Exists(saveFile)) {
			var formatter = new BinaryFormatter();
			var fileStream = File.Open(saveFile, FileMode.Open);
			ConfigSave save = formatter.Deserialize(fileStream) as ConfigSave;
			fileStream.Close();
			SFXVolume = save.sfxVolume;
		}
	}
}
