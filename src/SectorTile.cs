using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable data for one sector cell of a dungeon layout: tile type, rotation, connections,
/// costs and function, plus its loaded prefab roots, transform, enemies, and lists of logic, enemy
/// and visual objects placed in it.
/// </summary>
[System.Serializable]
public class SectorTile
{
	//Dungeon Config Structure Data
	public eSectorTileType type;
	public int rotation;
	public List<Vector2Int> connPos;
	public int G;
	public int maxG;
	public int H;
	public int maxH;
	
	public eSectorFunction sectorFunction;
	public int emptyTiles;
	public List<Vector2Int> spawnTiles;
	public List<int> PVS;
	
	// loaded prefab
	public GameObject ROOT;
	public GameObject VIS;
	public string sectorPath;
	
	// Local Transform of ROOT GameObject
	public Quaternion sectorRotation;
	public Vector3 sectorPosition;
	public string sectorName;
	
	public GameObject LOGIC;
	public List<EnemySpawn> enemySpawn;
	public List<Enemy_Control> enemy;
	public List<LogicObject> goLogicList;
	public List<EnemyObject> goEnemyList;
	public List<VisObject> goVisPrefabList;
}
