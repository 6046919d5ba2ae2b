/*
 * CheckRecipe admits a craft only with an empty bag, gemCount gems passing GemsOfQuality at the
 * ingredients' highest quality, and room to raise that quality by qualityUp; DoRecipe then builds
 * one level-1 socket gem at the raised quality.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A number of gems of one quality, of any types, make one gem of a random type, qualityUp
/// qualities better (0 keeps the quality).
/// </summary>
public class UpgradeRandomGemRecipe : CraftingRecipe
{
	public int gemCount;
	public int qualityUp;

	public UpgradeRandomGemRecipe(int gemCount, int qualityUp)
	{
		this.gemCount = gemCount;
		this.qualityUp = qualityUp;
	}

	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		// The sum must stay within perfect, so the cast in DoRecipe always names a real quality;
		// with highestQuality one below perfect, qualityUp 2 fails.
		return bagItems.Count == 0 && GemsOfQuality(ingredientToCraft, gemCount, ingredientToCraft.highestQuality) &&
			(int)ingredientToCraft.highestQuality + qualityUp <= (int)eSocketQuality.perfect;
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		// Random.Range with ints excludes its upper bound, so any gem type from 0 to the last can
		// come out.
		eSocketGemType gemType = (eSocketGemType)Random.Range(0, EnumLength.eSocketGemType);
		eSocketQuality quality = (eSocketQuality)((int)ingredientToCraft.highestQuality + qualityUp);
		return Result(itemControl.GetItem(eItemType.socket, eItemQuality.normalQ, 1, eWeaponType.all, false, 0, false, eSocketType.gem, gemType, eSocketRuneType.Fehu, quality), 0);
	}
}
