using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store state: level, visited flag and a bag held as a list of item arrays.
/// </summary>
public class StoreClass {
	public int level;
	public bool visited;
	public List<ItemClass[]> bag;
}
