/*
 * Draws a character-statistics panel with Unity's immediate-mode GUI while guiActive is set. It
 * shows the player name and level, unspent stat points with plus buttons for four attributes,
 * defense, life, resistances, and a switchable info block of derived combat numbers. Initialize
 * must run first: it builds the localized strings, finds Game_Control, Player_Control and
 * GUI_shop, and turns the inspector positions, given in box units, into pixel Rects. Each OnGUI
 * reads player state afresh, and a plus-button click changes playerControl.statPoints and calls
 * UpdateStats. The shop's level cap can limit spendable points, and clicking a blocked button
 * opens an overlay that leads to the shop.
 */
using UnityEngine;

public class playerStats : MonoBehaviour{

	//Textures
	public Texture2D 	texWallPaper;		//display copy on top of district
	/// <summary>
	/// Three plus-button looks: On when points can be spent, Off when none are available, CapOff
	/// when the level cap blocks spending. Clicking a CapOff button opens the lock overlay.
	/// </summary>
	public Texture2D	texButtonPlusOn;
	public Texture2D	texButtonPlusOff;
	public Texture2D	texButtonPlusCapOff;
	/// <summary>
	/// Assigned to GUI.skin every OnGUI. customStyles at indexes 1, 2, 3, 4, 6, 7 and 8 get their
	/// fontSize overwritten each frame, so the skin needs at least nine custom styles or indexing
	/// throws.
	/// </summary>
	public GUISkin 		guiSkinIblis;
	/// <summary>
	/// texBtInfo is drawn in the top-left box when hints are off; texBtInfoStrong is drawn there
	/// with a pulsing brightness when gameSettings.showHints is on.
	/// </summary>
	public Texture2D	texBtInfo;
	public Texture2D	texBtInfoStrong;
	public Texture2D	texBtSwitchInfo;
	/// <summary>
	/// Full-height hint image, 8 boxes wide, drawn over everything while infoActive is true.
	/// </summary>
	public Texture2D	texInfo;
	public Texture2D	texNoLevelCapBG;
	public Texture2D	texBtClose;
	public Texture2D	texBtShop;
	/// <summary>
	/// Used opaque for rectCover and at 85% alpha to dim the panel behind the level-cap overlay.
	/// </summary>
	public Texture2D	texBlack;
	/// <summary>
	/// Update sets this on a mouse press inside the top-left box and clears it on the next mouse
	/// release, so the hint shows only while the button is held.
	/// </summary>
	bool				infoActive = false;					//if user made a click on info button
	/// <summary>
	/// Set when any CapOff button is clicked. While true, OnGUI skips the plus buttons and
	/// attribute labels and draws the lock overlay; the close and shop buttons clear it.
	/// </summary>
	public bool			showLevelCapIsLow = false;			//if blocked from using statpoints due to levelCap

	//Settings
	float 				boxSide;
	/// <summary>
	/// Pixel rect 5 boxes wide and full screen height, set once in InitGUI.
	/// </summary>
	public Rect			rectWindow;							//window when the gui is open
	/// <summary>
	/// Strip of 5 by 5 boxes starting at y = 8 boxes, directly below the 8-box-tall background.
	/// </summary>
	Rect				rectCover;							//background cover for some bigger rects
	Rect				rectStatsBG;

	/// <summary>
	/// Pixel rects for the four plus buttons, scaled from the posButton* fields by InitGUI.
	/// </summary>
	Rect 				rectButtonStrPlus;
	Rect 				rectButtonDexPlus;				
	Rect 				rectButtonVitPlus;
	Rect 				rectButtonSpiPlus;
	
	Rect				rectStrength;
	Rect				rectDexterity;
	Rect				rectVitality;
	Rect				rectSpirituality;

	Rect				rectPointsAvailable;
	Rect				rectName;
	Rect				rectLevel;
	Rect				rectStatPoints;
	Rect				rectStr;
	Rect				rectDex;
	Rect				rectVit;
	Rect				rectSpi;

	/// <summary>
	/// Built with zero width and height, so only the position comes from the inspector; where the
	/// text appears around that point depends on the skin style used.
	/// </summary>
	Rect				rectLife;								//coordinates of the life
	Rect				rectLifeFull;
	Rect				rectDefense;
	Rect				rectBlocking;
	Rect				rectResFire;							//coordinates of the resistances
	Rect				rectResPoison;
	Rect				rectResIce;
	Rect				rectResLightning;

	/// <summary>
	/// Pixel rects of the level-cap overlay; only drawn while showLevelCapIsLow is true.
	/// </summary>
	Rect				rectWinLocked;
	Rect				rectTextLocked;
	Rect				rectButtonLocked;
	Rect				rectButtonShop;
	Rect				rectLevelLocked;
	Rect				rectLevelCapLocked;

	/// <summary>
	/// rectInfoText and rectInfoValues share one y, so the label column and the value column line
	/// up row for row.
	/// </summary>
	Rect				rectBtSwitchInfo;
	Rect				rectInfoTitle;
	Rect				rectInfoText;
	Rect				rectInfoValues;
	
	/// <summary>
	/// Position fields in this and the following groups are in box units; InitGUI multiplies them
	/// by the box side to get pixels. Only x and y are read from posButtonLock and posButtonShop.
	/// </summary>
	[Header("StatPoints locked")]
	public				Rect posWinLock;
	public				Rect posTextLock;
	public				Rect posButtonLock;
	public				Rect posButtonShop;
	public				Vector2 posLevelLocked;
	public				Vector2 posLevelCapLocked;


	/// <summary>
	/// Font sizes here and below are multiples of the box side: OnGUI sets fontSize to
	/// (int)(boxSide * value). For example, a box of 90 px and 0.3 give 27.
	/// </summary>
	public				float		fontSizeTextLock;
	public				Color		colorTextLock;
	public				float		fontSizeLevelCap;


	/// <summary>
	/// Full Rects, so both position and size scale with the box side.
	/// </summary>
	[Header("Border")]
	public				Rect		posName;
	public				Rect		posLevel;
	
	/// <summary>
	/// Vector2 entries give only a position; Rect entries give position and size.
	/// </summary>
	[Header("Stats")]
	public 				Vector2 	posPointsAvaliable;
	public 				Rect 		posStatPoints;
	public 				Rect 		posButtonStrPlus;
	public 				Rect 		posButtonDexPlus;				
	public 				Rect 		posButtonVitPlus;
	public 				Rect 		posButtonSpiPlus;
	public 				Rect		posStr;
	public 				Rect		posDex;
	public 				Rect		posVit;
	public 				Rect		posSpi;
	public 				Vector2		posStrength;
	public 				Vector2		posDexterity;
	public 				Vector2		posVitality;
	public 				Vector2		posSpirituality;

	/// <summary>
	/// Anchor points for defense, current and maximum life, and the four resistance labels.
	/// </summary>
	[Header("Def & Life")]
	public 				Vector2 	posDefense;
	public 				Vector2		posLife;
	public 				Vector2		posLifeFull;
	public 				Vector2 	posResFire;
	public 				Vector2 	posResIce;
	public 				Vector2 	posResLightning;
	public 				Vector2 	posResPoison;

	/// <summary>
	/// heightInfo is the shared y of the two info columns; posXInfoText and posXInfoValues are
	/// their x positions, all in box units.
	/// </summary>
	[Header("Info")]
	public 				Vector2		posBtSwitchInfo;
	public 				Vector2 	posInfoTitle;
	public 				float		heightInfo;
	public 				float		posXInfoText;
	public 				float		posXInfoValues;

	/// <summary>
	/// textColor colors the info label column; colorInfoText colors the "available" caption;
	/// colorInfoValues colors the info title.
	/// </summary>
	[Header("Text")]
	public				float		fontsizeText;
	public 				Color		textColor;
	public 				Color		colorInfoText;
	public 				Color		colorInfoValues;
	
	/// <summary>
	/// Each value is multiplied by the box side just before the matching labels are drawn.
	/// </summary>
	[Header("FontSize")]
	public 				float		fontsizeName;
	public 				float		fontsizeLevel;
	public 				float		fontsizeStatpoints;
	public 				float		fontsizeStats;
	public 				float		fontsizeStatsText;
	public 				float		fontsizeRes;
	public 				float		fontsizeInfoValues;
	public 				float		fontsizeInfoText;
	public 				float		fontSizeInfoTitle;

	//Stats
	private Key 		keyword;
	/// <summary>
	/// Gates both Update and OnGUI. It is public, so another script switches the panel on and off.
	/// </summary>
	public bool 		guiActive = false;
	/// <summary>
	/// Inspector value is replaced in Initialize by whatever FindObjectOfType returns.
	/// </summary>
	public Player_Control playerControl;					//playercontrol script
	Game_Control 		gameControl;						//gamecontrol script
	GUI_shop			shopControl;

	//Statpoints
	public bool			statPointsLocked = false;
	/// <summary>
	/// Cycles 0, 1, 2, 3 through the switch button and is cast to eStatsInfoType in UpdateInfo.
	/// </summary>
	int					switchInfoIndex = 0 ;
	/// <summary>
	/// Rebuilt every frame by UpdateInfo. Text holds the row labels and values holds the matching
	/// numbers, one line each.
	/// </summary>
	string 				strInfoText;
	string				strInfoValues;
	string 				strInfoTitle;


	/// <summary>
	/// Must run before guiActive is set, because OnGUI dereferences keyword, gameControl,
	/// playerControl and shopControl. Creating Key translates every label now, so they stay in the
	/// language active at this call.
	/// </summary>
	public void  Initialize(){
		//Load localized keywords
		keyword				= new Key();																				

		//Load Script
		gameControl			= FindObjectOfType<Game_Control>();
		playerControl       = FindObjectOfType<Player_Control>();
		shopControl			= FindObjectOfType<GUI_shop>();
		// Runs last because it reads gameControl.boxSideDiv. Screen.height is captured only here,
		// so a resolution change needs another Initialize.
		InitGUI ();																		//Set the GUI
	}
	
	
	/// <summary>
	/// Handles only the info hint; all drawing and button clicks happen in OnGUI.
	/// </summary>
	void Update () {
		//Get info button
		if (!guiActive)	return;
		// While the hint is open, only a mouse release is checked, and it closes the hint.
		// Returning early keeps a press on the same frame from reopening it.
		if (infoActive) {
			if (Input.GetMouseButtonUp(0))	infoActive = false;
			return;
		}
		if (Input.GetMouseButtonDown(0)){												//Check if Info is open
			// Same top-left square as the info icon drawn in OnGUI.
			Rect rectInfoButton = new Rect(0,0,boxSide,boxSide);
			if (rectInfoButton.Contains(MousePosGUI()))		infoActive = true;
		}
	}

	
	/// <summary>
	/// Input.mousePosition has its origin at the bottom-left while GUI rects start at the top-left,
	/// so y is flipped. With a 1080 px screen, mouse y 1000 becomes 80, inside a 90 px top box.
	/// </summary>
	Vector2 MousePosGUI(){
		return new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y);
	}
	
	
	//Draws the playerstatus on screen
	void OnGUI(){
		//Exit if GUI is not active
		if (!guiActive)		return;

		//Store guiSkin
		GUI.skin = guiSkinIblis;
		// With GUI.depth, lower values draw on top, so OnGUI scripts with a depth below 5 cover
		// this panel.
		GUI.depth = 5;

		//Always Open inventory in Background
		if (!gameControl.guiInfo[(int)eGuiMode.inventory].on) gameControl.setGUI(eGuiMode.inventory, true);

		//Draw Black Background
		GUI.DrawTexture(rectCover, texBlack, ScaleMode.StretchToFill, true);

		//Show the Panel with information
		GUI.DrawTexture(rectStatsBG, texWallPaper, ScaleMode.StretchToFill, true);

		//Name
		GUI.skin.customStyles[1].fontSize = (int)(boxSide*fontsizeName);
		GUI.color = new Color (0.96f, 0.88f, 0.79f);
		GUI.Label(rectName, gameControl.playerName, "header_center");

		//Level
		GUI.skin.customStyles[2].fontSize = (int)(boxSide*fontsizeLevel);
		// Level in rich-text color tags. A cap below 50 appends "/cap" in a second color, so level
		// 12 with cap 20 shows "12/20".
		string sLevel = string.Format ("<color=#94ff00>{0}</color>", playerControl.lvl);
		if (shopControl.shopInfo.levelCap <50 ) sLevel = string.Format("<color=#94ff00>{0}</color><color=#f06100>/{1}</color>", playerControl.lvl, shopControl.shopInfo.levelCap);
		GUI.Label(rectLevel, sLevel, "header_right");

		//Stat points not used
		string sStatPoints;
		// Starts from the stored point count; the cap check below may lower this local copy, which
		// then drives the button state.
		int availablePoints = playerControl.statPoints.avaliable;
		statPointsLocked = false;
		// A cap of 0 or less skips the cap check entirely.
		if (shopControl.shopInfo.levelCap > 0) {
			// Allowed points are (cap − 1) × statPointPerLevel minus all points already put into
			// dex, str, vit and spi. For example, cap 20, 5 per level and 90 spent allow 95 − 90 =
			// 5. With 12 stored, this branch runs.
			if (((shopControl.shopInfo.levelCap - 1) * playerControl.init.statPointPerLevel) - playerControl.statPoints.dex - playerControl.statPoints.str - playerControl.statPoints.vit - playerControl.statPoints.spi < availablePoints) {
				// If the spent points already reach or pass the cap's total, nothing may be spent
				// and the buttons switch to the CapOff look.
				if (((shopControl.shopInfo.levelCap - 1) * playerControl.init.statPointPerLevel) - playerControl.statPoints.dex - playerControl.statPoints.str - playerControl.statPoints.vit - playerControl.statPoints.spi <=0) statPointsLocked = true;
				// Shows the allowed amount, then the stored amount in parentheses: "5 (12)" in the
				// example above.
				sStatPoints = string.Format("<color=#94ff00>{0}</color> <color=#f06100>({1})</color>", ((shopControl.shopInfo.levelCap - 1) * playerControl.init.statPointPerLevel) - playerControl.statPoints.dex - playerControl.statPoints.str - playerControl.statPoints.vit - playerControl.statPoints.spi, availablePoints);
				// Only the local copy is lowered. The stored avaliable stays at 12, so the extra
				// points become spendable once the cap rises.
				availablePoints = ((shopControl.shopInfo.levelCap - 1) * playerControl.init.statPointPerLevel) - playerControl.statPoints.dex - playerControl.statPoints.str - playerControl.statPoints.vit - playerControl.statPoints.spi;
			} else {
				sStatPoints = string.Format ("<color=#94ff00>{0}</color>", availablePoints);
			}
		} else {
			sStatPoints = string.Format ("<color=#94ff00>{0}</color>", availablePoints);
		}
		GUI.skin.customStyles[6].fontSize = (int)(boxSide*fontsizeStatpoints);
		GUI.Label(rectStatPoints, sStatPoints, "bold_left");
 		
		//Buttons
		if (!showLevelCapIsLow) {
			if (!statPointsLocked) {
				if (availablePoints > 0) {
					GUI.color = Color.white;
					// A GUI.Button returns true only on its click frame. Because of the else-if
					// chain, the buttons after a clicked one are not drawn on that frame. Each
					// click moves exactly one point from avaliable into the attribute and calls
					// UpdateStats to recompute derived values.
					if  (GUI.Button(rectButtonStrPlus, texButtonPlusOn, "button")) {
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.str ++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					} else if (GUI.Button(rectButtonDexPlus, texButtonPlusOn, "button")) {
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
	   
						playerControl.statPoints.dex ++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					} else if  (GUI.Button(rectButtonVitPlus, texButtonPlusOn, "button")) {
						gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.vit ++;
						playerControl.statPoints.avaliable --;
						// If life was full before the vitality point, it is set to lifeMax again
						// after UpdateStats, so a full character stays full even if lifeMax
						// changes. Otherwise current life is left as UpdateStats leaves it.
						if (playerControl.life == playerControl.lifeMax) {
							playerControl.UpdateStats();
							playerControl.life = playerControl.lifeMax;
						} else {
							playerControl.UpdateStats();
						}
					} else if (GUI.Button (rectButtonSpiPlus, texButtonPlusOn, "button")) {
						gameControl.SfxPlay (eUIsoundType.skillUp, eUIspeakerType.ambient, null);
						playerControl.statPoints.spi ++;
						playerControl.statPoints.avaliable -= 1;
						playerControl.UpdateStats();
					}     
				} else {
					GUI.color = Color.white;
					// Grey buttons drawn for looks only; their clicks do nothing.
					if  (GUI.Button (rectButtonStrPlus, texButtonPlusOff, "button")) {
					} else if  (GUI.Button (rectButtonDexPlus, texButtonPlusOff, "button")) {
					} else if  (GUI.Button (rectButtonVitPlus, texButtonPlusOff, "button")) {
					} else if  (GUI.Button (rectButtonSpiPlus, texButtonPlusOff, "button")) {
					}
				} 	
			} else {
				GUI.color = Color.white;
				// The || short-circuits, so once one button reports a click, the rest are not
				// drawn that frame (order: Str, Dex, Spi, Vit). Any click opens the lock overlay.
				if  (GUI.Button (rectButtonStrPlus, texButtonPlusCapOff, "button")
				    || GUI.Button (rectButtonDexPlus, texButtonPlusCapOff, "button")
				    || GUI.Button (rectButtonSpiPlus, texButtonPlusCapOff, "button")
				    || GUI.Button (rectButtonVitPlus, texButtonPlusCapOff, "button")) {

					showLevelCapIsLow = true;
				}
			} 	

			//Statpoints avaliable
			GUI.skin.customStyles[8].fontSize = (int)(boxSide*fontsizeInfoText);
			GUI.color = colorInfoText;		
			GUI.Label(rectPointsAvailable, keyword.available, "bold_right");
			
			//Stats descriptions static
			GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontsizeStatsText);
			GUI.Label(rectStrength, keyword.strength, "bold_center");
			GUI.Label(rectDexterity, keyword.dexterity, "bold_center");
			GUI.Label(rectVitality, keyword.vitality, "bold_center");
			GUI.Label(rectSpirituality, keyword.spirituality, "bold_center");	
			
			//Stats
			GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontsizeStats);		//same as default character size
			// customStyles[7] is resized before each label group in this method, so a group's size
			// must be set right before its own labels.
			GUI.color = new Color (0.8f, 0.8f, 0.8f);
			// {0:0} rounds to a whole number; 12.6 shows as 13.
			GUI.Label(rectStr, string.Format("{0:0}", playerControl.str), "bold_center");
			GUI.Label(rectDex, string.Format("{0:0}", playerControl.dex), "bold_center");
			GUI.Label(rectVit, string.Format("{0:0}", playerControl.vit), "bold_center");
			GUI.Label(rectSpi, string.Format("{0:0}", playerControl.spi), "bold_center");
		}

		//Defense and Life values
		GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontsizeInfoValues);
		GUI.color = new Color (0.71f, 0.63f, 0.45f);
		GUI.Label(rectDefense, string.Format("{0:0}", playerControl.defense.rating), "bold_center");

		//Life + Full Life
		GUI.Label(rectLife, string.Format("{0:0}", playerControl.life), "bold_center");
		// Maximum life is drawn in a darker shade than current life.
		GUI.color = new Color (0.41f, 0.33f, 0.15f);
		GUI.Label(rectLifeFull, string.Format("{0:0}", playerControl.lifeMax), "bold_center");

		//Resistances
		GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontsizeRes);
		GUI.color = new Color (0.39f, 0.56f, 0.62f);
		
		//Fire
		if (playerControl.resistFire >= playerControl.resistFireMax) {
			// A ✠ prefix marks a value at or above its maximum. Fire 75 with resistFireMax 75
			// shows "✠75%"; 74 shows "74%". The other three resistances follow the same rule.
			GUI.Label(rectResFire, string.Format("✠{0:0}%", playerControl.resistFire), "bold_center");
		} else {
			GUI.Label(rectResFire, string.Format("{0:0}%", playerControl.resistFire), "bold_center");
		}
		//Poison
		if (playerControl.poisonCure >= playerControl.poisonCureMax) {
			GUI.Label(rectResPoison, string.Format ("✠{0:0}%", playerControl.poisonCure), "bold_center");
		} else {
			GUI.Label(rectResPoison, string.Format ("{0:0}%", playerControl.poisonCure), "bold_center");
		}
		//Ice
		if (playerControl.resistIce >= playerControl.resistIceMax) {
			GUI.Label(rectResIce, string.Format ("✠{0:0}%", playerControl.resistIce), "bold_center");
		} else {
			GUI.Label(rectResIce, string.Format ("{0:0}%", playerControl.resistIce), "bold_center");
		}
		//Lightning
		if (playerControl.resistLightning >= playerControl.resistLightningMax) {
			GUI.Label(rectResLightning, string.Format ("✠{0:0}%", playerControl.resistLightning), "bold_center");
		} else {
			GUI.Label(rectResLightning, string.Format ("{0:0}%", playerControl.resistLightning), "bold_center");
		}

		//Info ---------------------------------------------------
		//Switch info button
		GUI.color = Color.white;
		if (GUI.Button(rectBtSwitchInfo, texBtSwitchInfo, "button")) {
			// Wraps from 3 back to 0, so the button cycles melee, ranged, cast, misc if those enum
			// values are 0 to 3.
			switchInfoIndex++;
			if (switchInfoIndex > 3)	switchInfoIndex = 0;
		}
		//Show Text
		UpdateInfo(switchInfoIndex);

		//Title
		GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontSizeInfoTitle);
		GUI.color = colorInfoValues;
		GUI.Label(rectInfoTitle, strInfoTitle, "bold_center");
		
		//Text
		GUI.skin.customStyles[3].fontSize = (int)(boxSide*fontsizeInfoText);
		GUI.color = textColor;																								//same as default text
		GUI.Label(rectInfoText, strInfoText, "normal_left");

		//Values
		GUI.skin.customStyles[4].fontSize = (int)(boxSide*fontsizeInfoValues);
		GUI.color = Color.white;
		GUI.Label(rectInfoValues, strInfoValues, "normal_center");

		//Block from Using Statpoints due levelCap
		if (showLevelCapIsLow) {
			GUI.color 			= new Color(1.0f, 1.0f, 1.0f, 0.85f);
			// Dims the panel area from 3 boxes down to the screen bottom, 5 boxes wide, at 85%
			// alpha before the overlay window is drawn.
			GUI.DrawTexture(new Rect(0f*boxSide, 3f*boxSide, 5f*boxSide, Screen.height), texBlack, ScaleMode.StretchToFill);
			GUI.color 			= Color.white;
			GUI.DrawTexture(rectWinLocked, texNoLevelCapBG, ScaleMode.StretchToFill);
			GUI.color			= colorTextLock;
			GUI.skin.customStyles[6].fontSize = (int)(boxSide*fontSizeLevelCap);
			GUI.Label(rectLevelLocked, string.Format("<color=#94ff00>{0}</color> ← {1}", playerControl.lvl, keyword.yourLevel), "bold_left");
			GUI.skin.customStyles[8].fontSize = (int)(boxSide*fontSizeLevelCap);
			// Format arguments are given in the order cap, keyword, but the text shows the keyword
			// first: "{keyword} → {cap}".
			GUI.Label(rectLevelCapLocked, string.Format("{1} → <color=#f06100>{0}</color>", shopControl.shopInfo.levelCap, keyword.levelCap), "bold_right");
			GUI.skin.customStyles[7].fontSize = (int)(boxSide*fontSizeTextLock);
			GUI.Label(rectTextLocked, keyword.increaseLevelCap, "bold_center");
			//Buttons
			GUI.color = Color.white;
			if (GUI.Button(rectButtonLocked, texBtClose, "button")) {
				showLevelCapIsLow = false;
			}
			// Closes the overlay, hides the inventory and stats GUIs and opens the shop from the
			// menu. The game is saved only when the current dungeon is a hub.
			if (GUI.Button(rectButtonShop, texBtShop, "button")) {
				showLevelCapIsLow = false;
				gameControl.setGUI (eGuiMode.inventory, false);
				gameControl.setGUI (eGuiMode.stats, false);
				shopControl.InitShop (eShopFrom.menue, 0, 0);
				if (gameControl.dungeon.type == eLevelType.hub) gameControl.SaveGame ();
			}

		//Open Infomessages-------------------------
		} else {
			//Info button
			if (!gameControl.gameSettings.showHints) {
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide), texBtInfo, ScaleMode.StretchToFill, true);
			} else {
				// Pulse brightness: sin ranges from −1 to 1, so (sin + 2) / 3 ranges from 1/3 to
				// 1, with a period of 2π/5 ≈ 1.26 s.
				float col = (Mathf.Sin(Time.time*5)+2)/3;
				GUI.color = new Color (col,col,col,1);
				GUI.DrawTexture(new Rect(0, 0, boxSide, boxSide), texBtInfoStrong, ScaleMode.StretchToFill, true);
			}
			// Resets the tint before the hint image, which covers 8 boxes by the full screen
			// height while infoActive is true.
			GUI.color = Color.white;

			//Hint
			if (infoActive) GUI.DrawTexture(new Rect(0, 0, 8*boxSide, Screen.height), texInfo, ScaleMode.StretchToFill, true);
		}
	}

	//Sets the info text
	void UpdateInfo (int index) {
		// Text and values start empty on every call. Every case sets the title, but an index
		// matching no case leaves the previous title with empty columns.
		strInfoText = string.Empty;
		strInfoValues = string.Empty;
		switch ((eStatsInfoType)index) {
		//0 Melee attack damage
		case eStatsInfoType.melee:
		// Melee and ranged share one branch. It tells them apart by index == 1, so
		// eStatsInfoType.ranged is expected to equal 1.
		case eStatsInfoType.ranged:
			strInfoTitle = keyword.meleeAttack;
			int att = (int)eAttackMode.melee;																											//Melee attack type
			if (index == 1) {
				strInfoTitle = keyword.rangedAttack;
				att = (int)eAttackMode.ranged;
				// Ranged with no weapon equipped shows only the noWeapon title and stops, leaving
				// both columns empty.
				if (!playerControl.attEquip [att].weapon) {
					strInfoTitle = keyword.noWeapon;
					break;
				}																		//Ranged attack type
			} else 	if (!playerControl.attEquip [att].weapon) {
				// Melee with no weapon also shows the noWeapon title, but still lists numbers,
				// taken from the fist attack entry.
				strInfoTitle = keyword.noWeapon;
				att = (int)eAttackMode.fist;
			}

			//dps
			strInfoText += keyword.damagePerSecond + "\n";
			// Speed is seconds per attack, so damage per second is damage / speed. damMin 10,
			// damMax 20 and speed 0.5 give "20 - 40". Each row adds one line to both strings to
			// keep the columns aligned.
			strInfoValues += string.Format ("{0:0} - {1:0}", (playerControl.attack [att].damMin / playerControl.attack [att].speed),
			                               (playerControl.attack [att].damMax / playerControl.attack [att].speed)) + "\n";
			//speed
			strInfoText += keyword.attacksPerSecond + "\n";
			// A lower speed value is faster, so ✠ appears at or below the limit. Both melee and
			// ranged are checked against attackSpeedMeleeMax. Speed 0.5 shows "2.00" attacks per
			// second.
			if (playerControl.attack[att].speed <= playerControl.init.attackSpeedMeleeMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0.00}", (1f / playerControl.attack[att].speed)) + "\n";
			
			//Rating
			strInfoText += keyword.attackRating + "\n";
			strInfoValues += string.Format ("{0:0}", playerControl.attack [att].rating) + "\n";
		
			//Physical damage
			strInfoText += keyword.physDamage + "\n";
			strInfoValues += string.Format ("{0:0} - {1:0}", playerControl.attack [att].damMin,
			                                playerControl.attack [att].damMax) + "\n";
		
			//Fire damage
			strInfoText += keyword.fireDamage + "\n";
			strInfoValues += string.Format ("{0:0} - {1:0}", playerControl.attack [att].damFire,
			                                playerControl.attack [att].damFireMax) + "\n";

			//Ice
			strInfoText += keyword.iceDamage + "\n";
			strInfoValues += string.Format ("{0:0} - {1:0}", playerControl.attack [att].damIce,
			                                playerControl.attack [att].damIceMax) + "\n";
			//lightning
			strInfoText += keyword.lightDamage + "\n";
			strInfoValues += string.Format ("{0:0} - {1:0}", playerControl.attack [att].damLightning,
			                                playerControl.attack [att].damLightningMax) + "\n";

			//poison
			strInfoText += keyword.poisonDamage + "\n";
			strInfoValues += string.Format ("{0:0}", playerControl.attack [att].damPoison) + "\n";
			
			//Bleeding chance
			strInfoText += keyword.bleedChance + "\n";
			strInfoValues += string.Format ("{0:0}%", playerControl.attack [att].chanceBleeding) + "\n";
			
			//Critical chance and damage
			strInfoText += keyword.critChanceDam + "\n";
			// Crit chance for both melee and ranged is checked against chanceToCritMeleeMax.
			if (playerControl.attack[att].critChance >= playerControl.init.chanceToCritMeleeMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%/{1:0}%", playerControl.attack [att].critChance,
			                                playerControl.attack [att].critDamage) + "\n";
			
			//Stun and knockback
			strInfoText += keyword.stunKnbkChance + "\n";
			// Stun and knockback share one row: the first part ends with "/" and no newline, and
			// the newline comes after knockback. Each part gets its own ✠ check.
			if (playerControl.attack[att].stunChance >= playerControl.init.stunChanceMax)		strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%/", playerControl.attack [att].stunChance);
			if (playerControl.attack [att].knockBack >= playerControl.init.knockBackChanceMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%", playerControl.attack [att].knockBack) + "\n";
			
			//Leech chance
			strInfoText += keyword.lifeLeech + "\n";
			strInfoValues += string.Format ("{0:0}%", playerControl.attack [att].lifeLeech)+ "\n";
			
			//Check splinter
			if (att == (int)eAttackMode.ranged) {
				strInfoText += keyword.splinter + "\n";
				// The splinter row exists only for ranged attacks. Its ✠ appears only when the
				// chance exactly equals splinterChanceMax. Count and damage come from
				// playerControl.AI.
				if (playerControl.attack[att].splinterChance == playerControl.init.splinterChanceMax)	strInfoValues += "✠";
				strInfoValues += string.Format ("{0:0}%/{1:0}/{2:0}%", playerControl.attack[att].splinterChance,
				                                playerControl.AI.splinterCount, playerControl.AI.splinterDamage)+ "\n";
			}
			break;
			
			
		
		//----Cast attack---------
		case eStatsInfoType.cast:
			// Cast rows use playerControl.cast instead of the attack array; force per second is
			// force / speed, in the same way as damage per second.
			strInfoTitle = keyword.castAttack;
			//dps
			strInfoText += keyword.forcePerSecond + "\n";
			strInfoValues += string.Format ("{0:0}", (playerControl.cast.force / playerControl.cast.speed)) + "\n";
			
			//speed
			strInfoText += keyword.attacksPerSecond + "\n";
			// As with attacks, a lower cast speed is faster, so ✠ appears at or below
			// limitCastSpeed.
			if (playerControl.cast.speed <= playerControl.init.limitCastSpeed)		strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0.00}", (1f / playerControl.cast.speed)) + "\n";
			
			//Rating
			strInfoText += keyword.attackRating + "\n";
			strInfoValues += string.Format ("{0:0}", playerControl.cast.attackRating) + "\n";
			
			//Force
			strInfoText += keyword.force + "\n";
			strInfoValues += string.Format ("{0:0}", playerControl.cast.force) + "\n";
			
			//Critical chance and damage
			strInfoText += keyword.critChanceDam + "\n";
			// Cast crit chance is checked against chanceToCritRangedMax.
			if (playerControl.cast.critChance >= playerControl.init.chanceToCritRangedMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}% / {1:0}%", playerControl.cast.critChance,
			                                playerControl.cast.critDamage) + "\n";
			
			//Stun and knockback
			strInfoText += keyword.stunKnbkChance + "\n";
			if (playerControl.cast.stunChance >= playerControl.init.stunChanceMax)		strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}% / ", playerControl.cast.stunChance);
			if (playerControl.cast.knockBack >= playerControl.init.knockBackChanceMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%", playerControl.cast.knockBack) + "\n";
			break;

		case eStatsInfoType.misc:
			strInfoTitle = keyword.miscAttributes;
			//Movement speed
			strInfoText += keyword.walkspeed + "\n";
			if (playerControl.movement.speed >= playerControl.init.walkSpeedMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0.00}", playerControl.movement.speed) + "\n";
						
			//Life regeneration
			strInfoText += keyword.lifeReg + "\n";
			if (playerControl.lifeReg >= playerControl.init.lifeRegMax)		strInfoValues += "✠";
			// Labels with a unit append the localized unit word to the format string.
			strInfoValues += string.Format ("{0:0} "+keyword.lifePerSecond, playerControl.lifeReg) + "\n";
						
			//Hit recovery
			strInfoText += keyword.hitRecovery + "\n";
			strInfoValues += string.Format ("{0:0.00} "+keyword.second, playerControl.defense.hitRecoveryDuration) + "\n";
						
			//CD
			strInfoText += keyword.reduceCD + "\n";
			if (playerControl.cooldownSkill >= playerControl.init.cooldownSkillMax)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%", (playerControl.cooldownSkill)) + "\n";

			//Identify CD
			strInfoText += keyword.identifyCD + "\n";
			if (playerControl.cooldownIdentify <= playerControl.init.cooldownIdentifyMin)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0} "+keyword.second, playerControl.cooldownIdentify) + "\n";
			
			//Barter
			strInfoText += keyword.traderPriceReduct + "\n";
			// barter is a price factor, shown as a reduction of 100 − barter × 100: 0.85 shows
			// "15%". ✠ is compared against maxBarter divided by 100.
			if (playerControl.barter <= playerControl.init.maxBarter / 100)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%", (100f - playerControl.barter * 100f)) + "\n";
						
			//Magic- Gold find
			strInfoText += keyword.magicGoldFind + "\n";
			if (playerControl.findMagicProc >= playerControl.init.maxMagicFind)	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}% / ", playerControl.findMagicProc);
			if (playerControl.findGoldProc >= playerControl.init.maxGoldFind) 	strInfoValues += "✠";
			strInfoValues += string.Format ("{0:0}%", playerControl.findGoldProc) + "\n";
						
			//Damage reduction of targets
			strInfoText += "\n";
			
			// A blank line in both columns, then a header row, separates the target-effect rows;
			// each row after this shows the melee value, then the ranged value.
			strInfoValues += "\n";
			strInfoText += keyword.target + "\n";
			strInfoValues += keyword.meleeRanged + "\n";
			
						
			//Target dam reflect, dam decrease, def decrease, attack decrease
			strInfoText += keyword.damReflection + "\n";
			// Each side adds its own reflection to the shared total; no cap is applied here.
			strInfoValues += string.Format ("{0:0}% / {1:0}%", (playerControl.defense.damReflectMelee + 
			                                playerControl.defense.damReflectTotal), (playerControl.defense.damReflectRanged +
			                                playerControl.defense.damReflectTotal)) + "\n";			
			strInfoText += keyword.damReduction + "\n";
			// Melee value = specific + total. A value above maxTarDamDecrease gets ✠ and is
			// clamped, so 30 + 25 with a max of 50 shows "✠50%". A value exactly at the max shows
			// no mark. The defense and attack reductions below follow the same pattern with their
			// own maxima.
			float dmg = playerControl.defense.damDecMelee + playerControl.defense.damDecTotal;
			if (dmg > playerControl.init.maxTarDamDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarDamDecrease;
			}
			strInfoValues += string.Format ("{0:0}% / ", dmg);
			
			// The same variable is reused for the ranged side of each pair.
			dmg = playerControl.defense.damDecRanged + playerControl.defense.damDecTotal;
			if (dmg > playerControl.init.maxTarDamDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarDamDecrease;
			}
			strInfoValues += string.Format ("{0:0}%", dmg) + "\n";
			strInfoText += keyword.defReduction + "\n";
			dmg = playerControl.defense.targetDefenseDecMelee + playerControl.defense.targetDefenseDecTotal;
			if (dmg > playerControl.init.maxTarDefDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarDefDecrease;
			}
			strInfoValues += string.Format ("{0:0}% / ", dmg);
			
			dmg = playerControl.defense.targetDefenseDecRanged + playerControl.defense.targetDefenseDecTotal;
			if (dmg > playerControl.init.maxTarDefDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarDefDecrease;
			}
			strInfoValues += string.Format ("{0:0}%", dmg) + "\n";
			strInfoText += keyword.attReduction + "\n";
			dmg = playerControl.defense.attackRateDecMelee + playerControl.defense.attackRateDecTotal;
			if (dmg > playerControl.init.maxTarAttDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarAttDecrease;
			}
			strInfoValues += string.Format ("{0:0}% / ", dmg);
			
			dmg = playerControl.defense.attackRateDecRanged + playerControl.defense.attackRateDecTotal;
			if (dmg > playerControl.init.maxTarAttDecrease) {
				strInfoValues += "✠";
				dmg = playerControl.init.maxTarAttDecrease;
			}
			strInfoValues += string.Format ("{0:0}%", dmg) + "\n";
			break;
		}	
	}
	
	
	
	/////----------------Private Stuff--------------------////
	void InitGUI(){
		// Box side in pixels = Screen.height / gameControl.boxSideDiv; every position and font
		// size is a multiple of it. With a 1080 px screen and a divisor of 12, a box is 90 px, and
		// posName.x = 0.5 becomes 45 px.
		boxSide 			= Screen.height / gameControl.boxSideDiv;
		rectWindow 			= new Rect(0, 0, 5 * boxSide, Screen.height);
		rectName 			= new Rect(posName.x * boxSide, posName.y * boxSide, posName.width * boxSide, posName.height * boxSide);
		rectLevel 			= new Rect(posLevel.x * boxSide, posLevel.y * boxSide, posLevel.width * boxSide, posLevel.height * boxSide);
		rectStatPoints 		= new Rect(posStatPoints.x * boxSide, posStatPoints.y * boxSide, posStatPoints.width * boxSide, posStatPoints.height * boxSide);
		rectStr 			= new Rect(posStr.x * boxSide, posStr.y * boxSide, posStr.width * boxSide, posStr.height * boxSide);
		rectDex 			= new Rect(posDex.x * boxSide, posDex.y * boxSide, posDex.width * boxSide, posDex.height * boxSide);
		rectVit 			= new Rect(posVit.x * boxSide, posVit.y * boxSide, posVit.width * boxSide, posVit.height * boxSide);
		rectSpi 			= new Rect(posSpi.x * boxSide, posSpi.y * boxSide, posSpi.width * boxSide, posSpi.height * boxSide);
		rectButtonStrPlus 	= new Rect(posButtonStrPlus.x * boxSide, posButtonStrPlus.y * boxSide, posButtonStrPlus.width * boxSide, posButtonStrPlus.height * boxSide);
		rectButtonDexPlus 	= new Rect(posButtonDexPlus.x * boxSide, posButtonDexPlus.y * boxSide, posButtonDexPlus.width * boxSide, posButtonDexPlus.height * boxSide);
		rectButtonVitPlus 	= new Rect(posButtonVitPlus.x * boxSide, posButtonVitPlus.y * boxSide, posButtonVitPlus.width * boxSide, posButtonVitPlus.height * boxSide);
		rectButtonSpiPlus 	= new Rect(posButtonSpiPlus.x * boxSide, posButtonSpiPlus.y * boxSide, posButtonSpiPlus.width * boxSide, posButtonSpiPlus.height * boxSide);
		// Text anchors get zero size; only their scaled position matters.
		rectLife 			= new Rect(posLife.x * boxSide, posLife.y * boxSide, 0, 0);
		rectLifeFull 		= new Rect(posLifeFull.x * boxSide, posLifeFull.y * boxSide, 0, 0);
		rectDefense 		= new Rect(posDefense.x * boxSide, posDefense.y * boxSide, 0, 0);
		rectResFire 		= new Rect(posResFire.x * boxSide, posResFire.y * boxSide, 0, 0);
		rectResIce 			= new Rect(posResIce.x * boxSide, posResIce.y * boxSide, 0, 0);
		rectResLightning 	= new Rect(posResLightning.x * boxSide, posResLightning.y * boxSide, 0, 0);
		rectResPoison 		= new Rect(posResPoison.x * boxSide, posResPoison.y * boxSide, 0, 0);

		// xMin and yMin of a Rect equal its x and y, so these scale like the others.
		rectWinLocked 		= new Rect(posWinLock.xMin * boxSide, posWinLock.yMin * boxSide, posWinLock.width * boxSide, posWinLock.height * boxSide);
		rectTextLocked 		= new Rect(posTextLock.xMin * boxSide, posTextLock.yMin * boxSide, posTextLock.width * boxSide, posTextLock.height * boxSide);
		// The close and shop buttons take their position from the inspector but always measure 2
		// boxes by 1 box.
		rectButtonLocked 	= new Rect(posButtonLock.xMin * boxSide, posButtonLock.yMin * boxSide, 2 * boxSide, boxSide);
		rectButtonShop 		= new Rect(posButtonShop.xMin * boxSide, posButtonShop.yMin * boxSide, 2 * boxSide, boxSide);
		rectLevelLocked 	= new Rect(posLevelLocked.x * boxSide, posLevelLocked.y * boxSide, 0, 0);
		rectLevelCapLocked 	= new Rect(posLevelCapLocked.x * boxSide, posLevelCapLocked.y * boxSide, 0, 0);
		
		//BG
		rectCover 			= new Rect(0, 8 * boxSide, 5 * boxSide, 5 * boxSide);
		rectStatsBG 		= new Rect(0, 0, 5 * boxSide, 8 * boxSide);						//sets the size of the bg of statspage

		rectPointsAvailable	= new Rect(posPointsAvaliable.x * boxSide, posPointsAvaliable.y * boxSide, 0, 0);
		rectStrength 		= new Rect (posStrength.x * boxSide, posStrength.y * boxSide,0,0);
		rectDexterity 		= new Rect (posDexterity.x * boxSide, posDexterity.y * boxSide,0,0);
		rectVitality 		= new Rect (posVitality.x * boxSide, posVitality.y * boxSide,0,0);
		rectSpirituality 	= new Rect (posSpirituality.x * boxSide, posSpirituality.y * boxSide,0,0);
		rectInfoTitle		= new Rect (posInfoTitle.x * boxSide, posInfoTitle.y * boxSide,0,0);
		rectInfoText		= new Rect (posXInfoText * boxSide, heightInfo * boxSide, 0, 0);			//same as the description text
		rectInfoValues		= new Rect (posXInfoValues * boxSide, heightInfo * boxSide, 0, 0);		//2nd row in boxSide

		//Buttons
		rectBtSwitchInfo 	= new Rect(posBtSwitchInfo.x * boxSide, posBtSwitchInfo.y * boxSide, boxSide, boxSide);
	}

	//Lanuage Keyword Class
	class Key {
		/// <summary>
		/// Field initializers run in order when Initialize creates the object; each label is
		/// translated once and then reused every frame.
		/// </summary>
		public string strength 			= Localization.Translate("gui.playerstats.strength");
		public string dexterity 		= Localization.Translate("gui.playerstats.dexterity");
		public string vitality 			= Localization.Translate("gui.playerstats.vitality");
		public string spirituality 		= Localization.Translate("gui.playerstats.spirituality");
				
		public string damagePerSecond 	= Localization.Translate("gui.playerstats.damagePerSecond");
		public string attacksPerSecond 	= Localization.Translate("gui.playerstats.attacksPerSecond");
		public string attackRating 		= Localization.Translate("gui.playerstats.attackRating");
		public string critChanceDam		= Localization.Translate("gui.playerstats.critChanceDam");
		public string stunKnbkChance	= Localization.Translate("gui.playerstats.stunKnbkChance");
		public string splinter			= Localization.Translate("gui.playerstats.splinter");
				
		public string physDamage 		= Localization.Translate("gui.playerstats.physDamage");
		public string fireDamage		= Localization.Translate("gui.playerstats.fireDamage");
		public string poisonDamage		= Localization.Translate("gui.playerstats.poisonDamage");
		public string iceDamage			= Localization.Translate("gui.playerstats.iceDamage");
		public string lightDamage		= Localization.Translate("gui.playerstats.lightDamage");
		public string bleedChance 		= Localization.Translate("gui.playerstats.bleedChance");
		public string lifeLeech 		= Localization.Translate("gui.playerstats.lifeLeech");
		public string yourLevel 		= Localization.Translate("gui.playerstats.yourLevel");
		public string levelCap			= Localization.Translate("gui.playerstats.levelCap");
		public string increaseLevelCap 	= Localization.Translate("gui.playerstats.increaseLevelCap");
				
		public string available 		= Localization.Translate("gui.playerstats.avaliable");
		public string meleeAttack 		= Localization.Translate("gui.playerstats.meleeAttack");
		public string rangedAttack 		= Localization.Translate("gui.playerstats.rangedAttack");
		public string castAttack 		= Localization.Translate("gui.playerstats.castAttack");
		public string miscAttributes 	= Localization.Translate("gui.playerstats.miscAttributes");
		public string noWeapon 			= Localization.Translate("gui.playerstats.noWeapon");
		public string forcePerSecond 	= Localization.Translate("gui.playerstats.forcePerSecond");
		public string force 			= Localization.Translate("gui.playerstats.force");
		
		public string walkspeed 		= Localization.Translate("gui.playerstats.walkspeed");
		public string lifeReg 			= Localization.Translate("gui.playerstats.lifeReg");
		public string hitRecovery 		= Localization.Translate("gui.playerstats.hitRecovery");
		public string lifePerSecond 	= Localization.Translate("gui.playerstats.lifePerSecond");
		public string second 			= Localization.Translate("gui.playerstats.second");
		public string reduceCD 			= Localization.Translate("gui.playerstats.reduceCD");
		public string identifyCD 		= Localization.Translate("gui.playerstats.identifyCD");
		public string traderPriceReduct = Localization.Translate("gui.playerstats.traderPriceReduct");
		public string magicGoldFind 	= Localization.Translate("gui.playerstats.magicGoldFind");
		
		public string target 			= Localization.Translate("gui.playerstats.target");
		public string meleeRanged 		= Localization.Translate("gui.playerstats.meleeRanged");
		public string damReflection 	= Localization.Translate("gui.playerstats.damReflection");
		public string damReduction 		= Localization.Translate("gui.playerstats.damReduction");
		public string defReduction 		= Localization.Translate("gui.playerstats.defReduction");
		public string attReduction 		= Localization.Translate("gui.playerstats.attReduction");
	}
}
