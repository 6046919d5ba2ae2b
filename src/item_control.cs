/*
 * Builds and maintains inventory items. It loads treasure tables, base items, uniques, set items,
 * gems, runes, affixes and runewords from Resources, then turns a treasure class or an explicit
 * request into a finished ItemClass. A drop passes through base-item selection, a quality roll,
 * the unique and set fallback, SetupNewItem, stat scaling, random affixes, sockets and
 * CalculateItemCost. IdentifyItem or UpdateItemStats then fold property values into the item's
 * component list and recompute its stats. Initialize has to run first, because every lookup reads
 * the arrays and the localized keyword table it fills. The found unique and set keys and the
 * serial list are shared state, rebuilt from body, bag and stash, so a key already found is not
 * handed out again and cloned serials are removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class item_control : MonoBehaviour {
	/// <summary>
	/// Localized display strings for socket gem types, socket qualities and rune types, indexed by
	/// enum value. Filled at the end of Initialize and read by SetupNewItem when it names gems and
	/// runes.
	/// </summary>
	private KeyWord keyword;
	/// <summary>
	/// Used to size treasureType, so the outer array has one slot per eLootType member.
	/// </summary>
	private static readonly string[] eLootTypeNames = Enum.GetNames(typeof(eLootType));
	/// <summary>
	/// Its length sizes each socket item's property array in AddSocketItem, giving one list per
	/// eSocketItemType member, which InsertSocketItem then indexes by the item's socket slot type.
	/// </summary>
	private static readonly string[] eSocketItemTypeNames = Enum.GetNames(typeof(eSocketItemType));			

	public float minFactorFire;
	public float minFactorIce;
	public float minFactorLightning;
	/// <summary>
	/// Magic-find value read by RollItemQualityFromTC. It is multiplied by each ItemRatio.EMF and
	/// clamped to plus or minus qChanceMfNormFactor before it becomes a chance multiplier.
	/// </summary>
	public float findMagic;
	/// <summary>
	/// Gold-find factor. The lower bound of a gold roll is the maximum gold times this value,
	/// clamped between 1 and the maximum, so 0.5 with a maximum of 40 rolls between 20 and 40.
	/// </summary>
	public float findGold;

	private BaseItemClass[] baseItem = new BaseItemClass[0];
	private BaseItemClass[] uniqueItem = new BaseItemClass[0];
	private BaseItemClass[] setItem = new BaseItemClass[0];
	/// <summary>
	/// Gold pile templates indexed 0 to 8 by the size of a gold roll, so this table needs at least
	/// nine entries.
	/// </summary>
	private BaseItemClass[] goldStack = new BaseItemClass[0];
	/// <summary>
	/// Gem and rune templates, matched by gem type plus socket quality, or by rune type, whenever a
	/// socket item is created, rebuilt or inserted.
	/// </summary>
	private BaseItemClass[] gem = new BaseItemClass[0];
	private BaseItemClass[] rune = new BaseItemClass[0];

	private PropertyClass[] propertyClass = new PropertyClass[0];
	/// <summary>
	/// Runeword definitions that CheckRuneWord filters by item type, weapon type, socket count and
	/// rune order.
	/// </summary>
	private RuneWordClass[] runeword = new RuneWordClass[0];

	/// <summary>
	/// Tuning for RollItemQualityFromTC. The level-difference bonus is ((mLvl - qLvl) / mLvl)
	/// raised to this exponent, times qChanceMaxLvlDiffBonus. With the defaults, a monster at twice
	/// the item's level adds 0.5^2 * 0.25 = 6.25 % to the base chance.
	/// </summary>
	public float qChanceLvlDiffExponent = 2f;
	public float qChanceMaxLvlDiffBonus = 0.25f;
	/// <summary>
	/// Shapes the positive magic-find curve m / (m + 0.75) * 1.75, where m is magic find divided by
	/// qChanceMfNormFactor. At m = 1 the result is exactly 1, so the chance multiplier saturates at
	/// 2.
	/// </summary>
	public float qChancePosMfFactor = 0.75f;
	public float qChanceMfNormFactor = 500f;
	/// <summary>
	/// Lowest multiplier that negative magic find can push a chance to; a normalized magic find of
	/// -1 would otherwise reach 0.
	/// </summary>
	public float qChanceMinMf = 0.01f;

	#region preloaded affix-lists
	/// <summary>
	/// Affix pools that GetAffix copies before each roll, so removing grouped affixes during a roll
	/// leaves these arrays intact.
	/// </summary>
	private AffixClass[] listPrefix = new AffixClass[0];
	private AffixClass[] listSuffix = new AffixClass[0];

	/// <summary>
	/// Comparers handed to List.Sort: frequency order before the weighted affix draw, level order
	/// for naming, and cost multiplier for the final property order.
	/// </summary>
	Comparison<AffixClass> byFrequency = new Comparison<AffixClass>(AffixClass.CompareAffixFrequency);
	Comparison<AffixClass> byLvl = new Comparison<AffixClass>(AffixClass.CompareAffixLvl);
	Comparison<PropertyClassNew> byCost = new Comparison<PropertyClassNew>(PropertyClassNew.ComparePropCostMulti);
	#endregion

	#region global item related vars
	/// <summary>
	/// Clip arrays that AddAudioClips assigns by reference to weapon items. Block and impact clips
	/// are grouped by blade, blunt, stab and arrow; attack clips are grouped by size.
	/// </summary>
	[Header("Audio Files")]
	public AudioClip[] sfxBlockArrow;
	public AudioClip[] sfxBlockBlade;
	public AudioClip[] sfxBlockBlunt;
	public AudioClip[] sfxBlockStab;
	public AudioClip[] sfxImpactArrow;
	public AudioClip[] sfxImpactBlade;
	public AudioClip[] sfxImpactBlunt;
	public AudioClip[] sfxImpactStab;
	public AudioClip[] sfxAttackArrow;
	public AudioClip[] sfxAttackSmall;
	public AudioClip[] sfxAttackMedium;
	public AudioClip[] sfxAttackLarge;
	/// <summary>
	/// A gold roll's maximum is goldBase * 1.15^mLvl * Qlvl / 100 + 1. The gold pile index comes
	/// from log base 1.15 of the rolled amount divided by this value.
	/// </summary>
	[Header("max. Gold on Level 1")]
	public float goldBase;
	/// <summary>
	/// Indices 0 to 3 hold the unique, set, rare and magic ratios used by RollItemQualityFromTC.
	/// Indices 4 and 5 hold the two extra rolls tried by SetBaseQualityValues, so at least six
	/// entries are needed.
	/// </summary>
	[Header("Item Quality")]
	public ItemRatio[] itemRatio;
	/// <summary>
	/// Cost per property point: each property adds (11 - affixFrequency) * costMultiplier *
	/// propertyBaseCost to an item's value.
	/// </summary>
	[Header("ItemCost")]
	public float propertyBaseCost;
	/// <summary>
	/// Cost tables indexed by enum value in CalculateItemCost: the quality factor by eItemQuality,
	/// the base cost by eItemType for armor and potions, and by eWeaponType for weapons.
	/// </summary>
	public float[] qualityCostFactor;
	public float[] itemTypeBaseCost;
	public float[] weaponTypeBaseCost;
	/// <summary>
	/// Multiplies the base cost of two-handed weapons, except bows, crossbows, spears and staves.
	/// </summary>
	public float twoHandMultiplier;
	/// <summary>
	/// Final scale for the unidentified, sell and gambler prices. merchantCharge then derives the
	/// buy price from the sell price and scales the gambler price as well.
	/// </summary>
	public float overallScaleFactor;
	public float merchantCharge;
	public float GamblerCharge;
	/// <summary>
	/// Keys of unique and set items already found. The AlreadyDropped helpers check and extend
	/// them; GetAllUniqueItems and GetAllSetItems rebuild them.
	/// </summary>
	public List<string> foundUniqueItems;
	public List<string> foundSetItems;
	/// <summary>
	/// Serials collected by CheckDupeItems during a scan; a serial seen a second time marks the
	/// later item as a clone.
	/// </summary>
	public List<string> serials;

	//eLootType
	public TreasureClass[][] treasureType;	
	#endregion
	/// <summary>
	/// One quality tier's drop parameters. The base chance is 1 / quality, max caps the chance
	/// after the level and magic-find adjustments, and EMF scales findMagic for this tier only.
	/// </summary>
	[Serializable]
	public struct ItemRatio
	{
		public float quality;
		public float max;
		public float EMF; //Extra Magic Find
	}

	/// <summary>
	/// Must run before any item is built. It fills treasureType per loot type, loads every item,
	/// affix, property and runeword table, localizes their names and builds the keyword table. Loot
	/// types not assigned here keep a null slot in treasureType.
	/// </summary>
	public void Initialize()
	{
		// The outer index is the eLootType value cast to int; each inner array holds all
		// TreasureClass assets found under that folder.
		treasureType = new TreasureClass[eLootTypeNames.Length][];

		treasureType[(int)eLootType.monStandard] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Standard");
		treasureType[(int)eLootType.monChampion] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Champ");
		treasureType[(int)eLootType.monRare] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Rare");
		treasureType[(int)eLootType.monSuper] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Super");
		treasureType[(int)eLootType.monSupRep] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_SupRep");
		treasureType[(int)eLootType.chestStandard] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Standard");
		treasureType[(int)eLootType.chestGood] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Good");
		treasureType[(int)eLootType.magicJeweler] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/04_Jeweler");
		treasureType[(int)eLootType.chestUnique] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Unique");
		treasureType[(int)eLootType.rareMelee] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Melee");
		treasureType[(int)eLootType.rareRanged] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Ranged");
		treasureType[(int)eLootType.rarePotion] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Potion");
		treasureType[(int)eLootType.rareArmor] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Armor");
		treasureType[(int)eLootType.rareHelm] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Helm");
		treasureType[(int)eLootType.rareShield] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Shield");
		treasureType[(int)eLootType.rareGloves] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Gloves");
		treasureType[(int)eLootType.rareBoots] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Boots");
		treasureType[(int)eLootType.rareJewelry] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Jewelry");
		treasureType[(int)eLootType.rareMagicMelee] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_MagicMelee");
		treasureType[(int)eLootType.merchantArmor] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Armor");
		treasureType[(int)eLootType.merchantBoots] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Boots");
		treasureType[(int)eLootType.merchantGloves] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Gloves");
		treasureType[(int)eLootType.merchantHelm] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Helm");
		treasureType[(int)eLootType.merchantMelee] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Melee");
		treasureType[(int)eLootType.merchantPotion] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Potion");
		treasureType[(int)eLootType.merchantRanged] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Ranged");
		treasureType[(int)eLootType.merchantShield] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Shield");
		treasureType[(int)eLootType.merchantJewelry] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Jewelry");
		treasureType[(int)eLootType.socketGem] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/01_SocketGem");
		treasureType[(int)eLootType.socketRune] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/01_SocketRune");

		baseItem = LoadBaseItemClasses("Data/BaseItem");
		uniqueItem = LoadBaseItemClasses("Data/BaseItemUnique");
		setItem = LoadBaseItemClasses("Data/SetItem");
		goldStack = LoadBaseItemClasses("Data/Gold");
		gem = LoadBaseItemClasses("Data/SocketItem/Gems");
		rune = LoadBaseItemClasses("Data/SocketItem/Runes");
		listSuffix = LoadAffixClasses("Data/Affix/Suffix");
		listPrefix = LoadAffixClasses("Data/Affix/Prefix");
		propertyClass = LoadPropertyClasses("Data/PropertyClass");
		runeword = LoadRuneWordClasses("Data/Runewords");
		LoadSetClasses("Data/SetData");

		// Names are looked up in enum order so SetupNewItem can index them by casting the gem
		// type, rune type or socket quality to int. SetupNewItem expects each rune string to hold
		// a name and a transliteration separated by '║'.
		keyword = new KeyWord();
		int l = EnumLength.eSocketGemType;
		keyword.socketGemType = new string[l];
		for (int i = 0; i < l; i++)
		{
			keyword.socketGemType[i] = Localization.Translate("enum.socket.gemType." + ((eSocketGemType)i).ToString());
		}
		l = EnumLength.eSocketQuality;
		keyword.socketQuality = new string[l];
		for (int i = 0; i < l; i++)
		{
			keyword.socketQuality[i] = Localization.Translate("enum.socket.quality." + ((eSocketQuality)i).ToString());
		}
		l = EnumLength.eSocketRuneType;
		keyword.socketRuneType = new string[l];
		for (int i = 0; i < l; i++)
		{
			keyword.socketRuneType[i] = Localization.Translate("enum.socket.runeType." + ((eSocketRuneType)i).ToString());
		}
	}

	/// <summary>
	/// Localizes each set's name and each member's item name in place on the loaded assets; members
	/// with a null or empty key keep their current name.
	/// </summary>
	private static SetItemClass[] LoadSetClasses(string pathToLoad)
	{
		SetItemClass[] temp = Resources.LoadAll<SetItemClass>(pathToLoad);
		foreach (SetItemClass set in temp)
		{
			set.setName = Localization.Translate(set.key_setName);
			if(set.items!=null && set.items.Count > 0)
			{
				for(int j = 0; j<set.items.Count; j++)
				{
					if(set.items[j].key_itemName!=null && set.items[j].key_itemName!="")
					{
						// The entry is read into a local, changed and written back to the list, so
						// the change reaches the list even if strItems is a value type.
						SetItemClass.strItems itemName = set.items[j];
						itemName.itemName = Localization.Translate(itemName.key_itemName);
						set.items[j] = itemName;
					}
				}
			}
		}

		return temp;
	}

	/// <summary>
	/// Replaces each description with its translation. When the translation comes back as "N/A",
	/// the untranslated description is kept in parentheses so the missing key stays visible.
	/// </summary>
	private static PropertyClass[] LoadPropertyClasses(string pathToLoad)
	{
		PropertyClass[] temp = Resources.LoadAll<PropertyClass>(pathToLoad);
		foreach (PropertyClass affix in temp)
		{
			// Saved here because the next line overwrites description before the fallback check
			// needs the old text.
			string debugDesc = affix.description;
			affix.description = Localization.Translate(affix.keyName);
			if (affix.description == "N/A")
			{
				affix.description = "(" + debugDesc + ")";
			}
		}
		return temp;
	}

	private static AffixClass[] LoadAffixClasses(string pathToLoad)
	{
		AffixClass[] temp = Resources.LoadAll<AffixClass>(pathToLoad);
		foreach (AffixClass affix in temp)
		{
			affix.nameID = Localization.Translate(affix.keyName);
		}
		return temp;
	}
	
	/// <summary>
	/// Localizes nameID from keyName unless the folder holds socket items, judged by the first
	/// asset's type; gems and runes get their names from the keyword table in SetupNewItem instead.
	/// </summary>
	private static BaseItemClass[] LoadBaseItemClasses(string pathToLoad) 
	{
		BaseItemClass[] temp = Resources.LoadAll<BaseItemClass>(pathToLoad);
		if (temp[0].type != eItemType.socket)
		{
			foreach (BaseItemClass item in temp)
			{
				item.nameID = Localization.Translate(item.keyName);
			}
		}
		return temp;
	}

	private static RuneWordClass[] LoadRuneWordClasses(string pathToLoad) {
		RuneWordClass[] temp = Resources.LoadAll<RuneWordClass>(pathToLoad);
		foreach (RuneWordClass item in temp)
		{
			item.nameID = Localization.Translate(item.key_nameID);
		}
		return temp;

	}

	/// <summary>
	/// Rebuilds a unique or set item from the current table when its stored version differs,
	/// keeping the serial, socket count and durability state. Returns null when no entry with a
	/// matching key or name has a different version.
	/// </summary>
	public ItemClass UpdateUniqueItem(ItemClass oldItem)
	{
		bool updItem = false;
		BaseItemClass item = ScriptableObject.CreateInstance<BaseItemClass>();
		// The first entry that matches by key or by localized name and has a new version wins; a
		// matching entry with the same version is passed over and the search continues.
		if (oldItem.quality == eItemQuality.unique)
		{
			foreach (BaseItemClass unique in uniqueItem)
			{
				if (unique.keyName == oldItem.key_nameID || unique.nameID == oldItem.nameID)
				{
					if (unique.version != oldItem.version)
					{
						updItem = true;
						item = unique;
						break;
					}
				}
			}
		}
		else if (oldItem.quality == eItemQuality.set)
		{
			foreach (BaseItemClass set in setItem)
			{
				if (set.keyName == oldItem.key_nameID || set.nameID == oldItem.nameID)
				{
					if (set.version != oldItem.version)
					{
						updItem = true;
						item = set;
						break;
					}
				}
			}
		}

		// The entry must have a key, which also rules out the blank instance created above when no
		// match was found.
		if (updItem && item != null && !string.IsNullOrEmpty(item.keyName))
		{
			ItemClass newItem = new ItemClass();
			bool completeRepair = false;
			// An item above 95 % durability counts as intact and gets full durability after the
			// rebuild. With a maximum of 40, a durability of 39 qualifies and 38 does not.
			if (oldItem.durability > oldItem.maxDurability * 0.95f)
				completeRepair = true;
			newItem.quality = oldItem.quality;
			newItem.property = GetFixedProperties(item);
			newItem.component = GetComponents(item.type);
			newItem = SetupNewItem(newItem, item);
			newItem.serial = oldItem.serial;
			if (oldItem.maxDurability != item.maxDurability)
			{
				newItem.maxDurability = item.maxDurability;
				completeRepair = true;
			}
			else
				newItem.maxDurability = oldItem.maxDurability;
			newItem.socketCount = oldItem.socketCount;
			newItem.examined = true;
			// Rerolls defense or damage for the stored quality, so rebuilt stats can differ from
			// the old ones.
			newItem = AdjustItemStats(newItem, item);
			CalculateItemCost(newItem);

			// IdentifyItem folds the fixed properties into the components and recomputes the
			// stats.
			if (!newItem.identified)
				IdentifyItem(newItem);
			if (completeRepair)
				newItem.durability = newItem.maxDurability;
			else
				newItem.durability = oldItem.durability;
			return newItem;
		}
		return null;
	}
	#region Socket Items
	/// <summary>
	/// Recreates a gem or rune from the current table, matching gem type and socket quality, or
	/// rune type. The result keeps the old serial and gets freshly built socket properties and
	/// prices. Returns null when nothing matches.
	/// </summary>
	public ItemClass UpdateSocketItem(ItemClass oldItem)
	{
		if (oldItem.socketType == eSocketType.gem)
		{
			foreach (BaseItemClass item in gem)
			{
				if (item.gemType == oldItem.gemType && item.socketQuality == oldItem.socketQuality)
				{
					ItemClass newItem = new ItemClass();
					newItem.property = new List<PropertyClassNew>();
					newItem.component = GetComponents(item.type);
					newItem = SetupNewItem(newItem, item);
					newItem.serial = oldItem.serial;
					newItem.quality = eItemQuality.normalQ;
					CopySocketComponents(item, newItem);
					newItem.identified = true;
					CalculateItemCost(newItem);
					return newItem;
				}
			}
		}
		else if (oldItem.socketType == eSocketType.rune)
		{
			foreach (BaseItemClass item in rune)
			{
				if (item.runeType == oldItem.runeType)
				{
					ItemClass newItem = new ItemClass();
					newItem.property = new List<PropertyClassNew>();
					newItem.component = GetComponents(item.type);
					newItem = SetupNewItem(newItem, item);
					newItem.serial = oldItem.serial;
					newItem.quality = eItemQuality.normalQ;
					CopySocketComponents(item, newItem);
					newItem.identified = true;
					CalculateItemCost(newItem);
					return newItem;
				}
			}
		}
		return null;
	}
	#endregion
	/// <summary>
	/// Expands the treasure class into the classes to roll and makes one item per returned entry,
	/// dropping any roll that yields null. With analyze set, each entry gives a lightweight record
	/// of type and quality from GetItemStatistics instead of a full item.
	/// </summary>
	public List<ItemClass> ItemDrop(TreasureClass treasureClass, int mLvl, bool noCrap = false, bool analyze = false)
	{	
		// Get receives the class itself; each entry it returns yields at most one item.
		List<TreasureClass> TCToProcess = treasureClass.Get(treasureClass);
		List<ItemClass> droppedItemList = new List<ItemClass>();
		foreach (TreasureClass TC in TCToProcess)
		{
			ItemClass newItem = new ItemClass();
			if (!analyze)
				newItem = GetItemFromTC(TC, mLvl, noCrap);
			else
				newItem = GetItemStatistics(TC, mLvl, noCrap);
			if (newItem != null)
			{
				droppedItemList.Add(newItem);
			}
		}
		return droppedItemList;
	}

	/// Get specific item by class, quality and quality Lvl
	public ItemClass GetItem(eItemType itemType, eItemQuality quality, int lvl, eWeaponType weaponType = eWeaponType.all, bool twoHand = false, int monLvl = 0, bool noCrap = false, eSocketType socketType = eSocketType.gem, eSocketGemType gemType = eSocketGemType.Amber, eSocketRuneType runeType = eSocketRuneType.Fehu, eSocketQuality socketQuality = eSocketQuality.cracked)
	{
		// Builds a chosen item instead of rolling one from a treasure class. monLvl defaults to
		// lvl and drives both the socket cap and the affix level ceiling. Unique and set requests
		// fall back to set and then rare when nothing fits or the key was already found. The
		// result is marked fromMerchant before identification.
		if (monLvl == 0)
			monLvl = lvl;
		BaseItemClass item = ScriptableObject.CreateInstance<BaseItemClass>();

		int itemNum = -1;
		// Socket items ignore the requested quality and become normal quality; the weapon
		// arguments are not consulted for them.
		if (itemType == eItemType.socket)
		{
			if (socketType == eSocketType.gem)
			{
				for (int i = 0; i < gem.Length; i++)
				{
					if (gem[i].gemType == gemType && gem[i].socketQuality == socketQuality)
					{
						itemNum = i;
						break;
					}
				}
				if (itemNum < 0)
				{
					Debug.Log("Item creation error: cannot find item for socketType: "+ socketType.ToString()+", gemType: "+gemType.ToString()+", socketQuality: "+socketQuality.ToString());
					return null;
				}
				quality = eItemQuality.normalQ;
				item = gem[itemNum];
			}
			else if (socketType == eSocketType.rune)
			{
				for (int i = 0; i < rune.Length; i++)
				{
					if (rune[i].runeType == runeType)
					{
						itemNum = i;
						break;
					}
				}
				if (itemNum < 0)
				{
					Debug.Log("Item creation error: cannot find item for socketType: "+ socketType.ToString()+", gemType: "+gemType.ToString()+", socketQuality: "+socketQuality.ToString());
					return null;
				}
				quality = eItemQuality.normalQ;
				item = rune[itemNum];
			}
		}
		else
		{
			//Find proper base item
			for (int i = 0; i < baseItem.Length; i++)  
			{
				// For weapons, the weapon type and hand count must match as well; for other types
				// only the item type must match.
				if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged)
				{
					if (baseItem[i].type == itemType)
					{
						if (baseItem[i].wType == weaponType && baseItem[i].twoHand == twoHand)
						{
							// The first match is taken regardless of level. A later match replaces
							// it when its qLvl is at most lvl and higher than the current pick, so
							// matches at qLvl 3, 8 and 12 in that order with lvl 10 end on 8.
							if (itemNum >= 0)
							{ //find the; best match if more in list
								if (baseItem[i].qLvl <= lvl && baseItem[i].qLvl > baseItem[itemNum].qLvl)
									itemNum = i;
							}
							else
								itemNum = i;
						}
					}
				}
				else
				{
					if (baseItem[i].type == itemType)
					{ //find the most complex match if more in list
						if (itemNum >= 0)
						{
							if (baseItem[i].qLvl <= lvl && baseItem[i].qLvl > baseItem[itemNum].qLvl)
								itemNum = i;
						}
						else
							itemNum = i;
					}
				}
			}
			//No match found -> no item
			if (itemNum < 0)
			{
				Debug.Log("Item creation error: cannot find item for itemType: "+ itemType.ToString()+", weaponType: "+weaponType.ToString()+", twoHand: "+ twoHand.ToString()+", lvl: "+ lvl);
				return null;
			}
			//Do the stuff
			item = baseItem[itemNum];
		}

		ItemClass newItem = new ItemClass();
		//Set quality
		newItem.quality = quality;
		newItem.property = new List<PropertyClassNew>();

		// A unique falls through to set, and a set to rare, so a unique request can end as a rare.
		if (newItem.quality == eItemQuality.unique)
		{
			BaseItemClass tempItem = CheckForUnique(item);
			if (tempItem != null && !UniqueItemAlreadyDropped(tempItem.keyName))
			{
				item = tempItem;
				newItem.property = GetFixedProperties(item);
			}
			else
			{
				newItem.quality = eItemQuality.set;
			}
		}

		if (newItem.quality == eItemQuality.set)
		{
			BaseItemClass tempItem = CheckForSetItem(item);
			if (tempItem != null && !SetItemAlreadyDropped(tempItem.keyName))
			{
				item = tempItem;
				newItem.property = GetFixedProperties(item);
			}
			else
			{
				newItem.quality = eItemQuality.rare;
			}
		}
		// setup the stats of the new item
		newItem.component = GetComponents(item.type);
		newItem = SetupNewItem(newItem, item);

		//Set sockets
		if (newItem.type == eItemType.socket)
		{
			// Socket items leave here with their socket properties and a fixed price; they get no
			// quality scaling, sockets or affixes.
			newItem.quality = eItemQuality.normalQ;
			CopySocketComponents(item, newItem);
			newItem.identified = true;
			CalculateItemCost(newItem);
			return newItem;
		}
		
		// examined is cleared for equipment only; socket items return before this line.
		newItem.examined = false;
		newItem = AdjustItemStats(newItem, item);
		//Set random socket count
		AdjustSockets(newItem, monLvl);
		//add random properties based on quality
		if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare)
		{
			newItem = AddRandomProperties(monLvl, newItem, noCrap);
		}
		// set up the value of the item
		CalculateItemCost(newItem);
		// When IdentifyItem runs below, this flag sets durability to the maximum. Items without
		// properties are already marked identified by CalculateItemCost, so they keep their rolled
		// durability.
		newItem.fromMerchant = true;
		//set up the item message about random modifiers
		if (!newItem.identified)
			IdentifyItem(newItem);
		return newItem;
	}
	
	/// <summary>
	/// Gets the item from Treasureclaas
	/// </summary>
	/// <returns>The item from TC.</returns>
	/// <param name="TC">TC.</param>
	/// <param name="mLvl">M lvl.</param>
	private ItemClass GetItemFromTC(TreasureClass TC, int mLvl, bool noCrap=false)
	{
		// Rolls one item for a treasure class. Gold becomes a pile sized by level; other types
		// pick a base item within three levels at or below Qlvl. Quality, the unique and set
		// fallback, stats, affixes, sockets and price follow. Returns null when no base item is
		// found at any level.
		BaseItemClass item = null;
		// 0. check for gold (special case)
		if (TC.autoTcType == eItemType.gold)
		{
			// Example: goldBase 10, mLvl 10 and Qlvl 100 give 10 * 4.05 * 1 + 1 ≈ 41.5 as the
			// maximum; with findGold 0.5 the roll lies between about 20.7 and 41.5.
			float gold = goldBase * Mathf.Pow(1.15f, mLvl) * TC.Qlvl / 100 + 1;
			float minGold = Mathf.Clamp(gold * findGold, 1f, gold);
			float realGold = UnityEngine.Random.Range(minGold, gold);
			// The pile index is log base 1.15 of realGold / goldBase, grouped in fours and clamped
			// to 0..8. For 30 gold with goldBase 10, log 3 / log 1.15 ≈ 7.9 truncates to 7, and
			// floor(7 / 4) = 1.
			int itemNum = (int)Mathf.Log(realGold / goldBase, 1.15f);
			itemNum = Mathf.FloorToInt(itemNum / 4f);
			if (itemNum > 8)
				itemNum = 8;
			if (itemNum < 0)
				itemNum = 0;
			// The template is instantiated so that setting goldValue changes only this drop's
			// copy.
			item = Instantiate(goldStack[itemNum]);
			item.goldValue = (int)realGold;
		}
		else
		{
			// 1. get proper base item
			List<BaseItemClass> bList = new List<BaseItemClass>();
			int itemLvl = TC.Qlvl;
			// Searches the window (itemLvl - 3, itemLvl]; when it is empty, the window moves down
			// three levels until itemLvl is no longer positive. Qlvl 10 tries qLvl 8 to 10, then 5
			// to 7, then 2 to 4, then -1 to 1.
			do 
			{
				if (TC.autoTcType != eItemType.socket)
				{
					for (int i = 0; i < baseItem.Length; i++)  
					{
						//this step skips all useless base items
						if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged)
						{
							if (baseItem[i].type == TC.autoTcType)
							{
								if (baseItem[i].wType == TC.weaponType && baseItem[i].twoHand == TC.twoHand)
								{
									//check if item-level is in range
									if ((baseItem[i].qLvl <= itemLvl) && (baseItem[i].qLvl > (itemLvl-3)))
									{
										bList.Add(baseItem[i]);
									}
								}
							}
						}
						else
						{
							if (baseItem[i].type == TC.autoTcType)
							{
								//check if item-level is in range
								if ((baseItem[i].qLvl <= itemLvl) && (baseItem[i].qLvl > (itemLvl-3))) //important for Act > 1
								{
									bList.Add(baseItem[i]);
								}
							}
						}
					}
				}
				else if (TC.autoTcType == eItemType.socket)
				{
					// Gems are matched by gem type only, so any quality whose qLvl falls in the
					// window may be picked; runes are matched by rune type.
					if (TC.socketType == eSocketType.gem)
					{
						for (int i = 0; i < gem.Length; i++)
						{
							if (gem[i].gemType == TC.gemType)
							{
								//check if item-level is in range
								if ((gem[i].qLvl <= itemLvl) && (gem[i].qLvl > (itemLvl-3))) //important for Act > 1
								{
									bList.Add(gem[i]);
								}
							}
						}
					}
					else if (TC.socketType == eSocketType.rune)
					{
						for (int i = 0; i < rune.Length; i++)
						{
							if (rune[i].runeType == TC.runeType)
							{
								//check if item-level is in range
								if ((rune[i].qLvl <= itemLvl) && (rune[i].qLvl > (itemLvl-3))) //important for Act > 1
								{
									bList.Add(rune[i]);
								}
							}
						}
					}
				}

				if (bList.Count > 0)
				{
					// A uniform pick among all candidates in the current window.
					item = bList[UnityEngine.Random.Range(0, bList.Count)];
					break;
				}
				else // if no items in item list, reduce item level by 3 and try to take item again
				{
					itemLvl -= 3;
				}
			}
			while (itemLvl > 0); //1Lvl: 0-2
		}

		// A failure is logged only for one-handed requests; two-handed ones return null silently.
		if (item == null)
		{
			if (!TC.twoHand)
			{
				Debug.LogError("ITEM CREATION FAILURE: Cannot find Itemtype:" + TC.autoTcType.ToString() + " weaponType:" + TC.weaponType.ToString() + " twohanded:" + TC.twoHand.ToString() + " Quality Level: "+TC.Qlvl);
			}
			return null;
		}

		ItemClass newItem = new ItemClass();
		// Gold and socket items skip the quality roll and keep the quality a new ItemClass starts
		// with until they are set to normal quality below.
		newItem.property = new List<PropertyClassNew>();

		//2. roll for item quality
		
		if (item.type != eItemType.gold && item.type != eItemType.socket)
			newItem.quality = RollItemQualityFromTC(TC, mLvl, item.qLvl);
		//If quality is unique or set, we need to do some special stuff
		if (newItem.quality == eItemQuality.unique)
		{
			BaseItemClass tempItem = CheckForUnique(item);
			// UniqueItemAlreadyDropped records the key as found when it returns false, so this call
			// also reserves the unique. Swapping the operands of the && would skip that
			// bookkeeping whenever tempItem is null.
			if (tempItem != null && !UniqueItemAlreadyDropped(tempItem.keyName))
			{
				item = tempItem;
				newItem.property = GetFixedProperties(item);
			}
			else
			{
				newItem.quality = eItemQuality.set;
			}
		}

		// Reached both for a rolled set and for a unique that fell back to set.
		if (newItem.quality == eItemQuality.set)
		{
			BaseItemClass tempItem = CheckForSetItem(item);
			if (tempItem != null && !SetItemAlreadyDropped(tempItem.keyName))
			{
				item = tempItem;
				newItem.property = GetFixedProperties(item);
			}
			else
			{
				newItem.quality = eItemQuality.rare;
			}
		}

		// 3. setup the stats of the new item
		newItem.component = GetComponents(item.type);
		newItem = SetupNewItem(newItem, item);
		// Gold piles get no stats and no CalculateItemCost price; their value is the goldValue
		// that SetupNewItem copied into basePriceSell and priceSell.
		if (newItem.type == eItemType.gold)
		{
			newItem.quality = eItemQuality.normalQ;
			return newItem;
		}
		if (newItem.type == eItemType.socket)
		{
			newItem.quality = eItemQuality.normalQ;
			CopySocketComponents(item, newItem);
			newItem.identified = true;
			CalculateItemCost(newItem);
			return newItem;
		}
		newItem.examined = false;

		//to avoid no lowQ items
		if (newItem.quality == eItemQuality.lowQ && TC.fromStore)
			newItem.quality = eItemQuality.normalQ;

		// For dropped items, a low quality roll gets the two extra rolls of SetBaseQualityValues,
		// which may replace it before stats are scaled.
		if (newItem.quality == eItemQuality.lowQ)
		{
			newItem = SetBaseQualityValues(mLvl, newItem);
			//post processing for lowQ come before AdjustItemStats, so the itemstats can be modified
		}
		newItem = AdjustItemStats(newItem, item);

		//add random properties based on quality
		if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare)
		{
			newItem = AddRandomProperties(mLvl, newItem, noCrap);
		}
		// Set random socket count
		AdjustSockets (newItem, mLvl);

		// The price is computed before the identified flag is decided. An item with properties
		// stays unidentified, so its affix values are not yet applied to its components.
		CalculateItemCost(newItem);

		//set up the item message about random modifiers
		if (newItem.property.Count > 0)
			newItem.identified = false;
		else
			newItem.identified = true;

		return newItem;
	}

	/// <summary>
	/// Runs the same base item search and quality roll as GetItemFromTC, for analysis. It returns
	/// only type, weapon type, hand count and quality, with no unique or set fallback, stats,
	/// affixes or price. Socket treasure classes search only the base item table here.
	/// </summary>
	private ItemClass GetItemStatistics(TreasureClass TC, int mLvl, bool noCrap=false)
	{
		BaseItemClass item = ScriptableObject.CreateInstance<BaseItemClass>();
		// 0. check for gold (special case)
		if (TC.autoTcType == eItemType.gold)
		{
			float gold = goldBase * Mathf.Pow(1.15f, mLvl) * TC.Qlvl / 100 + 1;
			float minGold = Mathf.Clamp(gold * findGold, 1f, gold);
			float realGold = UnityEngine.Random.Range(minGold, gold);
			int itemNum = (int)Mathf.Log(realGold / goldBase, 1.15f);
			itemNum = Mathf.FloorToInt(itemNum / 4f);
			if (itemNum > 8)
				itemNum = 8;
			if (itemNum < 0)
				itemNum = 0;
			item = goldStack[itemNum];
			item.goldValue = (int)realGold;
		}
		else
		{
			// 1. get proper base item
			List<BaseItemClass> bList = new List<BaseItemClass>();
			int itemLvl = TC.Qlvl;
			do 
			{
				for (int i = 0; i < baseItem.Length; i++)  
				{
					//this step skips all useless base items
					if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged)
					{
						if (baseItem[i].type == TC.autoTcType)
						{
							if (baseItem[i].wType == TC.weaponType && baseItem[i].twoHand == TC.twoHand)
							{
								//check if item-level is in range
								if ((baseItem[i].qLvl <= itemLvl) && (baseItem[i].qLvl > (itemLvl-3)))
								{
									bList.Add(baseItem[i]);
								}
							}
						}
					}
					else
					{
						if (baseItem[i].type == TC.autoTcType)
						{
							//check if item-level is in range
							if ((baseItem[i].qLvl <= itemLvl) && (baseItem[i].qLvl > (itemLvl-3))) //important for Act > 1
							{
								bList.Add(baseItem[i]);
							}
						}
					}
				}

				if (bList.Count > 0)
				{
					item = bList[UnityEngine.Random.Range(0, bList.Count)];
					break;
				}
				else // if no items in item list, reduce item level by 3 and try to take item again
				{
					itemLvl -= 3;
				}
			}
			while (itemLvl > 0); //1Lvl: 0-2
			
			// Unlike GetItemFromTC, an empty search returns null here without logging.
			if (bList.Count == 0)
				return null;
		}

		ItemClass newItem = new ItemClass();

		//2. roll for item quality
		if (item.type != eItemType.gold)
			newItem.quality = RollItemQualityFromTC(TC, mLvl, item.qLvl);
		newItem.type = item.type;
		newItem.wType = item.wType;
		newItem.twoHand = item.twoHand;
		newItem.identified = true;

		return newItem;
	}
	#region ItemProperty related
	/// <summary>
	/// Builds one PropertyClassNew per predefined entry of a unique or set template. Returns null
	/// with a log line when the template has no entries.
	/// </summary>
	private List<PropertyClassNew> GetFixedProperties(BaseItemClass item)
	{
		if (item.tempProp.Count > 0)
		{
			List<PropertyClassNew> fixedProperties = new List<PropertyClassNew>();
			foreach (BaseItemClass.strProp prop in item.tempProp)
			{
				fixedProperties.Add(new PropertyClassNew(prop));
			}
			return fixedProperties;
		}
		Debug.Log("no unique-properties found in "+item.keyName);
		return null;
	}

	/// <summary>
	/// Creates one property list per socket component of the template, in the template's order, so
	/// socketProperty[i] corresponds to socketComponent[i].
	/// </summary>
	private void CopySocketComponents(BaseItemClass item, ItemClass newItem)
	{
		newItem.socketProperty = new List<PropertyClassNew>[item.socketComponent.Length];
		for (int i = 0; i < item.socketComponent.Length; i++)
		{
			newItem.socketProperty[i] = new List<PropertyClassNew>();
			foreach (BaseItemClass.strProp prop in item.socketComponent[i].propertyList)
			{
				newItem.socketProperty[i].Add(new PropertyClassNew(prop));
			}
		}
	}
	#endregion
	#region ItemQuality related
	/// <summary>
	/// Tries unique, set, rare and magic in that order and returns the first tier whose roll
	/// succeeds. The return value is the eItemQuality value one above the tier index. When every
	/// roll fails, or no tier has a positive treasure class chance, the result is lowQ.
	/// </summary>
	private eItemQuality RollItemQualityFromTC(TreasureClass TC, int mLvl, int qLvl)
	{
		eItemQuality droppedQ = eItemQuality.lowQ;
		float[] TCChance = new float[4];
		TCChance[0] = TC.chanceUnique;
		TCChance[1] = TC.chanceSet;
		TCChance[2] = TC.chanceRare;
		TCChance[3] = TC.chanceMagic;
		int debug_i = 10;

		// A tier whose treasure class chance is zero or below is skipped without a roll.
		for (int i = 0; i < 4; i++)
		{
			if (TCChance[i] > 0)
			{
				// The base chance is 1 / quality, so a ratio of 100 gives 0.01.
				float startChance = 1f / itemRatio[i].quality;

				if (i == debug_i)
					Debug.LogError("######## Role Chance for "+((eItemQuality)(i+1)).ToString()+" startChance: "+startChance);
				
				// setup lvl difference
				float lvlDiffFactor = Mathf.Pow(((float)(mLvl - Mathf.Min(qLvl, mLvl))) / (Mathf.Max(qLvl, mLvl)), qChanceLvlDiffExponent) * qChanceMaxLvlDiffBonus;
				startChance += startChance * lvlDiffFactor;
				
				if (i == debug_i)
					print("itemLvl: "+qLvl+", monLvl: "+mLvl+", chance + lvlDiffBonus: "+startChance);

				// Calculate MF factor
				float mfFactor = Mathf.Clamp(findMagic * itemRatio[i].EMF, -qChanceMfNormFactor, qChanceMfNormFactor);
				if (i == debug_i)
					print("MF: "+findMagic+", newMF: "+mfFactor);
				if (mfFactor >= 0)
				{
					mfFactor = mfFactor / qChanceMfNormFactor / (mfFactor / qChanceMfNormFactor + qChancePosMfFactor) * (qChancePosMfFactor+1f);
				}
				else
					mfFactor = mfFactor / qChanceMfNormFactor;

				if (i == debug_i)
					print("MF-Factor: "+mfFactor);

				mfFactor = Mathf.Clamp(mfFactor + 1f, qChanceMinMf, 2f);
				startChance *= mfFactor;
				
				if (i == debug_i)
					print("clamped MF-Factor: "+mfFactor+", chance with newMF: "+startChance);

				// Max chance
				if (startChance > itemRatio[i].max)
				{
					if (i == debug_i)
						print(" hit maxChance: "+startChance+"/"+itemRatio[i].max);
					// The cap applies before the treasure class factor, which then multiplies the
					// capped value.
					startChance = itemRatio[i].max;
				}
				if (TCChance[i] > 0)
				{
					// A treasure class chance of exactly 1 sets the chance to 1, replacing the
					// ratio, level, magic-find and cap results.
					if (TCChance[i] == 1f)
					{
						startChance = 1f;
						if (i == debug_i)
							print("Fixed DropChance: "+startChance);
					}
					else
					{
						startChance *= TCChance[i];
						if (i == debug_i)
							print("TC.chance: "+TCChance[i]+", FINAL CHANCE: "+startChance);
					}
				}
				// The increment maps tier index i to enum value i + 1, so a successful rare roll
				// at index 2 returns the value 3.
				if (UnityEngine.Random.value < startChance)
				{ // item drops
					i++;
					droppedQ = (eItemQuality)i;
					break;
				}
			}
		}
		return droppedQ;
	}
	
	/// <summary>
	/// Gives a low quality item two more rolls using itemRatio entries 4 and 5, with the level
	/// bonus but no magic find. A hit on entry 4 sets quality value 5, a hit on entry 5 sets value
	/// 6, and the first hit stops the loop.
	/// </summary>
	private ItemClass SetBaseQualityValues(int mLvl, ItemClass newItem)
	{
		newItem.quality = eItemQuality.lowQ; //set the right quality value
		for (int i = 4; i < 6; i++)
		{
			float startChance = 1f / itemRatio[i].quality;
			// These locals shadow the fields of the same names, so this roll uses a 0.5 level
			// bonus regardless of the inspector value.
			float qChanceLvlDiffExponent = 2f;
			float qChanceMaxLvlDiffBonus = 0.5f;
			
			float lvlDiffFactor = Mathf.Pow(((float)(mLvl - Mathf.Min(newItem.qLvl, mLvl))) / Mathf.Max(newItem.qLvl, mLvl), qChanceLvlDiffExponent) * qChanceMaxLvlDiffBonus;
			startChance += startChance * lvlDiffFactor;
			
			// Max chance
			if (startChance > itemRatio[i].max)
				startChance = itemRatio[i].max;
			
			if (UnityEngine.Random.value < startChance)
			{ // item drops
				i++;
				newItem.quality = (eItemQuality)i;
				break;
			}
		}
		return newItem;
	}
	#endregion
	#region Unique and Set related 
	/// <summary>
	/// Picks uniformly among uniques of the same item type whose qLvl is at most the base item's;
	/// melee and ranged uniques must also match the weapon type. Hand count is not compared.
	/// Returns null when none qualify.
	/// </summary>
	private BaseItemClass CheckForUnique(BaseItemClass item)
	{
		List<BaseItemClass> uList = new List<BaseItemClass>();
		for (int i = 0; i < uniqueItem.Length; i++)
		{
			if (uniqueItem[i].qLvl <= item.qLvl && uniqueItem[i].type == item.type)
			{
				if (uniqueItem[i].type == eItemType.melee || uniqueItem[i].type == eItemType.ranged)
				{
					if (uniqueItem[i].wType == item.wType)
					{
						uList.Add(uniqueItem[i]);
					}
				}
				else
				{
					uList.Add(uniqueItem[i]);
				}
			}
		}

		if (uList.Count > 0)
		{
			return uList[UnityEngine.Random.Range(0, uList.Count)];
		}
		else
			return null;
	}

	/// <summary>
	/// Same selection as CheckForUnique, run over the set item table.
	/// </summary>
	private BaseItemClass CheckForSetItem(BaseItemClass item)
	{
		List<BaseItemClass> sList = new List<BaseItemClass>();
		for (int i = 0; i < setItem.Length; i++)
		{
			if (setItem[i].qLvl <= item.qLvl && setItem[i].type == item.type)
			{
				if (setItem[i].type == eItemType.melee || setItem[i].type == eItemType.ranged)
				{
					if (setItem[i].wType == item.wType)
					{
						sList.Add(setItem[i]);
					}
				}
				else
				{
					sList.Add(setItem[i]);
				}
			}
		}



		if (sList.Count > 0)
		{
			return sList[UnityEngine.Random.Range(0, sList.Count)];
		}
		else
			return null;
	}

	#endregion

	#region component functions

	/// <summary>
	/// Gets the Slots in a List based on the itemType
	/// </summary>
	/// <returns>The components.</returns>
	/// <param name="itemType">Item type.</param>
	public List<ItemComponent> GetComponents(eItemType itemType)
	{
		// Returns a new zeroed component list whose entries depend on the item type. Body armor,
		// helms, gloves and boots get three entries, shields five, potions three and weapons
		// twenty-two; any other type gets an empty list.
		List<ItemComponent> itemComp = new List<ItemComponent>();
		switch (itemType)
		{
		case eItemType.armor:
		case eItemType.helm:
		case eItemType.gloves:
		case eItemType.boots:
			itemComp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
			break;
		case eItemType.shield:
			itemComp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_blockChance, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_blockRate, 0));
				break;
		case eItemType.potion:
			itemComp.Add(new ItemComponent(eItemCompType.Item_potionMax, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_PotionReg, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_PotionPort, 0));
			break;
		case eItemType.melee:
		case eItemType.ranged:
			itemComp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damMinAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damMaxAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damProc, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_aSpeed, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damFire, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_DamPoison, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_bleedChance, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damIce, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damLightning, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_damMagic, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_attackRatingAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_attackRatingProc, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_critChance, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_critDamage, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_knockBackChance, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_stunChance, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_lifeLeech, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_forceAdd, 0));
			itemComp.Add(new ItemComponent(eItemCompType.Item_forceProc, 0));
			itemComp.Add(new ItemComponent(eItemCompType.ItemCastSpeed, 0));
			break;
		}
		
		return itemComp;
	}

	/// <summary>
	/// Compares the item's component list with the one GetComponents would build for its type. Any
	/// missing type is appended with value 0 and logged, while existing components keep their
	/// values. This lets items whose list lacks some component types go through UpdateItemStats.
	/// </summary>
	private void CheckAndUpdateComponents(ItemClass newItem)
	{
		List<ItemComponent> temp = new List<ItemComponent>();
		switch (newItem.type)
		{
		case eItemType.armor:
		case eItemType.helm:
		case eItemType.gloves:
		case eItemType.boots:
			temp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
			break;
		case eItemType.shield:
			temp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_blockChance, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_blockRate, 0));
			break;
		case eItemType.potion:
			temp.Add(new ItemComponent(eItemCompType.Item_potionMax, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_PotionReg, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_PotionPort, 0));
			break;
		case eItemType.melee:
		case eItemType.ranged:
			temp.Add(new ItemComponent(eItemCompType.Item_durability, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damMinAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damMaxAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damProc, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_aSpeed, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damFire, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_DamPoison, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_bleedChance, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damIce, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damLightning, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_damMagic, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_attackRatingAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_attackRatingProc, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_critChance, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_critDamage, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_knockBackChance, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_stunChance, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_lifeLeech, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_forceAdd, 0));
			temp.Add(new ItemComponent(eItemCompType.Item_forceProc, 0));
			temp.Add(new ItemComponent(eItemCompType.ItemCastSpeed, 0));
			break;
		}
		if (temp.Count > 0)
		{
			foreach (ItemComponent tempComp in temp)
			{
				bool ok = false;
				foreach (ItemComponent newComp in newItem.component)
				{
					if (tempComp.type == newComp.type)
					{
						ok = true;
					}
				}
				if (!ok)
				{ // add missing components
					print("Item: "+newItem.strPrefix+newItem.nameID+newItem.strSuffix+" component.Count: "+newItem.component.Count+" needs "+tempComp.type.ToString());
					newItem.component.Add(tempComp);
				}
			}
		}
	}

	#endregion

	#region setup and cost functions
	/// <summary>
	/// Copies the template's identity, models, icon, requirements, base stats, potion and socket
	/// fields onto the item. It loads referenced assets by path, leaving them null when the path is
	/// empty, then attaches audio clips and a new serial. Quality-dependent defense, damage and
	/// durability are left for AdjustItemStats.
	/// </summary>
	private ItemClass SetupNewItem(ItemClass newItem, BaseItemClass item)
	{
		//basic informations
		newItem.version = item.version;
		newItem.nameID = item.nameID;
		newItem.key_nameID = item.keyName;
		if (item.type == eItemType.socket)
		{
			if (item.socketType == eSocketType.gem)
			{
				// A gem's name is the localized quality, a space, then the localized gem type.
				newItem.nameID = keyword.socketQuality[(int)item.socketQuality] + " " + keyword.socketGemType[(int)item.gemType];
			}
			else if (item.socketType == eSocketType.rune)
			{
				// A rune's localized string holds its name and transliteration separated by '║';
				// any other number of parts sets both to "N/A".
				string[] tempName = keyword.socketRuneType[(int)item.runeType].Split(new char[]{'║'});
				if (tempName.Length != 2)
				{
					tempName = new string[] {"N/A", "N/A"};
				}
				newItem.nameID = tempName[0];
				newItem.transliteration = tempName[1];
			}
		}
		newItem.armorSlot = item.armorSlot;
		newItem.modelBodyPath = item.modelBodyPath;
		if (string.IsNullOrEmpty(newItem.modelBodyPath))
		{
			newItem.modelBody = null;
		}
		else
		{
			// Assets are loaded at creation time; Resources.Load returns null when nothing exists
			// at the path.
			newItem.modelBody = Resources.Load<GameObject>(newItem.modelBodyPath);
		}
		newItem.modelDropPath = item.modelDropPath;
		if (string.IsNullOrEmpty(newItem.modelDropPath))
		{
			newItem.modelDrop = null;
		}
		else
		{
			newItem.modelDrop = Resources.Load<GameObject>(newItem.modelDropPath);
		}
		newItem.iconTexturePath = item.iconTexturePath;
		if (string.IsNullOrEmpty(newItem.iconTexturePath))
		{
			newItem.icon = null;
		}
		else
		{
			newItem.icon = Resources.Load<Texture2D>(newItem.iconTexturePath);
		}
		newItem.iconSize = item.iconSize;
		newItem.invBig = item.invBig;
		// Durability starts at 0 here; AdjustItemStats rolls it for equipment.
		newItem.durability = 0;
		newItem.setDataPath = item.setDataPath;
		if (string.IsNullOrEmpty(newItem.setDataPath))
		{
			newItem.setData = null;
		}
		else
		{
			newItem.setData = Resources.Load<SetItemClass>(newItem.setDataPath);
		}
		newItem.setItemID = item.setItemID;
		
		//Requirements
		newItem.qLvl = item.qLvl;
		newItem.type = item.type;
		newItem.weight = item.weight;
		// The template's goldValue becomes the starting sell price; for gold piles this is the
		// rolled amount.
		newItem.basePriceSell = item.goldValue;
		newItem.priceSell = item.goldValue;
		newItem.reqStrength = item.reqStrength;
		newItem.reqDexterity = item.reqDexterity;
		newItem.reqVitality = item.reqVitality;
		newItem.reqSpirituality = item.reqSpirituality;
		newItem.reqLevel = item.reqLevel;
		
		//Range/Speed
		newItem.weight = item.weight;
		newItem.wType = item.wType;
		newItem.twoHand = item.twoHand;
		newItem.baseAttSpeed = item.attSpeed;
		newItem.attSpeed = item.attSpeed;
		
		//Additional Damage
		newItem.fireDamage = item.fireDamage;
		newItem.fireDamageMax = item.fireDamageMax;
		newItem.iceDamage = item.iceDamage;
		newItem.iceDamageMax = item.iceDamageMax;
		newItem.bleedChance = item.bleedChance;
		newItem.poisonDamage = item.poisonDamage;
		newItem.lightningDamage = item.lightningDamage;
		newItem.lightningDamageMax = item.lightningDamageMax;
		newItem.magicDamage = item.magicDamage;
		
		//Bonuses
		newItem.strDamBonus = item.strDamBonus;
		newItem.dexDamBonus = item.dexDamBonus;
		
		//Block Chance
		newItem.baseBlockRate = item.blockRate;
		newItem.blockRate = item.blockRate;
		
		//Attack Range
		newItem.attackRange = item.attackRange;
		
		//Cast speed
		newItem.baseCastSpeed = item.castSpeed;
		newItem.castSpeed = item.castSpeed;
		
		//Psychic Force Bonus
		newItem.psiForceBonus = item.psiForceBonus;
		
		//Potion
		newItem.basePotionLifeMax = item.potionLifeMax;
		newItem.potionLife = item.potionLifeMax;
		newItem.basePotionLifeReg = item.potionLifeReg;
		newItem.potionLifeReg = item.potionLifeReg;
		newItem.basePotionPullSize = item.potionPullSize;
		newItem.potionPullSize = item.potionPullSize;
		
		//Socket
		newItem.socketType = item.socketType;
		newItem.gemType = item.gemType;
		newItem.runeType = item.runeType;
		newItem.transliteration = item.transliteration;
		newItem.socketQuality = item.socketQuality;
		newItem.upgradeCount = item.upgradeCount;
		// Every item built here starts with empty inserted-socket and socket-property lists, which
		// InsertSocketItem appends to.
		newItem.insertedSocketItem = new List<InsertedSocketItem>();
		newItem.propertyFromSocket = new List<PropertyClassNew>();
		
		//special stuff
		newItem.dropSoundPath = item.dropSoundPath;
		if (string.IsNullOrEmpty(newItem.dropSoundPath))
		{
			newItem.sfxDrop = null;
		}
		else
		{
			newItem.sfxDrop = Resources.Load<AudioClip>(newItem.dropSoundPath);
		}
		AddAudioClips(newItem);
		// Each call generates a new serial, so the rebuild paths that keep the old serial
		// overwrite this value afterwards.
		newItem.serial = GetSerialFromItem(newItem);
		return newItem;
	}

	/// <summary>
	/// Concatenates seven zero-padded numbers into a digit string: two random digits, item type, a
	/// date-derived value, qLvl, a time-derived value, weight class and two more random digits. The
	/// result is eighteen characters when every field fits its width. CheckDupeItems compares
	/// serials for equality.
	/// </summary>
	public string GetSerialFromItem(ItemClass newItem)
	{
		DateTime currentTime = DateTime.UtcNow;
		// The sum of year, month and day is multiplied by a random factor in [1, 2] and clamped to
		// 0..9999 so it fits four digits; the time part uses hour, minute and second the same way.
		int dropDate = Mathf.Clamp((int)((currentTime.Year + currentTime.Month + currentTime.Day) * (UnityEngine.Random.value + 1)), 0, 9999); //4
		int dropTime = Mathf.Clamp((int)((currentTime.Hour + currentTime.Minute + currentTime.Second) * (UnityEngine.Random.value + 1)), 0, 9999); //4
		// 10 + value * 89, formatted with {0:00}, rounds to a two-digit number from 10 to 99.
		return string.Format("{0:00}", 10 + UnityEngine.Random.value * 89) + //2
					string.Format("{0:00}", (int)newItem.type) + //2
					string.Format("{0:0000}", dropDate) + //4
					string.Format("{0:00}", newItem.qLvl) + //2
					string.Format("{0:0000}", dropTime) + //4
					string.Format("{0:00}", (int)newItem.weight) + //2
					string.Format("{0:00}", 10 + UnityEngine.Random.value * 89); //2
	}

	/// <summary>
	/// Adjusts the amount and quality of sockets over item level
	/// </summary>
	/// <param name="newItem">New item.</param>
	/// <param name="monLvl">Mon lvl.</param>
	private void AdjustSockets(ItemClass newItem, int monLvl)
	{
		// Only body armor, helms, shields and weapons at high, normal or low quality get sockets.
		// Gloves, boots, potions and unique, set, rare or magic items keep their current count.
		if (newItem.type != eItemType.armor &&
		    newItem.type != eItemType.helm &&
		    newItem.type != eItemType.shield &&
		    newItem.type != eItemType.melee &&
		    newItem.type != eItemType.ranged)
			return;
		if (newItem.quality != eItemQuality.highQ &&
		    newItem.quality != eItemQuality.lowQ &&
		    newItem.quality != eItemQuality.normalQ)
			return;

		// The cap starts at 4, or 6 for big inventory items. It drops by one below monster level
		// 41, 33 and 25, and once more below 15 if it is still above 1. At level 10 this gives 1
		// for small items and 2 for big ones.
		int maxSocketNum = 4;
		if (newItem.invBig)
			maxSocketNum = 6;

		// Adjust to Player level
		if (monLvl < 41)
			maxSocketNum--;
		if (monLvl < 33)
			maxSocketNum--;
		if (monLvl < 25)
			maxSocketNum--;
		if (monLvl < 15 && maxSocketNum > 1)
			maxSocketNum--;

		// generate sockets on Item
		int socketCount = 0;

		// Above 0.95 the roll gives 6 sockets, and each lower 0.05 band gives one fewer, down to 1
		// above 0.70. The remaining 70 % of rolls give no socket, and the result is then capped.
		float random = UnityEngine.Random.value;

		if (random > (1 - 0.05f))
			socketCount = 6;
		else if (random > (1 - 0.10f))
			socketCount = 5;
		else if (random > (1 - 0.15f))
			socketCount = 4;
		else if (random > (1 - 0.20f))
			socketCount = 3;
		else if (random > (1 - 0.25f))
			socketCount = 2;
		else if (random > (1 - 0.30f))
			socketCount = 1;

		if (socketCount > maxSocketNum)
			socketCount = maxSocketNum;

		newItem.socketCount = socketCount;
	}

	/// <summary>
	/// Adjusts the item stats.
	/// </summary>
	/// <returns>The item stats.</returns>
	/// <param name="newItem">New item.</param>
	/// <param name="item">Item.</param>
	private ItemClass AdjustItemStats(ItemClass newItem, BaseItemClass item)
	{
		// Picks one random quality factor per item. It scales defense, block chance, durability
		// and price for armor; damage, attack rating, durability, price and force for weapons; and
		// life and price for potions. Ranges: unique and set 1.2–1.4, rare 1.1–1.2, magic 1.0–1.1,
		// high 1, normal 0.8–0.9, low 0.5–0.6. High and low quality also prefix a random adjective
		// to the name.
		float qualityFactor = 0;
		string[] adjectives = new string[0];
		
		//adjust stats based of quality and itemtype
		//armor stuff
		if (newItem.type == eItemType.armor || newItem.type == eItemType.helm || newItem.type == eItemType.shield || newItem.type == eItemType.gloves || newItem.type == eItemType.boots)
		{
			switch (newItem.quality)
			{
			case eItemQuality.unique:
			case eItemQuality.set:
				qualityFactor = UnityEngine.Random.Range(1.2f, 1.4f);
				break;
			case eItemQuality.rare:
				qualityFactor = UnityEngine.Random.Range(1.1f, 1.2f);
				break;
			case eItemQuality.magic:
				qualityFactor = UnityEngine.Random.Range(1f, 1.1f);
				break;
			case eItemQuality.highQ:
				if (newItem.quality == eItemQuality.highQ)
				{
					adjectives = new string[]{"Good ", "Noble ", "Refined ", "Splendid "};
					newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				}
				qualityFactor = 1f;
				break;
			case eItemQuality.normalQ:
				qualityFactor = UnityEngine.Random.Range(0.8f, 0.9f);
				break;
			case eItemQuality.lowQ:
				adjectives = new string[]{"Worn ", "Shabby ", "Seedy ", "Ablated ", "Raddled ", "Scuffed ", "Tatty ", "Torn "};
				newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				qualityFactor = UnityEngine.Random.Range(0.5f, 0.6f);
				break;
			}
			// With int bounds Random.Range excludes the upper bound, which the + 1 brings back
			// into range. Defense 10..20 with factor 1.3 yields 13 to 26.
			newItem.baseDefense = UnityEngine.Random.Range(item.minDefense, item.maxDefense + 1) * qualityFactor;
			newItem.defense = newItem.baseDefense;
			newItem.baseBlockChance = (int)((float)item.blockChance * qualityFactor);
			newItem.blockChance = newItem.baseBlockChance;
			newItem.baseMaxDurability = (float)item.maxDurability * qualityFactor;
			newItem.maxDurability = newItem.baseMaxDurability;
			// Durability becomes a random float between 3 and the scaled maximum.
			newItem.durability = UnityEngine.Random.Range(3, newItem.maxDurability);
			newItem.priceSell = (int)((float)item.goldValue * qualityFactor);
			newItem.basePriceSell = newItem.priceSell;
		}
		//weapon stuff
		else if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged)
		{
			switch (newItem.quality)
			{
			case eItemQuality.unique:
			case eItemQuality.set:
				qualityFactor = UnityEngine.Random.Range(1.2f, 1.4f);
				break;
			case eItemQuality.rare:
				qualityFactor = UnityEngine.Random.Range(1.1f, 1.2f);
				break;
			case eItemQuality.magic:
				qualityFactor = UnityEngine.Random.Range(1f, 1.1f);
				break;
			case eItemQuality.highQ:
				if (newItem.quality == eItemQuality.highQ)
				{
					adjectives = new string[]{"Good ", "Edged ", "Hardened ", "Burnished ", "Polished "};
					newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				}
				qualityFactor = 1f;
				break;
			case eItemQuality.normalQ:
				qualityFactor = UnityEngine.Random.Range(0.8f, 0.9f);
				break;
			case eItemQuality.lowQ:
				adjectives = new string[]{"Shoddy ", "Cracked ", "Battered ", "Worn ", "Dull ", "Aged ", "Brittle "};
				newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				qualityFactor = UnityEngine.Random.Range(0.5f, 0.6f);
				break;
			}
			newItem.baseDamMin = (float)item.minDamage * qualityFactor;
			newItem.damMin = newItem.baseDamMin;
			newItem.baseDamMax = (float)item.maxDamage * qualityFactor;
			newItem.damMax = newItem.baseDamMax;
			newItem.baseAttackRating = (float)item.attackRating * qualityFactor;
			newItem.attackRating = newItem.baseAttackRating;
			newItem.baseMaxDurability = (float)item.maxDurability * qualityFactor;
			newItem.maxDurability = newItem.baseMaxDurability;
			newItem.durability = UnityEngine.Random.Range(3, newItem.maxDurability);
			newItem.priceSell = (int)((float)item.goldValue * qualityFactor);
			newItem.basePriceSell = newItem.priceSell;
			// Force is rolled between the scaled template bounds, not scaled after the roll.
			newItem.baseForce = UnityEngine.Random.Range(item.forceMin * qualityFactor, item.forceMax * qualityFactor);
			newItem.force = newItem.baseForce;
		}
		else if (newItem.type == eItemType.potion)
		{
			switch (newItem.quality)
			{
			case eItemQuality.unique:
			case eItemQuality.set:
				qualityFactor = UnityEngine.Random.Range(1.2f, 1.4f);
				break;
			case eItemQuality.rare:
				qualityFactor = UnityEngine.Random.Range(1.1f, 1.2f);
				break;
			case eItemQuality.magic:
				qualityFactor = UnityEngine.Random.Range(1f, 1.1f);
				break;
			case eItemQuality.highQ:
				if (newItem.quality == eItemQuality.highQ)
				{
					adjectives = new string[]{"Good ", "Bulging ", "Fine ", "Fertile "};
					newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				}
				qualityFactor = 1f;
				break;
			case eItemQuality.normalQ:
				qualityFactor = UnityEngine.Random.Range(0.8f, 0.9f);
				break;
			case eItemQuality.lowQ:
				adjectives = new string[]{"Shoddy ", "Flawed ", "Aged ", "Moldy "};
				newItem.nameID = adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + newItem.nameID;
				qualityFactor = UnityEngine.Random.Range(0.5f, 0.6f);
				break;
			}
			newItem.basePotionLifeMax = (float)item.potionLifeMax * qualityFactor;
			newItem.potionLifeMax = newItem.basePotionLifeMax;
			newItem.priceSell = (int)((float)item.goldValue * qualityFactor);
			newItem.basePriceSell = newItem.priceSell;
		}
		return newItem;
	}

	/// <summary>
	/// Adds the random properties.
	/// </summary>
	/// <returns>The random properties.</returns>
	/// <param name="mLvl">M lvl.</param>
	/// <param name="newItem">New item.</param>
	private ItemClass AddRandomProperties(int mLvl, ItemClass newItem, bool noCrap = false)
	{
		// Any earlier property list is discarded. Capacity 6 matches the largest affix count, two
		// prefixes plus four suffixes, though one affix can carry several properties.
		newItem.property = new List<PropertyClassNew>(6);
		if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare)
		{
			int prefixCount = 0;
			int suffixCount = 0;
			// Magic: 50 % one prefix and one suffix, 25 % two prefixes, 25 % two suffixes. Rare:
			// 25 % two prefixes and four suffixes, 37.5 % one and four, 37.5 % one and three; the
			// last two cases come from a second, independent roll.
			if (newItem.quality == eItemQuality.magic)
			{
				if (UnityEngine.Random.value < 0.5)
				{
					prefixCount = 1;
					suffixCount = 1;
				}
				else
				{
					if (UnityEngine.Random.value < 0.5)
						prefixCount = 2;
					else 
						suffixCount = 2;
				}
			}
			else if (newItem.quality == eItemQuality.rare)
			{
				if (UnityEngine.Random.value < 0.25) // 25%
				{
					prefixCount = 2;
					suffixCount = 4;
				}
				else if (UnityEngine.Random.value < 0.5) // 37.5%
				{
					prefixCount = 1;
					suffixCount = 4;
				}
				else // 37.5%
				{
					prefixCount = 1;
					suffixCount = 3;
				}
			}
			//Prefix
			if (prefixCount > 0)
			{
				List<AffixClass> tempList = GetAffix("prefix", prefixCount, newItem, mLvl, noCrap);
				
				if (tempList!=null && tempList.Count>0)
				{
					// order tempList by lvlReq:
					SortAffixLvl(tempList); // ascending
					newItem.strPrefix = tempList[tempList.Count-1].nameID; // short name of topmost affix in list
					newItem.key_prefix = tempList[tempList.Count-1].keyName;
					// The item's level requirement rises to the highest affix requirement. One
					// random factor per property moves value and value2 together: min 10, max 20,
					// secMin 2, secMax 4 and factor 0.5 give 15 and 3.
					for (int i = 0; i < tempList.Count; i++)
					{
						if (tempList[i].reqLvl > newItem.reqLevel)
						{
							newItem.reqLevel = tempList[i].reqLvl;
						}
						for (int j = 0; j < tempList[i].prop.Length; j++)
						{
							float randomFactor = UnityEngine.Random.value;
							// Prefix properties carry the affix frequency, which CalculateItemCost
							// turns into a cost weight of (11 - frequency); the suffix properties
							// below are built without it.
							newItem.property.Add(new PropertyClassNew()
							                     {
								value = (int) (tempList[i].min[j] + (tempList[i].max[j] - tempList[i].min[j]) * randomFactor),
								value2 = (int) (tempList[i].secMin[j] + (tempList[i].secMax[j] - tempList[i].secMin[j]) * randomFactor),
								chanceOnHit = tempList[i].prop[j].chanceOnHit,
								chanceOnStrike = tempList[i].prop[j].chanceOnStrike,
								powerUpEffect = tempList[i].prop[j].powerUpEffect,
								modType = tempList[i].prop[j].modType,
								itemComponent = tempList[i].prop[j].itemComponent,
								totalComponent = tempList[i].prop[j].totalComponent,
								execMode = tempList[i].prop[j].execMode,
								description = tempList[i].prop[j].description,
								key_description = tempList[i].prop[j].keyName,
								costMultiplier = tempList[i].prop[j].costMultiplier,
								affixFrequency = tempList[i].frequency
							});
						}
					}
				}
			} // END prefix
			//Suffix
			if (suffixCount > 0)
			{
				List<AffixClass> tempList = GetAffix("suffix", suffixCount, newItem, mLvl, noCrap);

				if (tempList != null && tempList.Count > 0)
				{
					string tempName = string.Empty;
					string tempKeyName = string.Empty;
					foreach (AffixClass affix in tempList)
					{
						// Suffixes whose first minimum is negative take precedence for the name.
						// The first one found is kept, and each later one replaces it with 50 %
						// chance. If there are none, a uniformly random suffix names the item.
						if (affix.min[0] < 0)
						{
							if (string.IsNullOrEmpty(tempName) || UnityEngine.Random.value < 0.5f)
							{
								tempName = affix.nameID;
								tempKeyName = affix.keyName;
							}
						}
					}
					if (string.IsNullOrEmpty(tempName))
					{
						SortAffixLvl(tempList);
						int suffixIndex = UnityEngine.Random.Range(0, tempList.Count);
						newItem.strSuffix = tempList[suffixIndex].nameID; //short name of random suffix in list
						newItem.key_suffix = tempList[suffixIndex].keyName;
					}
					else
					{
						newItem.strSuffix = tempName;
						newItem.key_suffix = tempKeyName;
					}
					for (int i = 0; i < tempList.Count; i++)
					{
						if (tempList[i].reqLvl > newItem.reqLevel)
						{
							newItem.reqLevel = tempList[i].reqLvl;
						}
						for (int j = 0; j < tempList[i].prop.Length; j++)
						{
							float randomFactor = UnityEngine.Random.value;
							newItem.property.Add(new PropertyClassNew()
							                     {
								value = (int) (tempList[i].min[j] + (tempList[i].max[j] - tempList[i].min[j]) * randomFactor),
								value2 = (int) (tempList[i].secMin[j] + (tempList[i].secMax[j] - tempList[i].secMin[j]) * randomFactor),
								chanceOnHit = tempList[i].prop[j].chanceOnHit,
								chanceOnStrike = tempList[i].prop[j].chanceOnStrike,
								powerUpEffect = tempList[i].prop[j].powerUpEffect,
								modType = tempList[i].prop[j].modType,
								itemComponent = tempList[i].prop[j].itemComponent,
								totalComponent = tempList[i].prop[j].totalComponent,
								execMode = tempList[i].prop[j].execMode,
								description = tempList[i].prop[j].description,
								key_description = tempList[i].prop[j].keyName,
								costMultiplier = tempList[i].prop[j].costMultiplier
							});
						}
					}
				}
			} // END suffix
		} // END if quality is magic or rare
		// Properties are sorted by cost multiplier, highest first, and this order decides the property
		// list order from here on.
		if (newItem.property.Count > 0)
		{
			SortPropByCost(newItem.property);
		}
		return newItem;
	}
	
	/// <summary>
	/// Counts list entries that equal the item in type, weapon type, qLvl, quality and hand count;
	/// names, affixes and stats are ignored.
	/// </summary>
	public int CountItemInList(ItemClass newItem, List<ItemClass> itemList)
	{
		int ret = 0;
		foreach(ItemClass item in itemList)
		{
			if (item.type == newItem.type && item.wType == newItem.wType && item.qLvl == newItem.qLvl && item.quality == newItem.quality && item.twoHand == newItem.twoHand)
				ret++;
		}
		return ret;
	}
	
	/// <summary>
	/// Rounds up to the next 10
	/// </summary>
	/// <returns>The tenth.</returns>
	/// <param name="toRound">To round.</param>
	private int RoundUp10(int toRound)
	{
		// A multiple of ten also moves up: 23 gives 30 and 30 gives 40. Negative input such as -3
		// has remainder -3 and gives 10.
		return 10 - (toRound % 10) + toRound;
	}

	/// <summary>
	/// Sets the sell, buy and gambler prices. Socket items get a fixed table price used for all
	/// three. Other items scale a type base cost by qLvl squared and the quality factor, add
	/// property costs, then apply overallScaleFactor, merchantCharge and RoundUp10.
	/// </summary>
	public void CalculateItemCost(ItemClass newItem)
	{
		if (newItem.type == eItemType.socket)
		{
			float mod = 1f;
			int itemValue = 0;
			if (newItem.socketType == eSocketType.gem)
			{
				// Skull gems cost 1.4 times as much: a cracked skull is (int)(500 * 1.4) = 700.
				if (newItem.gemType == eSocketGemType.Skull)
					mod = 1.4f;
				switch (newItem.socketQuality)
				{
				case eSocketQuality.cracked:
					itemValue = (int)(500 * mod);
					break;
				case eSocketQuality.scratched:
					itemValue = (int)(5000 * mod);
					break;
				case eSocketQuality.standard:
					itemValue = (int)(12500 * mod);
					break;
				case eSocketQuality.polished:
					itemValue = (int)(25000 * mod);
					break;
				case eSocketQuality.perfect:
					itemValue = (int)(50000 * mod);
					break;
				}
			}
			else if (newItem.socketType == eSocketType.rune)
			{
				// Runes cost qLvl * 5000; mod stays 1 for them.
				itemValue = (int)(newItem.qLvl * 5000 * mod);
			}

			newItem.priceSell = itemValue;
			newItem.priceBuy = itemValue;
			newItem.priceGambler = itemValue;

		}
		else
		{
			float costBase = 0;
			float propCost = 0;
			//set up the value of the item
			if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged)
			{ //weapon
				costBase = weaponTypeBaseCost[(int)newItem.wType];
				if (newItem.twoHand)
				{
					if (newItem.wType != eWeaponType.bow &&
					    newItem.wType != eWeaponType.xbow &&
					    newItem.wType != eWeaponType.spear &&
					    newItem.wType != eWeaponType.staff)
						costBase *= twoHandMultiplier;
				}
			}
			else
			{ //armor or potion
				costBase = itemTypeBaseCost[(int)newItem.type];
			}
			// Example: base cost 2 at qLvl 10 gives 200, and a quality factor of 1.5 gives 300.
			// With overallScaleFactor 0.5, the unidentified price is RoundUp10(150) = 160.
			costBase *= newItem.qLvl * newItem.qLvl;
			costBase *= qualityCostFactor[(int)newItem.quality];
			newItem.priceUnidentified = RoundUp10((int)(costBase * overallScaleFactor));
			bool cursedAffix = false;
			
			if (newItem.property.Count > 0)
			{ //prefix and suffix
				for (int i = 0; i < newItem.property.Count; i++)
				{
					// Frequency 6, multiplier 2 and propertyBaseCost 10 add (11 - 6) * 2 * 10 =
					// 100.
					propCost += (11 - newItem.property[i].affixFrequency) * newItem.property[i].costMultiplier * propertyBaseCost;
					if (newItem.property[i].value < 0)
					{ // do not display prices for cursed items, because prices are not reliable
						cursedAffix = true;
					}
				}
				//set the item price
				costBase += propCost;
				// After these two lines, costBase includes the property cost once, and propCost
				// holds the original base plus twice the property cost. Continuing the example,
				// costBase is 300 + 100 = 400 and propCost is 500.
				propCost = costBase + propCost;
			}
			else
			{ //items without prefix and suffix don't need identification
				newItem.identified = true;
			}
			
			// Continuing: sell is RoundUp10(400 * 0.5) = 210, buy with merchantCharge 2 is
			// RoundUp10(420) = 430, and gambler is RoundUp10(500 * 0.5 * 2) = 510.
			newItem.priceSell = RoundUp10((int)(costBase * overallScaleFactor));
			newItem.priceBuy = RoundUp10((int)(newItem.priceSell * merchantCharge));
			newItem.priceGambler = RoundUp10((int)(propCost * overallScaleFactor * merchantCharge));

			if (cursedAffix)
			{ // So we can differentiate between cursed items and potions
				// The int Random.Range excludes 20, so a cursed item sells for 12 to 19.
				newItem.priceSell = UnityEngine.Random.Range(12, 20);
			}
		}
	}

	/// <summary>
	/// Identifies the prefix and suffix part of the item
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="newItem">New item.</param>
	public void IdentifyItem(ItemClass newItem, bool force = false)
	{
		// force skips the early return for items already identified and for socket items, so their
		// properties are applied again.
		if (!force)
		{
			if (newItem.identified || newItem.type == eItemType.socket)
				return;
		}

		if (newItem.property.Count > 0)
		{
			for (int i = 0; i < newItem.property.Count; i++)
			{
				// Only on-item properties without a power-up effect change components. assign
				// overwrites each listed component's value and resets its value2 to 0; add goes
				// through AddProp. Properties with other execution modes or power-up effects are
				// skipped here.
				if (newItem.property[i].execMode == eExecMode.onItem && newItem.property[i].powerUpEffect == ePowerUp.none)
				{
					if (newItem.property[i].modType == ePropModType.assign)
					{
						for (int j = 0; j < newItem.property[i].itemComponent.Count; j++)
						{
							SetComp(newItem.component, newItem.property[i].itemComponent[j], newItem.property[i].value);
						}
					}
					else if (newItem.property[i].modType == ePropModType.add)
					{
						AddProp(newItem.component, newItem.property[i]);
					}
				}
			}
			UpdateItemStats(newItem);
		}
		// Durability is clamped to the recomputed maximum, and items marked fromMerchant are
		// refilled to it.
		if (newItem.durability > newItem.maxDurability)
		{
			newItem.durability = newItem.maxDurability;
		}
		if (newItem.fromMerchant)
		{ // if bought by player
			newItem.durability = newItem.maxDurability;
		}
		newItem.identified = true;
	}
	
	/// <summary>
	/// Updates the item stats based on its components.
	/// </summary>
	/// <param name="newItem">New item.</param>
	public void UpdateItemStats(ItemClass newItem)
	{
		//check all needed components are existent
		CheckAndUpdateComponents(newItem);
		// The component check above makes GetComp find every component read here. Each stat is
		// base times (percent component + 100) / 100, plus the flat component: base defense 50
		// with defProc 20 and defAdd 5 gives 60 + 5 = 65.
		if (newItem.type == eItemType.armor ||
		    newItem.type == eItemType.helm ||
		    newItem.type == eItemType.shield ||
		    newItem.type == eItemType.gloves || 
		    newItem.type == eItemType.boots)
		{
			newItem.defense = newItem.baseDefense * ((GetComp(newItem.component, eItemCompType.Item_defProc).x + 100f) / 100f);
			newItem.defense += GetComp(newItem.component, eItemCompType.Item_defAdd).x;
			if (newItem.type == eItemType.shield)
			{
				newItem.blockChance = newItem.baseBlockChance + GetComp(newItem.component, eItemCompType.Item_blockChance).x;
				// Block rate is lowered by the percentage, so base 1.0 with 20 gives 0.8; weapon
				// attack speed and cast speed below work the same way.
				newItem.blockRate = newItem.baseBlockRate - newItem.baseBlockRate * (GetComp(newItem.component, eItemCompType.Item_blockRate).x / 100f);
			}
			// A durability component of exactly 1000 sets maximum durability to 0 instead of
			// scaling it.
			if (GetComp(newItem.component, eItemCompType.Item_durability).x == 1000)
			{
				newItem.maxDurability = 0f;
			}
			else
			{
				newItem.maxDurability = newItem.baseMaxDurability * ((GetComp(newItem.component, eItemCompType.Item_durability).x + 100f) / 100f);
			}
		}
		else if (newItem.type == eItemType.melee ||
		         newItem.type == eItemType.ranged)
		{
			newItem.damMin = newItem.baseDamMin * ((GetComp(newItem.component, eItemCompType.Item_damProc).x + 100f) / 100f);
			// Flat damage adds to both ends, and damMinAdd or damMaxAdd adds to one end only.
			newItem.damMin += GetComp(newItem.component, eItemCompType.Item_damAdd).x + GetComp(newItem.component, eItemCompType.Item_damMinAdd).x;
			newItem.damMax = newItem.baseDamMax * ((GetComp(newItem.component, eItemCompType.Item_damProc).x + 100f) / 100f);
			newItem.damMax += GetComp(newItem.component, eItemCompType.Item_damAdd).x + GetComp(newItem.component, eItemCompType.Item_damMaxAdd).x;
			// Maximum damage is at least 1, and minimum damage is kept between 1 and the maximum.
			newItem.damMax = Mathf.Clamp(newItem.damMax, 1, newItem.damMax);
			newItem.damMin = Mathf.Clamp(newItem.damMin, 1, newItem.damMax);
			newItem.attackRating = newItem.baseAttackRating * ((GetComp(newItem.component, eItemCompType.Item_attackRatingProc).x + 100f) / 100f);
			newItem.attackRating += GetComp(newItem.component, eItemCompType.Item_attackRatingAdd).x;
			newItem.fireDamage = GetComp(newItem.component, eItemCompType.Item_damFire).x;
			newItem.fireDamageMax = GetComp(newItem.component, eItemCompType.Item_damFire).y;
			newItem.iceDamage = GetComp(newItem.component, eItemCompType.Item_damIce).x;
			newItem.iceDamageMax = GetComp(newItem.component, eItemCompType.Item_damIce).y;
			newItem.poisonDamage = GetComp(newItem.component, eItemCompType.Item_DamPoison).x;
			newItem.lightningDamage = GetComp(newItem.component, eItemCompType.Item_damLightning).x;
			newItem.lightningDamageMax = GetComp(newItem.component, eItemCompType.Item_damLightning).y;
			newItem.magicDamage = GetComp(newItem.component, eItemCompType.Item_damMagic).x;
			newItem.attSpeed = newItem.baseAttSpeed - newItem.baseAttSpeed * (GetComp(newItem.component, eItemCompType.Item_aSpeed).x / 100f);
			newItem.force = newItem.baseForce * ((GetComp(newItem.component, eItemCompType.Item_forceProc).x + 100f) / 100f);
			newItem.force += GetComp(newItem.component, eItemCompType.Item_forceAdd).x;
			newItem.castSpeed = newItem.baseCastSpeed - newItem.baseCastSpeed * (GetComp(newItem.component, eItemCompType.ItemCastSpeed).x / 100f);
			if (GetComp(newItem.component, eItemCompType.Item_durability).x == 1000)
			{
				newItem.maxDurability = 0f;
			}
			else
			{
				newItem.maxDurability = newItem.baseMaxDurability * ((GetComp(newItem.component, eItemCompType.Item_durability).x + 100f) / 100f);
			}
		}
		else if (newItem.type == eItemType.potion)
		{
			// Potion life scales by percent, regeneration and pull size get flat additions, and
			// current life is refilled to the new maximum.
			newItem.potionLifeMax = newItem.basePotionLifeMax * ((GetComp(newItem.component, eItemCompType.Item_potionMax).x + 100f) / 100f);
			newItem.potionLifeReg = newItem.basePotionLifeReg + GetComp(newItem.component, eItemCompType.Item_PotionReg).x;
			newItem.potionLife = newItem.potionLifeMax;
			newItem.potionPullSize = newItem.basePotionPullSize + GetComp(newItem.component, eItemCompType.Item_PotionPort).x;
		}
	}
	#endregion

	/// <summary>
	/// Adds the socket item to a given inventory item
	/// </summary>
	/// <returns>The socket item.</returns>
	/// <param name="newItem">the affected inventory item</param>
	/// <param name="socketItem">the socket item to be added</param>
	public ItemClass AddSocketItem(ItemClass newItem, ItemClass socketItem)
	{
		// Returns null without change when the item does not accept a socket item; otherwise the
		// socket item's properties are applied and the same item object is returned.
		if (!newItem.canAddSocketItem)
		{
			return null;
		}
		InsertSocketItem(newItem, new SocketItemClass(socketItem));
		return newItem;
	}

	/// <summary>
	/// Rebuilds a socket item's per-slot property lists and level requirement from the gem or rune
	/// table entry matching the stored type and quality, then inserts it like the other overload.
	/// Without a matching entry the property lists stay null; with several matches the last one
	/// wins.
	/// </summary>
	public void AddSocketItem(ItemClass newItem, InsertedSocketItem newInsertedSocketItem)
	{
		if (!newItem.canAddSocketItem)
		{
			return;
		}
		SocketItemClass socketItem = new SocketItemClass();
		socketItem.type = newInsertedSocketItem.type;
		socketItem.gemType = newInsertedSocketItem.gemType;
		socketItem.runeType = newInsertedSocketItem.runeType;
		socketItem.quality = newInsertedSocketItem.quality;
		socketItem.property = new List<PropertyClassNew>[eSocketItemTypeNames.Length];
		if (socketItem.type == eSocketType.gem)
		{
			foreach (BaseItemClass item in gem)
			{
				if (item.gemType == socketItem.gemType && item.socketQuality == socketItem.quality)
				{
					socketItem.reqLevel = item.reqLevel;
					for (int i = 0; i < item.socketComponent.Length; i++)
					{
						socketItem.property[i] = new List<PropertyClassNew>(item.socketComponent[i].propertyList.Count);
						foreach (BaseItemClass.strProp prop in item.socketComponent[i].propertyList)
						{
							socketItem.property[i].Add(new PropertyClassNew(prop));
						}
					}
				}
			}
		}
		else if (socketItem.type == eSocketType.rune)
		{
			foreach (BaseItemClass item in rune)
			{
				if (item.runeType == socketItem.runeType)
				{
					socketItem.reqLevel = item.reqLevel;
					for (int i = 0; i < item.socketComponent.Length; i++)
					{
						socketItem.property[i] = new List<PropertyClassNew>(item.socketComponent[i].propertyList.Count);
						foreach (BaseItemClass.strProp prop in item.socketComponent[i].propertyList)
						{
							socketItem.property[i].Add(new PropertyClassNew(prop));
						}
					}
				}
			}
		}
		InsertSocketItem(newItem, socketItem);
	}

	/// <summary>
	/// Returns the single runeword matching the item, or null. Items at or below magic in enum
	/// order, items holding any gem and items with no runes do not match. A runeword fits when it
	/// lists the item type, and for weapons the weapon type; needs as many runes as the item has
	/// sockets; and lists the inserted runes in the same order. A three-socket sword holding A, B,
	/// C matches [A, B, C] but not [C, B, A].
	/// </summary>
	public RuneWordClass CheckRuneWord(ItemClass newItem)
	{
		if (newItem.quality <= eItemQuality.magic)
		{
			return null;
		}
		List<eSocketRuneType> runes = new List<eSocketRuneType>();
		bool runewordAvailable = true;
		foreach (InsertedSocketItem iSI in newItem.insertedSocketItem)
		{
			if (iSI.type == eSocketType.rune)
			{
				runes.Add(iSI.runeType);
			}
			else
			{
				runewordAvailable = false;
			}
		}
		if (!runewordAvailable || runes.Count == 0)
		{
			return null;
		}
		List<RuneWordClass> tempRWList = new List<RuneWordClass>(runeword);
		// Iterates backwards so RemoveAt does not shift entries still to be checked.
		for (int i = tempRWList.Count - 1; i >= 0; i--)
		{
			bool runewordFits = false;
			foreach (eItemType type in tempRWList[i].includedItem)
			{
				if (type == newItem.type)
				{
					if (type == eItemType.melee || type == eItemType.ranged)
					{
						foreach (eWeaponType wType in tempRWList[i].includedWeapon)
						{
							if (wType == newItem.wType)
								runewordFits = true;
						}
					}
					else
						runewordFits = true;
				}
			}
			if (!runewordFits)
			{
				tempRWList.RemoveAt(i);
				continue;
			}
			if (newItem.socketCount != tempRWList[i].runes.Count) 
			{
				tempRWList.RemoveAt(i);
				continue;
			}
			if (!tempRWList[i].runes.SequenceEqual(runes))
			{
				tempRWList.RemoveAt(i);
			}
		}
		// Two or more matches are logged and treated as no runeword.
		if (tempRWList.Count > 0)
		{
			if (tempRWList.Count == 1)
			{
				return tempRWList[0];
			}
			else // must never occur
			{
				foreach (RuneWordClass item in tempRWList)
				{
					Debug.Log("error! found more runewords: " + item.nameID);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resets stats to base values and records the socket item. If a runeword matches, it clears
	/// earlier socket properties, replaces the component list with a zeroed one and applies the
	/// runeword's bonus properties. Otherwise it applies the socket item's property list for the
	/// item's slot type. Without a runeword, component values keep accumulating across inserts;
	/// UpdateItemStats then recomputes the stats.
	/// </summary>
	private void InsertSocketItem(ItemClass newItem, SocketItemClass socketItem)
	{
		ResetItemProperties(newItem);
		newItem.insertedSocketItem.Add(new InsertedSocketItem(socketItem));
		RuneWordClass foundRuneWord = CheckRuneWord(newItem);
		List<PropertyClassNew> propertyList = new List<PropertyClassNew>();
		if (foundRuneWord != null)
		{
			// The new zeroed component list also drops values that identified affixes applied
			// earlier.
			newItem.propertyFromSocket.Clear();
			newItem.component = GetComponents(newItem.type);
			foreach (RuneWordClass.strProp prop in foundRuneWord.bonusProp)
			{
				propertyList.Add(new PropertyClassNew(prop));
			}
			if (newItem.reqLevel < foundRuneWord.requiredPlayerLvl)
			{
				newItem.reqLevel = foundRuneWord.requiredPlayerLvl;
			}
		}
		else
		{
			// Armor and helms use the armor list, shields use the shield list, and every other
			// type uses the weapon list.
			eSocketItemType sockItemType = eSocketItemType.weapon;
			switch (newItem.type)
			{
			case eItemType.armor:
			case eItemType.helm:
				sockItemType = eSocketItemType.armor;
				break;
			case eItemType.shield:
				sockItemType = eSocketItemType.shield;
				break;
			}
			// The list is used directly; each entry is copied into propertyFromSocket below.
			propertyList = socketItem.property[(int)sockItemType];
			if (newItem.reqLevel < socketItem.reqLevel)
			{
				newItem.reqLevel = socketItem.reqLevel;
			}
		}
		// Only on-item properties without a power-up effect change components; an unhandled
		// modification type is logged and otherwise ignored.
		foreach (PropertyClassNew prop in propertyList)
		{
			newItem.propertyFromSocket.Add(new PropertyClassNew(prop));
			int newPropIndex = newItem.propertyFromSocket.Count - 1;
			if (newItem.propertyFromSocket[newPropIndex].execMode == eExecMode.onItem &&
				newItem.propertyFromSocket[newPropIndex].powerUpEffect == ePowerUp.none)
			{
				switch (newItem.propertyFromSocket[newPropIndex].modType)
				{
				case ePropModType.add:
					AddProp(newItem.component, newItem.propertyFromSocket[newPropIndex]);
					break;
				case ePropModType.assign:
					for (int i = 0; i < newItem.propertyFromSocket[newPropIndex].itemComponent.Count; i++)
					{
						SetComp(newItem.component, newItem.propertyFromSocket[newPropIndex].itemComponent[i], newItem.propertyFromSocket[newPropIndex].value);
					}
					break;
				default:
					Debug.LogError("not implemented ePropModType."+newItem.propertyFromSocket[newPropIndex].modType);
					break;
				}
			}
		}

		// Recomputes stats from the reset base values and the updated components.
		UpdateItemStats(newItem);

		if (newItem.durability > newItem.maxDurability)
		{
			newItem.durability = newItem.maxDurability;
		}
		newItem.identified = true;
	}

	/// <summary>
	/// Resets some of the items stats to item base values, so stats are not affected by add-method
	/// </summary>
	/// <param name="newItem"></param>
	public void ResetItemProperties(ItemClass newItem)
	{
		// An empty component list means nothing is reset. Only body armor, helms, shields and
		// weapons are reset; gloves, boots and potions keep their current stats. Components are
		// untouched, so UpdateItemStats can rebuild stats from them.
		if (newItem.component.Count <= 0)
			return;
		if (newItem.type == eItemType.armor || 
		    newItem.type == eItemType.helm || 
		    newItem.type == eItemType.shield)
		{
			newItem.defense = newItem.baseDefense;
			if (newItem.type == eItemType.shield)
			{
				newItem.blockChance = newItem.baseBlockChance;
				newItem.blockRate = newItem.baseBlockRate;
			}
			newItem.maxDurability = newItem.baseMaxDurability;
		}
		else if (newItem.type == eItemType.melee ||
		         newItem.type == eItemType.ranged)
		{
			newItem.damMin = newItem.baseDamMin;
			newItem.damMax = newItem.baseDamMax;
			newItem.attackRating = newItem.baseAttackRating;
			newItem.fireDamage = 0f;
			newItem.fireDamageMax = 0f;
			newItem.iceDamage = 0f;
			newItem.iceDamageMax = 0f;
			newItem.poisonDamage = 0f;
			newItem.lightningDamage = 0f;
			newItem.lightningDamageMax = 0f;
			newItem.magicDamage = 0f;
			newItem.attSpeed = newItem.baseAttSpeed;
			newItem.maxDurability = newItem.baseMaxDurability;
			newItem.force = newItem.baseForce;
			newItem.castSpeed = newItem.baseCastSpeed;
		}
	}

	/// <summary>
	/// Clears all socket item properties from item.
	/// </summary>
	/// <param name="newItem"></param>
	public void ResetSocketProperties(ItemClass newItem)
	{
		// Reverses add-type socket properties by subtracting them from the components. Assign-type
		// values are left as they are, and propertyFromSocket itself is not cleared here.
		if (newItem.component.Count > 0 || newItem.propertyFromSocket.Count > 0)
		{
			foreach (PropertyClassNew prop in newItem.propertyFromSocket)
			{
				if (prop.execMode == eExecMode.onItem &&
				    prop.powerUpEffect == ePowerUp.none)
				{
					switch (prop.modType)
					{
					case ePropModType.add:
						SubtractProp(newItem.component, prop);
						break;
					case ePropModType.assign:
						break;
					default:
						Debug.LogError("not implemented ePropModType."+prop.modType);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Derives base values from the current stats by inverting UpdateItemStats: base = (stat -
	/// flat) / ((percent + 100) / 100). Block rate, attack speed and cast speed come from the
	/// matching base item instead; set and unique items skip the lookup and read them from a blank
	/// template.
	/// </summary>
	public void SetBaseItemStats(ItemClass newItem)
	{
		BaseItemClass item = ScriptableObject.CreateInstance<BaseItemClass>();
		// The last base item with a matching key wins.
		if (newItem.quality != eItemQuality.set && newItem.quality != eItemQuality.unique)
		{
			foreach (BaseItemClass bItem in baseItem)
			{
				if (bItem.keyName == newItem.key_nameID)
				{
					item = bItem;
				}
			}
		}
		if ((newItem.type == eItemType.armor ||
		    newItem.type == eItemType.helm || 
		    newItem.type == eItemType.shield || 
		    newItem.type == eItemType.gloves || 
		    newItem.type == eItemType.boots))
		{
			// This runs in the reverse order of UpdateItemStats: defense 65 with defAdd 5 and
			// defProc 20 gives (65 - 5) / 1.2 = 50.
			newItem.baseDefense = newItem.defense - GetComp(newItem.component, eItemCompType.Item_defAdd).x;
			newItem.baseDefense /= ((GetComp(newItem.component, eItemCompType.Item_defProc).x + 100f) / 100f);
			if (newItem.type == eItemType.shield)
			{
				newItem.baseBlockChance = newItem.blockChance - GetComp(newItem.component, eItemCompType.Item_blockChance).x;
				newItem.baseBlockRate = item.blockRate;
			}
			newItem.baseMaxDurability = newItem.maxDurability / ((GetComp(newItem.component, eItemCompType.Item_durability).x + 100f) / 100f);
			// A durability component above 500, or a derived base below 1, falls back to a base of
			// 50.
			if (GetComp(newItem.component, eItemCompType.Item_durability).x > 500 || newItem.baseMaxDurability < 1)
			{
				newItem.baseMaxDurability = 50;
			}
		}
		else if (newItem.type == eItemType.melee ||
		         newItem.type == eItemType.ranged)
		{
			newItem.baseDamMin = newItem.damMin - GetComp(newItem.component, eItemCompType.Item_damAdd).x - GetComp(newItem.component, eItemCompType.Item_damMinAdd).x;
			newItem.baseDamMin /= ((GetComp(newItem.component, eItemCompType.Item_damProc).x + 100f) / 100f);
			newItem.baseDamMax = newItem.damMax - GetComp(newItem.component, eItemCompType.Item_damAdd).x - GetComp(newItem.component, eItemCompType.Item_damMaxAdd).x;
			newItem.baseDamMax /= ((GetComp(newItem.component, eItemCompType.Item_damProc).x + 100f) / 100f);
			newItem.damMin = Mathf.Clamp(newItem.damMin, 1, newItem.damMax);
			newItem.baseAttackRating = newItem.attackRating - GetComp(newItem.component, eItemCompType.Item_attackRatingAdd).x;
			newItem.baseAttackRating /= ((GetComp(newItem.component, eItemCompType.Item_attackRatingProc).x + 100f) / 100f);
			newItem.baseAttSpeed = item.attSpeed;
			newItem.baseForce = newItem.force - GetComp(newItem.component, eItemCompType.Item_forceAdd).x;
			newItem.baseForce /= ((GetComp(newItem.component, eItemCompType.Item_forceProc).x + 100f) / 100f);
			// A non-positive derived force is rerolled from the template's force range.
			if (newItem.baseForce <= 0)
			{
				newItem.baseForce = UnityEngine.Random.Range(item.forceMin, item.forceMax);
			}
			newItem.baseCastSpeed = item.castSpeed;
			newItem.baseMaxDurability = newItem.maxDurability / ((GetComp(newItem.component, eItemCompType.Item_durability).x + 100f) / 100f);
			if (GetComp(newItem.component, eItemCompType.Item_durability).x > 500 || newItem.baseMaxDurability < 1)
			{
				newItem.baseMaxDurability = 50;
			}
		}
		else if (newItem.type == eItemType.potion)
		{
			newItem.basePotionLifeMax = newItem.potionLifeMax / ((GetComp(newItem.component, eItemCompType.Item_potionMax).x + 100f) / 100f);
			newItem.basePotionLifeReg = newItem.potionLifeReg - GetComp(newItem.component, eItemCompType.Item_PotionReg).x;
			newItem.basePotionPullSize = newItem.potionPullSize - GetComp(newItem.component, eItemCompType.Item_PotionPort).x;
		}
	}

	/// <summary>
	/// Adds the audio clips based on type
	/// </summary>
	/// <param name="newItem">New item.</param>
	public void AddAudioClips(ItemClass newItem)
	{
		// Only weapons get clips. Block and impact sounds follow the weapon family, and weapon
		// types outside the four groups leave them unset. Attack sounds are arrows for ranged
		// items, small for daggers, large for two-handers and medium otherwise.
		if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged)
		{
			if (newItem.wType == eWeaponType.axe || newItem.wType == eWeaponType.sword)
			{
				newItem.sfxBlock = sfxBlockBlade;
				newItem.sfxImpact = sfxImpactBlade;
			}
			else if (newItem.wType == eWeaponType.bow || newItem.wType == eWeaponType.xbow)
			{
				newItem.sfxBlock = sfxBlockArrow;
				newItem.sfxImpact = sfxImpactArrow;
			}
			else if (newItem.wType == eWeaponType.dagger || newItem.wType == eWeaponType.spear)
			{
				newItem.sfxBlock = sfxBlockStab;
				newItem.sfxImpact = sfxImpactStab;
			}
			else if (newItem.wType == eWeaponType.mace || newItem.wType == eWeaponType.scepter || newItem.wType == eWeaponType.staff)
			{
				newItem.sfxBlock = sfxBlockBlunt;
				newItem.sfxImpact = sfxImpactBlunt;
			}
			if (newItem.type == eItemType.ranged)
			{
				newItem.sfxAttack = sfxAttackArrow;
			}
			else if (newItem.wType == eWeaponType.dagger)
			{
				newItem.sfxAttack = sfxAttackSmall;
			}
			else if (newItem.twoHand)
			{
				newItem.sfxAttack = sfxAttackLarge;
			}
			else
			{
				newItem.sfxAttack = sfxAttackMedium;
			}
		}
	}

	/// <summary>
	/// Creates a List of affixes including the requested amount
	/// </summary>
	/// <returns>The affix.</returns>
	/// <param name="mode">Prefix or suffix.</param>
	/// <param name="quantity">How many of the affixes are wanted</param>
	/// <param name="newItem">the affected item</param>
	/// <param name="mLvl">Monster level (to calc. the possible item level).</param>
	private List<AffixClass> GetAffix(string mode, int quantity, ItemClass newItem, float mLvl, bool noCrap = false)
	{
		// The affix level ceiling uses the clamped monster level m and the item level q. Below 99
		// - q/2 it is m - q/2, otherwise 2m - 99, then clamped to 1..99. q 20 with m 30 gives 20,
		// and q 20 with m 95 gives 91. A monster below the item level counts as the item level.
		float maxItemLvl = 0;
		float itemLvl = newItem.qLvl;
		float monLvl = mLvl;
		List<AffixClass> chosenAffixes = new List<AffixClass>();
		//Determine the max itemlvl that is possible
		if (monLvl > 99)
			monLvl = 99;
		if (monLvl < itemLvl)
			monLvl = itemLvl;
		if (monLvl < (99 - itemLvl/2))
		{
			maxItemLvl = (monLvl - (itemLvl / 2));
		}
		else
		{
			maxItemLvl = ((2 * monLvl) - 99);
		}
		if (maxItemLvl > 99)
		{
			maxItemLvl = 99;
		}
		else if (maxItemLvl < 1)
		{
			maxItemLvl = 1;
		}
		// A working copy, so affixes removed after each pick affect only this call.
		List<AffixClass> itemAffixes = new List<AffixClass>();
		if (mode == "prefix")
			itemAffixes.AddRange(listPrefix);
		else
			itemAffixes.AddRange(listSuffix);

		//Roll an Affix
		for (int i = 0; i < quantity; i++)
		{
			//check if the item matches base-type and level
			List<AffixClass> possibleAffixes = new List<AffixClass>();
			int frequencySum = 0;
			foreach (AffixClass affix in itemAffixes)
			{
				// An affix qualifies when it lists the item type and does not exclude the weapon
				// type or hand count. A set weight class must match exactly, and a positive maxLvl
				// must not be below the item's qLvl. A negative affix is excluded while noCrap is
				// set, and lvl must be within the ceiling.
				bool addAffix = false;
				//Check Item-Type validity
				for (int j = 0; j < affix.incItem.Length; j++)
				{
					if (newItem.type == affix.incItem[j])
					{
						addAffix = true;
					}
				}
				if (addAffix)
				{
					for (int j = 0; j < affix.excWeapon.Length; j++)
					{
						if (newItem.wType == affix.excWeapon[j])
						{
							addAffix = false;
						}
					}
					// excHandType names the excluded hand count: oneHand removes the affix from
					// one-handed items, and twoHand from two-handed ones.
					if (affix.excHandType != eHandType.all)
					{
						if (affix.excHandType == eHandType.oneHand && !newItem.twoHand)
						{
							addAffix = false;
						}
						else if (affix.excHandType == eHandType.twoHand && newItem.twoHand)
						{
							addAffix = false;
						}
					}
					if (affix.incWeightClass != eWeightClass.undefined)
					{
						if (affix.incWeightClass == eWeightClass.strength && newItem.weight != eWeightClass.strength)
						{
							addAffix = false;
						}
						else if (affix.incWeightClass == eWeightClass.dexterity && newItem.weight != eWeightClass.dexterity)
						{
							addAffix = false;
						}
						else if (affix.incWeightClass == eWeightClass.mix && newItem.weight != eWeightClass.mix)
						{
							addAffix = false;
						}
					}
					if (affix.maxLvl > 0)
					{
						if (newItem.qLvl > affix.maxLvl)
						{
							addAffix = false;
						}
					}
					if (noCrap && affix.min[0] < 0)
					{
						addAffix = false;
					}
				}
				if(addAffix && affix.lvl <= maxItemLvl)
				{
					possibleAffixes.Add(affix);
					frequencySum += affix.frequency;
				}
			}
			if (possibleAffixes.Count > 0)
			{
				SortAffixFrequency(possibleAffixes);
				// Weighted draw over the summed frequencies. With frequencies 5 and 3, the draw is
				// 0..7: draws 0 to 5 pick the first affix and 6 or 7 the second, because a draw
				// equal to an affix's upper bound still picks it.
				int draw = (int)((UnityEngine.Random.value * frequencySum));
				int cumulativeFreq = 0;
				for (int id = 0; id < possibleAffixes.Count; id++)
				{
					if((possibleAffixes[id].frequency + cumulativeFreq) >= draw && cumulativeFreq <= draw)
					{
						chosenAffixes.Add(possibleAffixes[id]);
						// Removes every remaining affix sharing group or group2 with the pick,
						// including the pick itself, so later picks in this call cannot repeat a
						// group.
						for (int j = itemAffixes.Count - 1; j >= 0; j--)
						{
							if (itemAffixes[j].group == possibleAffixes[id].group || itemAffixes[j].group == possibleAffixes[id].group2 || itemAffixes[j].group2 == possibleAffixes[id].group || itemAffixes[j].group2 == possibleAffixes[id].group2)
							{
								itemAffixes.RemoveAt(j);
							}
						}
						break;
					}
					else
						cumulativeFreq += possibleAffixes[id].frequency;
				}
			}
		}
		// Fewer affixes than requested come back when the pool runs dry; none at all gives null
		// and a log line.
		if (chosenAffixes.Count > 0)
		{
			return chosenAffixes;
		}
		Debug.Log("could not found "+mode+" for "+newItem.key_nameID);
		return null;
	}
	
	/// <summary>
	/// Linear search over the found keys; on a miss the key is appended before false is returned.
	/// </summary>
	private bool UniqueItemAlreadyDropped(string newName)
	{
		foreach(string itemName in foundUniqueItems)
		{
			if (itemName == newName)
			{
				return true;
			}
		}
		foundUniqueItems.Add(newName);
		return false;
	}

	/// <summary>
	/// Rebuilds the found unique list from equipped items, bag and stash, located with
	/// FindObjectOfType. A big item fills two cells five apart and is counted at the cell whose
	/// partner five places later holds the same object. The partner check applies only below cell
	/// 10 in the bag and below cell 25 in the stash.
	/// </summary>
	public void GetAllUniqueItems()
	{
		foundUniqueItems = new List<string>();

		// equipped items
		GUI_Inventory guiInv = FindObjectOfType<GUI_Inventory>();
		foreach (ItemClass item in guiInv.body)
		{
			if (item != null && item.quality == eItemQuality.unique)
				foundUniqueItems.Add(item.key_nameID);
		}

		// items in inventory
		for (int i = 0; i < guiInv.bag.Count; i++)
		{
			for (int j = 0; j < guiInv.bag[i].Length; j++)
			{
				if (guiInv.bag[i][j] != null && guiInv.bag[i][j].quality == eItemQuality.unique)
				{
					if (guiInv.bag[i][j].invBig)
					{ // invBig items occupy two bag places
						if (j < 10 && (guiInv.bag[i][j+5] == guiInv.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
							foundUniqueItems.Add(guiInv.bag[i][j].key_nameID);
						}
					}
					else
					{
						foundUniqueItems.Add(guiInv.bag[i][j].key_nameID);
					}
				}
			}
		}

		// items in stash
		GUI_stash stash = FindObjectOfType<GUI_stash>();
		for (int i = 0; i < stash.bag.Length; i++)
		{
			for (int j = 0; j < stash.bag[i].Length; j++)
			{
				if (stash.bag[i][j] != null && stash.bag[i][j].quality == eItemQuality.unique)
				{
					if (stash.bag[i][j].invBig)
					{ // invBig items occupy two bag places
						if (j < 25 && (stash.bag[i][j+5] == stash.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
							foundUniqueItems.Add(stash.bag[i][j].key_nameID);
						}
					}
					else
					{
						foundUniqueItems.Add(stash.bag[i][j].key_nameID);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same bookkeeping as UniqueItemAlreadyDropped, for set item keys.
	/// </summary>
	private bool SetItemAlreadyDropped(string newName)
	{
		foreach(string itemName in foundSetItems)
		{
			if (itemName == newName)
			{
				return true;
			}
		}
		foundSetItems.Add(newName);
		return false;
	}

	/// <summary>
	/// Same scan as GetAllUniqueItems, collecting set item keys instead.
	/// </summary>
	public void GetAllSetItems()
	{
		foundSetItems = new List<string>();

		// equipped items
		GUI_Inventory guiInv = FindObjectOfType<GUI_Inventory>();
		foreach (ItemClass item in guiInv.body)
		{
			if (item != null && item.quality == eItemQuality.set)
				foundSetItems.Add(item.key_nameID);
		}
		
		// items in inventory
		for (int i = 0; i < guiInv.bag.Count; i++)
		{
			for (int j = 0; j < guiInv.bag[i].Length; j++)
			{
				if (guiInv.bag[i][j] != null && guiInv.bag[i][j].quality == eItemQuality.set)
				{
					if (guiInv.bag[i][j].invBig)
					{ // invBig items occupy two bag places
						if (j < 10 && (guiInv.bag[i][j+5] == guiInv.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
							foundSetItems.Add(guiInv.bag[i][j].key_nameID);
						}
					}
					else
					{
						foundSetItems.Add(guiInv.bag[i][j].key_nameID);
					}
				}
			}
		}
		
		// items in stash
		GUI_stash stash = FindObjectOfType<GUI_stash>();
		for (int i = 0; i < stash.bag.Length; i++)
		{
			for (int j = 0; j < stash.bag[i].Length; j++)
			{
				if (stash.bag[i][j] != null && stash.bag[i][j].quality == eItemQuality.set)
				{
					if (stash.bag[i][j].invBig)
					{ // invBig items occupy two bag places
						if (j < 25 && (stash.bag[i][j+5] == stash.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
							foundSetItems.Add(stash.bag[i][j].key_nameID);
						}
					}
					else
					{
						foundSetItems.Add(stash.bag[i][j].key_nameID);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks equipped items, bag and stash in that order and keeps the first item seen with each
	/// serial; later holders of a seen serial are logged and removed from their slot. The lower
	/// cell of a big item, whose cell five places earlier holds the same object, is skipped.
	/// Removing a big item also clears its second cell when the index leaves room for it.
	/// </summary>
	public void CheckDupeItems()
	{
		GUI_Inventory guiInv = FindObjectOfType<GUI_Inventory>();
		serials = new List<string>();
		
		// equipped items
		for (int i = 0; i < guiInv.body.Length; i++)
		{
			if (guiInv.body[i] != null)
			{
				if (serials.Contains( guiInv.body[i].serial))
				{
					Debug.Log("Body itemClone: "+ guiInv.body[i].type+", name: "+ guiInv.body[i].nameID+", serial: "+ guiInv.body[i].serial);
					guiInv.body[i] = null;
				}
				else
				{
					serials.Add(guiInv.body[i].serial);
				}
			}
		}
		
		// items in inventory
		for (int i = 0; i < guiInv.bag.Count; i++)
		{
			for (int j = 0; j < guiInv.bag[i].Length; j++)
			{
				if (guiInv.bag[i][j] != null)
				{ 
					if (serials.Contains(guiInv.bag[i][j].serial))
					{
						if (guiInv.bag[i][j].invBig && j > 4 && (guiInv.bag[i][j-5] == guiInv.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
						}
						else
						{
							Debug.Log("Bag["+i+"].pos: "+j+", itemClone: "+ guiInv.bag[i][j].type+", name: "+ guiInv.bag[i][j].nameID+", serial: "+ guiInv.bag[i][j].serial);
							if (guiInv.bag[i][j].invBig && j < 10)
							{
								guiInv.bag[i][j + 5] = null;
							}
							guiInv.bag[i][j] = null;	
						}
					}
					else
					{
						serials.Add(guiInv.bag[i][j].serial);
					}
				}
			}
		}
		
		// items in stash
		GUI_stash stash = FindObjectOfType<GUI_stash>();
		for (int i = 0; i < stash.bag.Length; i++)
		{
			for (int j = 0; j < stash.bag[i].Length; j++)
			{
				if (stash.bag[i][j] != null)
				{ 
					if (serials.Contains(stash.bag[i][j].serial))
					{
						if (stash.bag[i][j].invBig && j > 4 && (stash.bag[i][j-5] == stash.bag[i][j]))
						{ // do not add item of upper row of invBig item. It's the same as the empty place of the item from lower row
						}
						else
						{
							Debug.Log("Stash["+i+"].pos: "+j+", itemClone: "+ stash.bag[i][j].type+", name: "+ stash.bag[i][j].nameID+", serial: "+ stash.bag[i][j].serial);
							if (stash.bag[i][j].invBig && j < 25)
							{
								stash.bag[i][j + 5] = null;
							}
							stash.bag[i][j] = null;
						}
					}
					else
					{
						serials.Add(stash.bag[i][j].serial);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sorts by the affix frequency value.
	/// </summary>
	/// <param name="itemList">Item list.</param>
	private void SortAffixFrequency(List<AffixClass> itemList)
	{
		itemList.Sort(byFrequency);
	}

	private void SortAffixLvl(List<AffixClass> affixList)
	{
		affixList.Sort(byLvl); // ascending
	}

	private void SortPropByCost(List<PropertyClassNew> propList)
	{
		propList.Sort(byCost); // descending
	}
	#region Get/Set/Add Fucntions for Components and Properies
	/// <summary>
	/// Returns value and value2 of the first component of the given type. A missing component
	/// yields a per-type fallback: 10 for attackRatingAdd, 1 for attackRatingProc, 0 for the other
	/// listed types, and -666 with a log line for any other type.
	/// </summary>
	public Vector2Int GetComp(List<ItemComponent> comp, eItemCompType type)
	{
		for (int i = 0; i < comp.Count; i++)
		{
			if (comp[i].type == type)
			{
				return new Vector2Int(comp[i].value, comp[i].value2);
			}
		}
		switch (type)
		{
		// some new Components added -> old items migh crash, so return default values instead:
		case eItemCompType.Item_attackRatingAdd:
			Debug.Log("Item_attackRatingAdd-component not found (old item)");
			return new Vector2Int(10, 0);
		case eItemCompType.Item_attackRatingProc:
			Debug.Log("Item_attackRatingProc-component not found (old item)");
			return new Vector2Int(1, 0);
		case eItemCompType.Item_critChance:
			Debug.Log("Item_critChance-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_critDamage:
			Debug.Log("Item_critDamage-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_knockBackChance:
			Debug.Log("Item_knockBackChance-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_stunChance:
			Debug.Log("Item_stunChance-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_lifeLeech:
			Debug.Log("Item_lifeLeech-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_damLightning:
			Debug.Log("Item_damLightning-component not found (old item)");
			return new Vector2Int(0, 0);
		case eItemCompType.Item_damMagic:
			Debug.Log("Item_damMagic-component not found (old item)");
			return new Vector2Int(0, 0);
		default:
			Debug.Log("component not found: "+type.ToString());
			return new Vector2Int(-666, 0);
		}
	}

	/// <summary>
	/// Sets the first component of the given type and returns; a type not in the list is ignored.
	/// value2 defaults to 0, so assign properties clear it.
	/// </summary>
	private void SetComp(List<ItemComponent> comp, eItemCompType type, int value, int value2 = 0)
	{
		for (int i = 0; i < comp.Count; i++)
		{
			if (comp[i].type == type)
			{
				comp[i].value = value;
				comp[i].value2 = value2;
				return;
			}
		}
	}
	
	/// <summary>
	/// Adds the property's value and value2 to the first component, in list order, whose type
	/// appears in the property's component list, then stops; other listed types get nothing.
	/// </summary>
	private void AddProp(List<ItemComponent> comp, PropertyClassNew prop)
	{
		for (int i = 0; i < comp.Count; i++)
		{
			for (int j = 0; j < prop.itemComponent.Count; j++)
			{
				if (comp[i].type == prop.itemComponent[j])
				{
					comp[i].value += prop.value;
					comp[i].value2 += prop.value2;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Mirror of AddProp that subtracts from the same first matching component, so an add followed
	/// by a subtract on an unchanged list restores the values.
	/// </summary>
	private void SubtractProp(List<ItemComponent> comp, PropertyClassNew prop)
	{
		for (int i = 0; i < comp.Count; i++)
		{
			for (int j = 0; j < prop.itemComponent.Count; j++)
			{
				if (comp[i].type == prop.itemComponent[j])
				{
					comp[i].value -= prop.value;
					comp[i].value2 -= prop.value2;
					return;
				}
			}
		}
	}
	#endregion
	#region keyword class for socket items
	/// <summary>
	/// Localized socket names indexed by enum value, built in Initialize.
	/// </summary>
	private class KeyWord
	{
		public string[] socketGemType;
		public string[] socketRuneType;
		public string[] socketQuality;
	}
	#endregion
}
