using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loot table asset. Each pick draws from the drop list, which can point to nested LootDropClass
/// tables.
/// </summary>
public class LootDropClass : ScriptableObject
{
	public string nameID;

	[System.Serializable]
	public struct LootDropEvent {
		public eLootDropType type;
		// if rune and socket
		public eSocketType socketType;
		public eSocketGemType gem;
		public eSocketQuality gemQuality;
		public eSocketRuneType rune;
		// if unique amulet, rings, charm, runeword
		public int rarity;
		// drops
		public LootDropClass lootDrop;
		// item
		public BaseItemClass baseItem;
		// treasure - including gold and runes, autoendow = charm experience || grab == potion 
		public int value;
		// weapon
		public eWeaponType weaponTtype;
		public bool twoHand;
		public eWeightClass weightClass;
	}
	/// <summary>
	/// The number of draws made from this table.
	/// </summary>
	public int picks;
	
	public List<LootDropEvent> drop;
	
	public int noDropChace;	
	/// <summary>
	/// Defaults to four entries. Keep this length when editing the asset.
	/// </summary>
	public float[] chance = new float[4];	
	public int goldChance;
}
