/// <summary>
/// Statistics of one stage, used for the stage rating on the reward screen. killedEnemies and
/// totalEnemies hold one counter per eEnemyQualityType.
/// </summary>
[System.Serializable]
public class DungeonStatistics {
	public bool loaded;
	public bool cleared;
	public string clearedText;
	public float startTime;
	public float playtime;
	public int averagePlayTime;

	public int[] killedEnemies;
	public int[] totalEnemies;

	public float damageOutMelee;
	public float damageOutRanged;
	public float gotDamage;
	public int attackMelee;
	public int attackRanged;
	public int gotHitMelee;
	public int gotHitRanged;
	public int gotHitTileEffect;
}
