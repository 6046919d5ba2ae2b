using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A crafting recipe of the crafting window (GUI_crafting.craftingRecipes). CheckRecipe tells
/// whether the grid holds the recipe's ingredients; DoRecipe then says what crafting makes. Both run
/// on every change of the grid, so DoRecipe must leave the ingredients as they are: what happens to
/// them is done by the craft button from the returned flags (addSockets, clearSockets,
/// keepItems, keepSocketItems, goldRefund). bagItems holds the grid's items other than gems and
/// runes, gemItems the gems by [gem type, socket quality], runeItems the runes by rune type.
/// </summary>
public abstract class CraftingRecipe
{
	/// <summary>
	/// A summary of the grid's gems and runes, filled by GUI_crafting before the recipes are
	/// checked. ItemA and ItemB are set by a recipe that compares two items (compareItems): the
	/// window draws ItemA, an arrow and ItemB.
	/// </summary>
	public class IngredientToCraft
	{
		public ItemClass		ItemA;
		public ItemClass		ItemB;
		public int				gemCount;
		public eSocketQuality	lowestQuality;
		public eSocketQuality	highestQuality;
		public int				runeCount;
		public eSocketRuneType	lowestRune;
		public eSocketRuneType	highestRune;
	}

	public abstract bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft);

	public abstract GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale);

	/// <summary>
	/// The recipe's result for the given item, or an empty result (no craft button) when item is
	/// null. mLvl is the monster level its affixes were rolled at; the window shows one arrow for
	/// each level above the item's qLvl.
	/// </summary>
	protected static GUI_crafting.structRecipe Result(ItemClass item, int mLvl)
	{
		GUI_crafting.structRecipe recipe = new GUI_crafting.structRecipe();
		if (item == null)
			return recipe;
		recipe.item = item;
		recipe.qLvl = item.qLvl;
		recipe.mLvl = mLvl;
		recipe.itemType = item.type;
		recipe.quality = item.quality;
		recipe.weaponType = item.wType;
		recipe.twoHand = item.twoHand;
		recipe.icon = item.icon;
		recipe.invBig = item.invBig;
		recipe.magicFind = HasMagicFind(item);
		return recipe;
	}

	/// <summary>
	/// True when a property of the item raises magic find (its first component is findMagic), the
	/// same test GUI_crafting makes for the sheep's sound.
	/// </summary>
	protected static bool HasMagicFind(ItemClass item)
	{
		if (item.property == null)
			return false;
		foreach (PropertyClassNew prop in item.property)
		{
			if (prop.totalComponent != null && prop.totalComponent.Count > 0 && prop.totalComponent[0] == eCompType.findMagic)
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when the grid holds exactly count gems, all of the given quality, and no rune.
	/// </summary>
	protected static bool GemsOfQuality(IngredientToCraft ingredientToCraft, int count, eSocketQuality quality)
	{
		return ingredientToCraft.runeCount == 0 && ingredientToCraft.gemCount == count &&
			ingredientToCraft.lowestQuality == quality && ingredientToCraft.highestQuality == quality;
	}

	/// <summary>
	/// Most sockets an item can have: armour, helms, shields and weapons take 4, or 6 when they
	/// fill two cells (as item_control.AdjustSockets rolls them); other items take none.
	/// </summary>
	protected static int MaxSockets(ItemClass item)
	{
		if (item.type != eItemType.armor && item.type != eItemType.helm && item.type != eItemType.shield &&
		    item.type != eItemType.melee && item.type != eItemType.ranged)
			return 0;
		if (item.invBig)
			return 6;
		return 4;
	}

	/// <summary>
	/// True when a socket can be added: the item has room for one more and nothing inserted.
	/// </summary>
	protected static bool CanAddSocket(ItemClass item)
	{
		return item.insertedSocketItem.Count == 0 && item.socketCount < MaxSockets(item);
	}

	/// <summary>
	/// True for the items that are worn on the body, the ones random items are made of.
	/// </summary>
	protected static bool IsEquipment(ItemClass item)
	{
		return item.type != eItemType.socket && item.type != eItemType.gold && item.type != eItemType.quest;
	}

	/// <summary>
	/// Makes a new item on the base of itemB (type, weapon type, hands, level, quality and sockets)
	/// that carries the given properties and itemA's name affixes; null when no base is found.
	/// </summary>
	protected static ItemClass CopyStats(ItemClass itemA, ItemClass itemB, List<PropertyClassNew> properties, item_control itemControl)
	{
		ItemClass newItem = itemControl.GetItem(itemB.type, itemB.quality, itemB.qLvl, itemB.wType, itemB.twoHand, itemB.qLvl, true);
		if (newItem == null)
			return null;
		newItem.socketCount = itemB.socketCount;
		newItem.strPrefix = itemA.strPrefix;
		newItem.key_prefix = itemA.key_prefix;
		newItem.strSuffix = itemA.strSuffix;
		newItem.key_suffix = itemA.key_suffix;
		newItem.reqLevel = Mathf.Max(itemA.reqLevel, itemB.reqLevel);
		newItem.property = new List<PropertyClassNew>();
		foreach (PropertyClassNew prop in properties)
		{
			newItem.property.Add(new PropertyClassNew(prop));
		}
		// The new item's own rolls are undone: fresh components, base stats, then the copied
		// properties are applied as identifying does.
		newItem.component = itemControl.GetComponents(newItem.type);
		itemControl.ResetItemProperties(newItem);
		newItem.identified = false;
		itemControl.IdentifyItem(newItem);
		itemControl.CalculateItemCost(newItem);
		return newItem;
	}
}
