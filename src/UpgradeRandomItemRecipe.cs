using System.Collections.Generic;

/// <summary>
/// Three items of one quality make a random item of the kind of one of them. The crafting scale
/// entry for that quality (GUI_crafting.craftScale, found by its quality) sets what is made:
/// qualityTable is the made item's quality (an eItemQuality value), qualityScale the percent of
/// the ingredients' highest qLvl that its level gets, lvlBonus levels added to that, and
/// monLvlBonus levels added on top for its affix roll. Without an entry nothing is made.
/// </summary>
public class UpgradeRandomItemRecipe : CraftingRecipe
{
	public override bool CheckRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft)
	{
		if (bagItems.Count != 3 || ingredientToCraft.gemCount != 0 || ingredientToCraft.runeCount != 0)
			return false;
		foreach (ItemClass item in bagItems)
		{
			if (!IsEquipment(item) || item.quality != bagItems[0].quality)
				return false;
		}
		return true;
	}

	public override GUI_crafting.structRecipe DoRecipe(List<ItemClass> bagItems, List<ItemClass>[,] gemItems, List<ItemClass>[] runeItems, IngredientToCraft ingredientToCraft, item_control itemControl,
		GUI_crafting.structCraftScale[] craftScale)
	{
		foreach (GUI_crafting.structCraftScale scale in craftScale)
		{
			if (scale.quality == bagItems[0].quality)
			{
				int maxLvl = 0;
				foreach (ItemClass item in bagItems)
				{
					if (item.qLvl > maxLvl)
						maxLvl = item.qLvl;
				}
				int lvl = maxLvl * scale.qualityScale / 100 + scale.lvlBonus;
				int monLvl = lvl + scale.monLvlBonus;
				ItemClass kind = bagItems[UnityEngine.Random.Range(0, bagItems.Count)];
				return Result(itemControl.GetItem(kind.type, (eItemQuality)scale.qualityTable, lvl, kind.wType, kind.twoHand, monLvl), monLvl);
			}
		}
		return new GUI_crafting.structRecipe();
	}
}
