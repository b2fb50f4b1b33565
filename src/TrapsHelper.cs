/*
 * Places traps and torches on a generated level grid. GenerateTraps scans every tile and asks each
 * CanBePlaced check which orientations fit, collecting candidates per trap kind. It then places up
 * to the current stage's limit of each kind at random candidates, in the order axes, spears,
 * darts, spike lines, torches. IsWallTile and IsEmptyTile classify tiles and treat the area
 * outside the grid as wall, and GetPositionByTile turns tile coordinates into world positions
 * centred on the origin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds a candidate tile and the orientation indices that fit there; a check returns it only when
/// at least one orientation fits.
/// </summary>
public class TrapVariants {
	public int x;
	public int y;
	public List<int> variants;

	public TrapVariants(int _x, int _y) {
		x = _x;
		y = _y;
		variants = new List<int>();
	}

	public bool IsAvailable() {
		return variants.Count != 0 ? true : false;
	}
}

public class TrapsHelper : Singleton<TrapsHelper> {
	/// <summary>
	/// The map passed to GenerateTraps is indexed map[x, y] and must be at least this size in both
	/// dimensions.
	/// </summary>
	private const int GRID_SIZE = LevelEditorController.LEVEL_SIZE;

	private int[,] map;

	public GameObject axeTrap;
	private List<TrapVariants> axeLocations;

	public GameObject spearTrap;
	private List<TrapVariants> spearLocations;

	public GameObject dartTrap;
	private List<TrapVariants> dartLocations;

	public GameObject spikesTrap;
	private List<TrapVariants> spikesLocations;
	/// <summary>
	/// Records tiles that already hold a spike, so crossing or overlapping lines place only one
	/// spike per tile.
	/// </summary>
	private List<Vector2> placedSpikes;

	public GameObject torch;
	private List<TrapVariants> torchLocations;

	public void GenerateTraps(int[,] _map) {
		var timeRegister = Time.realtimeSinceStartup;

		map = _map;

		axeLocations = new List<TrapVariants>();
		spearLocations = new List<TrapVariants>();
		dartLocations = new List<TrapVariants>();
		torchLocations = new List<TrapVariants>();
		spikesLocations = new List<TrapVariants>();
		placedSpikes = new List<Vector2>();

		for (var i = 0; i < GRID_SIZE; i ++) {
			for (var j = 0; j < GRID_SIZE; j ++) {
				var axeLoc = AxeCanBePlaced(i, j);
				if (axeLoc != null) axeLocations.Add(axeLoc);

				var spearLoc = SpearCanBePlaced(i, j);
				if (spearLoc != null) spearLocations.Add(spearLoc);

				var torchLoc = TorchCanBePlaced(i, j);
				if (torchLoc != null) torchLocations.Add(torchLoc);

				var dartLoc = DartCanBePlaced(i, j);
				if (dartLoc != null) dartLocations.Add(dartLoc);

				var spikeLoc = SpikesCanBePlaced(i, j);
				if (spikeLoc != null) spikesLocations.Add(spikeLoc);
			}
		}

		// Min keeps the count within the candidates, which PlaceTraps needs because it removes one
		// per placement. Candidate lists are kept per kind, so one tile can receive more than one
		// kind.
		var axeCount = Mathf.Min(StageHelper.Instance.GetCurrentStage().maxAxeCount, axeLocations.Count);
		PlaceTraps(axeTrap, axeCount, axeLocations);

		var spearCount = Mathf.Min(StageHelper.Instance.GetCurrentStage().maxSpearCount, spearLocations.Count);
		PlaceTraps(spearTrap, spearCount, spearLocations);

		var dartCount = Mathf.Min(StageHelper.Instance.GetCurrentStage().maxDartCount, dartLocations.Count);
		PlaceTraps(dartTrap, dartCount, dartLocations);

		PlaceSpikes();

		PlaceTorches();

		Debug.Log("Trap generation duration: " + (Time.realtimeSinceStartup - timeRegister).ToString("0.0000") + "s");
	}

	public void PlaceTraps(GameObject trap, int count, List<TrapVariants> locations) {
		for (var i = 0; i < count; i++) {
			// Removing the pick draws without replacement, so no tile gets two traps of this kind.
			var trapPlace = locations[UnityEngine.Random.Range(0, locations.Count)];
			locations.Remove(trapPlace);

			var variant = trapPlace.variants[UnityEngine.Random.Range(0, trapPlace.variants.Count)];
			// Each variant step adds another 90 degree clockwise turn about z.
			GameObject.Instantiate(trap, GetPositionByTile(trapPlace.x, trapPlace.y), Quaternion.Euler(new Vector3(0, 0, -90 * variant)));
		}
	}

	public void PlaceSpikes() {
		var max = Mathf.Min(StageHelper.Instance.GetCurrentStage().maxSpikeLineCount, spikesLocations.Count);
		for (var i = 0; i < max; i++) {
			var trapPlace = spikesLocations[UnityEngine.Random.Range(0, spikesLocations.Count)];
			spikesLocations.Remove(trapPlace);

			var variant = trapPlace.variants[UnityEngine.Random.Range(0, trapPlace.variants.Count)];
			// Variant 0 runs the line vertically (up, then down) and variant 1 horizontally; both
			// start on the chosen tile.
			if (variant == 0) {
				ContinueSpikeLine(trapPlace.x, trapPlace.y, 0);
				ContinueSpikeLine(trapPlace.x, trapPlace.y, 2);
			} else {
				ContinueSpikeLine(trapPlace.x, trapPlace.y, 1);
				ContinueSpikeLine(trapPlace.x, trapPlace.y, 3);
			}
		}
	}

	private void ContinueSpikeLine(int x, int y, int dir) {
		// Out-of-grid tiles count as walls, so the recursion stops at the grid edge at the latest.
		if (IsWallTile(x, y)) {
			return;
		}

		// Lines pass over any non-wall tile, including chests and spawn points that IsEmptyTile
		// rejects.
		if (!placedSpikes.Contains(new Vector2(x, y))) {
			GameObject.Instantiate(spikesTrap, GetPositionByTile(x, y), Quaternion.Euler(0, 0, 0));
			placedSpikes.Add(new Vector2(x, y));
		}

		switch (dir) {
			case 0:
				ContinueSpikeLine(x, y + 1, dir);
				break;
			case 1:
				ContinueSpikeLine(x + 1, y, dir);
				break;
			case 2:
				ContinueSpikeLine(x, y - 1, dir);
				break;
			case 3:
				ContinueSpikeLine(x - 1, y, dir);
				break;
		}
	}

	public void PlaceTorches() {
		var max = Mathf.Min(StageHelper.Instance.GetCurrentStage().maxTorchCount, torchLocations.Count);
		for (var i = 0; i < max; i++) {
			var trapPlace = torchLocations[UnityEngine.Random.Range(0, torchLocations.Count)];
			torchLocations.Remove(trapPlace);

			var variant = trapPlace.variants[UnityEngine.Random.Range(0, trapPlace.variants.Count)];

			GameObject flame = Instantiate(torch, GetPositionByTile(trapPlace.x, trapPlace.y), transform.rotation) as GameObject;
			// Variant 1 mirrors the torch horizontally for a wall whose open side is at -x.
			flame.transform.localScale = new Vector3(variant == 0 ? 1 : -1, 1, 1);
		}
	}

	public TrapVariants SpearCanBePlaced(int x, int y) {
		if (!IsWallTile(x, y)) {
			return null;
		}

		TrapVariants ret = new TrapVariants(x, y);

		// A spear needs two empty tiles in front and a wall behind; the variants face +x, -y, -x,
		// +y in turn, which matches the clockwise rotation in PlaceTraps.
		if (IsEmptyTile(x + 1, y) && IsEmptyTile(x + 2, y) && IsWallTile(x - 1, y)) {
			ret.variants.Add(0);
		}
		if (IsEmptyTile(x, y - 1) && IsEmptyTile(x, y - 2) && IsWallTile(x, y + 1)) {
			ret.variants.Add(1);
		}
		if (IsEmptyTile(x - 1, y) && IsEmptyTile(x - 2, y) && IsWallTile(x + 1, y)) {
			ret.variants.Add(2);
		}
		if (IsEmptyTile(x, y + 1) && IsEmptyTile(x, y + 2) && IsWallTile(x, y - 1)) {
			ret.variants.Add(3);
		}

		return ret.IsAvailable() ? ret : null;
	}

	public TrapVariants AxeCanBePlaced(int x, int y) {
		if (!IsWallTile(x, y)) {
			return null;
		}

		TrapVariants ret = new TrapVariants(x, y);

		// An axe sits on a wall corner: each variant needs two neighbours and the diagonal between
		// them empty and the opposite two neighbours wall, going through the quadrants (-x,+y),
		// (+x,+y), (+x,-y), (-x,-y).
		if (IsEmptyTile(x - 1, y) && IsEmptyTile(x, y + 1) && IsEmptyTile(x - 1, y + 1) &&
			IsWallTile(x + 1, y) && IsWallTile(x, y - 1)) {
			ret.variants.Add(0);
		}
		if (IsEmptyTile(x, y + 1) && IsEmptyTile(x + 1, y) && IsEmptyTile(x + 1, y + 1) &&
			IsWallTile(x - 1, y) && IsWallTile(x, y - 1)) {
			ret.variants.Add(1);
		}
		if (IsEmptyTile(x, y - 1) && IsEmptyTile(x + 1, y) && IsEmptyTile(x + 1, y - 1) &&
			IsWallTile(x - 1, y) && IsWallTile(x, y + 1)) {
			ret.variants.Add(2);
		}
		if (IsEmptyTile(x, y - 1) && IsEmptyTile(x - 1, y) && IsEmptyTile(x - 1, y - 1) &&
			IsWallTile(x + 1, y) && IsWallTile(x, y + 1)) {
			ret.variants.Add(3);
		}

		return ret.IsAvailable() ? ret : null;
	}

	public TrapVariants DartCanBePlaced(int x, int y) {
		if (!IsWallTile(x, y)) {
			return null;
		}

		TrapVariants ret = new TrapVariants(x, y);

		// A dart needs five empty in-grid tiles in a line; no wall behind is required.
		if (IsEmptyTile(x + 1, y) && IsEmptyTile(x + 2, y) && IsEmptyTile(x + 3, y) && IsEmptyTile(x + 4, y) && IsEmptyTile(x + 5, y)) {
			ret.variants.Add(0);
		}
		if (IsEmptyTile(x, y - 1) && IsEmptyTile(x, y - 2) && IsEmptyTile(x, y - 3) && IsEmptyTile(x, y - 4) && IsEmptyTile(x, y - 5)) {
			ret.variants.Add(1);
		}
		if (IsEmptyTile(x - 1, y) && IsEmptyTile(x - 2, y) && IsEmptyTile(x - 3, y) && IsEmptyTile(x - 4, y) && IsEmptyTile(x - 5, y)) {
			ret.variants.Add(2);
		}
		if (IsEmptyTile(x, y + 1) && IsEmptyTile(x, y + 2) && IsEmptyTile(x, y + 3) && IsEmptyTile(x, y + 4) && IsEmptyTile(x, y + 5)) {
			ret.variants.Add(3);
		}

		return ret.IsAvailable() ? ret : null;
	}

	public TrapVariants SpikesCanBePlaced(int x, int y) {
		if (!IsEmptyTile(x, y)) {
			return null;
		}

		TrapVariants ret = new TrapVariants(x, y);

		// Variant 0 fits when the x neighbours are not walls and the tile is the middle of a
		// vertical gap 1, 3, 5 or 7 tiles wide between walls; for example, walls at y+2 and y-2
		// with y+1 and y-1 empty give a 3-tile gap.
		if (!IsWallTile(x + 1, y) && !IsWallTile(x - 1, y)) {
			if (IsWallTile(x, y + 1) && IsWallTile (x, y - 1)) {
				ret.variants.Add(0);
			} else if (IsEmptyTile(x, y + 1) && IsEmptyTile(x, y - 1)) {
				if (IsWallTile(x, y + 2) && IsWallTile(x, y - 2)) {
					ret.variants.Add(0);
				} else if (IsEmptyTile(x, y + 2) && IsEmptyTile(x, y - 2)) {
					if (IsWallTile(x, y + 3) && IsWallTile(x, y - 3)) {
						ret.variants.Add(0);
					} else if (IsEmptyTile(x, y + 3) && IsEmptyTile(x, y - 3) && IsWallTile(x, y + 4) && IsWallTile(x, y - 4)) {
						ret.variants.Add(0);
					}
				}
			}
		}

		// Runs the same test turned 90 degrees for a horizontal line, variant 1.
		if (!IsWallTile(x, y + 1) && !IsWallTile(x, y - 1)) {
			if (IsWallTile(x + 1, y) && IsWallTile(x - 1, y)) {
				ret.variants.Add(1);
			} else if (IsEmptyTile(x + 1, y) && IsEmptyTile(x - 1, y)) {
				if (IsWallTile(x + 2, y) && IsWallTile(x - 2, y)) {
					ret.variants.Add(1);
				} else if (IsEmptyTile(x + 2, y) && IsEmptyTile(x - 2, y)) {
					if (IsWallTile(x + 3, y) && IsWallTile(x - 3, y)) {
						ret.variants.Add(1);
					} else if (IsEmptyTile(x + 3, y) && IsEmptyTile(x - 3, y) && IsWallTile(x + 4, y) && IsWallTile(x - 4, y)) {
						ret.variants.Add(1);
					}
				}
			}
		}

		return ret.IsAvailable() ? ret : null;
	}

	public TrapVariants TorchCanBePlaced(int x, int y) {
		if (!IsWallTile(x, y)) {
			return null;
		}

		TrapVariants ret = new TrapVariants(x, y);

		// A torch needs an empty tile beside the wall and that tile's +y neighbour empty too;
		// variant 0 opens to +x and variant 1 to -x.
		if (IsEmptyTile(x + 1, y) && IsEmptyTile(x + 1, y + 1)) {
			ret.variants.Add(0);
		}
		if (IsEmptyTile(x - 1, y) && IsEmptyTile(x - 1, y + 1)) {
			ret.variants.Add(1);
		}

		return ret.IsAvailable() ? ret : null;
	}

	/* Checkers - can the trap be placed there or not */

	private bool IsWallTile(int x, int y) {
		// Outside the grid counts as wall, so the grid edge behaves like a wall.
		if (x < 0 || y < 0 || x >= GRID_SIZE || y >= GRID_SIZE) {
			return true;
		}

		switch (map[x, y]) {
			case LevelEditorController.TILE_SMALLPILLAR:
			case LevelEditorController.TILE_BIGPILLAR_ORIGIN:
			case LevelEditorController.TILE_BIGPILLAR_PART:
				return true;
			default:
				return false;
		}
	}

	private bool IsEmptyTile(int x, int y) {
		if (x < 0 || y < 0 || x >= GRID_SIZE || y >= GRID_SIZE) {
			return false;
		}

		// A tile can be neither wall nor empty, such as a chest or a spawn point, and then it
		// fails both checks.
		switch (map[x, y]) {
			case LevelEditorController.TILE_SMALLPILLAR:
			case LevelEditorController.TILE_BIGPILLAR_ORIGIN:
			case LevelEditorController.TILE_PLAYERSPAWN:
			case LevelEditorController.TILE_CHEST:
			case LevelEditorController.TILE_PORTAL:
			case LevelEditorController.TILE_BIGPILLAR_PART:
			case LevelEditorController.TILE_COLLECTIBLE:
				return false;
			default:
				return true;
		}
	}

	private Vector3 GetPositionByTile(float _x, float _y) {
		float size = LevelEditorController.TILE_SIZE;
		float gridSize = GRID_SIZE;

		// Centres the grid on the origin: with tile size 1 and grid 10 the shift is 5, so tile 0
		// lands at -4.5 and tile 9 at 4.5.
		float shift = size * gridSize * 0.5f;
		// The cast truncates fractional tile coordinates.
		float posX = -shift + ((int)_x * size) + size / 2;
		float posY = -shift + ((int)_y * size) + size / 2;

		return new Vector3(posX, posY);
	}
}
