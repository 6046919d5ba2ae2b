using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loot window on the left edge: the items lying on the floor of the level (floorLoot.floorItems),
/// nearest to the player first, in 30 cells (5 wide, 6 tall; a big item fills two cells, one above
/// the other). An item dragged to the inventory is picked up, gold is picked up with a tap, a
/// short press on another item shows its info. A press outside both windows closes them. The slot
/// textures here, indexed by eItemQuality, frame the items in every item window.
/// </summary>
public class trade_control : MonoBehaviour
{
	[Header("Slot graphics, by item quality")]
	public	 Texture[] 		texSlotType;
	public	 Texture[] 		texSlotTypeSelected;
	public	 Texture[] 		texSlotTypeBig;
	public	 Texture[] 		texSlotTypeBigSelected;
	[Header("Socket frames, by socket count - 1")]
	public	 Texture[] 		texSocketSmall;
	public	 Texture[] 		texSocketBig;
	public	 Texture 		texUnknown;

	[Header("Window")]
	public	 Texture2D 		texWindow;
	public	 Texture2D 		texBlack;
	public   GUISkin 		guiSkinIblis;

	public	 ItemClass[] 	bag;
	public   bool 			guiActive;
	public   bool 			waitMouseUp;
	public   Player_Control playerControl;
	public   Rect 			rectWindow;
	public   Rect 			rectWinBag;
	private  Rect 			rectBackground;
	private  Rect 			rectCover;
	private  Rect[] 		rectBag;
	private  float 			boxSide;
	private  bool 			wasActive;

	private  Game_Control 	gameControl;
	private  GUI_Inventory 	inventoryControl;
	private  item_info 		infoControl;
	private  floorLoot 		lootControl;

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
		lootControl = FindObjectOfType<floorLoot>();
		bag = new ItemClass[30];
		InitGUI();
		mouseDownInfo = gameControl.mouseDownDurationForInfo;
	}

	/// <summary>
	/// Fills the window with the floor's items, nearest to the player first, as many as fit.
	/// </summary>
	public void FillBag()
	{
		for (int i = 0; i < bag.Length; i++)
			bag[i] = null;
		List<LootClass> floorItems = new List<LootClass>(lootControl.floorItems);
		if (playerControl != null)
		{
			Vector3 playerPos = playerControl.transform.position;
			floorItems.Sort((a, b) => Vector3.Distance(a.pos, playerPos).CompareTo(Vector3.Distance(b.pos, playerPos)));
		}
		foreach (LootClass loot in floorItems)
		{
			for (int i = 0; i < bag.Length; i++)
			{
				if (bag[i] != null)
					continue;
				if (!loot.Item.invBig)
				{
					bag[i] = loot.Item;
					break;
				}
				if (i < 25 && bag[i + 5] == null)
				{
					bag[i] = loot.Item;
					bag[i + 5] = loot.Item;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Takes the item off the floor after it went to the player.
	/// </summary>
	private void PickUp(ItemClass item)
	{
		lootControl.removeFromFloor(item);
		FillBag();
	}

    //------------------------------------------------------------------------

	void Update()
	{
		if (!guiActive)
		{
			wasActive = false;
			return;
		}
		// Opening shows what lies on the floor now.
		if (!wasActive)
		{
			wasActive = true;
			FillBag();
		}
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
				if (waitForMouseDownInfo && Time.time - mouseDownStart > mouseDownInfo)
				{
					waitForMouseDownInfo = false;
					infoControl.ShowItemInfo(mouseItem, eItemFrom.loot, true);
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
				} else if (mouseItem.type == eItemType.gold)
				{
					gameControl.AddGoldToPlayer(mouseItem.priceSell);
					gameControl.SfxPlay(eUIsoundType.tradeSell);
					PickUp(mouseItem);
				} else
				{
					infoControl.ShowItemInfo(mouseItem, eItemFrom.loot, true);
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
			if (rectWinBag.Contains(mousePos))
			{
				int cell = Mathf.FloorToInt(mousePos.x / boxSide) + Mathf.FloorToInt((mousePos.y - rectWinBag.y) / boxSide) * 5;
				if (bag[cell] != null)
				{
					mouseItem = bag[cell];
					mouseDown = true;
				} else
				{
					infoControl.toggleInfo(false);
				}
			} else if (rectWindow.Contains(mousePos) || (inventoryControl.guiActive && inventoryControl.rectWindow.Contains(mousePos)))
			{
				infoControl.toggleInfo(false);
			} else
			{
				infoControl.toggleInfo(false);
				gameControl.setGUI(eGuiMode.trade, false);
				gameControl.setGUI(eGuiMode.inventory, false);
			}
		}
	}

	/// <summary>
	/// Lets go of the dragged floor item: on the inventory's body it is worn (what was worn there
	/// goes to the bag), on its bag stored; the item then leaves the floor. Anywhere else, or when
	/// it does not fit, it stays on the floor.
	/// </summary>
	private void DropMouseItem(Vector2 pos)
	{
		bool taken = false;
		if (inventoryControl.guiActive && inventoryControl.rectWinBody.Contains(pos) && playerControl.checkItem(mouseItem))
		{
			ItemClass oldItem = inventoryControl.Drop2Body(mouseItem);
			if (oldItem == null)
			{
				playerControl.AddItem(mouseItem);
				taken = true;
			} else if (oldItem != mouseItem)
			{
				// The worn item comes off into the bag; when the bag is full, nothing changes.
				if (inventoryControl.Drop2Bag(oldItem, Vector2.zero))
				{
					playerControl.RemoveItem(oldItem);
					playerControl.AddItem(mouseItem);
					taken = true;
				} else
				{
					inventoryControl.Drop2Body(oldItem);
				}
			}
		} else if (inventoryControl.guiActive && (inventoryControl.rectWinBody.Contains(pos) || inventoryControl.rectWinBag.Contains(pos) || inventoryControl.rectCover.Contains(pos)))
		{
			taken = inventoryControl.Drop2Bag(mouseItem, inventoryControl.rectWinBag.Contains(pos) ? pos : Vector2.zero);
		} else
		{
			return;
		}
		if (taken)
		{
			gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.item, mouseItem.sfxDrop);
			PickUp(mouseItem);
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

		// The inventory is open beside the loot, so items can be dragged over.
		if (!gameControl.guiInfo[(int)eGuiMode.inventory].on)
			gameControl.setGUI(eGuiMode.inventory, true);

		GUI.DrawTexture(rectCover, texBlack, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(rectBackground, texWindow, ScaleMode.StretchToFill, true);

		for (int i = 0; i < bag.Length; i++)
		{
			ItemClass item = bag[i];
			if (item == null || (mouseDrag && item == mouseItem))
				continue;
			Rect rect = rectBag[i];
			if (item.invBig)
			{
				// A big item is drawn once, from its upper cell.
				if (i >= 25 || bag[i + 5] != item)
					continue;
				rect = new Rect(rect.x, rect.y, boxSide, boxSide * 2);
				GUI.DrawTexture(rect, item == mouseItem ? texSlotTypeBigSelected[(int)item.quality] : texSlotTypeBig[(int)item.quality]);
			} else
			{
				GUI.DrawTexture(rect, item == mouseItem ? texSlotTypeSelected[(int)item.quality] : texSlotType[(int)item.quality]);
			}
			GUI.DrawTexture(rect, item.icon);
			inventoryControl.DrawSockets(item, item.invBig, rect);
			if (!item.identified && item.type != eItemType.gold)
				GUI.DrawTexture(new Rect(rect.x, rect.y + (rect.height - boxSide) / 2, boxSide, boxSide), texUnknown);
		}

		if (mouseDrag)
			inventoryControl.DrawMouseItem(mouseItem);
	}

	/// <summary>
	/// Lays the window out in cells of a screen height divided by boxSideDiv, on the left edge:
	/// two header rows, the 30 cells in rows 2 to 7, the cover below.
	/// </summary>
	void InitGUI()
	{
		boxSide = Screen.height / gameControl.boxSideDiv;
		rectWindow		= new Rect(0, 0, 5 * boxSide, Screen.height);
		rectBackground	= new Rect(0, 0, 5 * boxSide, 8 * boxSide);
		rectWinBag		= new Rect(0, 2 * boxSide, 5 * boxSide, 6 * boxSide);
		rectCover		= new Rect(0, 8 * boxSide, 5 * boxSide, 5 * boxSide);
		rectBag = new Rect[30];
		for (int y = 0; y < 6; y++)
			for (int x = 0; x < 5; x++)
				rectBag[y * 5 + x] = new Rect(x * boxSide, (y + 2) * boxSide, boxSide, boxSide);
	}
}
