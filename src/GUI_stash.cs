/*
 * Runs a stash window with up to three bags of 30 cells each (5 columns by 6 rows), and moves
 * items between it, the inventory and the floor by click, hold and drag. Initialize must run
 * first: it finds the other controllers, allocates the bags and lays out the rectangles that
 * Update and OnGUI both rely on. Update turns mouse input into selection, info display, dragging
 * and drops, and it uses Drop2Bag to place items. OnGUI draws the current bag, the bag switch
 * button, the info button and the dragged icon. The fields bag, bagNumber and mouseItem are the
 * state those steps share.
 */
using UnityEngine;

public class GUI_stash : MonoBehaviour
{
	[Header("Graphics")]
	public 	 Texture2D 		texWindow;
	public 	 Texture2D 	[] 	texBagNumber;
	public 	 Texture2D 		texBtInfo;
	public 	 Texture2D 		texBtInfoStrong;
	public 	 Texture2D 		texInfo;
	public 	 Texture2D 		texBlack;
	
	/// <summary>
	/// While true, the help overlay is drawn and Update ignores everything else until the mouse
	/// button is released.
	/// </summary>
	private  bool 			infoActive;
	
	/// <summary>
	/// Each bag is a flat array indexed row*5+column. A big item holds the same reference in two
	/// vertically adjacent cells, one index apart by 5.
	/// </summary>
	public 	 ItemClass[][] 	bag;
	/// <summary>
	/// bagNumber is the bag currently shown and searched first. bagNumberMax is how many bags can
	/// be used, so indices stay within 0..bagNumberMax-1.
	/// </summary>
	public 	 int 		 	bagNumber;
	public 	 int 		 	bagNumberMax;
	/// <summary>
	/// This is the screen size of one grid cell, and every layout rectangle and hit test is a
	/// multiple of it.
	/// </summary>
	private  float 			boxSide;
	
	public   Rect 			rectWindow;
	private  Rect 			rectStashBG;
	private  Rect 			rectCover;
	private  Rect 		 	rectBagSwitch;
	public   Rect 			rectWinBag;
	private  Rect[] 		rectBag;
	
	public   GUISkin 		guiSkinIblis;
	public   bool 			guiActive;
	
	public   Player_Control playerControl;
	private  floorLoot 		lootControl;
	private  trade_control 	tradeControl;
	private  item_info 		infoControl;
	private  Game_Control 	gameControl;
	private  GUI_Inventory 	inventoryControl;
	private  GUI_shop 		shopControl;
	private  item_control 	itemControl;
	
	/// <summary>
	/// While set, Update consumes input until the left button is released, so a press that began
	/// elsewhere is not handled as a stash click.
	/// </summary>
	public   bool 			waitMouseUp;
	/// <summary>
	/// These fields track one press from start to release: where and when it began, the item under
	/// it, and whether it has turned into a drag.
	/// </summary>
	private  bool 			mouseDown;
	private  bool 			mouseDrag;
	private  Vector2 		initMousePos;
	private  Vector2 		mousePos;
	private  float 			mouseDownStart;
	/// <summary>
	/// Hold timers: the info flag is armed on every press, and the compare flag is armed only after
	/// the info popup has been shown.
	/// </summary>
	private  bool 			waitForMouseDownInfo;
	private  float 			mouseDownInfo;
	private  bool 			waitForMouseDownCompare;
	private  float 			mouseDownCompare;
	private  ItemClass 		mouseItem;
	
    //------------------------------------------------------------------------
	
	public void Initialize()
	{
		inventoryControl = FindObjectOfType<GUI_Inventory>();
		playerControl = FindObjectOfType<Player_Control>();
		gameControl = FindObjectOfType<Game_Control>();
		infoControl = FindObjectOfType<item_info>();
		lootControl = FindObjectOfType<floorLoot>();
		tradeControl = FindObjectOfType<trade_control>();
		shopControl = FindObjectOfType<GUI_shop>();
		itemControl = FindObjectOfType<item_control>();
		
		// Three bags are always allocated, but only the first bagNumberMax of them are reachable.
		bag = new ItemClass[3][];
		for(int i=0; i<bag.Length; i++)
			bag[i] = new ItemClass[30];
		bagNumber = 0;
		bagNumberMax = 1;
		if(shopControl.IsVip())
			bagNumberMax = 2;
	
		InitGUI();
		
		// Both thresholds are measured from the same press start, so the compare view appears only
		// if its duration is longer than the info duration.
		mouseDownInfo = gameControl.mouseDownDurationForInfo;
		mouseDownCompare = gameControl.mouseDownDurationForCompare;
	}
	
    //------------------------------------------------------------------------

	void Update()
	{
		if (guiActive)
		{
			// The two early returns below give waiting for release and the help overlay priority
			// over any other handling.
			if (waitMouseUp)
			{
				if (Input.GetMouseButtonUp(0))
				{
					waitMouseUp = false;
				}
				return;
			}

			if (infoActive)
			{
				if (Input.GetMouseButtonUp(0))
				{
					infoActive = false;
				}
				return;
			}

			if (mouseDown || mouseDrag)
			{
				if (mouseDown)
				{
					// Holding still past mouseDownInfo shows plain item info. Holding on past
					// mouseDownCompare shows it again with comparison.
					if (waitForMouseDownInfo)
						if (Time.time - mouseDownStart > mouseDownInfo)
					{
						waitForMouseDownInfo = false;
						waitForMouseDownCompare = true;
						infoControl.ShowItemInfo(mouseItem, eItemFrom.stash, false);
						infoControl.toggleInfo(true);
					}
					if (waitForMouseDownCompare)
						if (Time.time - mouseDownStart > mouseDownCompare)
					{
						waitForMouseDownCompare = false;
						infoControl.ShowItemInfo(mouseItem, eItemFrom.stash, true);
						infoControl.toggleInfo(true);
					}
				
					// Moving more than a fifth of a cell from the press point starts a drag. Every
					// cell that holds the item is cleared, so both halves of a big item are
					// removed.
					if (Vector2.Distance(initMousePos, MousePosGUI()) > boxSide/5)
					{
						infoControl.toggleInfo(false);
						gameControl.SfxPlay(eUIsoundType.itemPickup, eUIspeakerType.ambient, null);
						for (int i=0; i<bag[bagNumber].Length; i++)
							if (bag[bagNumber][i] == mouseItem)
						{
							bag[bagNumber][i] = null;
						}
						mouseDrag = true;
						mouseDown = false;
					}
				}
				
				if (Input.GetMouseButtonUp(0))
				{
					// A drop is tested in this order: inventory body, inventory bag, inventory
					// cover, this stash window, and otherwise the floor.
					if (mouseDrag)
					{
						if (inventoryControl.rectWinBody.Contains(MousePosGUI()))
						{
							// If Drop2Body hands back a displaced item, that item is dropped to
							// the body again and the dragged item goes to the inventory bag
							// instead. If there is no room, the item returns to the stash cell it
							// was picked from.
							if (playerControl.checkItem(mouseItem))
							{
								ItemClass oldItem = inventoryControl.Drop2Body (mouseItem);
								if (oldItem != null)
								{
									inventoryControl.Drop2Body (oldItem);
									if (!inventoryControl.Drop2Bag(mouseItem, Vector2.zero))
									{
										gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient, null);
										Drop2Bag(mouseItem, initMousePos);
									}
								} else
								{
									playerControl.AddItem(mouseItem, true);
									lootControl.removeFromFloor(mouseItem);
								}
							} else
							if (!inventoryControl.Drop2Bag(mouseItem, Vector2.zero))
							{
								gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient, null);
								Drop2Bag(mouseItem, initMousePos);
							}
						} else
						if (inventoryControl.rectWinBag.Contains(MousePosGUI()))
						{
							// Over the inventory bag the drop targets the cell under the cursor.
							// Vector2.zero in the other branches lets the inventory choose the
							// cell.
							if (!inventoryControl.Drop2Bag(mouseItem, MousePosGUI()))
							{
								gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient, null);
								Drop2Bag(mouseItem, initMousePos);
							}
						} else
						if (inventoryControl.rectCover.Contains(MousePosGUI()))
						{
							if (!inventoryControl.Drop2Bag(mouseItem, Vector2.zero))
							{
								gameControl.SfxPlay(eUIsoundType.cannotCarry, eUIspeakerType.ambient, null);
								Drop2Bag(mouseItem, initMousePos);
							}
						} else
						if (rectWindow.Contains(MousePosGUI()))
						{
							// The result is not checked here. Drop2Bag falls back to any free cell
							// in any usable bag.
							Drop2Bag(mouseItem, MousePosGUI());
							mouseDrag = false;
							mouseDown = false;
							infoControl.toggleInfo(false);
						} else
						{
							// The item is placed on the floor at the player's position. The return
							// skips the drop sound below, because mouseItem has already been
							// cleared.
							lootControl.addToFloor(mouseItem, playerControl.transform.position, false);
							mouseItem = null;
							mouseDrag = false;
							mouseDown = false;
							infoControl.toggleInfo(false);
							return;
						}
						// The item's own drop sound plays for every drop except the floor case.
						gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.item, mouseItem.sfxDrop);
						mouseItem = null;
					} else
					{
						// A release without a drag counts as a click, and it shows the item's info
						// at once.
						if (mouseItem != null)
						{
							infoControl.ShowItemInfo(mouseItem, eItemFrom.stash, false);
							infoControl.toggleInfo(true);
						}
					}
					mouseDrag = false;
					mouseDown = false;
				}
			} else
			{
				// A new press is sorted by where it lands: the info button cell, a bag cell,
				// elsewhere in the stash column, or outside the stash.
				if (Input.GetMouseButtonDown(0))
				{
					mouseDownStart = Time.time;
					waitForMouseDownInfo = true;

					mousePos = MousePosGUI();
					if (rectWindow.Contains(mousePos))
					{
						if (new Rect(0, 0, boxSide, boxSide).Contains(mousePos))
						{
							infoActive = true;
							infoControl.toggleInfo(false);
							mouseItem = null;
						} else
						if (rectWinBag.Contains(mousePos))
						{
							// The bag grid starts two cells down. With boxSide 100, a press at
							// (250, 420) gives hitPos (250, 220), which is column 2, row 2, cell
							// 12.
							Vector2 hitPos = new Vector2(mousePos.x, mousePos.y - 2*boxSide);
							int	hitCell = Mathf.FloorToInt(hitPos.x/boxSide) + Mathf.FloorToInt(hitPos.y/boxSide)*5;
							if (bag[bagNumber][hitCell]!=null)
							{	
								mouseItem = bag[bagNumber][hitCell];
								initMousePos = mousePos;
								mouseDown = true;
							} else
							{
								mouseItem = null;
								infoControl.toggleInfo(false);
								return;
							}
						} else
							mouseItem = null;

					} else
					{
						// A press inside an open inventory window leaves the stash open. A press
						// anywhere else closes both windows and saves the stash, and it also saves
						// the game when the dungeon is the hub.
						if (inventoryControl.guiActive && inventoryControl.rectWindow.Contains(mousePos))
						{
							mouseItem = null;
						} else
						{
							mouseItem = null;
							gameControl.setGUI(eGuiMode.inventory, false);
							gameControl.setGUI(eGuiMode.stash, false);
							infoControl.toggleInfo(false);
							
							if (gameControl.dungeon.type == eLevelType.hub)
							{
								gameControl.SaveGame();
							}
							gameControl.SaveStash();
						}
					}
				}
			}
		}
	}

    //------------------------------------------------------------------------

	private Vector2 MousePosGUI()
	{
		// Input.mousePosition counts y up from the bottom of the screen, while GUI rectangles
		// count down from the top, so y is flipped.
		return(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y));
	}
	
    //------------------------------------------------------------------------

	public bool Drop2Bag(ItemClass newItem, Vector2 pos)
	{
		// Drop2Bag first tries the cell at pos in the current bag. If that fails, it scans bags in
		// order for the first free cell, and it returns false only when no usable bag has room.
		if (newItem==null)
			return(false);
			
		// Subtracting the two header rows maps pos to grid rows. Vector2.zero gives row -2 and
		// cell -10, which is out of range, so it always goes straight to the scan.
		pos.y -= 2*boxSide;
		
		int hitCell = Mathf.FloorToInt(pos.x/boxSide) + Mathf.FloorToInt(pos.y/boxSide)*5;

		if ((hitCell>=0)&&(hitCell<bag[bagNumber].Length))
		{
			if (bag[bagNumber][hitCell] == null)
			{
				if (newItem.invBig)
				{
					// A big item takes the target cell and the one below if that is free.
					// Otherwise it takes the one above, which needs a row above, so hitCell must
					// be greater than 4.
					if ((hitCell<5*5) && (bag[bagNumber][hitCell+5] == null))
					{
						bag[bagNumber][hitCell] = newItem;
						bag[bagNumber][hitCell + 5] = newItem;
						return(true);
					} else
					if (hitCell>4)
					if (bag[bagNumber][hitCell-5] == null)
					{
						bag[bagNumber][hitCell] = newItem;
						bag[bagNumber][hitCell - 5] = newItem;
						return(true);
					}
				} else
				{
					bag[bagNumber][hitCell] = newItem;
					return(true);
				}
			} else
			if (newItem.type == eItemType.socket)
				if (bag[bagNumber][hitCell].canAddSocketItem)
			{
				// A socket item dropped on an occupied cell is inserted into the item there if
				// that item can take it.
				itemControl.AddSocketItem(bag[bagNumber][hitCell], newItem);
				return(true);
			}
		}
		
		// The scan starts at the current bag and advances bagNumber after each full bag, wrapping
		// to 0. After bagNumberMax passes it is back at the start, but a successful return leaves
		// the bag where the item went in view.
		for (int b = 0; b < bagNumberMax; b++)
		{
			for (int y=0; y<6; y++)
			for (int x=0; x<5; x++)
				if (bag[bagNumber][y*5+x]==null)
			{
				if (newItem.invBig)
				{
					if (y<5)
						if (bag[bagNumber][(y+1)*5+x]==null)
					{
						bag[bagNumber][y*5+x] = newItem;
						bag[bagNumber][(y+1)*5+x] = newItem;
						return(true);
					}
				} else
				{
					bag[bagNumber][y*5+x] = newItem;
					return(true);
				}
			}
			
			bagNumber++;
			if (bagNumber == bagNumberMax)
				bagNumber = 0;
		}
		
		return(false);
	}

    //------------------------------------------------------------------------

	void OnGUI()
	{
		// The stash forces the inventory window open while it is shown.
		if (guiActive)
		{
			GUI.skin = guiSkinIblis;
			GUI.depth = 5;

			if (!gameControl.guiInfo[(int)eGuiMode.inventory].on)
				gameControl.setGUI(eGuiMode.inventory, true);
				
			GUI.DrawTexture(rectCover, texBlack, ScaleMode.StretchToFill, true);
			GUI.DrawTexture(rectStashBG, texWindow, ScaleMode.StretchToFill, true); 

			// The switch button exists only with more than one bag, and it cycles bagNumber 0, 1,
			// 0, ….
			if (bagNumberMax>1)
				if (GUI.Button(rectBagSwitch, texBagNumber[bagNumber], "button"))
			{
				gameControl.SfxPlay(eUIsoundType.bagChange, eUIspeakerType.ambient, null);
				bagNumber++;
				if (bagNumber == bagNumberMax)
					bagNumber = 0;
			}
			
			for (int i = 0; i < bag[bagNumber].Length; i++)
			{
				if (bag[bagNumber][i] != null)
				{
					// A big item is drawn once, from its upper cell: only the top cell of a
					// matching pair that has a cell 5 indices below it is drawn, two cells tall.
					if  (bag[bagNumber][i].invBig)
					{
						if (i<5*5)
						if (bag[bagNumber][i+5] == bag[bagNumber][i])
						{
							if (bag[bagNumber][i] == mouseItem)
								GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide*2), tradeControl.texSlotTypeBigSelected[(int)bag[bagNumber][i].quality]);
							else
								GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide*2), tradeControl.texSlotTypeBig[(int)bag[bagNumber][i].quality]);
							GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide*2), bag[bagNumber][i].icon);
							if (bag[bagNumber][i].socketCount>0)
								inventoryControl.DrawSockets(bag[bagNumber][i], true, new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide*2), false);
							if (!bag[bagNumber][i].identified)
								GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y+boxSide/2, boxSide, boxSide), tradeControl.texUnknown);
						}
					} else
					{
						if (bag[bagNumber][i] == mouseItem)
							GUI.DrawTexture(rectBag[i], tradeControl.texSlotTypeSelected[(int)bag[bagNumber][i].quality]);
						else
							GUI.DrawTexture(rectBag[i], tradeControl.texSlotType[(int)bag[bagNumber][i].quality]);
						GUI.DrawTexture(rectBag[i], bag[bagNumber][i].icon);
						if (bag[bagNumber][i].socketCount>0)
							inventoryControl.DrawSockets(bag[bagNumber][i], false, rectBag[i], false);
						if (!bag[bagNumber][i].identified)
							GUI.DrawTexture(new Rect(rectBag[i].x, rectBag[i].y, boxSide, boxSide), tradeControl.texUnknown);
					}
				}
			}
			
			if (!gameControl.gameSettings.showHints)
			{
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide), texBtInfo, ScaleMode.StretchToFill, true); 
			} else
			{
				// With hints on, the info button pulses. (sin+2)/3 swings its brightness between
				// 1/3 and 1.
				GUI.color = new Color((Mathf.Sin(Time.time*5)+2)/3, (Mathf.Sin(Time.time*5)+2)/3, (Mathf.Sin(Time.time*5)+2)/3, 1);
				GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide), texBtInfoStrong, ScaleMode.StretchToFill, true); 
			}
			GUI.color = Color.white;
			
			if (infoActive)
				GUI.DrawTexture(new Rect(0, 0, 8*boxSide, 8*boxSide), texInfo, ScaleMode.StretchToFill, true); 

			// The dragged icon is drawn at depth 4, centred on the cursor.
			if (mouseDrag)
			{
				GUI.depth = 4;
				if (mouseItem.invBig)
				{
					GUI.DrawTexture(new Rect(MousePosGUI().x - boxSide/2, MousePosGUI().y - boxSide, boxSide, boxSide*2), mouseItem.icon);
				} else
				{
					GUI.DrawTexture(new Rect(MousePosGUI().x - boxSide/2, MousePosGUI().y - boxSide/2, boxSide, boxSide), mouseItem.icon);
				}
			}
		}
	}
	
    //------------------------------------------------------------------------
	
	void InitGUI()
	{
		// Layout in cell units: a background 5 wide by 8 tall, a cover from row 8 down, the switch
		// button at column 4 row 1, and bag cells in rows 2 to 7.
		boxSide = Screen.height / gameControl.boxSideDiv;
		
		rectStashBG = new Rect(0 * boxSide, 0 * boxSide, 5*boxSide, 8*boxSide);
		rectCover   = new Rect(0 * boxSide, 8 * boxSide, 5*boxSide, 5*boxSide);
		
		// rectWindow spans the full screen height, so presses below the bag still count as inside
		// the stash.
		rectWindow  = new Rect(0 * boxSide, 0 * boxSide, 5*boxSide, Screen.height);
		rectWinBag  = new Rect(0 * boxSide, 2 * boxSide, 5*boxSide, 6*boxSide);
		rectBagSwitch  = new Rect(4 * boxSide, 1 * boxSide, 1*boxSide, 1*boxSide);
		
		rectBag = new Rect[30];
		for (int y=0; y<6; y++)
			for (int x=0; x<5; x++)
				rectBag[y*5+x] = new Rect(x*boxSide, (y+2)*boxSide, 1*boxSide, 1*boxSide);
	}
}
