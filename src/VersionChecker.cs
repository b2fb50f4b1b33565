using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class VersionChecker : MonoBehaviour {
	public string currentVersion;
	private string saveVersion;
	private string saveFile;

	/// <summary>
	/// A missing or mismatched version file deletes the collectibles and progression saves, then
	/// writes the current version. File.Delete does nothing when a file is absent.
	/// </summary>
	void Awake() {
		saveFile = Application.persistentDataPath + "/version.drs";

		if (CheckSave()) {
			Debug.Log("Save version " + saveVersion + " is ok!");
		} else {
			Debug.Log("Save version " + saveVersion + " is outdated!");
			File.Delete(Application.persistentDataPath + "/collectibles.drs");
			File.Delete(Application.persistentDataPath + "/progression.drs");
			Save();
		}
	}

	public void Save() {
		BinaryFormatter bf = new BinaryFormatter();
		// FileMode.Create overwrites any existing version file.
		FileStream file = File.Open(saveFile, FileMode.Create);
		bf.Serialize(file, currentVersion);
		file.Close();
	}

	public bool CheckSave() {
		saveVersion = string.Empty;
		if (File.Exists(saveFile)) {
			BinaryFormatter bf = new BinaryFormatter();
			// The version file only ever holds a string; refuse any other type
			bf.Binder = new StringOnlyBinder();
			FileStream file = File.Open(saveFile, FileMode.Open);
			// A result that is not a string becomes null, and a corrupt file or another type leaves
			// saveVersion empty; neither matches currentVersion.
			try {
				saveVersion = bf.Deserialize(file) as string;
			} catch (System.Exception) {
			} finally {
				file.Close();
			}
		}
		
		// A missing file leaves saveVersion empty before the comparison.
		return saveVersion == currentVersion; 
	}

	private sealed class StringOnlyBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName) {
			throw new SerializationException("Unexpected type in version file: " + typeName);
		}
	}
}
