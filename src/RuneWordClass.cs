using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rune word asset: name keys, required player level, rune sequence, eligible item and weapon
/// types, and bonus properties pairing a PropertyClass with two values.
/// </summary>
public class RuneWordClass : ScriptableObject
{
	public string key_nameID;
	public string nameID;
	public int requiredPlayerLvl;
	public List<eSocketRuneType> runes;
	public List<eItemType> includedItem;
	public List<eWeaponType> includedWeapon;
	[System.Serializable]
	public struct strProp
	{
		public PropertyClass property;
		public int value, value2;
	}
	public List<strProp> bonusProp;
}
