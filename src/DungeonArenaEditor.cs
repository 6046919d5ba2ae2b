using UnityEngine;

/// <summary>
/// Design-time list of the arenas of an arena level. arenaList is indexed by the arena index.
/// </summary>
public class DungeonArenaEditor : ScriptableObject {
	public ArenaClass[] arenaList;
}
