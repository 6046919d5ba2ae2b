/*
 * Plain record tying an item to a world position and its spawned object.
 */
using UnityEngine;

public class LootClass  {
	public ItemClass Item;
	public Vector3 pos;
	public GameObject body;
	public bool virgin;
}
