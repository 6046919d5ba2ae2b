using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Merchant window on the left edge: the merchant's stock in pages of 30 cells (5 wide, 6 tall; a
/// big item fills two cells, one above the other). The stock is made from the merchant asset's
/// treasure classes at the player's level when the window opens for the first time at that level.
/// An item dragged to the inventory is bought, an item dragged from the inventory onto this window
/// is sold (GUI_Inventory calls SellItem) and then offered again at the price paid for it. Prices
/// are the ones item_info shows: the buy price, or for a gambler the gamble price of an
/// unidentified item, times the player's barter unless the item was resold.
/// </summary>
public class GUI_merchant : MonoBehaviour
{
	public	 MerchantEditor merchant;

	[Header("Graphics")]
	public	 Texture2D 		texWindow;
	public	 Texture2D 		texBlack;
	public	 Texture2D 	[] 	texBagNumber;
	public   GUISkin 		guiSkinIblis;

	public	 StoreClass 	store;
	public	 int 			bagNumber;
	public   bool 			guiActive;
	public   bool 			waitMouseUp;
	public   Player_Control playerControl;
	public   Rect 			rectWindow;
	public   Rect 			rectWinBag;
	private  Rect 			rectBackground;
	private  Rect 			rectCover;
	private  Rect 			rectBagSwitch;
	private  Rect[] 		rectBag;
	private  float 			boxSide;
	private  bool 			wasActive;

	private  Game_Control 	gameControl;
	private  GUI_Inventory 	inventoryControl;
	private  item_info 		infoControl;
	private  item_control 	itemControl;
	private  trade_control 	tradeControl;

	private  bool 			mouseDown;
	private  bool 			mouseDrag;
	private  Vector2 		initMousePos;
	private  float 			mouseDownStart;
	private  bool 			waitForMouseDownInfo;
	private  float 			mouseDownInfo;
	private  ItemClass 		mouseItem;

    //------------------------------------------------------------------------

	public void Initialize()
	{
		gameControl = FindObjectOfType<Game_Control>();
		inventoryControl = FindObjectOfType<GUI_Inventory>();
		infoControl = FindObjectOfType<item_info>();
		itemControl = FindObjectOfType<item_control>();
		tradeControl = FindObjectOfType<trade_control>();
		store = new StoreClass();
		store.bag = new List<ItemClass[]>();
		store.bag.Add(new ItemClass[30]);
		InitGUI();
		mouseDownInfo = gameControl.mouseDownDurationForInfo;
	}

	private bool IsGambler()
	{
		return merchant != null && merchant.type == eMerchantType.gambler;
	}

	private eItemFrom ItemFrom()
	{
		if (IsGambler())
			return eItemFrom.gambler;
		return eItemFrom.merchant;
	}

	/// <summary>
	/// What the player pays for a stock item.
	/// </summary>
	private int BuyPrice(ItemClass item)
	{
		int price = item.priceBuy;
		if (IsGambler() && !item.identified)
			price = item.priceGambler;
		if (!item.resold)
			price = (int)(price * playerControl.barter);
		return price;
	}

	/// <summary>
	/// Makes new stock: for every treasure class entry of the merchant, its picks drops of the
	/// loot type's treasure class for the player's level (as floorLoot.DropLoot picks it) at the
	/// level plus the merchant's itemLvlBonus. A gambler's items stay unidentified.
	/// </summary>
	private void Restock()
	{
		store.level = playerControl.lvl;
		store.bag = new List<ItemClass[]>();
		store.bag.Add(new ItemClass[30]);
		if (merchant == null)
			return;
		int lvl = playerControl.lvl + merchant.itemLvlBonus;
		foreach (MerchantEditor.strTCMerchant entry in merchant.TC)
		{
			TreasureClass[] treasure = itemControl.treasureType[(int)entry.type];
			int index = Mathf.Clamp(Mathf.FloorToInt((float)playerControl.lvl / 40f * (float)treasure.Length), 0, treasure.Length - 1);
			treasure[index].fromStore = true;
			for (int p = 0; p < entry.picks; p++)
			{
				foreach (ItemClass item in itemControl.ItemDrop(treasure[index], lvl, true))
				{
					if (item.type == eItemType.gold)
						continue;
					item.fromMerchant = true;
					if (!IsGambler())
						itemControl.IdentifyItem(item, true);
					AddToStore(item);
				}
			}
		}
	}

	/// <summary>
	/// Puts an item into the first free cell of the stock, on a new page when every page is full.
	/// </summary>
	private void AddToStore(ItemClass item)
	{
		foreach (ItemClass[] page in store.bag)
		{
			if (AddToPage(page, item))
				return;
		}
		ItemClass[] newPage = new ItemClass[30];
		AddToPage(newPage, item);
		store.bag.Add(newPage);
	}

	private bool AddToPage(ItemClass[] page, ItemClass item)
	{
		for (int i = 0; i < page.Length; i++)
		{
			if (page[i] != null)
				continue;
			if (!item.invBig)
			{
				page[i] = item;
				return true;
			}
			if (i < 25 && page[i + 5] == null)
			{
				page[i] = item;
				page[i + 5] = item;
				return true;
			}
		}
		return false;
	}

	private void RemoveFromStore(ItemClass item)
	{
		foreach (ItemClass[] page in store.bag)
		{
			for (int i = 0; i < page.Length; i++)
			{
				if (page[i] == item)
					page[i] = null;
			}
		}
	}

	/// <summary>
	/// The merchant buys an item from the player: the player gets the price item_info shows, its
	/// sell price or for an unidentified item its unidentified price (times barter unless it was
	/// resold), and the merchant offers it again for that price. Items without a price (quest
	/// items) are not bought.
	/// </summary>
	public bool SellItem(ItemClass item)
	{
		if (item.priceSell <= 0)
			return false;
		int price = item.identified ? item.priceSell : item.priceUnidentified;
		if (!item.resold)
			price = (int)(price * playerControl.barter);
		gameControl.AddGoldToPlayer(price);
		gameControl.SfxPlay(eUIsoundType.tradeSell);
		item.resold = true;
		item.priceBuy = price;
		AddToStore(item);
		return true;
	}

    //------------------------------------------------------------------------

	void Update()
	{
		if (!guiActive)
		{
			wasActive = false;
			return;
		}
		// The first opening at a player level brings new stock.
		if (!wasActive)
		{
			wasActive = true;
			if (!store.visited || store.level != playerControl.lvl)
				Restock();
			store.visited = true;
		}
		if (waitMouseUp)
		{
			if (Input.GetMouseButtonUp(0))
				waitMouseUp = false;
			return;
		}
		if (bagNumber >= store.bag.Count)
			bagNumber = 0;

		if (mouseDown || mouseDrag)
		{
			if (mouseDown)
			{
				if (waitForMouseDownInfo && Time.time - mouseDownStart > mouseDownInfo)
				{
					waitForMouseDownInfo = false;
					infoControl.ShowItemInfo(mouseItem, ItemFrom(), true);
					infoControl.toggleInfo(true);
				}
				if (Vector2.Distance(initMousePos, inventoryControl.MousePosGUI()) > boxSide / 5)
				{
					infoControl.toggleInfo(false);
					gameControl.SfxPlay(eUIsoundType.itemPickup, eUIspeakerType.ambient);
					mouseDrag = true;
					mouseDown = false;
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (mouseDrag)
				{
					DropMouseItem(inventoryControl.MousePosGUI());
				} else
				{
					infoControl.ShowItemInfo(mouseItem, ItemFrom(), true);
					infoControl.toggleInfo(true);
				}
				mouseItem = null;
				mouseDrag = false;
				mouseDown = false;
			}
		} else if (Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = inventoryControl.MousePosGUI();
			mouseDownStart = Time.time;
			waitForMouseDownInfo = true;
			initMousePos = mousePos;
			mouseItem = null;
			if (rectWindow.Contains(mousePos))
			{
				infoControl.toggleInfo(false);
				if (rectWinBag.Contains(mousePos))
				{
					int cell = Mathf.FloorToInt(mousePos.x / boxSide) + Mathf.FloorToInt((mousePos.y - rectWinBag.y) / boxSide) * 5;
					if (store.bag[bagNumber][cell] != null)
					{
						mouseItem = store.bag[bagNumber][cell];
						mouseDown = true;
					}
				}
			} else if (inventoryControl.guiActive && inventoryControl.rectWindow.Contains(mousePos))
			{
				infoControl.toggleInfo(false);
			} else
			{
				// A press outside both windows closes them and saves.
				infoControl.toggleInfo(false);
				gameControl.setGUI(eGuiMode.merchant, false);
				gameControl.setGUI(eGuiMode.inventory, false);
				gameControl.SaveGame();
			}
		}
	}

	/// <summary>
	/// Lets go of a dragged stock item: on the inventory it is bought, when the player has the gold,
	/// and worn (on the body, when the player can wear it; what was worn goes to the bag) or
	/// stored. Anywhere else, or when it cannot be paid or stored, it stays in the stock.
	/// </summary>
	private void DropMouseItem(Vector2 pos)
	{
		if (!inventoryControl.guiActive || !inventoryControl.rectWindow.Contains(pos))
			return;
		int price = BuyPrice(mouseItem);
		bool bought = false;
		if (price <= inventoryControl.gold)
		{
			if (inventoryControl.rectWinBody.Contains(pos) && playerControl.checkItem(mouseItem))
			{
				ItemClass oldItem = inventoryControl.Drop2Body(mouseItem);
				if (oldItem == null)
				{
					playerControl.AddItem(mouseItem);
					bought = true;
				} else if (inventoryControl.Drop2Bag(oldItem, Vector2.zero))
				{
					playerControl.RemoveItem(oldItem);
					playerControl.AddItem(mouseItem);
					bought = true;
				} else
				{
					inventoryControl.Drop2Body(oldItem);
				}
			} else
			{
				bought = inventoryControl.Drop2Bag(mouseItem, inventoryControl.rectWinBag.Contains(pos) ? pos : Vector2.zero);
			}
		}
		if (bought)
		{
			inventoryControl.gold -= price;
			RemoveFromStore(mouseItem);
			gameControl.SfxPlay(eUIsoundType.tradeSell);
		} else
		{
			gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
		}
	}

    //------------------------------------------------------------------------

	void OnGUI()
	{
		if (!guiActive)
			return;
		GUI.skin = guiSkinIblis;
		GUI.depth = 5;
		GUI.color = Color.white;

		// The inventory is open beside the merchant, so items can be dragged both ways.
		if (!gameControl.guiInfo[(int)eGuiMode.inventory].on)
			gameControl.setGUI(eGuiMode.inventory, true);

		GUI.DrawTexture(rectCover, texBlack, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(rectBackground, texWindow, ScaleMode.StretchToFill, true);

		if (bagNumber >= store.bag.Count)
			bagNumber = 0;
		if (store.bag.Count > 1)
		{
			if (GUI.Button(rectBagSwitch, texBagNumber[bagNumber], "button"))
			{
				gameControl.SfxPlay(eUIsoundType.bagChange, eUIspeakerType.ambient);
				bagNumber++;
				if (bagNumber >= store.bag.Count)
					bagNumber = 0;
			}
		}

		ItemClass[] page = store.bag[bagNumber];
		for (int i = 0; i < page.Length; i++)
		{
			ItemClass item = page[i];
			if (item == null || (mouseDrag && item == mouseItem))
				continue;
			Rect rect = rectBag[i];
			if (item.invBig)
			{
				// A big item is drawn once, from its upper cell.
				if (i >= 25 || page[i + 5] != item)
					continue;
				rect = new Rect(rect.x, rect.y, boxSide, boxSide * 2);
				GUI.DrawTexture(rect, item == mouseItem ? tradeControl.texSlotTypeBigSelected[(int)item.quality] : tradeControl.texSlotTypeBig[(int)item.quality]);
			} else
			{
				GUI.DrawTexture(rect, item == mouseItem ? tradeControl.texSlotTypeSelected[(int)item.quality] : tradeControl.texSlotType[(int)item.quality]);
			}
			GUI.DrawTexture(rect, item.icon);
			inventoryControl.DrawSockets(item, item.invBig, rect);
			if (!item.identified)
				GUI.DrawTexture(new Rect(rect.x, rect.y + (rect.height - boxSide) / 2, boxSide, boxSide), tradeControl.texUnknown);
		}

		if (mouseDrag)
			inventoryControl.DrawMouseItem(mouseItem);
	}

	/// <summary>
	/// Lays the window out in cells of a screen height divided by boxSideDiv, on the left edge:
	/// two header rows with the page button, the 30 cells in rows 2 to 7, the cover below.
	/// </summary>
	void InitGUI()
	{
		boxSide = Screen.height / gameControl.boxSideDiv;
		rectWindow		= new Rect(0, 0, 5 * boxSide, Screen.height);
		rectBackground	= new Rect(0, 0, 5 * boxSide, 8 * boxSide);
		rectWinBag		= new Rect(0, 2 * boxSide, 5 * boxSide, 6 * boxSide);
		rectCover		= new Rect(0, 8 * boxSide, 5 * boxSide, 5 * boxSide);
		rectBagSwitch	= new Rect(4 * boxSide, 1 * boxSide, boxSide, boxSide);
		rectBag = new Rect[30];
		for (int y = 0; y < 6; y++)
			for (int x = 0; x < 5; x++)
				rectBag[y * 5 + x] = new Rect(x * boxSide, (y + 2) * boxSide, boxSide, boxSide);
	}
}
