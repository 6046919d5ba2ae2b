using System.Collections.Generic;

/// <summary>
/// One plain item (low, normal or high quality) with room for another socket and nothing
/// inserted, with three standard gems, becomes a high quality item of its kind and level with one
/// more socket.
/// </summary>
public class UpgradeWhiteAndAddSocketRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		if (bagItems.Count != 1 || !GemsOfQuality(ingredientToCraft, 3, eSocketQuality.standard))
			return false;
		ItemClass item = bagItems[0];
		return (item.quality == eItemQuality.lowQ || item.quality == eItemQuality.normalQ || item.quality == eItemQuality.highQ) && CanAddSocket(item);
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		ItemClass item = bagItems[0];
		ItemClass newItem = itemControl.GetItem(item.type, eItemQuality.highQ, item.qLvl, item.wType, item.twoHand, item.qLvl);
		if (newItem == null)
			return new GUI_crafting.structRecipe();
		// The new item keeps the old one's sockets; the craft button adds one.
		newItem.socketCount = item.socketCount;
		GUI_crafting.structRecipe recipe = Result(newItem, newItem.qLvl);
		recipe.addSockets = 1;
		return recipe;
	}
}
