using UnityEngine;

/// <summary>
/// Prefix or suffix asset (Resources "Data/Affix/Prefix" and "Data/Affix/Suffix"). item_control
/// rolls affixes for magic and rare items: an affix fits an item when the item's type is in incItem,
/// its weapon type is not in excWeapon, its hand type is not excHandType, its weight class is
/// incWeightClass, its qLvl is at most maxLvl, and lvl is at most the level the monster allows.
/// Each entry of prop gets a value between min and max (and secMin..secMax for value2) at the same
/// index; a negative min marks a cursed affix. Affixes sharing group or group2 exclude each other.
/// </summary>
public class AffixClass : ScriptableObject
{
	public string		keyName;			// key for translation
	public string		nameID;				// translated name, set when loaded
	public PropertyClass[]	prop;

	[Header("Rolled values, by prop index")]
	public int[]		min;
	public int[]		max;
	public int[]		secMin;
	public int[]		secMax;

	[Header("Level")]
	public int			lvl;				// affix level
	public int			maxLvl;				// highest item qLvl it appears on, 0: no limit
	public int			reqLvl;				// player level the item then requires

	[Header("Roll")]
	public int			frequency;			// weight of the random pick
	public eAffixGroup	group;
	public eAffixGroup	group2;

	[Header("Items it appears on")]
	public eItemType[]	incItem;
	public eWeaponType[]	excWeapon;
	public eHandType	excHandType;		// all: no hand type excluded
	public eWeightClass	incWeightClass;		// undefined: every weight class

	/// <summary>
	/// Orders affixes by frequency, rarest first.
	/// </summary>
	public static int CompareAffixFrequency(AffixClass a, AffixClass b)
	{
		return a.frequency.CompareTo(b.frequency);
	}

	/// <summary>
	/// Orders affixes by level, lowest first.
	/// </summary>
	public static int CompareAffixLvl(AffixClass a, AffixClass b)
	{
		return a.lvl.CompareTo(b.lvl);
	}
}
