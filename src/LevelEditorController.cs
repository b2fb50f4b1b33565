using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Editor for 19x19 grid levels with two modes: browsing saved .drl files, and editing the tile map
/// that those files store.
/// </summary>
public class LevelEditorController : MonoBehaviour {

	/*
	 * Constants block
	 */

	//Interface statuses constants
	private const int STATUS_LEVELSELECT = 1;
	private const int STATUS_LEVELEDIT = 2;
	//Levels constants
	public const int LEVEL_SIZE = 19;
	/// <summary>
	/// Tiles are one world unit wide, and the grid is centred on the origin through GetEdgesOffset.
	/// </summary>
	public const float TILE_SIZE = 1f;
	//Tile types
	public const int TILE_EMPTY = 0;
	public const int TILE_SMALLPILLAR = 1;
	public const int TILE_BIGPILLAR_ORIGIN = 2;
	public const int TILE_MONSTERSPAWN = 3;
	public const int TILE_WAYPOINT = 4;
	public const int TILE_PLAYERSPAWN = 5;
	public const int TILE_CHEST = 6;
	public const int TILE_PORTAL = 7;
	/// <summary>
	/// Marks the three tiles a big pillar covers beyond its origin tile; these tiles have no object
	/// of their own.
	/// </summary>
	public const int TILE_BIGPILLAR_PART = 8;
	public const int TILE_COLLECTIBLE = 9;

	/*
	 * Global variables block
	 */

	private int status = STATUS_LEVELSELECT;

	private FileInfo[] savedLevelsList;
	/// <summary>
	/// selectedLevelNumber indexes savedLevelsList, while selectedLevelID is the number in the file
	/// name; an ID of 0 means a level that has not been saved yet.
	/// </summary>
	private int selectedLevelNumber;
	private int selectedLevelID; 
	private int[,] levelMap;

	private GameObject instrumentObject;
	private int instrumentObjectId;

	private GameObject selectorPanel;
	private GameObject editorPanel;

	public GameObject smallPillarSlotObject;
	public GameObject bigPillarSlotObject;
	public GameObject monsterSpawnObject;
	public GameObject wayPointObject;
	public GameObject playerSpawnObject;
	public GameObject chestSlotObject;
	public GameObject portalSlotObject;
	public GameObject collectibleSlotObject;

	//Only allows the level map type to be read from level files
	private class LevelMapBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			// Only the bare int[,] map can be deserialized; any other type in a file makes loading
			// throw rather than build objects.
			if (typeName == typeof(int[,]).FullName) {
				return typeof(int[,]);
			}
			throw new SerializationException("Unexpected type in level file: " + typeName);
		}
	}

	//Standard unity method, starts once
	void Start () {
		Time.timeScale = 1;
		levelMap = new int[LEVEL_SIZE,LEVEL_SIZE];
		savedLevelsList = new FileInfo[0];
		selectorPanel = GameObject.Find("SelectorPanel");
		editorPanel = GameObject.Find("EditorPanel");
		SwitchInterface(false);
		LoadLevelList();
	}

	//On the update step of the program cycle
	void Update () {
		// Update message box
		string curLevelName;
		if (selectedLevelID != 0) {
			curLevelName = selectedLevelID + ".drl";
		} else {
			curLevelName = "NEW!";
		}
		GameObject.Find("SelectedLevel").GetComponent<Text>().text = "Selected level: " + curLevelName;

		// Editors controls core
		if (status == STATUS_LEVELSELECT) {
			SelectorControl();
		} else if (status == STATUS_LEVELEDIT) {
			EditorControl();
		}
	}

	//Controls of the selectors interface
	private void SelectorControl() {
		//Return to main menu
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel(0);
		}
		//If we don't choose the level automatically choose 0 level
		if (selectedLevelID == 0 && savedLevelsList.Length > 0) {
			// Selects the first file on the list, so the selector never rests on an unsaved level
			// while files exist.
			selectedLevelID = GetLevelIDFromFile(savedLevelsList[0]);
			selectedLevelNumber = 0;
			LoadLevel();
		}
		//Move to previous levels
		if (Input.GetKeyDown(KeyCode.LeftArrow) && savedLevelsList.Length > 0) {
			selectedLevelNumber--;
			if (selectedLevelNumber < 0) {
				selectedLevelNumber = savedLevelsList.Length - 1;
			}
			selectedLevelID = GetLevelIDFromFile(savedLevelsList[selectedLevelNumber]);
			LoadLevel();
		}
		//Move to next levels
		if (Input.GetKeyDown(KeyCode.RightArrow) && savedLevelsList.Length > 0) {
			selectedLevelNumber++;
			if (selectedLevelNumber > savedLevelsList.Length - 1) {
				selectedLevelNumber = 0;
			}
			selectedLevelID = GetLevelIDFromFile(savedLevelsList[selectedLevelNumber]);
			LoadLevel();
		}
		//Create a new level
		if (Input.GetKeyDown(KeyCode.N)) {
			status = STATUS_LEVELEDIT;
			ClearLevel();
			// ID 0 makes the next save create a new file instead of overwriting the level that was
			// selected.
			selectedLevelNumber = selectedLevelID = 0;
			SwitchInterface(true);
		}
		//Edit a level if enter pressed
		if (Input.GetKeyDown(KeyCode.Return)) {
			status = STATUS_LEVELEDIT;
			SwitchInterface(true);
		}
	}

	//Controls of the editors interface
	private void EditorControl() {
		//If we press Escape return to level manager
		if (Input.GetKeyDown(KeyCode.Escape)) {
			status = STATUS_LEVELSELECT;
			SwitchInterface(false);
			LoadLevelList();
			// The preview object is destroyed so it does not stay on screen in selector mode; an
			// unsaved level is not reloaded because it has no file.
			Destroy(instrumentObject);
			if (selectedLevelID != 0) {
				LoadLevel();
			}
			return;
		}
		//If we press "S" save the level
		if (Input.GetKeyDown(KeyCode.S)) {
			SaveLevel();
			return;
		}
		//If we press "X" save the level with new ID 
		if (Input.GetKeyDown(KeyCode.X)) {
			// Clearing the ID makes SaveLevel pick max+1, which saves a copy under a new number; a
			// level that fails the check is not saved and gets its own ID back.
			int originalLevelID = selectedLevelID;
			selectedLevelID = 0;
			SaveLevel();
			if (selectedLevelID == 0) {
				selectedLevelID = originalLevelID;
			}
			return;
		}

		//If we use mouse button and same block was not placed yet
		if (Input.GetKeyDown(KeyCode.Mouse0)) {
			//Place a block if its object is created
			if (instrumentObject) {
				// The returns in this branch stop the same click from also being read as a
				// tool-switch key below.
				if (IsTileEmpty(GetTileUnderMouse())) {
					//If we try to place a big pillar where its surrounding tiles are not empty cancel the placing
					if (instrumentObjectId == TILE_BIGPILLAR_ORIGIN && !IsSurroundingTilesEmpty(GetTileUnderMouse())) {
						return;
					}
					GameObject placedObject = Instantiate(GetPrefabByTileID(instrumentObjectId), 
					                                      instrumentObject.transform.position,
					                                      instrumentObject.transform.rotation) as GameObject;
					placedObject.GetComponent<LevelEditorInstrumentBehaviour>().isPlaced = true;
					placedObject.transform.parent = GameObject.Find("LevelObjects").transform;
					SetTileType(GetTileUnderMouse(), instrumentObjectId);
				}
			} else {
				//Destroy block if we dont have a object selected
				ClearTile(GetTileUnderMouse());
			}
			return;
		}

		//Change the instrument with key presses
		if (Input.anyKeyDown) {
			//Try to parse the key to int, if success than we pressed a number key, else err
			int id;
			// Non-numeric input makes TryParse leave id at 0, which has no prefab, so any other
			// key drops the current tool and the next click erases.
			int.TryParse(Input.inputString,out id);
			instrumentObjectId = id;
			GameObject curPrefab = GetPrefabByTileID(id);
			//If successfuly got a prefab for the number create an object else destroy objects
			if (curPrefab) {
				Destroy(instrumentObject);
				instrumentObject = Instantiate(curPrefab);
			} else {
				Destroy(instrumentObject);
			}
		}

		//If we got an object after press make it follow a mouse
		if (instrumentObject) {
			instrumentObject.transform.position = GetTileCenter(GetTileUnderMouse());
		}
	}

	//Switch interface between editor and selector
	private void SwitchInterface(bool isToEdit) {
		editorPanel.SetActive(isToEdit ? true : false);
		selectorPanel.SetActive(isToEdit ? false : true);
	}

	//Get a prefab object according to given ID
	private GameObject GetPrefabByTileID(int id) {
		switch (id) {
			case TILE_SMALLPILLAR:
				return smallPillarSlotObject;
			case TILE_BIGPILLAR_ORIGIN:
				return bigPillarSlotObject;
			case TILE_CHEST:
				return chestSlotObject;
			case TILE_MONSTERSPAWN:
				return monsterSpawnObject;
			case TILE_PLAYERSPAWN:
				return playerSpawnObject;
			case TILE_PORTAL:
				return portalSlotObject;
			case TILE_WAYPOINT:
				return wayPointObject;
			case TILE_COLLECTIBLE:
				// Collectibles can only be placed when running inside the Unity editor.
				if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
					return collectibleSlotObject;
				} else {
					return null;
				}
		}
		return null;
	}

	//Methods for calculating of the tile under the mouse
	private Vector2 GetTileUnderMouse() {
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Shifts world coordinates by half the grid so that tile (0,0) is the lower-left corner.
		// For example, world x=-9.5 gives 0 and floor 0; x=0 gives 9.5, which is tile 9.
		mousePos += new Vector3(GetEdgesOffset(),GetEdgesOffset());
		mousePos /= TILE_SIZE;
		// Clamping sends clicks outside the grid to the nearest edge tile, so the array index
		// stays in range.
		float tileX = Mathf.Clamp(Mathf.Floor(mousePos.x),0,LEVEL_SIZE-1);
		float tileY = Mathf.Clamp(Mathf.Floor(mousePos.y),0,LEVEL_SIZE-1);
		return new Vector2(tileX,tileY);
	}
	private Vector3 GetTileCenter(Vector2 tile) {
		// For example, tile 0 gives -9.5+0+0.5 = -9, the centre of the leftmost tile.
		float posX = -GetEdgesOffset() + tile.x * TILE_SIZE + 0.5f;
		float posY = -GetEdgesOffset() + tile.y * TILE_SIZE + 0.5f;
		return new Vector2(posX,posY);
	}
	private Vector3 GetTileCenter(int x, int y) {
		return GetTileCenter(new Vector2(x,y));
	}
	//Size offset for all methods
	private float GetEdgesOffset() {
		return LEVEL_SIZE/2f;
	}

	//Set the static tile value on the 2D array array
	private void SetTileType(Vector2 tile, int newType) {
		levelMap[(int)tile.x,(int)tile.y] = newType;

		//If we place a big pillar origin set parts too
		if (newType == TILE_BIGPILLAR_ORIGIN) {
			SetTileType(tile+new Vector2(1,0),TILE_BIGPILLAR_PART);
			SetTileType(tile+new Vector2(0,1),TILE_BIGPILLAR_PART);
			SetTileType(tile+new Vector2(1,1),TILE_BIGPILLAR_PART);
		}
	}
	//Check if the tile is empty
	private bool IsTileEmpty(Vector2 tile) {
		if (levelMap[(int)tile.x,(int)tile.y] == TILE_EMPTY) {
			return true;
		} else {
			return false;
		}
	}

	//Check if x tile 1 is 2 tile 0 for the big pillar
	private bool IsSurroundingTilesEmpty(Vector2 tile){
		// A 2x2 pillar on the last row or column would reach past the array, so it is rejected.
		if (tile.x >= LEVEL_SIZE-1 || tile.y >= LEVEL_SIZE-1) {
			return false;
		}
		return IsTileEmpty(tile) && IsTileEmpty(tile+new Vector2(1,0)) && IsTileEmpty(tile+new Vector2(0,1)) && IsTileEmpty(tile+new Vector2(1,1));
	}

	//Destroy tile
	private void ClearTile(Vector2 tile) {
		//If we destroy a part of the big pillar do nothing
		if (levelMap[(int)tile.x,(int)tile.y] == TILE_BIGPILLAR_PART) {
			return;
		}
		//If we destroy a big pillar clear parts too
		if (levelMap[(int)tile.x,(int)tile.y] == TILE_BIGPILLAR_ORIGIN) {
			SetTileType(tile+new Vector2(1,0),TILE_EMPTY);
			SetTileType(tile+new Vector2(0,1),TILE_EMPTY);
			SetTileType(tile+new Vector2(1,1),TILE_EMPTY);
		}
		SetTileType(tile,TILE_EMPTY);
		foreach (Transform child in GameObject.Find("LevelObjects").transform) {
			// Objects are found by exact position match; big pillars are placed at their origin
			// tile's centre, so that centre is the one matched.
			if (child.position == GetTileCenter(tile)) {
				Destroy(child.gameObject);
			}
		}
	}

	/*
	 * Loading and saving levels
	 */

	//Loads all files in the savedLevels folder
	private void LoadLevelList() {
		savedLevelsList = GetFilesInSaveFolder();
	}

	//Load level by current ID
	private void LoadLevel() {
		ClearLevel();
		//Load a map array from file
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new LevelMapBinder();
		String filePath = GetSavePath() + selectedLevelID + ".drl";
		FileStream levelFile = File.Open(filePath,FileMode.Open);
		try {
			levelMap = formatter.Deserialize(levelFile) as int[,];
		} finally {
			levelFile.Close();
		}
		CreateObjectsFromMap();
	}
	//Cleans editor for a new level creation
	private void ClearLevel() {
		foreach (Transform child in GameObject.Find("LevelObjects").transform) {
			Destroy(child.gameObject);
		}
		for (int y = 0; y < LEVEL_SIZE; y++) {
			for (int x = 0; x < LEVEL_SIZE; x++) {
				levelMap[x,y] = TILE_EMPTY;
			}
		}
	}

	//Instantionate object from 2D array data
	private void CreateObjectsFromMap() {
		for (int y = 0; y < LEVEL_SIZE; y++) {
			for (int x = 0; x < LEVEL_SIZE; x++) {
				//We don't have GameObject for block 
				if (levelMap[x,y] == TILE_EMPTY || levelMap[x,y] == TILE_BIGPILLAR_PART) {
					continue;
				}
				GameObject newObject = Instantiate(GetPrefabByTileID(levelMap[x,y]));
				newObject.transform.position = GetTileCenter(x,y);
				newObject.GetComponent<LevelEditorInstrumentBehaviour>().isPlaced = true;
				newObject.transform.parent = GameObject.Find("LevelObjects").transform;
			}
		}
	}

	/// <summary>
	/// Saves the level.
	/// </summary>
	private void SaveLevel() {
		if (!CheckLevel()) {
			return;
		}
		BinaryFormatter formatter = new BinaryFormatter();
		String fileName;
		if (selectedLevelID == 0) {
			// Both calls scan the folder and return the same ID, since no file is written between
			// them.
			fileName = GetNewLevelID() + ".drl";
			selectedLevelID = GetNewLevelID();
		} else {
			fileName = selectedLevelID + ".drl";
		}
		String filePath = GetSavePath() + fileName;
		// OpenOrCreate does not truncate the file, so a shorter stream would leave old bytes at
		// the end.
		FileStream levelFile = File.Open(filePath, FileMode.OpenOrCreate);
		formatter.Serialize(levelFile, levelMap);
		levelFile.Close();
		Singleton<FloatingMessage>.Instance.Launch("Level " + fileName + " successfuly saved!", false);
	}

	/// <summary>
	/// Checks the level for theminimum required blocks.
	/// </summary>
	/// <returns><c>true</c>, if level was checked, <c>false</c> otherwise.</returns>
	private bool CheckLevel() {
		//Variables for number of cuurent dots on map
		int playerSpawns = 0;
		//Monster spawn count
		int monsterSpawns = 0;
		int portalCount = 0;
		int chestCount = 0;
		//Check the map
		foreach (int tileType in levelMap) {
			switch (tileType) {
			case TILE_PLAYERSPAWN:
				playerSpawns++;
				break;
			case TILE_MONSTERSPAWN:
				monsterSpawns++;
				break;
			case TILE_PORTAL:
				portalCount++;
				break;
			case TILE_CHEST:
				chestCount++;
				break;
			}
		}

		//If we don't have player spawns throw an error
		if (playerSpawns != 1) {
			Singleton<FloatingMessage>.Instance.Launch("There must be exactly one PlayerSpawn!", true);
			return false;
		}
		//If we don't have portal slot throw an error
		if (portalCount != 1) {
			Singleton<FloatingMessage>.Instance.Launch("There must be exactly one PortalSlot!", true);
			return false;
		}
		//If we don't have chest slot throw an error
		if (chestCount < 1) {
			Singleton<FloatingMessage>.Instance.Launch("There must be at least one ChestSlot!", true);
			return false;
		}
		//If we don't have at least 6 monsters spawn points throw an error
		if (monsterSpawns < 6) {
			Singleton<FloatingMessage>.Instance.Launch("There must be at least six MonsterSpawns!", true);
			return false;
		}
		return true;
	}

	// Searches for new ID in saved levels (max)
	private int GetNewLevelID() {
		int newLevelID = 1;
		foreach (FileInfo levelFile in GetFilesInSaveFolder()) {
			string[] nameParts = levelFile.Name.Split('.');
			// The new ID is one more than the largest number found, so IDs with gaps are not
			// reused.
			if (newLevelID <= int.Parse(nameParts[0])) {
				newLevelID = int.Parse(nameParts[0]) + 1;
			}
		}
		return newLevelID;
	}

	// Parses a file name and returns its level ID
	private int GetLevelIDFromFile(FileInfo file) {
		string[] nameParts = file.Name.Split('.');
		if (nameParts.Length == 2 && nameParts[1] == "drl") {
			// We got the level file
			return int.Parse(nameParts[0]);
		}
		// If not, returning 0
		return 0;
	}

	// Returns the path to saved levels directory
	private string GetSavePath() {
		string savePathFolder;
		if (IsOnEditor()) {
			// Editor builds save into the Standart folder and player builds into Custom, so each
			// works on its own set of levels.
			savePathFolder = "Standart";
		} else {
			savePathFolder = "Custom";
		}
		return(Application.streamingAssetsPath + "/Levels/" + savePathFolder + "/");
	}

	// Returs all level savings
	private FileInfo[] GetFilesInSaveFolder () {
		FileInfo[] allFiles = new DirectoryInfo(GetSavePath()).GetFiles();
		List<FileInfo> allLevels = new List<FileInfo>();
		foreach (FileInfo curFile in allFiles) {
			string[] nameParts = curFile.Name.Split('.');
			if (nameParts.Length == 2 && nameParts[1] == "drl") {
				// We got the level file
				allLevels.Add(curFile);
			}
		}
		return allLevels.ToArray();
	}

	// Returns if we are on the editor in Unity
	private bool IsOnEditor() {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			return true;
		}
		return false;
	}

}
