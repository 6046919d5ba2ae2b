using UnityEngine;

/// <summary>
/// Base enemy values by monster level (Spawn_Control.enemyStatTable): every array is indexed by
/// the level, so each needs an entry for every level a monster can have.
/// </summary>
[System.Serializable]
public class EnemyStats
{
	public int[]	experience;
	public float[]	life;
	public float[]	damage;
	public float[]	attackRating;
	public float[]	defense;
}
