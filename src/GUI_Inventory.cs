using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inventory screen on the right edge, five cells wide: the equipped items (body) in the upper five
/// rows and the carried items (bag) in the three rows below, five cells a row. A big item fills two
/// cells, one above the other, holding the same reference. The bag has several pages; bagNumber is
/// the one shown. Items are dragged between body, bag and the window open on the left (stash,
/// crafting, merchant, loot), or dropped outside to the floor; a short press shows the item's info,
/// a longer one compares it with the equipped item.
/// </summary>
public class GUI_Inventory : MonoBehaviour
{
	/// <summary>
	/// One set the player wears pieces of: the set and the ids of the worn pieces.
	/// </summary>
	public struct structEquipedSets
	{
		public SetItemClass set;
		public List<string> setItemID;
	}

	[Header("Graphics")]
	public	 Texture2D 		texWindow;
	public	 Texture2D 		texBlack;
	public	 Texture2D 	[] 	texBagNumber;
	public	 Texture2D 		texGold;
	public   GUISkin 		guiSkinIblis;

	[Header("Gold")]
	public	 int 			gold;
	public	 int 			maxGold = 999999999;

	/// <summary>
	/// Equipped items, one slot per eInvBodyItem value from relic to ring2.
	/// </summary>
	public	 ItemClass[] 	body;
	/// <summary>
	/// Bag pages of 15 cells; bagNumberMax of them, plus one per inventoryGrow point of the player,
	/// can be used.
	/// </summary>
	public	 List<ItemClass[]> bag;
	public	 int 			bagNumber;
	public	 int 			bagNumberMax;
	public	 List<structEquipedSets> equipedSets;

	public   bool 			guiActive;
	public   bool 			waitMouseUp;
	public   Player_Control playerControl;

	public   Rect 			rectWindow;
	public   Rect 			rectWinBody;
	public   Rect 			rectWinBag;
	public   Rect 			rectCover;
	private  Rect 			rectBackground;
	private  Rect 			rectBagSwitch;
	private  Rect 			rectGold;
	private  Rect[] 		rectBody;
	private  Rect[] 		rectBag;
	private  float 			boxSide;

	private  Game_Control 	gameControl;
	private  trade_control 	tradeControl;
	private  item_info 		infoControl;
	private  item_control 	itemControl;
	private  floorLoot 		lootControl;
	private  GUI_stash 		stashControl;
	private  GUI_crafting 	craftingControl;
	private  GUI_merchant 	merchantControl;

	private  bool 			mouseDown;
	private  bool 			mouseDrag;
	private  Vector2 		initMousePos;
	private  float 			mouseDownStart;
	private  bool 			waitForMouseDownInfo;
	private  float 			mouseDownInfo;
	private  bool 			waitForMouseDownCompare;
	private  float 			mouseDownCompare;
	private  ItemClass 		mouseItem;
	private  int 			mouseBodySlot;		// body slot the dragged item came from, -1: from the bag

	private  const int 		bagPages = 6;		// the most pages GUI_DungeonReward opens (bagNumberMax 6)
	private  const int 		bagCells = 15;

    //------------------------------------------------------------------------

	public void Initialize()
	{
		gameControl = FindObjectOfType<Game_Control>();
		tradeControl = FindObjectOfType<trade_control>();
		infoControl = FindObjectOfType<item_info>();
		itemControl = FindObjectOfType<item_control>();
		lootControl = FindObjectOfType<floorLoot>();
		stashControl = FindObjectOfType<GUI_stash>();
		craftingControl = FindObjectOfType<GUI_crafting>();
		merchantControl = FindObjectOfType<GUI_merchant>();

		body = new ItemClass[(int)eInvBodyItem.ring2 + 1];
		bag = new List<ItemClass[]>();
		for (int i = 0; i < bagPages; i++)
			bag.Add(new ItemClass[bagCells]);
		bagNumber = 0;
		bagNumberMax = 2;
		equipedSets = new List<structEquipedSets>();

		InitGUI();

		mouseDownInfo = gameControl.mouseDownDurationForInfo;
		mouseDownCompare = gameControl.mouseDownDurationForCompare;
	}

    //------------------------------------------------------------------------

	/// <summary>
	/// Number of bag pages the player can use now.
	/// </summary>
	private int BagCount()
	{
		int count = bagNumberMax;
		if (playerControl != null)
			count += (int)playerControl.getComp(playerControl.component, eCompType.inventoryGrow).x;
		return Mathf.Clamp(count, 1, bag.Count);
	}

	/// <summary>
	/// The body slot an item is worn in (an eInvBodyItem value), -1 for items that are not worn. A
	/// ring goes to the first free ring slot, or replaces the first ring.
	/// </summary>
	private int BodySlot(ItemClass item)
	{
		switch (item.type)
		{
		case eItemType.relic:	return (int)eInvBodyItem.relic;
		case eItemType.amulet:	return (int)eInvBodyItem.amulet;
		case eItemType.helm:	return (int)eInvBodyItem.helm;
		case eItemType.potion:	return (int)eInvBodyItem.potion;
		case eItemType.ranged:	return (int)eInvBodyItem.ranged;
		case eItemType.melee:	return (int)eInvBodyItem.melee;
		case eItemType.armor:	return (int)eInvBodyItem.armor;
		case eItemType.shield:	return (int)eInvBodyItem.shield;
		case eItemType.gloves:	return (int)eInvBodyItem.gloves;
		case eItemType.boots:	return (int)eInvBodyItem.boots;
		case eItemType.ring:
			if (body[(int)eInvBodyItem.ring1] != null && body[(int)eInvBodyItem.ring2] == null)
				return (int)eInvBodyItem.ring2;
			return (int)eInvBodyItem.ring1;
		}
		return -1;
	}

	/// <summary>
	/// Puts the item into its body slot and returns the item that was there (null for an empty
	/// slot). The player's stats are not touched: a caller that keeps the item on adds it with
	/// Player_Control.AddItem, and a caller that puts the returned item straight back undoes it.
	/// An item that is not worn is returned as it is.
	/// </summary>
	public ItemClass Drop2Body(ItemClass mouseItem)
	{
		int slot = BodySlot(mouseItem);
		if (slot < 0)
			return mouseItem;
		ItemClass oldItem = body[slot];
		body[slot] = mouseItem;
		return oldItem;
	}

	/// <summary>
	/// Puts the item into the bag: at the cell under pos when pos is on the bag and the cell is
	/// free, else into the first free cell of the shown page, then of the other pages (the shown
	/// page follows). A gem or rune dropped on an item with a free socket goes into that socket.
	/// Gold is added to the player's gold. Returns false when nothing is free.
	/// </summary>
	public bool Drop2Bag(ItemClass mouseItem, Vector2 pos)
	{
		if (mouseItem == null)
			return false;
		if (mouseItem.type == eItemType.gold)
		{
			gameControl.AddGoldToPlayer(mouseItem.priceSell);
			return true;
		}
		int bagCount = BagCount();
		if (bagNumber >= bagCount)
			bagNumber = 0;

		int hitCell = BagCellAt(pos);
		if (hitCell >= 0)
		{
			if (bag[bagNumber][hitCell] == null)
			{
				if (mouseItem.invBig)
				{
					// A big item takes the cell below, or above on the last row.
					if (hitCell < 10 && bag[bagNumber][hitCell + 5] == null)
					{
						bag[bagNumber][hitCell] = mouseItem;
						bag[bagNumber][hitCell + 5] = mouseItem;
						return true;
					} else if (hitCell > 4 && bag[bagNumber][hitCell - 5] == null)
					{
						bag[bagNumber][hitCell] = mouseItem;
						bag[bagNumber][hitCell - 5] = mouseItem;
						return true;
					}
				} else
				{
					bag[bagNumber][hitCell] = mouseItem;
					return true;
				}
			} else if (mouseItem.type == eItemType.socket && bag[bagNumber][hitCell].canAddSocketItem)
			{
				itemControl.AddSocketItem(bag[bagNumber][hitCell], mouseItem);
				return true;
			}
		}

		for (int b = 0; b < bagCount; b++)
		{
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 5; x++)
				{
					if (bag[bagNumber][y * 5 + x] == null)
					{
						if (mouseItem.invBig)
						{
							if (y < 2 && bag[bagNumber][(y + 1) * 5 + x] == null)
							{
								bag[bagNumber][y * 5 + x] = mouseItem;
								bag[bagNumber][(y + 1) * 5 + x] = mouseItem;
								return true;
							}
						} else
						{
							bag[bagNumber][y * 5 + x] = mouseItem;
							return true;
						}
					}
				}
			}
			bagNumber++;
			if (bagNumber >= bagCount)
				bagNumber = 0;
		}
		return false;
	}

	/// <summary>
	/// Empties a bag page onto the floor at the player's feet.
	/// </summary>
	public void DropBagToFloor(int bagIndex)
	{
		ItemClass[] page = bag[bagIndex];
		for (int i = 0; i < page.Length; i++)
		{
			if (page[i] != null)
			{
				ItemClass item = page[i];
				// A big item's second cell holds the same item; it is dropped once.
				for (int j = i; j < page.Length; j++)
				{
					if (page[j] == item)
						page[j] = null;
				}
				lootControl.addToFloor(item, playerControl.transform.position, true);
			}
		}
	}

	/// <summary>
	/// Takes off every worn item whose requirements the player no longer meets and puts it into
	/// the bag, or onto the floor when the bag is full. Taking one off can lower the stats again,
	/// so the slots are checked anew after each.
	/// </summary>
	public void CheckEquipRequirements()
	{
		for (int i = 0; i < body.Length; i++)
		{
			if (body[i] != null && !playerControl.checkItem(body[i]))
			{
				ItemClass item = body[i];
				body[i] = null;
				playerControl.RemoveItem(item, false);
				Store(item);
				i = -1;
			}
		}
	}

	/// <summary>
	/// Wears the equipped items down. armorWear above 0 is a hit the player took: every worn piece
	/// of armour (helm, armour, shield, gloves, boots) loses that much. Otherwise the weapon of the
	/// attack mode (melee or ranged) loses weaponWear for an attack. The player's durabilityFactor
	/// (percent) lowers the wear. A piece worn down to 0 is taken off into the bag.
	/// </summary>
	public void UpdateDurability(eAttackMode attackMode, float armorWear, float weaponWear)
	{
		float factor = 1f - playerControl.durabilityFactor / 100f;
		if (armorWear > 0)
		{
			Wear((int)eInvBodyItem.helm, armorWear * factor);
			Wear((int)eInvBodyItem.armor, armorWear * factor);
			Wear((int)eInvBodyItem.shield, armorWear * factor);
			Wear((int)eInvBodyItem.gloves, armorWear * factor);
			Wear((int)eInvBodyItem.boots, armorWear * factor);
		} else if (attackMode == eAttackMode.melee)
		{
			Wear((int)eInvBodyItem.melee, weaponWear * factor);
		} else if (attackMode == eAttackMode.ranged)
		{
			Wear((int)eInvBodyItem.ranged, weaponWear * factor);
		}
	}

	private void Wear(int slot, float amount)
	{
		ItemClass item = body[slot];
		// A maximum durability of 0 marks an item that does not wear.
		if (item == null || item.maxDurability <= 0)
			return;
		item.durability -= amount;
		if (item.durability <= 0)
		{
			item.durability = 0;
			body[slot] = null;
			playerControl.RemoveItem(item);
			Store(item);
		}
	}

	/// <summary>
	/// Puts an item into the bag, or onto the floor at the player when the bag is full.
	/// </summary>
	private void Store(ItemClass item)
	{
		if (!Drop2Bag(item, Vector2.zero))
		{
			gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
			lootControl.addToFloor(item, playerControl.transform.position);
		}
	}

    //------------------------------------------------------------------------
	// set items

	/// <summary>
	/// Counts a worn set piece.
	/// </summary>
	public void AddSetItem(ItemClass newItem)
	{
		foreach (structEquipedSets equipped in equipedSets)
		{
			if (equipped.set == newItem.setData)
			{
				equipped.setItemID.Add(newItem.setItemID);
				return;
			}
		}
		structEquipedSets newSet = new structEquipedSets();
		newSet.set = newItem.setData;
		newSet.setItemID = new List<string>();
		newSet.setItemID.Add(newItem.setItemID);
		equipedSets.Add(newSet);
	}

	/// <summary>
	/// Stops counting a set piece that was taken off; a set without worn pieces is dropped.
	/// </summary>
	public void RemoveSetItem(ItemClass removedItem)
	{
		for (int i = 0; i < equipedSets.Count; i++)
		{
			if (equipedSets[i].set == removedItem.setData)
			{
				equipedSets[i].setItemID.Remove(removedItem.setItemID);
				if (equipedSets[i].setItemID.Count == 0)
					equipedSets.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// The bonuses of the worn sets, as item_info lists them: with n pieces worn (at least two),
	/// the set's bonusProp entries 0 to n-1, and with the full set also its last entry.
	/// </summary>
	public List<PropertyClassNew> GetSetProperties()
	{
		List<PropertyClassNew> properties = new List<PropertyClassNew>();
		foreach (structEquipedSets equipped in equipedSets)
		{
			int equippedCount = equipped.setItemID.Count;
			if (equippedCount > 1)
			{
				for (int j = 0; j < equippedCount; j++)
				{
					properties.Add(SetProperty(equipped.set.bonusProp[j]));
				}
				if (equippedCount == equipped.set.items.Count)
				{
					properties.Add(SetProperty(equipped.set.bonusProp[equipped.set.bonusProp.Count - 1]));
				}
			}
		}
		return properties;
	}

	private PropertyClassNew SetProperty(SetItemClass.strProp bonus)
	{
		PropertyClass source = bonus.property;
		PropertyClassNew prop = new PropertyClassNew();
		prop.chanceOnHit = source.chanceOnHit;
		prop.chanceOnStrike = source.chanceOnStrike;
		prop.powerUpEffect = source.powerUpEffect;
		prop.description = source.description;
		prop.key_description = source.keyName;
		prop.execMode = source.execMode;
		prop.itemComponent = source.itemComponent;
		prop.totalComponent = source.totalComponent;
		prop.modType = source.modType;
		prop.costMultiplier = source.costMultiplier;
		prop.value = bonus.value;
		prop.value2 = bonus.value2;
		return prop;
	}

    //------------------------------------------------------------------------

	void Update()
	{
		if (!guiActive)
			return;
		// After an external action, input is ignored until the button is released.
		if (waitMouseUp)
		{
			if (Input.GetMouseButtonUp(0))
				waitMouseUp = false;
			return;
		}

		if (mouseDown || mouseDrag)
		{
			if (mouseDown)
			{
				// Holding shows the info, holding longer the comparison with the worn item.
				if (waitForMouseDownInfo && Time.time - mouseDownStart > mouseDownInfo)
				{
					waitForMouseDownInfo = false;
					waitForMouseDownCompare = true;
					infoControl.ShowItemInfo(mouseItem, ItemFrom(), false);
					infoControl.toggleInfo(true);
				}
				if (waitForMouseDownCompare && Time.time - mouseDownStart > mouseDownCompare)
				{
					waitForMouseDownCompare = false;
					infoControl.ShowItemInfo(mouseItem, ItemFrom(), true);
					infoControl.toggleInfo(true);
				}
				// A move of more than a fifth of a cell starts the drag: the item leaves its place.
				if (Vector2.Distance(initMousePos, MousePosGUI()) > boxSide / 5)
				{
					infoControl.toggleInfo(false);
					gameControl.SfxPlay(eUIsoundType.itemPickup, eUIspeakerType.ambient);
					if (mouseBodySlot >= 0)
					{
						body[mouseBodySlot] = null;
						playerControl.RemoveItem(mouseItem);
					} else
					{
						for (int i = 0; i < bagCells; i++)
						{
							if (bag[bagNumber][i] == mouseItem)
								bag[bagNumber][i] = null;
						}
					}
					mouseDrag = true;
					mouseDown = false;
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (mouseDrag)
				{
					DropMouseItem(MousePosGUI());
				} else if (mouseItem != null)
				{
					infoControl.ShowItemInfo(mouseItem, ItemFrom(), false);
					infoControl.toggleInfo(true);
				}
				mouseItem = null;
				mouseDrag = false;
				mouseDown = false;
			}
		} else if (Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = MousePosGUI();
			mouseDownStart = Time.time;
			waitForMouseDownInfo = true;
			waitForMouseDownCompare = false;
			initMousePos = mousePos;
			mouseItem = null;
			if (rectWindow.Contains(mousePos))
			{
				// The page button answers in OnGUI.
				if (rectBagSwitch.Contains(mousePos))
					return;
				int slot = BodySlotAt(mousePos);
				int cell = BagCellAt(mousePos);
				if (slot >= 0 && body[slot] != null)
				{
					mouseItem = body[slot];
					mouseBodySlot = slot;
					mouseDown = true;
				} else if (cell >= 0 && bag[bagNumber][cell] != null)
				{
					mouseItem = bag[bagNumber][cell];
					mouseBodySlot = -1;
					mouseDown = true;
				} else
				{
					infoControl.toggleInfo(false);
				}
			} else if (!CompanionOpen())
			{
				// A press outside closes the inventory; with a window open beside it, that window
				// decides. The stats window, which has no close of its own, closes with it unless
				// the press is on it (the left edge, as wide as this window).
				if (gameControl.guiInfo[(int)eGuiMode.stats].on)
				{
					if (mousePos.x < rectWindow.width)
						return;
					gameControl.setGUI(eGuiMode.stats, false);
				}
				infoControl.toggleInfo(false);
				gameControl.setGUI(eGuiMode.inventory, false);
			}
		}
	}

	/// <summary>
	/// True while a window that closes the inventory itself is open on the left.
	/// </summary>
	private bool CompanionOpen()
	{
		return gameControl.guiInfo[(int)eGuiMode.stash].on || gameControl.guiInfo[(int)eGuiMode.crafting].on ||
			gameControl.guiInfo[(int)eGuiMode.merchant].on || gameControl.guiInfo[(int)eGuiMode.trade].on;
	}

	private eItemFrom ItemFrom()
	{
		if (mouseBodySlot >= 0)
			return eItemFrom.body;
		return eItemFrom.inventory;
	}

	/// <summary>
	/// Lets go of the dragged item at pos: on the body it is worn (a gem or rune goes into the
	/// socket of the worn item under it), on the bag or the cover below it stored, on an open
	/// stash, crafting or merchant window handed over (the merchant buys it), on the loot window or
	/// outside every window dropped to the floor. When it cannot go there (or on the stats window),
	/// it goes back.
	/// </summary>
	private void DropMouseItem(Vector2 pos)
	{
		bool placed = false;
		if (rectWinBody.Contains(pos))
		{
			if (mouseItem.type == eItemType.socket)
			{
				int slot = BodySlotAt(pos);
				if (slot >= 0 && body[slot] != null && body[slot].canAddSocketItem)
				{
					ItemClass target = body[slot];
					playerControl.RemoveItem(target);
					itemControl.AddSocketItem(target, mouseItem);
					playerControl.AddItem(target);
					placed = true;
				}
			} else if (playerControl.checkItem(mouseItem) || playerControl.TryFitItem(mouseItem))
			{
				ItemClass oldItem = Drop2Body(mouseItem);
				if (oldItem != mouseItem)
				{
					if (oldItem != null)
						playerControl.RemoveItem(oldItem);
					playerControl.AddItem(mouseItem);
					if (oldItem != null)
						Store(oldItem);
					placed = true;
				}
			}
		} else if (rectWinBag.Contains(pos))
		{
			placed = Drop2Bag(mouseItem, pos);
		} else if (rectCover.Contains(pos))
		{
			placed = Drop2Bag(mouseItem, Vector2.zero);
		} else if (gameControl.guiInfo[(int)eGuiMode.stash].on && stashControl.rectWindow.Contains(pos))
		{
			placed = stashControl.Drop2Bag(mouseItem, pos);
		} else if (gameControl.guiInfo[(int)eGuiMode.crafting].on && craftingControl.rectWinBag.Contains(pos))
		{
			placed = craftingControl.drop2Bag(mouseItem, pos);
		} else if (gameControl.guiInfo[(int)eGuiMode.crafting].on && craftingControl.rectWindow.Contains(pos))
		{
			placed = craftingControl.drop2Bag(mouseItem, Vector2.zero);
		} else if (gameControl.guiInfo[(int)eGuiMode.merchant].on && merchantControl.rectWindow.Contains(pos))
		{
			placed = merchantControl.SellItem(mouseItem);
		} else if (gameControl.guiInfo[(int)eGuiMode.stats].on && pos.x < rectWindow.width)
		{
			// The stats window takes no items.
			placed = false;
		} else
		{
			lootControl.addToFloor(mouseItem, playerControl.transform.position);
			infoControl.toggleInfo(false);
			return;
		}

		if (placed)
		{
			gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.item, mouseItem.sfxDrop);
		} else
		{
			gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient);
			ReturnMouseItem();
		}
		infoControl.toggleInfo(false);
	}

	/// <summary>
	/// Puts the dragged item back where it was taken from.
	/// </summary>
	private void ReturnMouseItem()
	{
		if (mouseBodySlot >= 0)
		{
			body[mouseBodySlot] = mouseItem;
			playerControl.AddItem(mouseItem);
		} else if (!Drop2Bag(mouseItem, initMousePos))
		{
			lootControl.addToFloor(mouseItem, playerControl.transform.position);
		}
	}

	private int BodySlotAt(Vector2 pos)
	{
		for (int i = 0; i < rectBody.Length; i++)
		{
			if (rectBody[i].Contains(pos))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The bag cell under pos, -1 when pos is not on the bag.
	/// </summary>
	private int BagCellAt(Vector2 pos)
	{
		if (!rectWinBag.Contains(pos))
			return -1;
		int x = Mathf.FloorToInt((pos.x - rectWinBag.x) / boxSide);
		int y = Mathf.FloorToInt((pos.y - rectWinBag.y) / boxSide);
		return Mathf.Clamp(y, 0, 2) * 5 + Mathf.Clamp(x, 0, 4);
	}

	/// <summary>
	/// The mouse in GUI coordinates; the item windows on the left read it here too.
	/// </summary>
	public Vector2 MousePosGUI()
	{
		// Input has its origin at the bottom, IMGUI at the top.
		return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
	}

    //------------------------------------------------------------------------

	/// <summary>
	/// Draws the item's sockets over its cell: the socket frame for its number of sockets, and with
	/// showInserted the number of filled sockets as well.
	/// </summary>
	public void DrawSockets(ItemClass item, bool big, Rect rect, bool showInserted = false)
	{
		if (item.socketCount <= 0)
			return;
		if (big)
			GUI.DrawTexture(rect, tradeControl.texSocketBig[item.socketCount - 1]);
		else
			GUI.DrawTexture(rect, tradeControl.texSocketSmall[item.socketCount - 1]);
		if (showInserted && item.insertedSocketItem.Count > 0)
		{
			GUI.skin.customStyles[7].fontSize = (int)(boxSide * 0.22f);
			GUI.Label(new Rect(rect.x + rect.width - boxSide * 0.2f, rect.y + rect.height - boxSide * 0.2f, 0, 0), item.insertedSocketItem.Count + "/" + item.socketCount, "bold_center");
		}
	}

	/// <summary>
	/// Draws an item in a cell: its quality frame, its icon, its sockets and, when it is not
	/// identified, the unknown mark.
	/// </summary>
	private void DrawItem(ItemClass item, Rect rect, bool selected)
	{
		if (item.invBig)
		{
			if (selected)
				GUI.DrawTexture(rect, tradeControl.texSlotTypeBigSelected[(int)item.quality]);
			else
				GUI.DrawTexture(rect, tradeControl.texSlotTypeBig[(int)item.quality]);
		} else
		{
			if (selected)
				GUI.DrawTexture(rect, tradeControl.texSlotTypeSelected[(int)item.quality]);
			else
				GUI.DrawTexture(rect, tradeControl.texSlotType[(int)item.quality]);
		}
		GUI.DrawTexture(rect, item.icon);
		DrawSockets(item, item.invBig, rect, true);
		if (!item.identified)
			GUI.DrawTexture(new Rect(rect.x, rect.y + (rect.height - boxSide) / 2, boxSide, boxSide), tradeControl.texUnknown);
	}

	/// <summary>
	/// Draws a dragged item under the mouse, at a lower depth, above the other windows; the item
	/// windows on the left draw theirs with it too.
	/// </summary>
	public void DrawMouseItem(ItemClass item)
	{
		GUI.depth = 4;
		Vector2 pos = MousePosGUI();
		if (item.invBig)
			GUI.DrawTexture(new Rect(pos.x - boxSide / 2, pos.y - boxSide, boxSide, boxSide * 2), item.icon);
		else
			GUI.DrawTexture(new Rect(pos.x - boxSide / 2, pos.y - boxSide / 2, boxSide, boxSide), item.icon);
	}

	void OnGUI()
	{
		if (!guiActive)
			return;
		GUI.skin = guiSkinIblis;
		GUI.depth = 5;
		GUI.color = Color.white;

		GUI.DrawTexture(rectCover, texBlack, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(rectBackground, texWindow, ScaleMode.StretchToFill, true);

		for (int i = 0; i < body.Length; i++)
		{
			if (body[i] != null)
			{
				Rect rect = rectBody[i];
				// A small item in a two-cell slot sits in its middle.
				if (!body[i].invBig && rect.height > boxSide)
					rect = new Rect(rect.x, rect.y + boxSide / 2, boxSide, boxSide);
				else if (body[i].invBig && rect.height <= boxSide)
					rect = new Rect(rect.x, rect.y - boxSide / 2, boxSide, boxSide * 2);
				DrawItem(body[i], rect, body[i] == mouseItem);
			}
		}

		GUI.DrawTexture(new Rect(rectGold.x, rectGold.y, boxSide * 0.5f, boxSide * 0.5f), texGold);
		GUI.skin.customStyles[6].fontSize = (int)(boxSide * 0.3f);
		GUI.Label(new Rect(rectGold.x + boxSide * 0.6f, rectGold.y + boxSide * 0.25f, 0, 0), string.Format("{0:n0}", gold), "bold_left");

		if (BagCount() > 1)
		{
			if (bagNumber >= BagCount())
				bagNumber = 0;
			if (GUI.Button(rectBagSwitch, texBagNumber[bagNumber], "button"))
			{
				gameControl.SfxPlay(eUIsoundType.bagChange, eUIspeakerType.ambient);
				bagNumber++;
				if (bagNumber >= BagCount())
					bagNumber = 0;
			}
		}

		for (int i = 0; i < bagCells; i++)
		{
			ItemClass item = bag[bagNumber][i];
			if (item == null)
				continue;
			if (item.invBig)
			{
				// A big item is drawn once, from its upper cell.
				if (i < 10 && bag[bagNumber][i + 5] == item)
					DrawItem(item, new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide * 2), item == mouseItem);
			} else
			{
				DrawItem(item, rectBag[i], item == mouseItem);
			}
		}

		if (mouseDrag)
			DrawMouseItem(mouseItem);
	}

    //------------------------------------------------------------------------

	/// <summary>
	/// Lays the window out in cells of a screen height divided by boxSideDiv, on the right edge:
	/// the body in rows 0 to 4, the bag in rows 5 to 7, the cover below.
	/// </summary>
	void InitGUI()
	{
		boxSide = Screen.height / gameControl.boxSideDiv;
		float x0 = Screen.width - 5 * boxSide;

		rectWindow		= new Rect(x0, 0, 5 * boxSide, Screen.height);
		rectBackground	= new Rect(x0, 0, 5 * boxSide, 8 * boxSide);
		rectWinBody		= new Rect(x0, 0, 5 * boxSide, 5 * boxSide);
		rectWinBag		= new Rect(x0, 5 * boxSide, 5 * boxSide, 3 * boxSide);
		rectCover		= new Rect(x0, 8 * boxSide, 5 * boxSide, 5 * boxSide);
		rectGold		= new Rect(x0 + 1 * boxSide, 3.5f * boxSide, 3 * boxSide, boxSide);
		rectBagSwitch	= new Rect(x0 + 4 * boxSide, 4 * boxSide, boxSide, boxSide);

		// Body slots in cells (column, row, height): weapons, armour and shield two cells high.
		rectBody = new Rect[body.Length];
		rectBody[(int)eInvBodyItem.relic]	= new Rect(x0 + 0 * boxSide, 0 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.helm]	= new Rect(x0 + 2 * boxSide, 0 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.amulet]	= new Rect(x0 + 3 * boxSide, 0 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.potion]	= new Rect(x0 + 4 * boxSide, 0 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.melee]	= new Rect(x0 + 0 * boxSide, 1 * boxSide, boxSide, 2 * boxSide);
		rectBody[(int)eInvBodyItem.ring1]	= new Rect(x0 + 1 * boxSide, 1 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.gloves]	= new Rect(x0 + 1 * boxSide, 2 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.armor]	= new Rect(x0 + 2 * boxSide, 1 * boxSide, boxSide, 2 * boxSide);
		rectBody[(int)eInvBodyItem.ring2]	= new Rect(x0 + 3 * boxSide, 1 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.boots]	= new Rect(x0 + 3 * boxSide, 2 * boxSide, boxSide, boxSide);
		rectBody[(int)eInvBodyItem.shield]	= new Rect(x0 + 4 * boxSide, 1 * boxSide, boxSide, 2 * boxSide);
		rectBody[(int)eInvBodyItem.ranged]	= new Rect(x0 + 0 * boxSide, 3 * boxSide, boxSide, 2 * boxSide);

		rectBag = new Rect[bagCells];
		for (int y = 0; y < 3; y++)
			for (int x = 0; x < 5; x++)
				rectBag[y * 5 + x] = new Rect(x0 + x * boxSide, (y + 5) * boxSide, boxSide, boxSide);
	}
}
