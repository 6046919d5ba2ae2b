using System.Collections.Generic;

/// <summary>
/// Two rare items of one kind with nothing inserted, with three perfect gems: the first (ItemA)
/// gives all its properties to a new rare item on the base of the second (ItemB).
/// </summary>
public class CopyAllStatsRareItemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		return bagItems.Count == 2 && bagItems[0].quality == eItemQuality.rare && bagItems[1].quality == eItemQuality.rare &&
			bagItems[0].type == bagItems[1].type && bagItems[0].insertedSocketItem.Count == 0 && bagItems[1].insertedSocketItem.Count == 0 &&
			GemsOfQuality(ingredientToCraft, 3, eSocketQuality.perfect);
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		ingredientToCraft.ItemA = bagItems[0];
		ingredientToCraft.ItemB = bagItems[1];
		ItemClass newItem = CopyStats(bagItems[0], bagItems[1], bagItems[0].property, itemControl);
		GUI_crafting.structRecipe recipe = Result(newItem, bagItems[1].qLvl);
		recipe.compareItems = newItem != null;
		return recipe;
	}
}
