/*
 * Recognizes one socketed item plus three gems in slot [7, 4], and returns that same item flagged
 * for socket clearing.
 */
using System.Collections.Generic;

public class ClearSocketsFromItemRecipe : CraftingRecipe
{
    public ClearSocketsFromItemRecipe()
    {
    }

    public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
    {
        // The count check comes first, so bagItems[0] is only read when exactly one bag item
        // exists.
        if (bagItems.Count == 1 && ingredientToCraft.gemCount == 3 && gemItems[7, 4].Count == 3 && bagItems[0].insertedSocketItem.Count > 0)
        {
            return true;
        }
        return false;
    }

    public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
        GUI_crafting.structCraftScale[] craftScale)
    {
        // Expects CheckRecipe to have returned true, since bagItems[0] is read unchecked.
        return new GUI_crafting.structRecipe { item = bagItems[0], clearSockets = true };
    }
}
