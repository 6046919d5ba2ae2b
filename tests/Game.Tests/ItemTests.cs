/*
 * These tests drive the item windows with real pointer input. Drag presses, moves through a
 * midpoint and releases over several frames, while CellAt and BodyAt turn grid cells into screen
 * points from each window's rect and the 90-pixel Cell. Heroes come from GameSceneTests.NewRush on
 * the first stage, or from ToHub, which saves a hero with given gold and points and continues into
 * the hub, where Use walks to the stash or merchant. Items are made through item_control or taken
 * from enemy drops by KillForLoot. Each test asserts on the windows' bag and body arrays, gold,
 * floor loot and the GUI's last frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loot, inventory, stash and merchant, played with the mouse on the 1280x720 screen: the item
/// windows are five cells of 90 pixels wide, the loot, stash and merchant on the left edge, the
/// inventory (body rows 0-4, bag rows 5-7) on the right.
/// </summary>
[Collection("engine")]
public class ItemTests
{
	/// <summary>
	/// This is the side of one item cell in pixels; every position below is built from it.
	/// </summary>
	const float Cell = 90f;

	/// <summary>A hero that has cleared a stage starts again from the start menu in the hub.</summary>
	static Game_Control ToHub(Play play, string name, int gold, int statPoints = 0)
	{
		ArcadeData hero = Play.SavedHero(name);
		hero.gold = gold;
		hero.player_statPointsAvaliable = statPoints;
		hero.deflowered = true;
		// The save is written before Continue so the changed gold and points are loaded with the
		// hero.
		FileIO.SaveArcadeGame(hero);
		return Continue(play, name);
	}

	static Game_Control Continue(Play play, string name)
	{
		Game_Control game = play.Continue(name);
		// One second of play passes before the test goes on.
		play.Wait(1f);
		return game;
	}

	/// <summary>Presses at from, moves to to and lets go there.</summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		// Each step gets its own frame, and two more follow the release, before the caller checks
		// where the item went.
		Input.Press(from.x, from.y);
		Engine.Frame();
		Input.Move((from.x + to.x) / 2, (from.y + to.y) / 2);
		Engine.Frame();
		Input.Move(to.x, to.y);
		Engine.Frame();
		Input.Release();
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Holds the button at pos for that long.</summary>
	static void Hold(Vector2 pos, float seconds)
	{
		Input.Press(pos.x, pos.y);
		// The press is left down; the caller must call Input.Release.
		Engine.Wait(seconds);
	}

	/// <summary>The centre of a cell of a window whose grid starts at rect (five cells a row).</summary>
	static Vector2 CellAt(Rect grid, int cell) =>
		new Vector2(grid.x + (cell % 5 + 0.5f) * Cell, grid.y + (cell / 5 + 0.5f) * Cell);

	/// <summary>The centre of an inventory body cell, column and row counted from the window's top left.</summary>
	static Vector2 BodyAt(GUI_Inventory inventory, float column, float row) =>
		new Vector2(inventory.rectWinBody.x + (column + 0.5f) * Cell, inventory.rectWinBody.y + (row + 0.5f) * Cell);

	/// <summary>Taps OK on the tutorial hints that lock the screen, then the HUD button with that texture.</summary>
	static void Hud(Play play, string button)
	{
		Game_Control game = UnityEngine.Object.FindObjectOfType<Game_Control>();
		// This runs up to 40 rounds of half a second while hints lock the screen or an OK button
		// shows.
		for (int i = 0; i < 40 && (game.hintsLockScreenTouch || play.Find("btOk") != null); i++) {
			if (play.Find("btOk") != null) {
				play.Click("btOk");
			}
			play.Wait(0.5f);
		}
		play.Click(button);
	}

	/// <summary>Clicks a trigger of the level; the hero walks there and uses it, which opens its window.</summary>
	static void Use(Play play, Game_Control game, eTriggerType type, eGuiMode window)
	{
		TriggerClass trigger = Object.FindObjectsOfType<TriggerClass>().First(t => t.type == type);
		play.Tap(trigger.transform.position);
		// It waits up to 40 × 0.2 = 8 s for the window to open, then two frames for it to be
		// drawn.
		for (int i = 0; i < 40 && !game.guiInfo[(int)window].on; i++) {
			play.Wait(0.2f);
		}
		Engine.Frames(2);
	}

	/// <summary>Kills the stage's enemies one after another until the floor holds an item that fits.</summary>
	static ItemClass KillForLoot(Play play, System.Func<ItemClass, bool> fits)
	{
		floorLoot loot = UnityEngine.Object.FindObjectOfType<floorLoot>();
		// The floor is checked before each kill, so an item already lying there is returned
		// without killing. Enemies are killed directly with Kill, with 1.5 s for the drop. If
		// nothing fits after all kills, First throws.
		foreach (Enemy_Control enemy in Object.FindObjectsOfType<Enemy_Control>()) {
			LootClass found = loot.floorItems.FirstOrDefault(l => fits(l.Item));
			if (found != null) {
				return found.Item;
			}
			enemy.Kill();
			play.Wait(1.5f);
		}
		return loot.floorItems.First(l => fits(l.Item)).Item;
	}

	/// <summary>
	/// Items are made at level 1, and weapon narrows melee items to one weapon type.
	/// </summary>
	static ItemClass NewItem(eItemType type, eItemQuality quality, eWeaponType weapon = eWeaponType.all) =>
		UnityEngine.Object.FindObjectOfType<item_control>().GetItem(type, quality, 1, weapon);

	//------------------------------------------------------------------------
	// loot from the floor

	[Fact]
	public void AnEnemysLootIsTakenFromTheFloorIntoTheBag()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Lou");
			floorLoot loot = UnityEngine.Object.FindObjectOfType<floorLoot>();
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			trade_control trade = UnityEngine.Object.FindObjectOfType<trade_control>();
			// A non-gold drop is wanted, because gold is counted with a tap instead of being
			// dragged.
			ItemClass item = KillForLoot(play, i => i.type != eItemType.gold);

			Hud(play, "btLoot");
			// The loot window lists floor items in trade.bag. An item's index gives its cell, and
			// its icon is drawn at that cell's top left: cell % 5 and cell / 5 times Cell.
			int cell = System.Array.IndexOf(trade.bag, item);
			Assert.Contains(GUI.LastFrame, d => d.Text == item.icon.name && d.Rect.x == trade.rectWinBag.x + cell % 5 * Cell && d.Rect.y == trade.rectWinBag.y + cell / 5 * Cell);
			int floorCount = loot.floorItems.Count;
			// Bag cell 0 of the inventory is bag[0][0], the first slot of page 0.
			Drag(CellAt(trade.rectWinBag, cell), CellAt(inventory.rectWinBag, 0));

			Assert.Same(item, inventory.bag[0][0]);
			Assert.Equal(floorCount - 1, loot.floorItems.Count);
			Assert.DoesNotContain(loot.floorItems, l => l.Item == item);
			Assert.DoesNotContain(item, trade.bag);
		}
	}

	[Fact]
	public void GoldOnTheFloorIsCountedWithATap()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Gol");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			trade_control trade = UnityEngine.Object.FindObjectOfType<trade_control>();
			ItemClass gold = KillForLoot(play, i => i.type == eItemType.gold);
			Hud(play, "btLoot");
			int before = inventory.gold;

			// One click on the gold adds its priceSell to the inventory's gold and removes it from
			// the floor.
			Vector2 cell = CellAt(trade.rectWinBag, System.Array.IndexOf(trade.bag, gold));
			play.Click(cell.x, cell.y);

			Assert.True(gold.priceSell > 0);
			Assert.Equal(before + gold.priceSell, inventory.gold);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, l => l.Item == gold);
		}
	}

	[Fact]
	public void AFullBagRefusesLootAndTheItemStaysOnTheFloor()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Ful");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			trade_control trade = UnityEngine.Object.FindObjectOfType<trade_control>();
			ItemClass item = KillForLoot(play, i => i.type != eItemType.gold);
			// Rings are dropped until Drop2Bag returns false because no cell is free.
			while (inventory.Drop2Bag(NewItem(eItemType.ring, eItemQuality.normalQ), Vector2.zero)) {
			}
			Hud(play, "btLoot");

			// The drop on bag cell 7 is refused, so the item stays in trade.bag and on the floor.
			Drag(CellAt(trade.rectWinBag, System.Array.IndexOf(trade.bag, item)), CellAt(inventory.rectWinBag, 7));

			Assert.Contains(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, l => l.Item == item);
			Assert.Contains(item, trade.bag);
			Assert.DoesNotContain(inventory.bag, page => page.Contains(item));
		}
	}

	[Fact]
	public void ALootTableOfWeightOneEntriesDropsEachOfThem()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Rol");
			item_control items = UnityEngine.Object.FindObjectOfType<item_control>();
			TreasureClass table = ScriptableObject.CreateInstance<TreasureClass>();
			// There is one pick from two entries of weight 1. Twenty rolls must give both a ring
			// and an amulet.
			table.picks = 1;
			table.treasure = new[] {Resources.Load<TreasureClass>("Data/TreasureItems/Ring"), Resources.Load<TreasureClass>("Data/TreasureItems/Amulet")};
			table.chanceTreasure = new float[] {1, 1};
			System.Collections.Generic.List<ItemClass> drops = new System.Collections.Generic.List<ItemClass>();
			System.Threading.Thread roll = new System.Threading.Thread(() => { for (int i = 0; i < 20; i++) drops.AddRange(items.ItemDrop(table, 1)); }) {IsBackground = true};
			roll.Start();
			// Join with a 10 s limit turns a roll that never returns into a failed assert.
			// IsBackground lets the process end while the thread still runs.
			Assert.True(roll.Join(10000), "the roll hangs");
			Assert.Contains(drops, i => i.type == eItemType.ring);
			Assert.Contains(drops, i => i.type == eItemType.amulet);
		}
	}

	[Fact]
	public void EachPropertyOfAMagicItemsPrefixRollsInItsOwnRange()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Pre");
			// a prefix of two properties, the second with a range of its own
			AffixClass sturdy = Resources.Load<AffixClass>("Data/Affix/Prefix/Sturdy");
			PropertyClass findMagic = Resources.Load<PropertyClass>("Data/PropertyClass/FindMagic");
			// The loaded Sturdy asset is changed in place. FindMagic becomes its second property
			// with range 200 to 300, and the secondary ranges are set to zero.
			sturdy.prop = new[] {sturdy.prop[0], findMagic};
			sturdy.min = new[] {10, 200};
			sturdy.max = new[] {30, 300};
			sturdy.secMin = sturdy.secMax = new[] {0, 0};
			ItemClass helm = NewItem(eItemType.helm, eItemQuality.magic);
			// Up to 100 magic helms are made until one carries the Sturdy prefix.
			for (int i = 0; i < 100 && helm.key_prefix != sturdy.keyName; i++) {
				helm = NewItem(eItemType.helm, eItemQuality.magic);
			}
			Assert.InRange(helm.property.Single(p => p.key_description == findMagic.keyName).value, 200, 300);
		}
	}

	//------------------------------------------------------------------------
	// inventory

	[Fact]
	public void AnItemIsEquippedAndItsStatsShowInTheStatsWindow()
	{
		using (Play play = new Play()) {
			// The hero gets one unspent stat point, and Hud then opens the stats window.
			ToHub(play, "Eqa", 0, 1);
			Player_Control hero = UnityEngine.Object.FindObjectOfType<Player_Control>();
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass cap = NewItem(eItemType.helm, eItemQuality.normalQ);
			inventory.Drop2Bag(cap, Vector2.zero);
			Hud(play, "btStats");
			// The rating is formatted with no decimals, to match it against the drawn labels.
			string before = string.Format("{0:0}", hero.defense.rating);
			Assert.Contains(GUI.LastFrame, d => d.Kind == "Label" && d.Text == before);

			// Body column 2, row 0 is the helm slot.
			Drag(CellAt(inventory.rectWinBag, 0), BodyAt(inventory, 2, 0));

			Assert.Same(cap, inventory.body[(int)eInvBodyItem.helm]);
			Assert.Null(inventory.bag[0][0]);
			string after = string.Format("{0:0}", hero.defense.rating);
			Assert.NotEqual(before, after);
			Assert.Contains(GUI.LastFrame, d => d.Kind == "Label" && d.Text == after);
		}
	}

	[Fact]
	public void WearingAnItemInATakenSlotPutsTheWornOneIntoTheBag()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Swa");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			// The item worn at start in the melee slot must end up in the bag.
			ItemClass scepter = inventory.body[(int)eInvBodyItem.melee];
			ItemClass sword = NewItem(eItemType.melee, eItemQuality.normalQ, eWeaponType.sword);
			inventory.Drop2Bag(sword, Vector2.zero);
			Hud(play, "btInventory");

			// Body column 0, row 1.5 is the melee slot, drawn between rows 1 and 2.
			Drag(CellAt(inventory.rectWinBag, 0), BodyAt(inventory, 0, 1.5f));

			Assert.Same(sword, inventory.body[(int)eInvBodyItem.melee]);
			Assert.Contains(scepter, inventory.bag[0]);
			// attEquip[1] must take the sword's weapon type.
			Assert.Equal(sword.wType, UnityEngine.Object.FindObjectOfType<Player_Control>().attEquip[1].weaponType);
		}
	}

	[Fact]
	public void AnUnidentifiedItemIsNotWornAndGoesBackToItsCell()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Uni");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			// a magic item as it drops, before it is identified
			ItemClass helm = NewItem(eItemType.helm, eItemQuality.magic);
			helm.identified = false;
			// The helm is placed by position at bag cell 3.
			inventory.Drop2Bag(helm, CellAt(inventory.rectWinBag, 3));
			Hud(play, "btInventory");

			// The helm dropped on the helm slot is refused and stays in bag[0][3].
			Drag(CellAt(inventory.rectWinBag, 3), BodyAt(inventory, 2, 0));

			Assert.Null(inventory.body[(int)eInvBodyItem.helm]);
			Assert.Same(helm, inventory.bag[0][3]);
		}
	}

	[Fact]
	public void AnItemDraggedOutOfTheWindowsFallsToTheFloor()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Dro");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass bow = inventory.body[(int)eInvBodyItem.ranged];
			Hud(play, "btInventory");

			// Body column 0, row 3.5 is the ranged slot. The point 500,360 lies outside both
			// windows.
			Drag(BodyAt(inventory, 0, 3.5f), new Vector2(500, 360));
			// it waits fallTime (0.3 s), then falls and lands
			play.Wait(0.2f);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, l => l.Item == bow);
			play.Wait(1f);

			Assert.Null(inventory.body[(int)eInvBodyItem.ranged]);
			Assert.Contains(UnityEngine.Object.FindObjectOfType<floorLoot>().floorItems, l => l.Item == bow);
		}
	}

	[Fact]
	public void HoldingAnItemShowsItsInfoAndHoldingLongerComparesItWithTheWornOne()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Inf");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			inventory.Drop2Bag(NewItem(eItemType.potion, eItemQuality.normalQ), Vector2.zero);
			Hud(play, "btInventory");

			// A 0.2 s hold shows itemInfo alone. After 0.3 s more, 0.5 s in all, itemCompare shows
			// as well. The press stays down until the Release below.
			Hold(CellAt(inventory.rectWinBag, 0), 0.2f);
			Assert.Contains(GUI.LastFrame, d => d.Text == "itemInfo");
			Assert.DoesNotContain(GUI.LastFrame, d => d.Text == "itemCompare");
			Engine.Wait(0.3f);
			Assert.Contains(GUI.LastFrame, d => d.Text == "itemInfo");
			Assert.Contains(GUI.LastFrame, d => d.Text == "itemCompare");
			Input.Release();
			Engine.Frames(2);
		}
	}

	[Fact]
	public void AGemDroppedOnAnItemWithAFreeSocketGoesIntoTheSocket()
	{
		using (Play play = new Play()) {
			GameSceneTests.NewRush(play, "Soc");
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass sword = NewItem(eItemType.melee, eItemQuality.normalQ, eWeaponType.sword);
			// Up to 200 swords are made until one has a socket.
			for (int i = 0; i < 200 && sword.socketCount == 0; i++) {
				sword = NewItem(eItemType.melee, eItemQuality.normalQ, eWeaponType.sword);
			}
			ItemClass gem = UnityEngine.Object.FindObjectOfType<item_control>().GetItem(eItemType.socket, eItemQuality.normalQ, 1);
			inventory.Drop2Bag(sword, CellAt(inventory.rectWinBag, 0));
			inventory.Drop2Bag(gem, CellAt(inventory.rectWinBag, 2));
			Hud(play, "btInventory");
			// The sword's socket icon carries its count, for example socketBig2.
			Assert.Contains(GUI.LastFrame, d => d.Text == "socketBig" + sword.socketCount);

			// Bag cell 2 is dropped onto cell 5, the first cell of the second row below the sword
			// at cell 0, and the gem must go into the sword's socket.
			Drag(CellAt(inventory.rectWinBag, 2), CellAt(inventory.rectWinBag, 5));

			Assert.Single(sword.insertedSocketItem);
			Assert.DoesNotContain(gem, inventory.bag[0]);
			// The label then reads 1 out of the socket count, for example 1/2.
			Assert.Contains(GUI.LastFrame, d => d.Kind == "Label" && d.Text == "1/" + sword.socketCount);
		}
	}

	//------------------------------------------------------------------------
	// stash

	[Fact]
	public void AnItemMovedIntoTheStashIsStillThereAfterStartingAgain()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Sta", 0);
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass ring = NewItem(eItemType.ring, eItemQuality.magic);
			inventory.Drop2Bag(ring, Vector2.zero);
			Use(play, game, eTriggerType.stash, eGuiMode.stash);
			GUI_stash stash = UnityEngine.Object.FindObjectOfType<GUI_stash>();
			// one page without VIP: no page button on the stash
			Assert.DoesNotContain(GUI.LastFrame, d => d.Kind == "Button" && d.Rect.x < inventory.rectWindow.x);
			// Stash cell 6 is column 1, row 1.
			Drag(CellAt(inventory.rectWinBag, 0), CellAt(stash.rectWinBag, 6));
			Assert.Same(ring, stash.bag[0][6]);
			// A click at 640,300 closes the stash.
			play.Click(640, 300);
			Assert.False(game.guiInfo[(int)eGuiMode.stash].on);

			// The hero continues again from the save. The ring is compared by key_nameID and
			// serial rather than by reference.
			game = Continue(play, "Sta");
			Use(play, game, eTriggerType.stash, eGuiMode.stash);
			stash = UnityEngine.Object.FindObjectOfType<GUI_stash>();
			Assert.Equal(ring.key_nameID, stash.bag[0][6].key_nameID);
			Assert.Equal(ring.serial, stash.bag[0][6].serial);
			// An icon x equal to Cell puts the stash grid at the screen's left edge.
			Assert.Contains(GUI.LastFrame, d => d.Text == ring.icon.name && d.Rect.x == Cell && d.Rect.y == stash.rectWinBag.y + Cell);
		}
	}

	[Fact]
	public void AVipHasASecondStashPage()
	{
		using (Play play = new Play()) {
			play.ToStartMenu();
			GameSettings settings = FileIO.LoadGameSettings();
			// The VIP product is marked bought in the settings before the hero continues.
			settings.pidPurchased[(int)eProductID.vip_android] = true;
			settings.alreadyPlayed = true;
			FileIO.SaveGameSettings(settings, true);
			Game_Control game = ToHub(play, "Vip", 0);
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			ItemClass ring = NewItem(eItemType.ring, eItemQuality.normalQ);
			inventory.Drop2Bag(ring, Vector2.zero);
			Use(play, game, eTriggerType.stash, eGuiMode.stash);
			GUI_stash stash = UnityEngine.Object.FindObjectOfType<GUI_stash>();

			// The click lands on the page button beside the stash, at 4.5 and 1.5 cells. bagNumber
			// 1 is the second page, drawn as bagNumber2.
			play.Click(4.5f * Cell, 1.5f * Cell);
			Assert.Equal(1, stash.bagNumber);
			Assert.Contains(GUI.LastFrame, d => d.Kind == "Button" && d.Text == "bagNumber2" && d.Rect.x < inventory.rectWindow.x);
			Drag(CellAt(inventory.rectWinBag, 0), CellAt(stash.rectWinBag, 0));
			Assert.Same(ring, stash.bag[1][0]);
		}
	}

	//------------------------------------------------------------------------
	// merchant

	[Fact]
	public void AnItemIsBoughtAndOneSoldAtTheHubsMerchant()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Mer", 1000);
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			inventory.Drop2Bag(NewItem(eItemType.ring, eItemQuality.normalQ), Vector2.zero);
			ItemClass mine = inventory.bag[0][0];
			Use(play, game, eTriggerType.merchant, eGuiMode.merchant);
			GUI_merchant merchant = UnityEngine.Object.FindObjectOfType<GUI_merchant>();
			ItemClass ware = merchant.store.bag[0][0];
			Assert.NotNull(ware);

			// Dragging the ware to bag cell 1 buys it for priceBuy × barter, truncated; for
			// example 150 × 0.9 = 135.
			Drag(CellAt(merchant.rectWinBag, 0), CellAt(inventory.rectWinBag, 1));
			Assert.Same(ware, inventory.bag[0][1]);
			int paid = (int)(ware.priceBuy * UnityEngine.Object.FindObjectOfType<Player_Control>().barter);
			Assert.Equal(1000 - paid, inventory.gold);
			Assert.DoesNotContain(ware, merchant.store.bag[0]);

			// Dragging the own ring onto merchant cell 20 sells it for priceSell × barter,
			// truncated the same way.
			Drag(CellAt(inventory.rectWinBag, 0), CellAt(merchant.rectWinBag, 20));
			Assert.Null(inventory.bag[0][0]);
			Assert.Equal(1000 - paid + (int)(mine.priceSell * UnityEngine.Object.FindObjectOfType<Player_Control>().barter), inventory.gold);
			Assert.Contains(mine, merchant.store.bag[0]);
		}
	}

	[Fact]
	public void TheMerchantsWaresAreFullyRepaired()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Rep", 0);
			Use(play, game, eTriggerType.merchant, eGuiMode.merchant);
			// Only wares with durability count, and each must be at its maximum.
			ItemClass[] wares = UnityEngine.Object.FindObjectOfType<GUI_merchant>().store.bag[0].Where(i => i != null && i.maxDurability > 0).ToArray();
			Assert.NotEmpty(wares);
			Assert.All(wares, ware => Assert.Equal(ware.maxDurability, ware.durability));
		}
	}

	[Fact]
	public void TalkingToTheMerchantOpensHisWindow()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Tal", 0);
			NPC merchant = Object.FindObjectsOfType<NPC>().First(n => n.function == eNPCFunction.merchant);

			// After the tap on the merchant NPC, 3 s pass before the window must be open.
			play.Tap(merchant.transform.position);
			play.Wait(3f);

			Assert.True(game.guiInfo[(int)eGuiMode.merchant].on);
			Assert.Contains(GUI.LastFrame, d => d.Text == "windowMerchant");
		}
	}

	[Fact]
	public void APurchaseWithTooLittleGoldIsRefused()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Poo", 20);
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			Use(play, game, eTriggerType.merchant, eGuiMode.merchant);
			GUI_merchant merchant = UnityEngine.Object.FindObjectOfType<GUI_merchant>();
			ItemClass ware = merchant.store.bag[0][0];
			// The first ware costs more than the hero's 20 gold, so the drag must leave gold, bag
			// and store unchanged.
			Assert.True(ware.priceBuy > 20);

			Drag(CellAt(merchant.rectWinBag, 0), CellAt(inventory.rectWinBag, 0));

			Assert.Equal(20, inventory.gold);
			Assert.Null(inventory.bag[0][0]);
			Assert.Same(ware, merchant.store.bag[0][0]);
		}
	}

	[Fact]
	public void AnUnidentifiedItemSellsForTheUnidentifiedPriceItsInfoShows()
	{
		using (Play play = new Play()) {
			Game_Control game = ToHub(play, "Unk", 0);
			GUI_Inventory inventory = UnityEngine.Object.FindObjectOfType<GUI_Inventory>();
			// a magic item as it drops, before it is identified
			ItemClass helm = NewItem(eItemType.helm, eItemQuality.magic);
			helm.identified = false;
			inventory.Drop2Bag(helm, Vector2.zero);
			Use(play, game, eTriggerType.merchant, eGuiMode.merchant);
			GUI_merchant merchant = UnityEngine.Object.FindObjectOfType<GUI_merchant>();
			// A click on the helm shows its info. The price must appear there with thousands
			// separators, followed by a closing color tag.
			play.Click(CellAt(inventory.rectWinBag, 0).x, CellAt(inventory.rectWinBag, 0).y);
			// The shown price is priceUnidentified × barter, truncated.
			int shown = (int)(helm.priceUnidentified * UnityEngine.Object.FindObjectOfType<Player_Control>().barter);
			Assert.True(play.Shows(string.Format("{0:n0}", shown) + "</color>"));

			// The sale onto merchant cell 29 starts from 0 gold, so the gold afterwards is exactly
			// the shown price, which is below priceSell.
			Drag(CellAt(inventory.rectWinBag, 0), CellAt(merchant.rectWinBag, 29));

			Assert.Equal(shown, inventory.gold);
			Assert.True(shown < helm.priceSell);
		}
	}
}
