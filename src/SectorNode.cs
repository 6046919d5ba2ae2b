using UnityEngine;

/// <summary>
/// Pathfinding node over sector positions with integer costs; both comparers sort ascending, by F
/// or by H, for List.Sort.
/// </summary>
public class SectorNode
{
	public Vector2Int pos;
	public Vector2Int toPos;
	public Vector2Int fromPos;
	public int G;
	public int H;
	public int F;

	public static int CompareNodeF(SectorNode a, SectorNode b) {
		return a.F.CompareTo(b.F);
	}
	
	public static int CompareNodeH(SectorNode a, SectorNode b) {
		return a.H.CompareTo(b.H);
	}
}
