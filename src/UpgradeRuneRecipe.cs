/*
 * Three runes and nothing else, all of one type (lowest equals highest) other than Tiwaz, make one
 * rune of the next enum value at the qLvl of the first rune stored under that type.
 */
using System.Collections.Generic;

/// <summary>
/// Three runes of one type make one rune of the next type.
/// </summary>
public class UpgradeRuneRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		// Tiwaz is excluded because the result is highestRune + 1.
		return bagItems.Count == 0 && ingredientToCraft.gemCount == 0 && ingredientToCraft.runeCount == 3 &&
			ingredientToCraft.lowestRune == ingredientToCraft.highestRune && ingredientToCraft.highestRune != eSocketRuneType.Tiwaz;
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		// runeItems is indexed by rune type, so the first rune is read from the slot of
		// highestRune.
		ItemClass rune = runeItems[(int)ingredientToCraft.highestRune][0];
		return Result(itemControl.GetItem(eItemType.socket, eItemQuality.normalQ, rune.qLvl, eWeaponType.all, false, 0, false, eSocketType.rune, eSocketGemType.Amber, ingredientToCraft.highestRune + 1), rune.qLvl);
	}
}
