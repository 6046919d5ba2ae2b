using UnityEngine;

/// <summary>
/// A* path node on the tile grid. posPar is the parent position, used to walk back along the found
/// path.
/// </summary>
public class NodeClass
{
	public Vector2Int pos;
	public Vector2Int posPar;
	public float H; //cost to end
	public float G; //cost to begin
	/// <summary>
	/// F is meant to hold G + H, the total estimated cost.
	/// </summary>
	public float F;

	/// <summary>
	/// Sort comparer that orders by ascending F, so the cheapest node comes first.
	/// </summary>
	public static int CompareNodeF(NodeClass a, NodeClass b) {
		return a.F.CompareTo(b.F);       
	}
}
