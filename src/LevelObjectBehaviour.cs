using UnityEngine;

/// <summary>
/// A piece of the level drawn from the tile set: a small or big pillar, the floor or the walls.
/// </summary>
public class LevelObjectBehaviour : MonoBehaviour {
	public enum ObjectType { SmallPillar, BigPillar, Floor, Walls }

	public ObjectType type;

	public void ChangeTileSet(int tileSetId) {
		TileSet tileSet = Singleton<TileSetHelper>.Instance.tileSets[tileSetId];
		Sprite sprite;
		switch (type) {
		case ObjectType.SmallPillar:
			sprite = tileSet.smallPillars[Random.Range(0, tileSet.smallPillars.Length)];
			break;
		case ObjectType.BigPillar:
			sprite = tileSet.bigPillars[Random.Range(0, tileSet.bigPillars.Length)];
			break;
		case ObjectType.Floor:
			sprite = tileSet.floor;
			break;
		default:
			sprite = tileSet.walls;
			break;
		}
		GetComponentInChildren<SpriteRenderer>().sprite = sprite;
	}
}
