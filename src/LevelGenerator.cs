using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Builds levels from the editor's .drl maps: pillars, waypoints, chests, the portal, the run's
/// player and enemies, the collectible and the traps. Also builds the vault.
/// </summary>
public class LevelGenerator : Singleton<LevelGenerator> {

	public GameObject smallPillarObject;
	public GameObject bigPillarObject;
	public GameObject wayPointObject;
	public GameObject chestObject;
	public GameObject collectibleObject;
	public GameObject[] enemies;
	public float collectibleDistance = 0.5f;

	private List<int[,]> maps;
	private List<int[,]> collectibleMaps;
	private int[,] map;

	private List<GameObject> levelObjects = new List<GameObject>();
	private List<GameObject> chests = new List<GameObject>();
	private List<GameObject> runEnemies = new List<GameObject>();
	private GameObject player;

	private List<Vector3> monsterSpawns;
	private List<Vector3> chestSlots;
	private List<Vector3> collectibleSlots;

	private Collectible collectible;
	private GameObject placedCollectible;

	//Only allows the level map type to be read from level files, as the level editor does
	private class LevelMapBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			if (typeName == typeof(int[,]).FullName) {
				return typeof(int[,]);
			}
			throw new SerializationException("Unexpected type in level file: " + typeName);
		}
	}

	void FixedUpdate () {
		// The collectible is taken by walking onto it.
		if (placedCollectible && !Singleton<GameController>.Instance.isControlDisabled() &&
			Vector2.Distance(player.transform.position, placedCollectible.transform.position) < collectibleDistance) {
			Singleton<CollectibleHelper>.Instance.Unlock(collectible);
			Singleton<MainMenu>.Instance.ShowVaultPanel(collectible);
			Singleton<BillboardBehaviour>.Instance.collectibleThisLevel = true;
			Singleton<GameController>.Instance.expForThisRun += Singleton<ProgressionHelper>.Instance.expForCollectible;
			Destroy(placedCollectible);
			placedCollectible = null;
		}
	}

	public void GenerateLevel(bool collectibleLevel) {
		if (maps == null) {
			LoadMaps();
		}
		List<int[,]> pool = (collectibleLevel && collectibleMaps.Count > 0) ? collectibleMaps : maps;
		map = pool[UnityEngine.Random.Range(0, pool.Count)];
		BuildMap();

		// A second chest by the stage's chance, when the map has a second slot. The run's chests are
		// reset and moved on; a chest not needed on this level is hidden.
		int chestCount = Mathf.Min(chestSlots.Count, (UnityEngine.Random.Range(0, 100) < Singleton<StageHelper>.Instance.GetCurrentStage().doubleChestChance) ? 2 : 1);
		for (int i = 0; i < chests.Count || i < chestCount; i++) {
			if (i >= chestCount) {
				chests[i].SetActive(false);
			} else if (i == chests.Count) {
				chests.Add(Instantiate(chestObject, TakeRandom(chestSlots), Quaternion.identity) as GameObject);
			} else {
				chests[i].transform.position = TakeRandom(chestSlots);
				chests[i].SetActive(true);
				chests[i].GetComponent<ChestBehaviour>().Reset();
			}
		}

		// The run's enemies are made on its first level and carried on to the next ones.
		if (runEnemies.Count == 0) {
			foreach (GameObject enemy in enemies) {
				if (Singleton<ProgressionHelper>.Instance.IsUnlocked(enemy.GetComponent<EnemyBehaviour>().unlock)) {
					runEnemies.Add(Instantiate(enemy) as GameObject);
				}
			}
		}
		List<Vector3> spawns = new List<Vector3>();
		foreach (GameObject enemy in runEnemies) {
			if (spawns.Count == 0) {
				spawns.AddRange(monsterSpawns);
			}
			enemy.transform.position = TakeRandom(spawns);
		}

		if (collectibleLevel && collectibleSlots.Count > 0) {
			collectible = Singleton<CollectibleHelper>.Instance.GetLockedCollectible();
			placedCollectible = PlaceCollectible(collectible, TakeRandom(collectibleSlots));
		}

		Singleton<TrapsHelper>.Instance.GenerateTraps(map);
	}

	public void GenerateVault() {
		List<Collectible> unlocked = new List<Collectible>();
		foreach (Collectible c in Singleton<CollectibleHelper>.Instance.collectibles) {
			if (c.isUnlocked) {
				unlocked.Add(c);
			}
		}
		// An empty room: the player at the bottom, the portal at the top, the collectibles in rows
		// of eight between them.
		map = new int[LevelEditorController.LEVEL_SIZE, LevelEditorController.LEVEL_SIZE];
		map[9, 2] = LevelEditorController.TILE_PLAYERSPAWN;
		map[9, 16] = LevelEditorController.TILE_PORTAL;
		for (int i = 0; i < unlocked.Count; i++) {
			map[2 + i % 8 * 2, 12 - i / 8 * 2] = LevelEditorController.TILE_COLLECTIBLE;
		}
		BuildMap();
		for (int i = 0; i < unlocked.Count; i++) {
			PlaceCollectible(unlocked[i], collectibleSlots[i]);
		}
	}

	/// <summary>
	/// Clears the level and the run's player, chests and enemies, so the next GenerateLevel starts
	/// a fresh run; the portal goes back to portalPosition.
	/// </summary>
	public void RebuildLevel(Vector3 portalPosition, float duration) {
		ClearLevelObjects();
		foreach (GameObject o in chests) {
			Destroy(o);
		}
		foreach (GameObject o in runEnemies) {
			Destroy(o);
		}
		chests.Clear();
		runEnemies.Clear();
		Destroy(player);
		player = null;
		Singleton<PortalBehaviour>.Instance.transform.position = portalPosition;
	}

	public Vector3 GetRandomEmptyTilePosition(Vector3 from) {
		int fromX = Mathf.FloorToInt((from.x + GetEdgesOffset()) / LevelEditorController.TILE_SIZE);
		int fromY = Mathf.FloorToInt((from.y + GetEdgesOffset()) / LevelEditorController.TILE_SIZE);
		List<Vector3> tiles = new List<Vector3>();
		for (int y = 0; y < LevelEditorController.LEVEL_SIZE; y++) {
			for (int x = 0; x < LevelEditorController.LEVEL_SIZE; x++) {
				if (map[x, y] == LevelEditorController.TILE_EMPTY && (x != fromX || y != fromY)) {
					tiles.Add(GetTileCenter(x, y));
				}
			}
		}
		return tiles[UnityEngine.Random.Range(0, tiles.Count)];
	}

	// Reads every level file of the Standart and Custom folders, where the level editor saves them
	private void LoadMaps() {
		maps = new List<int[,]>();
		collectibleMaps = new List<int[,]>();
		foreach (string folder in new string[] {"Standart", "Custom"}) {
			DirectoryInfo dir = new DirectoryInfo(Application.streamingAssetsPath + "/Levels/" + folder + "/");
			if (!dir.Exists) {
				continue;
			}
			foreach (FileInfo file in dir.GetFiles()) {
				string[] nameParts = file.Name.Split('.');
				if (nameParts.Length != 2 || nameParts[1] != "drl") {
					continue;
				}
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new LevelMapBinder();
				FileStream levelFile = File.Open(file.FullName, FileMode.Open);
				int[,] levelMap = formatter.Deserialize(levelFile) as int[,];
				levelFile.Close();
				maps.Add(levelMap);
				foreach (int tile in levelMap) {
					if (tile == LevelEditorController.TILE_COLLECTIBLE) {
						collectibleMaps.Add(levelMap);
						break;
					}
				}
			}
		}
	}

	// Lays out the current map: pillars and waypoints under "Objects", the portal and the player;
	// the other slots are collected for the caller
	private void BuildMap() {
		ClearLevelObjects();
		monsterSpawns = new List<Vector3>();
		chestSlots = new List<Vector3>();
		collectibleSlots = new List<Vector3>();
		Vector3 playerSpawn = Vector3.zero;
		for (int y = 0; y < LevelEditorController.LEVEL_SIZE; y++) {
			for (int x = 0; x < LevelEditorController.LEVEL_SIZE; x++) {
				Vector3 position = GetTileCenter(x, y);
				switch (map[x, y]) {
				case LevelEditorController.TILE_SMALLPILLAR:
					PlaceObject(smallPillarObject, position);
					break;
				case LevelEditorController.TILE_BIGPILLAR_ORIGIN:
					// Placed at its origin tile's centre, as the level editor does.
					PlaceObject(bigPillarObject, position);
					break;
				case LevelEditorController.TILE_WAYPOINT:
					PlaceObject(wayPointObject, position);
					break;
				case LevelEditorController.TILE_MONSTERSPAWN:
					monsterSpawns.Add(position);
					break;
				case LevelEditorController.TILE_CHEST:
					chestSlots.Add(position);
					break;
				case LevelEditorController.TILE_COLLECTIBLE:
					collectibleSlots.Add(position);
					break;
				case LevelEditorController.TILE_PLAYERSPAWN:
					playerSpawn = position;
					break;
				case LevelEditorController.TILE_PORTAL:
					Singleton<PortalBehaviour>.Instance.transform.position = position;
					break;
				}
			}
		}

		// The chosen character is made once per run.
		if (!player) {
			player = Instantiate(Singleton<GameConfig>.Instance.player, playerSpawn, Quaternion.identity) as GameObject;
		} else {
			player.transform.position = playerSpawn;
		}

		// The first level of a launch is built without GameController.UpdateTileSet, so the stage's
		// tile set is set here.
		foreach (LevelObjectBehaviour o in GameObject.Find("Objects").GetComponentsInChildren<LevelObjectBehaviour>()) {
			o.ChangeTileSet(Singleton<StageHelper>.Instance.GetCurrentStage().tileSetId);
		}
	}

	private void ClearLevelObjects() {
		foreach (GameObject o in levelObjects) {
			Destroy(o);
		}
		levelObjects.Clear();
		placedCollectible = null;
	}

	private GameObject PlaceObject(GameObject prefab, Vector3 position) {
		GameObject newObject = Instantiate(prefab, position, Quaternion.identity) as GameObject;
		newObject.transform.SetParent(GameObject.Find("Objects").transform);
		levelObjects.Add(newObject);
		return newObject;
	}

	private GameObject PlaceCollectible(Collectible c, Vector3 position) {
		GameObject newObject = PlaceObject(collectibleObject, position);
		newObject.name = c.name;
		newObject.GetComponentInChildren<SpriteRenderer>().sprite = c.sprite;
		return newObject;
	}

	private Vector3 TakeRandom(List<Vector3> list) {
		int i = UnityEngine.Random.Range(0, list.Count);
		Vector3 item = list[i];
		list.RemoveAt(i);
		return item;
	}

	private Vector3 GetTileCenter(int x, int y) {
		return new Vector3(-GetEdgesOffset() + x * LevelEditorController.TILE_SIZE + 0.5f, -GetEdgesOffset() + y * LevelEditorController.TILE_SIZE + 0.5f);
	}

	private float GetEdgesOffset() {
		return LevelEditorController.LEVEL_SIZE / 2f;
	}
}
