using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Crafting at the crafter of the hub: the hero talks to the crafter, drags items from the bag
/// into the grid, crafts, and a tap outside gives the grid back and saves.
/// </summary>
[Collection("engine")]
public class CraftingTests
{
	/// <summary>
	/// A saved hero who has been to the hub is continued from the start menu, the hub loads, and a tap
	/// on the crafter walks the hero there, which opens the crafting window.
	/// </summary>
	static Game_Control ToCrafter(Play play, string name, int stage = 0)
	{
		ArcadeData hero = Play.SavedHero(name, 1, stage);
		hero.deflowered = true;
		FileIO.SaveArcadeGame(hero);
		Game_Control game = play.Continue(name);
		play.Wait(1f);
		Assert.Equal(eLevelType.hub, game.dungeon.type);
		NPC crafter = Object.FindObjectsOfType<NPC>().First(n => n.function == eNPCFunction.crafter);
		play.Tap(crafter.transform.position);
		for (int i = 0; i < 10 && !game.guiInfo[(int)eGuiMode.crafting].on; i++) {
			play.Wait(0.5f);
		}
		return game;
	}

	/// <summary>What the hero found: the item goes into the bag.</summary>
	static ItemClass Give(ItemClass item)
	{
		Assert.NotNull(item);
		Assert.True(UnityEngine.Object.FindObjectOfType<GUI_Inventory>().Drop2Bag(item, Vector2.zero));
		Engine.Frame();
		return item;
	}

	static ItemClass Gem(eSocketGemType type, eSocketQuality quality) =>
		UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.socket, eItemQuality.normalQ, 1, eWeaponType.all, false, 0, false,
			eSocketType.gem, type, eSocketRuneType.Fehu, quality);

	static ItemClass Rune(eSocketRuneType type) =>
		UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.socket, eItemQuality.normalQ, 1, eWeaponType.all, false, 0, false,
			eSocketType.rune, eSocketGemType.Amber, type);

	static ItemClass MagicArmor() => UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.armor, eItemQuality.magic, 1);

	/// <summary>Presses on what the inventory's bag shows under that name, moves and lets go there.</summary>
	static void Drag(Play play, string texture, Vector2 to)
	{
		Rect bag = UnityEngine.Object.FindObjectOfType<GUI_Inventory>().rectWinBag;
		GUI.Drawn drawn = GUI.LastFrame.FirstOrDefault(d => d.Text == texture && bag.Contains(d.Rect.center));
		Assert.NotNull(drawn);
		Drag(drawn.Rect.center, to);
	}

	static void Drag(Vector2 from, Vector2 to)
	{
		Input.Press(from.x, from.y);
		Engine.Frame();
		Input.Move(to.x, to.y);
		Engine.Frame();
		Input.Release();
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// Three gems of that kind and quality into the bag, then into the grid: behind the item (in
	/// cell 0) when there is one, else from cell 0.
	/// </summary>
	static void GemsToGrid(Play play, eSocketGemType type, eSocketQuality quality, ItemClass item = null)
	{
		for (int i = 0; i < 3; i++) {
			Give(Gem(type, quality));
		}
		int first = 0;
		if (item != null) {
			Drag(play, item.icon.name, Grid(0));
			first = 1;
		}
		for (int i = 0; i < 3; i++) {
			Drag(play, "Gem_" + type + "_" + quality, Grid(first + i));
		}
	}

	/// <summary>The centre of a cell of the crafting grid (5 x 3).</summary>
	static Vector2 Grid(int cell)
	{
		Rect grid = UnityEngine.Object.FindObjectOfType<GUI_crafting>().rectWinBag;
		float side = grid.width / 5;
		return new Vector2(grid.x + (cell % 5 + 0.5f) * side, grid.y + (cell / 5 + 0.5f) * side);
	}

	/// <summary>The centre of a cell of the inventory's bag page.</summary>
	static Vector2 Bag(int cell)
	{
		Rect bag = UnityEngine.Object.FindObjectOfType<GUI_Inventory>().rectWinBag;
		float side = bag.width / 5;
		return new Vector2(bag.x + (cell % 5 + 0.5f) * side, bag.y + (cell / 5 + 0.5f) * side);
	}

	static List<ItemClass> Carried()
	{
		GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
		return inventory.bag.SelectMany(page => page).Concat(inventory.body).Where(i => i != null).Distinct().ToList();
	}

	static int SavedItems(string name)
	{
		ArcadeData saved = FileIO.LoadArcadeGame(name);
		return saved.inventoryItem.Sum(page => page.Select(i => i.serial).Distinct().Count()) + saved.bodyItem.Count;
	}

	[Fact]
	public void ThreeGemsOfOneKindAndQualityBecomeOneGemOfTheNextQuality()
	{
		using (Play play = new Play()) {
			Game_Control game = ToCrafter(play, "Gem");
			Assert.True(game.guiInfo[(int)eGuiMode.crafting].on);
			Assert.True(game.guiInfo[(int)eGuiMode.inventory].on);
			GemsToGrid(play, eSocketGemType.Amber, eSocketQuality.cracked);
			Assert.True(play.Shows("Scratched Amber"));
			play.Click("btCraft");
			Assert.NotNull(play.Find("Gem_Amber_scratched"));
			Assert.Null(play.Find("Gem_Amber_cracked"));

			play.Click(640, 360);
			Assert.False(game.guiInfo[(int)eGuiMode.crafting].on);
			ItemClass gem = Assert.Single(Carried());
			Assert.Equal(eSocketQuality.scratched, gem.socketQuality);
			Assert.Equal(eSocketGemType.Amber, gem.gemType);
			Assert.Equal(1, SavedItems("Gem"));
		}
	}

	[Fact]
	public void ThreeGemsOfOneQualityButMixedKindsAlwaysOfferARandomGem()
	{
		using (Play play = new Play()) {
			ToCrafter(play, "Mix");
			GemsToGrid(play, eSocketGemType.Amber, eSocketQuality.cracked);
			// the third Amber out, a Ruby in: each change draws the random gem anew
			Drag(Grid(2), Bag(0));
			Give(Gem(eSocketGemType.Ruby, eSocketQuality.cracked));
			for (int i = 0; i < 8; i++) {
				Drag(play, "Gem_Ruby_cracked", Grid(2));
				Assert.NotNull(play.Find("btCraft"));
				Drag(Grid(2), Bag(1));
			}
		}
	}

	[Fact]
	public void ThreeRunesOfOneKindBecomeTheNextKindAlongTheWholeChain()
	{
		using (Play play = new Play()) {
			ToCrafter(play, "Rune");
			Give(Rune(eSocketRuneType.Ihwa));
			Drag(play, "Rune_Ihwa", Grid(7));
			for (eSocketRuneType rune = eSocketRuneType.Ihwa; rune < eSocketRuneType.Tiwaz; rune++) {
				// the crafted rune waits in the grid for two more of its kind
				for (int i = 0; i < 2; i++) {
					Give(Rune(rune));
					Drag(play, "Rune_" + rune, Grid(i));
				}
				play.Click("btCraft");
				Assert.NotNull(play.Find("Rune_" + (rune + 1)));
			}
		}
	}

	[Fact]
	public void ThreePolishedGemsAddASocketToAMagicItem()
	{
		using (Play play = new Play()) {
			ToCrafter(play, "Sock");
			ItemClass armor = Give(MagicArmor());
			int sockets = armor.socketCount;
			GemsToGrid(play, eSocketGemType.Amber, eSocketQuality.polished, armor);
			play.Click("btCraft");
			Assert.Equal(sockets + 1, armor.socketCount);
			Assert.Null(play.Find("Gem_Amber_polished"));
			Assert.NotNull(play.Find(armor.icon.name));
		}
	}

	[Fact]
	public void ThreePerfectSkullsClearTheSocketsOfAnItem()
	{
		using (Play play = new Play()) {
			ToCrafter(play, "Clear");
			// a magic armour found with one socket
			ItemClass armor = MagicArmor();
			armor.socketCount = 1;
			Give(armor);
			Give(Gem(eSocketGemType.Ruby, eSocketQuality.cracked));
			// the gem goes into the armour's socket when it is let go on the armour in the bag
			Drag(play, "Gem_Ruby_cracked", Bag(0));
			Assert.Single(armor.insertedSocketItem);
			Assert.NotEmpty(armor.propertyFromSocket);
			GemsToGrid(play, eSocketGemType.Skull, eSocketQuality.perfect, armor);
			play.Click("btCraft");
			Assert.Empty(armor.insertedSocketItem);
			Assert.Empty(armor.propertyFromSocket);
			Assert.Equal(1, armor.socketCount);
			Assert.Null(play.Find("Gem_Skull_perfect"));
			Assert.NotNull(play.Find(armor.icon.name));
		}
	}

	[Fact]
	public void AnIngredientSetThatFitsNoRecipeIsRefusedAndNothingIsLost()
	{
		using (Play play = new Play()) {
			Game_Control game = ToCrafter(play, "Miss");
			ItemClass armor = Give(MagicArmor());
			ItemClass gem = Give(Gem(eSocketGemType.Amber, eSocketQuality.cracked));
			Drag(play, armor.icon.name, Grid(0));
			Drag(play, "Gem_Amber_cracked", Grid(1));
			Assert.Null(play.Find("btCraft"));
			Assert.Empty(Carried());

			play.Click(640, 360);
			Assert.False(game.guiInfo[(int)eGuiMode.crafting].on);
			Assert.Equal(new[] { armor, gem }.OrderBy(i => i.serial), Carried().OrderBy(i => i.serial));
			Assert.Equal(2, SavedItems("Miss"));
		}
	}

	[Fact]
	public void AnIngredientTakenBackOutOfTheGridLeavesTheRecipe()
	{
		using (Play play = new Play()) {
			ToCrafter(play, "Back");
			GemsToGrid(play, eSocketGemType.Amber, eSocketQuality.cracked);
			Assert.NotNull(play.Find("btCraft"));
			Drag(Grid(2), Bag(7));
			Assert.Null(play.Find("btCraft"));
			ItemClass gem = Assert.Single(Carried());
			Assert.Equal(eSocketQuality.cracked, gem.socketQuality);
		}
	}

	[Fact]
	public void WhatTheFullBagCannotTakeBackGoesToTheFloor()
	{
		using (Play play = new Play()) {
			Game_Control game = ToCrafter(play, "Full");
			ItemClass gem = Give(Gem(eSocketGemType.Amber, eSocketQuality.cracked));
			Drag(play, "Gem_Amber_cracked", Grid(0));
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			while (inventory.Drop2Bag(Gem(eSocketGemType.Ruby, eSocketQuality.cracked), Vector2.zero)) {
			}
			play.Click(640, 360);
			play.Wait(1f);
			Assert.False(game.guiInfo[(int)eGuiMode.crafting].on);
			Assert.DoesNotContain(gem, Carried());
			Assert.Contains(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, loot => loot.Item == gem);
		}
	}

	[Fact]
	public void CraftingAMagicFindItemAtTheLastStageOpensTheShadowGate()
	{
		using (Play play = new Play()) {
			Game_Control game = ToCrafter(play, "Shade", 15);
			Assert.Equal(game.arcade.maxStage, game.arcade.stageIndex);
			SwitchObjects gate = UnityEngine.Object.FindObjectOfType<SwitchObjects>();
			Assert.False(gate.goSwitchOn.activeSelf);
			// a magic armour that raises magic find
			ItemClass armor = MagicArmor();
			armor.property.Add(new PropertyClassNew(new BaseItemClass.strProp { property = Resources.Load<PropertyClass>("Data/PropertyClass/FindMagic"), value = 10 }));
			Give(armor);
			GemsToGrid(play, eSocketGemType.Amber, eSocketQuality.polished, armor);
			play.Click("btCraft");
			Assert.True(game.arcade.sgOpen);
			Assert.True(gate.goSwitchOn.activeSelf);
			Assert.False(game.guiInfo[(int)eGuiMode.crafting].on);
			Assert.Contains(armor, Carried());
			Assert.True(FileIO.LoadArcadeGame("Shade").sgOpen);
		}
	}
}
