/// <summary>
/// Serializable record of one enemy placed in a sector prefab (SectorTile.goEnemyList), stored
/// like LogicObject and VisObject.
/// </summary>
[System.Serializable]
public class EnemyObject
{
}
