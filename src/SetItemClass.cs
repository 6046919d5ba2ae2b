using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item set asset: set name keys, member items by id and name, and bonus properties pairing a
/// PropertyClass with two values.
/// </summary>
public class SetItemClass : ScriptableObject
{
	public string setID;
	public string setName;
	public string key_setName;

	[System.Serializable]
	public struct strItems {
		public string itemID;
		public string itemName;
		public string key_itemName;
	}
	public List<strItems> items;

	[System.Serializable]
	public struct strProp {
		public PropertyClass property;
		public int value, value2;
	}
	public List<strProp> bonusProp;
}
