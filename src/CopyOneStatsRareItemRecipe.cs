using System.Collections.Generic;

/// <summary>
/// Two rare items of one kind with nothing inserted, with one perfect gem: a new rare item on the
/// base of the second (ItemB) keeps the second's properties and gains one random property of the
/// first (ItemA).
/// </summary>
public class CopyOneStatsRareItemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		return bagItems.Count == 2 && bagItems[0].quality == eItemQuality.rare && bagItems[1].quality == eItemQuality.rare &&
			bagItems[0].type == bagItems[1].type && bagItems[0].insertedSocketItem.Count == 0 && bagItems[1].insertedSocketItem.Count == 0 &&
			bagItems[0].property.Count > 0 && GemsOfQuality(ingredientToCraft, 1, eSocketQuality.perfect);
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		ingredientToCraft.ItemA = bagItems[0];
		ingredientToCraft.ItemB = bagItems[1];
		List<PropertyClassNew> properties = new List<PropertyClassNew>(bagItems[1].property);
		properties.Add(bagItems[0].property[UnityEngine.Random.Range(0, bagItems[0].property.Count)]);
		ItemClass newItem = CopyStats(bagItems[0], bagItems[1], properties, itemControl);
		// Names stay the second item's: it is the item that gains a property.
		if (newItem != null)
		{
			newItem.strPrefix = bagItems[1].strPrefix;
			newItem.key_prefix = bagItems[1].key_prefix;
			newItem.strSuffix = bagItems[1].strSuffix;
			newItem.key_suffix = bagItems[1].key_suffix;
		}
		GUI_crafting.structRecipe recipe = Result(newItem, bagItems[1].qLvl);
		recipe.compareItems = newItem != null;
		return recipe;
	}
}
