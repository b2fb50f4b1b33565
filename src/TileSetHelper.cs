/*
 * Holds the array of tile sets, each bundling pillar, floor and wall sprites with music, which
 * stages select by tileSetId.
 */
using UnityEngine;
using System;

[Serializable]
public class TileSet {
	public string name;
	public Sprite[] bigPillars;
	public Sprite[] smallPillars;
	public Sprite floor;
	public Sprite walls;
	public bool isLavaNeeded;
	public AudioClip[] music;
}

public class TileSetHelper : Singleton<TileSetHelper> {
	public TileSet[] tileSets;
}
