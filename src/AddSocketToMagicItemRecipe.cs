using System.Collections.Generic;

/// <summary>
/// One magic item with room for another socket and nothing inserted, with three polished gems,
/// gets one more socket.
/// </summary>
public class AddSocketToMagicItemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		return bagItems.Count == 1 && bagItems[0].quality == eItemQuality.magic && CanAddSocket(bagItems[0]) &&
			GemsOfQuality(ingredientToCraft, 3, eSocketQuality.polished);
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		// The item itself is the result; the craft button adds the socket.
		GUI_crafting.structRecipe recipe = Result(bagItems[0], bagItems[0].qLvl);
		recipe.addSockets = 1;
		return recipe;
	}
}
