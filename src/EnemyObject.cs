using UnityEngine;

/// <summary>
/// Serializable record of one enemy placed in a sector prefab (SectorTile.goEnemyList), stored
/// like LogicObject and VisObject: what to spawn and where.
/// </summary>
[System.Serializable]
public class EnemyObject
{
	public string			name;
	public MonsterClass		monClass;
	public Vector3			position;
	public Quaternion		rotation;
}
