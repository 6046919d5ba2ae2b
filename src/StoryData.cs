using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The nested List&lt;List&lt;ItemSave&gt;&gt; and the List&lt;int&gt;[] arrays are not stored by
/// Unity's serializer or JsonUtility, so those fields need a serializer that handles nested
/// collections.
/// </summary>
[System.Serializable]
public class StoryData
{
	public string	player_name;
	public float	player_lvl;
	public float	player_exp;
    public int		player_statPointsAvaliable;
    public float player_str;
    public float player_dex;
    public float player_vit;

	public int		player_skillPointsAvaliable;
	public int		player_skillPointsUsed;

	/// <summary>
	/// Only armor goes here and only weapons and shields go into inventoryItem, so other item types
	/// are not stored in either list.
	/// </summary>
	public List<ItemSave>	bodyItem;	// save armor only
	public List<List<ItemSave>>	inventoryItem;	// save weapons and shields only
	
	public int	gold;				// players gold (d'oh)

	public List<int>[]	skillLevel;
	public List<int>[]	skillPoints;
	public Vector2Int[]	skillsEquip;
	public int[]	tierLvl;

    // story progress
	public int			checkpointDungeon; // last dungeon completed/ current checkpoint/hub index from which DungeonTier can be linked
    /// <summary>
    /// The quest lists are loaded separately and only line up if every writer keeps them in
    /// matching order and length.
    /// </summary>
    public List<string> questListOpen;
    public List<string> questListClosed;
    public List<string> questIds;
    public List<int> questActionCounter;
    public List<int> dungeonTierIndex;

	[System.Serializable]
	public struct ItemSave
	{
		public int					itemIndex;			// the items index in the loaded databank
		public string				serial;				// a random string to link multi-items to skills
		/// <summary>
		/// This stores the game version an item was saved under, so the loading code can tell older
		/// records apart.
		/// </summary>
		public string 				version;			// current version of the game
		
		public string				nameID;				// item name
		public string				key_nameID;			// key for translation
		public string				strPrefix;			// prefix
		public string				key_prefix;			// key for translation
		public string				strSuffix;			// suffix
		public string				key_suffix;			// key for translation
		
		public int					armorSlot;
		
		public string				modelBodyPath;		// body armor model
		public string				modelDropPath;		// dropped item model
		public string				iconTexturePath;	// dropped item icon
		public string				dropSoundPath;		// onDrop sound
		
		public float				iconSize;			// icon size in inv
		public bool					invBig;				// is 2x2
		public bool					identified;
		
		public float				durability;
		public float				maxDurability;
		public float				baseMaxDurability;
		/// <summary>
		/// Example: a maxDurability of 250 gives a durabilityFactor of 2.5.
		/// </summary>
		public float				durabilityFactor;	// maxDura/100
		
		public int					qLvl;
		public eItemType			type;
		public eItemQuality			quality;			// item quality tier
		public eWeightClass			weight;				// item weight class for movements
        
		public int					socketCount;		// item sockets to hold sockets or gems/runes
		public eSocketType			socketType;
		public eSocketGemType		gemType;
		public eSocketRuneType		runeType;
		public eSocketQuality		socketQuality;

		public int					reqStrength;
		public int					reqDexterity;
		public int					reqVitality;
		public int					reqSpirituality;
		public int					reqLevel;
		
		public float				defense;
		public float				baseDefense;
		
		public int					blockChance;
		public int					baseBlockChance;
		public float				blockRate;
		public float				baseBlockRate;
		
		public float				damMin;
		public float				baseDamMin;
		public float				damMax;
		public float				baseDamMax;
		// weapon damage
		public eWeaponType			wType;
		public bool					twoHand;		// if item can use both hands

		public float				attSpeed;		// att speed
		public float				baseAttSpeed;

		public float				attackRange;
		public float				strDamBonus;
		public float				dexDamBonus;
		// elemental damage added to weapons
		public float				damFire;
		public float				damFireMax;
		public float				damIce;
		public float				damIceMax;
		public float				damPoison;
		public float				damLightning;
		public float				damLightningMax;
		public float				damMagic;
		public float				attackRating;
		public float				baseAttackRating;
		// end -> this could have been so much easier
			
		// global damage added to weapon -> relies on property
		
		// potions
		public float				potionLifeMax;
		/// <summary>
		/// Each base* field next to a live value lets the live value be worked out again from the
		/// item's unmodified stat.
		/// </summary>
		public float				basePotionLifeMax;
		public float				potionLife;
		public float				potionLifeReg;
		public float				basePotionLifeReg;
		public float				potionSips;
		public float				basePotionSips;
		
		// shields
		public float				force;			// spell damage/manaregainfactor
		public float				baseForce;
		public float				castSpeed;
		public float				baseCastSpeed;
		public float				psiForceBonus;	// psi_force bonus
		
		// set items
		public string				setDataPath;		// SetItemTriggers itemdataPath
		public string				setItemId;			// SetItemTriggers itemId 
		
		// arrays down there - bring it to the end
		public List<ItemComponent>			component;
		public List<PropertyClassNew>		property;
		
		// socket items
		
		public List<InsertedSocketItem>		insertedSocketItem;
		
	}
}
