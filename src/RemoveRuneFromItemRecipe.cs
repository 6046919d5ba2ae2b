using System.Collections.Generic;

/// <summary>
/// One item whose sockets hold runes only, with three runes of one type, gets its sockets emptied
/// (the inserted runes are lost, the sockets stay).
/// </summary>
public class RemoveRuneFromItemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		if (bagItems.Count != 1 || ingredientToCraft.gemCount != 0 || ingredientToCraft.runeCount != 3 || ingredientToCraft.lowestRune != ingredientToCraft.highestRune)
			return false;
		if (bagItems[0].insertedSocketItem.Count == 0)
			return false;
		foreach (InsertedSocketItem socketItem in bagItems[0].insertedSocketItem)
		{
			if (socketItem.type != eSocketType.rune)
				return false;
		}
		return true;
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		// The item itself is the result; the craft button clears its sockets.
		GUI_crafting.structRecipe recipe = Result(bagItems[0], bagItems[0].qLvl);
		recipe.clearSockets = true;
		return recipe;
	}
}
