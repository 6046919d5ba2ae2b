using UnityEngine;

/// <summary>
/// Sector layout of a dungeon level, drawn as rows of characters. The first row is the north edge
/// of the map (highest sector y), and each character is one sector cell. Neighbouring sector cells
/// are joined by a passage, so the drawing alone decides every sector's connections.
/// '.' or ' ' no sector, '#' standard, 'S' start, 'G' goal, 'H' exit to hub,
/// '1'..'4' special1..special4, 'a'..'d' entity1..entity4.
/// </summary>
public class LevelBlueprint : ScriptableObject {
	public string[] layout;
}
