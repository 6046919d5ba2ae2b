using UnityEngine;

/// <summary>
/// A pending enemy of a sector (SectorTile.enemySpawn): Spawn_Control.SpawnEnemySector creates
/// it on its tile. life above 0 restores a damaged enemy of a saved dungeon; 0 means full life.
/// </summary>
[System.Serializable]
public class EnemySpawn
{
	public MonsterClass			monClass;
	public string				nameID;
	public eEnemyQualityType	quality;
	public eAuraType			auraType;
	public int					lvl;
	public Vector2Int			pos;
	public float				life;
	public bool					isEntity;
	public string				entityID;
}
