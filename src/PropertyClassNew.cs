/*
 * Runtime property built from one of three sources: an item property entry, a rune word property
 * entry or another PropertyClassNew. The first two copy definition fields from the referenced
 * PropertyClass asset and take value and value2 from the entry. The component lists are assigned
 * by reference, so instances share them with their source.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PropertyClassNew {
	public int value;
	public int value2;
	public int valueMax;

	public int chanceOnHit;
	public int chanceOnStrike;

	public ePowerUp powerUpEffect;
	public int bigValue;
	public ePropModType modType;
	public eExecMode execMode;

	public string key_description;
	public string description;
	public int impDesc;
	public int costMultiplier;
	public int affixFrequency;
	public bool autoPlusSign;

	public List<eItemCompType> itemComponent = new List<eItemCompType>();
	public List<eCompType> totalComponent = new List<eCompType>();

	public PropertyClassNew() {}

	public PropertyClassNew(BaseItemClass.strProp itemProp) {
		PropertyClass source = itemProp.property;
		// A null property leaves every definition field at its default; value is still taken from
		// the entry below.
		if (source != null) {
			chanceOnHit = source.chanceOnHit;
			chanceOnStrike = source.chanceOnStrike;
			powerUpEffect = source.powerUpEffect;
			description = source.description;
			key_description = source.keyName;
			execMode = source.execMode;
			itemComponent = source.itemComponent;
			modType = source.modType;
			value2 = itemProp.value2;
			costMultiplier = source.costMultiplier;
			totalComponent = source.totalComponent;
		}
		value = itemProp.value;
	}

	public PropertyClassNew(RuneWordClass.strProp itemProp) {
		PropertyClass source = itemProp.property;
		// The entry must have its property set; a null property throws here.
		chanceOnHit = source.chanceOnHit;
		chanceOnStrike = source.chanceOnStrike;
		powerUpEffect = source.powerUpEffect;
		description = source.description;
		key_description = source.keyName;
		execMode = source.execMode;
		itemComponent = source.itemComponent;
		modType = source.modType;
		value = itemProp.value;
		value2 = itemProp.value2;
		costMultiplier = source.costMultiplier;
		totalComponent = source.totalComponent;
	}

	public PropertyClassNew(PropertyClassNew template) {
		chanceOnHit = template.chanceOnHit;
		chanceOnStrike = template.chanceOnStrike;
		powerUpEffect = template.powerUpEffect;
		// Also copies affixFrequency, autoPlusSign, bigValue, impDesc and valueMax, which the
		// asset-based constructors leave at defaults.
		affixFrequency = template.affixFrequency;
		autoPlusSign = template.autoPlusSign;
		bigValue = template.bigValue;
		costMultiplier = template.costMultiplier;
		description = template.description;
		execMode = template.execMode;
		impDesc = template.impDesc;
		itemComponent = template.itemComponent;
		key_description = template.key_description;
		modType = template.modType;
		totalComponent = template.totalComponent;
		value = template.value;
		value2 = template.value2;
		valueMax = template.valueMax;
	}

	public static int ComparePropCostMulti(PropertyClassNew a, PropertyClassNew b) {
		// b is compared against a, reversing the order: multipliers 3 and 1 sort as 3 then 1.
		return b.costMultiplier.CompareTo(a.costMultiplier);
	}
}
