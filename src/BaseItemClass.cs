using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item template asset (base, unique and set items, gold, gems and runes under Data/):
/// item_control builds every ItemClass from one of these.
/// </summary>
public class BaseItemClass : ScriptableObject {
	/// <summary>
	/// A property the item always has, with its values.
	/// </summary>
	[Serializable]
	public struct strProp {
		public PropertyClass property;
		public int value;
		public int value2;
	}

	/// <summary>
	/// The properties a gem or rune gives to one kind of item.
	/// </summary>
	[Serializable]
	public struct strSocketComponent {
		public List<strProp> propertyList;
	}

	// name and version
	public string keyName;
	public string nameID;
	public string transliteration;
	public string version;

	// kind and requirements
	public eItemType type;
	public int qLvl;
	public eWeightClass weight;
	public int reqStrength;
	public int reqDexterity;
	public int reqVitality;
	public int reqSpirituality;
	public int reqLevel;
	public int goldValue;
	public int maxDurability;

	// looks and sound
	public int armorSlot;
	public string modelBodyPath;
	public string modelDropPath;
	public string iconTexturePath;
	public float iconSize;
	public bool invBig;
	public string dropSoundPath;

	// set items
	public string setDataPath;
	public string setItemID;

	// armor and shields
	public int minDefense;
	public int maxDefense;
	public int blockChance;
	public float blockRate;

	// weapons
	public eWeaponType wType;
	public bool twoHand;
	public int minDamage;
	public int maxDamage;
	public int attackRating;
	public float attSpeed;
	public float attackRange;
	public float strDamBonus;
	public float dexDamBonus;
	public float fireDamage;
	public float fireDamageMax;
	public float iceDamage;
	public float iceDamageMax;
	public float poisonDamage;
	public float lightningDamage;
	public float lightningDamageMax;
	public float magicDamage;
	public int bleedChance;

	// cast weapons and shields
	public float forceMin;
	public float forceMax;
	public float castSpeed;
	public float psiForceBonus;

	// potions
	public int potionLifeMax;
	public int potionLifeReg;
	public int potionPullSize;

	// gems and runes
	public eSocketType socketType;
	public eSocketGemType gemType;
	public eSocketRuneType runeType;
	public eSocketQuality socketQuality;
	public int upgradeCount;
	/// <summary>
	/// Indexed by eSocketItemType: the properties the gem or rune gives to an armor, a shield or a
	/// weapon.
	/// </summary>
	public strSocketComponent[] socketComponent;

	/// <summary>
	/// The fixed properties of a unique or set item.
	/// </summary>
	public List<strProp> tempProp;
}
