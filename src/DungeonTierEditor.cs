using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Design-time list of the stages of a rush level. tierList is indexed by the arcade stage index.
/// </summary>
public class DungeonTierEditor : ScriptableObject {
	public List<TierClass> tierList = new List<TierClass>();
}
