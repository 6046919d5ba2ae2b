using UnityEngine;

/// <summary>
/// Name prefixes for aura enemies (Spawn_Control.enemyAuraPrefix): monSpecialStats is indexed by
/// eAuraType, so it needs one entry per aura type, none included.
/// </summary>
[System.Serializable]
public class EnemyAuraPrefix
{
	[System.Serializable]
	public class MonSpecialStats
	{
		public string[]	nameID;
	}
	public MonSpecialStats[]	monSpecialStats;
}
