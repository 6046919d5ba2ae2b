/*
 * CheckRecipe accepts an empty bag, a gem set that passes GemsOfQuality with a count of 3 at the
 * highest quality, and a quality below perfect, and then needs a gem type with exactly three items
 * in that quality's slot. DoRecipe repeats the search, takes the first such type and asks
 * item_control for a socket gem of that type one quality higher, at the first gem's qLvl. If
 * nothing matches, DoRecipe returns a default structRecipe.
 */
using System.Collections.Generic;

/// <summary>
/// Three gems of one type and one quality make one gem of that type in the next quality.
/// </summary>
public class UpgradeGemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		// Perfect is refused because the result is built at highestQuality + 1.
		if (bagItems.Count != 0 || !GemsOfQuality(ingredientToCraft, 3, ingredientToCraft.highestQuality) || ingredientToCraft.highestQuality == eSocketQuality.perfect)
			return false;
		// gemItems is indexed [gem type, quality]. The first dimension runs over gem types, which
		// DoRecipe casts to eSocketGemType.
		for (int i = 0; i < gemItems.GetLength(0); i++)
		{
			// The count must be exactly three, so four gems of one type and quality do not match.
			if (gemItems[i, (int)ingredientToCraft.highestQuality].Count == 3)
				return true;
		}
		return false;
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		int quality = (int)ingredientToCraft.highestQuality;
		for (int i = 0; i < gemItems.GetLength(0); i++)
		{
			if (gemItems[i, quality].Count == 3)
			{
				ItemClass gem = gemItems[i, quality][0];
				// For example, three gems at type index 2 and quality 1 give one gem of
				// (eSocketGemType)2 at quality 2, with the first gem's qLvl. Fehu only fills the
				// rune argument.
				return Result(itemControl.GetItem(eItemType.socket, eItemQuality.normalQ, gem.qLvl, eWeaponType.all, false, 0, false, eSocketType.gem, (eSocketGemType)i, eSocketRuneType.Fehu, (eSocketQuality)(quality + 1)), gem.qLvl);
			}
		}
		return new GUI_crafting.structRecipe();
	}
}
