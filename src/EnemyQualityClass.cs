using UnityEngine;

/// <summary>
/// What an enemy quality adds (Spawn_Control.enemyQuality, indexed by eEnemyQualityType): name
/// prefixes for champions and rares, and the multipliers Enemy_Control.Initialize applies to the
/// level-table stats. The multipliers default to 1, so an entry that leaves them out changes
/// nothing.
/// </summary>
[System.Serializable]
public class EnemyQualityClass
{
	public string[]	monPrefix;
	public float	lifeMulti = 1f;
	public float	damageMulti = 1f;
	public float	attackRatingMulti = 1f;
	public float	defenseMulti = 1f;
	public float	experienceMulti = 1f;
}
