using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One item in play: dropped, carried, equipped, stashed or sold. item_control builds it from a
/// BaseItemClass asset (SetupNewItem, AdjustItemStats) and keeps the live values in step with its
/// components (UpdateItemStats). Each base* field holds the unmodified value that the live field
/// next to it is worked out from. The saved form is StoryData.ItemSave.
/// </summary>
public class ItemClass
{
	// name
	public string				version;			// catalogue version the item was made from
	public string				serial;				// random id, duplicates are removed (item_control.CheckDupeItems)
	public string				nameID;				// shown name
	public string				key_nameID;			// key for translation (the base item's keyName)
	public string				strPrefix;			// prefix
	public string				key_prefix;			// key for translation
	public string				strSuffix;			// suffix
	public string				key_suffix;			// key for translation
	public string				transliteration;	// runes: the rune's transliteration

	// kind
	public eItemType			type;
	public eItemQuality			quality;			// item quality tier
	public eWeightClass			weight;				// item weight class for movements
	public eWeaponType			wType;
	public bool					twoHand;			// if item can use both hands
	public int					qLvl;				// quality level of the base item
	public int					armorSlot;			// body armour model shown on the player

	// state
	public bool					identified;
	public bool					examined;			// the player has looked at it (info shown)
	public bool					fromMerchant;		// identifying repairs it fully
	public bool					resold;				// sold to a merchant and offered again: no barter on its price
	public int					upgradeCount;

	// art and sound
	public string				modelBodyPath;		// body armor model
	public GameObject			modelBody;
	public string				modelDropPath;		// dropped item model
	public GameObject			modelDrop;
	public string				iconTexturePath;	// dropped item icon
	public Texture2D			icon;
	public float				iconSize;			// icon size on the floor
	public bool					invBig;				// fills two cells, one above the other
	public string				dropSoundPath;		// onDrop sound
	public AudioClip			sfxDrop;
	public AudioClip[]			sfxAttack;
	public AudioClip[]			sfxBlock;
	public AudioClip[]			sfxImpact;

	// requirements
	public int					reqStrength;
	public int					reqDexterity;
	public int					reqVitality;
	public int					reqSpirituality;
	public int					reqLevel;

	// prices
	public int					priceSell;
	public int					basePriceSell;
	public int					priceBuy;
	public int					priceGambler;
	public int					priceUnidentified;

	// durability
	public float				durability;
	public float				maxDurability;		// 0: the item does not wear
	public float				baseMaxDurability;

	// armour and shields
	public float				defense;
	public float				baseDefense;
	public int					blockChance;
	public int					baseBlockChance;
	public float				blockRate;
	public float				baseBlockRate;

	// weapons
	public float				damMin;
	public float				baseDamMin;
	public float				damMax;
	public float				baseDamMax;
	public float				attSpeed;
	public float				baseAttSpeed;
	public float				attackRange;
	public float				attackRating;
	public float				baseAttackRating;
	public float				strDamBonus;
	public float				dexDamBonus;
	public int					bleedChance;
	// elemental damage added to weapons
	public float				fireDamage;
	public float				fireDamageMax;
	public float				iceDamage;
	public float				iceDamageMax;
	public float				poisonDamage;
	public float				lightningDamage;
	public float				lightningDamageMax;
	public float				magicDamage;
	// casting (scepters and staves)
	public float				force;				// spell damage
	public float				baseForce;
	public float				castSpeed;
	public float				baseCastSpeed;
	public float				psiForceBonus;

	// potions
	public float				potionLifeMax;
	public float				basePotionLifeMax;
	public float				potionLife;			// charge left in the flask
	public int					potionLifeReg;
	public int					basePotionLifeReg;
	public int					potionPullSize;
	public int					basePotionPullSize;

	// set items
	public string				setDataPath;
	public SetItemClass			setData;
	public string				setItemID;			// the id of this piece in setData.items

	// sockets: socketCount holes on this item; a gem or rune item itself has socketType..socketQuality
	public int					socketCount;
	public eSocketType			socketType;
	public eSocketGemType		gemType;
	public eSocketRuneType		runeType;
	public eSocketQuality		socketQuality;
	/// <summary>
	/// A gem or rune item: the properties it gives, one list per eSocketItemType (armor, shield,
	/// weapon).
	/// </summary>
	public List<PropertyClassNew>[]	socketProperty;
	public List<InsertedSocketItem>	insertedSocketItem = new List<InsertedSocketItem>();
	public List<PropertyClassNew>	propertyFromSocket = new List<PropertyClassNew>();

	// stats: the item's own components and the properties (affixes, unique or set bonuses) that change them
	public List<ItemComponent>		component = new List<ItemComponent>();
	public List<PropertyClassNew>	property = new List<PropertyClassNew>();

	/// <summary>
	/// True while a socket of the item is still empty, so a gem or rune can go in.
	/// </summary>
	public bool canAddSocketItem {
		get { return insertedSocketItem.Count < socketCount; }
	}
}
