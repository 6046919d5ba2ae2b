/*
 * Runs the end-of-stage reward screen. It scores the finished dungeon stage, animates that score
 * onto a rating bar, grants gold and a random item from it, then hands off to the shop and at last
 * loads the hub. Initialize must run first to build the localized texts, find the controllers and
 * lay out the rectangles; InitTierup then computes the per-category ratings and starts the count.
 * Update walks dungeonRatingList one category at a time, raising tierUpRating and the arcade
 * score, and after the last category calls CreateRewardItem. OnGUI draws everything from that
 * shared state and reacts to the continue buttons, which call into the shop and the level loader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.Analytics;
using System;

public class GUI_DungeonReward : MonoBehaviour
{
// ------------------------------------------------------------------------------
//	Keyword
// ------------------------------------------------------------------------------
    class Key
    {
        /// <summary>
        /// Filled in Initialize with one translated name per enum value and read by the enum's
        /// integer value in OnGUI.
        /// </summary>
        public string[] enumDifficulty;
        public string[] enumItemType;
        public string[] enumWeaponType;
        /// <summary>
        /// Every field initializer below calls Localization.Translate when Initialize runs new
        /// Key(), so the texts follow the language in use at that moment.
        /// </summary>
        public string completed = Localization.Translate("reward.completed");
        public string playerLvlDiff = Localization.Translate("reward.player.Level");	// Level:{0} ({1})
        public string playerGold = Localization.Translate("reward.player.gold");	// {0} Gold
        public string vipMember = Localization.Translate("startcontrol.vipMember");
        public string levelCap = Localization.Translate("reward.player.lvlCap");	// Level Cap: {0}
        // misc
        public string playTime = Localization.Translate("reward.playTime");		// playtime:
        public string kills = Localization.Translate("reward.kills");		// kills:
        public string damageRatio = Localization.Translate("reward.damageRatio");	// damage ratio
        // rewards
        public string rewards = Localization.Translate("reward.rewardsText");	// rewards:
        public string gold = Localization.Translate("reward.winGold");		// {0} gold
        public string dropped = Localization.Translate("reward.droppedToFloor");
        public string soulpoints = Localization.Translate("reward.soulpoints");	// {0} soulpoints
        public string finalStageSP = Localization.Translate("reward.finalStageSP");
        public string bossStageSP = Localization.Translate("reward.bossStageSP");
        public string continueTo = Localization.Translate("reward.continueTo");
    }
    /// <summary>
    /// Created in Initialize, which therefore has to run before OnGUI draws with showGUI set.
    /// </summary>
    Key keyword;
// ------------------------------------------------------------------------------
//	Tierup	GUI
// ------------------------------------------------------------------------------
	public GUISkin guiSkinIblis;
	[Header("Bitmaps")]
	public Texture2D texOvInfoCompleted;
	public Texture2D texPointer; 
	public Texture2D texRatingBar; 
	public Texture2D texBtContinue; 
	public Texture2D texBtReplay; 
	public Texture2D texBtCancel; 
	public Texture2D texWinInfoLvlUp; 
	public Texture2D texBlack; 
	public Texture2D texRatingNrg; 
	public Texture2D texRewardWin; 
	public Texture2D[] texSlotType;
	public Texture2D[] texSlotTypeBig;
	public Texture2D texGold;
	public Texture2D texLine;
	/// <summary>
	/// Screen rectangles computed once in InitGUI from boxSide and not recomputed afterward.
	/// </summary>
	Rect rectRewardWin;
	Rect rectLine;
	Rect rectRewardItem;
	Rect rectRewardText;
	Rect rectRewardIconBig;
	Rect rectRewardIconSmall;
    /// <summary>
    /// One title rect and one result rect per stats row: playtime, kills and damage ratio, matching
    /// the indexes 0, 1 and 2 used in OnGUI.
    /// </summary>
    Rect[] rectStatsTitle = new Rect[3];
    Rect[] rectStatsResult = new Rect[3];
	Rect rectButtonCenter;
	Rect rectTierupBg;
	Rect rectTierupDungeonName;
	Rect rectRatingBar;
	Rect rectWinGoldIcon;
	Rect rectPlayerName;
	Rect rectPlayerLvl;
	Rect rectPlayerGold;
	Rect rectLevelCap;
	Rect rectWinGoldGet;
	Rect rectCompleted;
	/// <summary>
	/// Offsets in boxSide units: the player panel subtracts x from the screen center, while the
	/// reward positions below add their x to it.
	/// </summary>
	public Vector2 posPlayername;
	public Vector2 posPlayerLvl;
	public Vector2 posPlayerGold;
	public Vector2 posLevelCap;
	/// <summary>
	/// Vertical position of the first stats row in boxSide units; each further row sits 0.35
	/// boxSide lower.
	/// </summary>
	public float statsLine;
	/// <summary>
	/// Vertical position of the divider line in boxSide units.
	/// </summary>
	public float posLine;
	public Vector2 posRewardIcon;
	public Vector2 posRewardItem;
	public Vector2 posRewardText;	
	[Header("FontSize")]
	public float fontSizeTierupDungeonName;
	public float fontSizeWinGold;
	public float fontSizeRating;
	public float fontSizeInfo;	
	public float fontSizePlayer;	
	public float fontSizePlayerInfo;	
	public float fontSizeRewardText;	
	[Header("Color")]
	public Color colorTierupDungeonName;	
	public Color colorWinGold;
	public Color colorRatingTitle;
	public Color colorRatingResult;
	public Color colorInfo;
	public Color colorPlayerInfo;	
	public Color colorLevelCap;
	// --------------------------------------------------------------------------
	private Game_Control 		gameControl;
	private GUI_Inventory 		inventoryControl;
	private Player_Control 		playerControl; 
	private GUI_shop 			shopControl;
	/// <summary>
	/// Base layout unit, screen height divided by gameControl.boxSideDiv; every rect and font size
	/// is a multiple of it, so the screen scales with height.
	/// </summary>
	private float boxSide;
	/// <summary>
	/// tierUpRating is the rating counted so far; tierUpRatingOld holds its value when the current
	/// category started, so each category adds on top of the previous ones.
	/// </summary>
	private float tierUpRating;
	private float tierUpRatingOld;
	/// <summary>
	/// Sum of the six category weights, rebuilt by CalculateTierupRating; tierUpRating /
	/// tierUpRatingMax is the share used for gold, item quality and level, soul points and
	/// analytics.
	/// </summary>
	private float tierUpRatingMax;
	/// <summary>
	/// The stage's full gold reward; the player receives winGoldMax times the share.
	/// </summary>
	private int winGoldMax;
	private int winGold;

	/// <summary>
	/// Master switch for OnGUI, set by StartRewardCount and cleared by the next-level button.
	/// </summary>
	public bool showGUI;
	/// <summary>
	/// Raised when the count finishes and lowered by the reward window's continue button.
	/// </summary>
	private bool showRewardWin;
	/// <summary>
	/// True while the stage-completed overlay shows during the prepare stage.
	/// </summary>
	private bool tierupPrepare;
	/// <summary>
	/// Keeps Update advancing the count; cleared once the damage category finishes.
	/// </summary>
	private bool tierupCountActive;
	/// <summary>
	/// Set once rewardItem exists, guarding the item summary drawn after the shop.
	/// </summary>
	private bool itemRewardDone;
	/// <summary>
	/// Only cleared in this class; it has to be raised from outside before the next-level button
	/// and the item summary appear.
	/// </summary>
	public bool backFromShop;
	/// <summary>
	/// Rating at the previous score update, so Update adds only each frame's gain to the arcade
	/// score.
	/// </summary>
	private float tierUpRatingLastFrame;
	/// <summary>
	/// Category being counted, advancing prepare, playtime, killNorm, killChamp, killRare,
	/// killBoss, damage.
	/// </summary>
	private eTierupType tierupStage;
	/// <summary>
	/// One entry per eTierupType, read by the enum's integer value: count is the animated figure,
	/// value its target, maxValue the reference shown after the slash, countSpeed units per second,
	/// and rating the weighted points earned once count reaches value.
	/// </summary>
	private TierupClass[] dungeonRatingList;

	[Header("Weights")]
	public structTierUpWeight[] tierUpWeight;
	[System.Serializable]
	public struct structTierUpWeight
	{
		public eTierupType 	type;
		public int 			weight;
	}
	public float damStatMeleeWeight;
	public float damStatRangedWeight;
	/// <summary>
	/// Share below which the reward item is magic and at or above which it is rare; it also splits
	/// the rating bar into its two colored parts.
	/// </summary>
	public float rareLimit;
    public Color colorMagic;
    public Color colorRare;
    /// <summary>
    /// Its length sizes dungeonRatingList.
    /// </summary>
    private static readonly string[] eTierupTypeNames = Enum.GetNames(typeof(eTierupType));

    // --------------------------------------------------------------------------
    private ItemClass rewardItem;
	/// <summary>
	/// Reward items collect here for the next hub; only Initialize replaces the list.
	/// </summary>
	public List<ItemClass> itemsToDropInNextHUB;

    //==========================================================================================================
	// Initialize
    //==========================================================================================================
    public void Initialize()
	{
        // KEYWORD
        keyword = new Key();

        // enum
        var count = Enum.GetNames(typeof(eGameDifficulty)).Length;
        // Each loop casts 0 to count-1 to the enum, so values must start at zero without gaps;
        // keys look like enum.difficulty.Inferno.
        keyword.enumDifficulty = new string[count];
        for (var i = 0; i < count; i++)
        {
            keyword.enumDifficulty[i] = Localization.Translate(string.Format("enum.difficulty.{0}", (eGameDifficulty)i));
        }
        count = Enum.GetNames(typeof(eItemType)).Length;
        keyword.enumItemType = new string[count];
        for (var i = 0; i < count; i++)
        {
            keyword.enumItemType[i] = Localization.Translate(string.Format("enum.itemType.{0}", (eItemType)i));
        }
        count= Enum.GetNames(typeof(eWeaponType)).Length;
        keyword.enumWeaponType = new string[count];
        for (var i = 0; i < count; i++)
        {
            keyword.enumWeaponType[i] = Localization.Translate(string.Format("enum.weaponType.{0}", (eWeaponType)i));
        }
        // continue
		itemsToDropInNextHUB = new List<ItemClass>();
		// Controllers are found once here; playerControl is looked up later, in InitTierup.
		shopControl 	= FindObjectOfType<GUI_shop> ();
		gameControl 	= FindObjectOfType<Game_Control> ();
		inventoryControl = FindObjectOfType<GUI_Inventory> ();

		// Entries are created once and reused; ClearDungeonRatingList only zeroes their fields.
		dungeonRatingList = new TierupClass[eTierupTypeNames.Length];
		for( int i=0; i<dungeonRatingList.Length; i++ ){
			dungeonRatingList[i] = new TierupClass( );
		}
		// InitGUI reads gameControl.boxSideDiv, so it has to follow the FindObjectOfType calls.
		InitGUI();
	}

	/// <summary>
	/// Input.mousePosition counts y from the bottom of the screen and GUI from the top, so y is
	/// flipped. Example: on a 1080 high screen, mouse y 100 becomes 980.
	/// </summary>
	public Vector2 mousePosGUI(){
		return new Vector2 (
			Input.mousePosition.x,
			Screen.height - Input.mousePosition.y
		);
	}
    //==========================================================================================================
    // Update
    //==========================================================================================================
    private void Update () {
	// move up tierup bar
        if (tierupCountActive) {
            // add score
            if (tierupStage != eTierupType.prepare) {
                // Score grows by this frame's rating gain as a share of the whole. Example: a gain
                // of 2 with tierUpRatingMax 100 and resultScoreScale 5000 adds 100. The running
                // share is cut to an int, so the frames add up to the whole share, not less.
                gameControl.arcade.score += (int)(tierUpRating / tierUpRatingMax * gameControl.arcade.resultScoreScale) - (int)(tierUpRatingLastFrame / tierUpRatingMax * gameControl.arcade.resultScoreScale);
                tierUpRatingLastFrame = tierUpRating;
            }
            #region switch
            // Each frame advances only the current category; one that reaches its value hands over
            // to the next on the following frame, carrying tierUpRating forward through
            // tierUpRatingOld.
            switch (tierupStage) {
                case eTierupType.prepare:
                    // count starts at 4 and falls by 2 per second, so the prepare stage lasts
                    // about two seconds; OnGUI also uses count as the overlay's alpha. The score
                    // is not touched in this stage.
                    if (dungeonRatingList[(int)eTierupType.prepare].count <= dungeonRatingList[(int)eTierupType.prepare].value) {
                        tierupPrepare = false;
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierupStage = eTierupType.playtime;
                    }
                    else {
                        dungeonRatingList[(int)eTierupType.prepare].count += dungeonRatingList[(int)eTierupType.prepare].countSpeed*Time.deltaTime;
                    }
                    break;
                case eTierupType.playtime:
                    // The test comes before the step, so a finished category still shows full for
                    // one frame. With value 0 the test passes at once and the division below is
                    // never reached.
                    if (dungeonRatingList[(int)eTierupType.playtime].count >= dungeonRatingList[(int)eTierupType.playtime].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierupStage = eTierupType.killNorm;
                        tierUpRatingOld = tierUpRating;
                    }
                    else {
                        // countSpeed equals value for playtime, so this category takes about one
                        // second whatever the playtime.
                        dungeonRatingList[(int)eTierupType.playtime].count += dungeonRatingList[(int)eTierupType.playtime].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.playtime].count >= dungeonRatingList[(int)eTierupType.playtime].value)
                            dungeonRatingList[(int)eTierupType.playtime].count = dungeonRatingList[(int)eTierupType.playtime].value;
                        // The rating rises with the counted part. Example: rating 12 with count
                        // halfway to value and tierUpRatingOld 0 gives tierUpRating 6.
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.playtime].rating * (dungeonRatingList[(int)eTierupType.playtime].count / dungeonRatingList[(int)eTierupType.playtime].value);
                    }
                    break;
                case eTierupType.killNorm:
                    if (dungeonRatingList[(int)eTierupType.killNorm].count >= dungeonRatingList[(int)eTierupType.killNorm].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        dungeonRatingList[(int)eTierupType.killNorm].count = dungeonRatingList[(int)eTierupType.killNorm].value;
                        tierupStage = eTierupType.killChamp;
                        tierUpRatingOld = tierUpRating;
                    }
                    else {
                        // Kill categories use countSpeed of at least 10 per second: 40 kills take
                        // one second, 4 kills take 0.4 seconds.
                        dungeonRatingList[(int)eTierupType.killNorm].count += dungeonRatingList[(int)eTierupType.killNorm].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.killNorm].count >= dungeonRatingList[(int)eTierupType.killNorm].value)
                            dungeonRatingList[(int)eTierupType.killNorm].count = dungeonRatingList[(int)eTierupType.killNorm].value;
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.killNorm].rating * (dungeonRatingList[(int)eTierupType.killNorm].count / dungeonRatingList[(int)eTierupType.killNorm].value);
                    }
                    break;
                case eTierupType.killChamp:
                    if (dungeonRatingList[(int)eTierupType.killChamp].count >= dungeonRatingList[(int)eTierupType.killChamp].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierupStage = eTierupType.killRare;
                        tierUpRatingOld = tierUpRating;
                    }
                    else {
                        dungeonRatingList[(int)eTierupType.killChamp].count += dungeonRatingList[(int)eTierupType.killChamp].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.killChamp].count >= dungeonRatingList[(int)eTierupType.killChamp].value)
                            dungeonRatingList[(int)eTierupType.killChamp].count = dungeonRatingList[(int)eTierupType.killChamp].value;
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.killChamp].rating * (dungeonRatingList[(int)eTierupType.killChamp].count / dungeonRatingList[(int)eTierupType.killChamp].value);
                    }
                    break;
                case eTierupType.killRare:
                    if (dungeonRatingList[(int)eTierupType.killRare].count >= dungeonRatingList[(int)eTierupType.killRare].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierupStage = eTierupType.killBoss;
                        tierUpRatingOld = tierUpRating;
                    }
                    else {
                        dungeonRatingList[(int)eTierupType.killRare].count += dungeonRatingList[(int)eTierupType.killRare].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.killRare].count >= dungeonRatingList[(int)eTierupType.killRare].value)
                            dungeonRatingList[(int)eTierupType.killRare].count = dungeonRatingList[(int)eTierupType.killRare].value;
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.killRare].rating * (dungeonRatingList[(int)eTierupType.killRare].count / dungeonRatingList[(int)eTierupType.killRare].value);
                    }
                    break;
                case eTierupType.killBoss:
                    if (dungeonRatingList[(int)eTierupType.killBoss].count >= dungeonRatingList[(int)eTierupType.killBoss].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierupStage = eTierupType.damage;
                        tierUpRatingOld = tierUpRating;
                    }
                    else {
                        dungeonRatingList[(int)eTierupType.killBoss].count += dungeonRatingList[(int)eTierupType.killBoss].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.killBoss].count >= dungeonRatingList[(int)eTierupType.killBoss].value)
                            dungeonRatingList[(int)eTierupType.killBoss].count = dungeonRatingList[(int)eTierupType.killBoss].value;
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.killBoss].rating * (dungeonRatingList[(int)eTierupType.killBoss].count / dungeonRatingList[(int)eTierupType.killBoss].value);
                    }
                    break;
                case eTierupType.damage:
                    // Last category: the final tierUpRating fixes the share passed to
                    // CreateRewardItem, which adds the gold and picks the item before the reward
                    // window opens.
                    if (dungeonRatingList[(int)eTierupType.damage].count >= dungeonRatingList[(int)eTierupType.damage].value) {
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        gameControl.SfxPlay(eUIsoundType.countUp, eUIspeakerType.ambient);
                        tierUpRatingOld = tierUpRating;
                        // Clearing this stops Update and makes OnGUI show the plain inventory
                        // gold, which by then includes the added gold.
                        tierupCountActive = false;
                        CreateRewardItem(tierUpRating / tierUpRatingMax);
                        itemRewardDone = true;
                        showRewardWin = true;
                    }
                    else {
                        dungeonRatingList[(int)eTierupType.damage].count += dungeonRatingList[(int)eTierupType.damage].countSpeed * Time.deltaTime;
                        if (dungeonRatingList[(int)eTierupType.damage].count >= dungeonRatingList[(int)eTierupType.damage].value)
                            dungeonRatingList[(int)eTierupType.damage].count = dungeonRatingList[(int)eTierupType.damage].value;
                        tierUpRating = tierUpRatingOld + dungeonRatingList[(int)eTierupType.damage].rating * (dungeonRatingList[(int)eTierupType.damage].count / dungeonRatingList[(int)eTierupType.damage].value);
                    }
                    break;
            }
            #endregion
        }			
	
	}

	/// <summary>
	/// Example: winGoldMax 200 and result 0.6 add 120 gold, capped between 0 and
	/// inventoryControl.maxGold.
	/// </summary>
	void CreateRewardItem(float result){
		inventoryControl.gold 		= Mathf.Clamp( inventoryControl.gold + (int)(winGoldMax * result),0, inventoryControl.maxGold);

		eItemQuality quality	= eItemQuality.none;
		// Quality depends only on the share: below rareLimit it is magic, otherwise rare.
		if( result < rareLimit ){
			quality = eItemQuality.magic;
		}else{
			quality = eItemQuality.rare;
		}
		// create / drop item
		// level between spawnLvl+result*6 and spawnLvl+result*12
		int lvlMin		= (int)(gameControl.dungeon.spawnLvl + (result * 6f));
		int lvlMax		= (int)(gameControl.dungeon.spawnLvl + (result * 12f));
		ItemClass reward		= null;
		eItemType itemType		= eItemType.melee;
		eWeaponType weaponType	= eWeaponType.axe;
        bool isTwoHandedWeapon = false;
        // Each pass rolls a new type and asks item_control for an item; a null answer starts
        // another roll, so the loop ends only when GetItem returns an item.
        do {
			// Reset each pass so a two-handed flag from an earlier roll does not carry over.
			isTwoHandedWeapon = false;
		// type
			if ( UnityEngine.Random.value < 0.33f) {	// weapon
				// About one roll in three gives a weapon; the player's ranged versus melee damage
				// totals pick the family, and a tie goes to melee.
				if( gameControl.arcade.damTotalRanged > gameControl.arcade.damTotalMelee){	// ranged
					itemType	= eItemType.ranged;
					weaponType	= eWeaponType.bow;
					if( UnityEngine.Random.value < 0.25f)
						weaponType	= eWeaponType.spear;
					isTwoHandedWeapon = true;
				}else{	// melee
					itemType	= eItemType.melee;
					// Random.Range with int arguments excludes the upper bound, so this picks 0, 1
					// or 2 evenly.
					switch( UnityEngine.Random.Range( 0,3 )){
						case 0:	weaponType	= eWeaponType.axe;	break;
						case 1:	weaponType	= eWeaponType.mace;	break;
						case 2:	weaponType	= eWeaponType.sword;	break;
					}						
					if( UnityEngine.Random.value < 0.33f)
						isTwoHandedWeapon = true;
					// Checked after the two-handed roll: about one melee weapon in ten becomes a
					// spear, which is always two-handed.
					if( UnityEngine.Random.value < 0.1f){
						weaponType	= eWeaponType.spear;
						isTwoHandedWeapon = true;
					}
				}
			} else {	// gear
				// Nine gear types, each about equally likely.
				switch( UnityEngine.Random.Range( 0,9 )){
					case 0:	itemType	= eItemType.amulet;		break;
					case 1:	itemType	= eItemType.armor;		break;
					case 2:	itemType	= eItemType.boots;		break;
					case 3:	itemType	= eItemType.gloves;		break;
					case 4:	itemType	= eItemType.helm;		break;
					case 5:	itemType	= eItemType.potion;		break;
					case 6:	itemType	= eItemType.relic;		break;
					case 7:	itemType	= eItemType.ring;		break;
					case 8:	itemType	= eItemType.shield;		break;
				}
			}
			reward = FindObjectOfType<item_control>().GetItem(itemType, quality, lvlMin, weaponType, isTwoHandedWeapon, lvlMax);
		} while(reward == null);
		// The same item is both queued for the next hub and kept in rewardItem for the reward
		// window and the later summary.
		itemsToDropInNextHUB.Add	(reward);
		rewardItem = reward;
	}


	/// <summary>
	/// Zeros count, value, maxValue and rating of every entry but leaves countSpeed, which
	/// CalculateTierupRating and InitTierup set again.
	/// </summary>
	void ClearDungeonRatingList(){
		for( int i=0; i<dungeonRatingList.Length; i++ ){
			dungeonRatingList[i].count		= 0;
			dungeonRatingList[i].value		= 0;
			dungeonRatingList[i].maxValue	= 0;
			dungeonRatingList[i].rating		= 0;
		}
	}



	//==========================================================================================================
	// OnGUI
	//==========================================================================================================
	private void OnGUI () 	{
		// Draws in layers: black background, dungeon name, prepare overlay, player panel and
		// stats, reward window, next-level prompt and item summary.
		if( showGUI ){
			GUI.skin 		= guiSkinIblis;
			GUI.depth = 3;
			GUI.color 		= Color.white;
			GUI.DrawTexture (rectTierupBg, texBlack, ScaleMode.StretchToFill, true);
			
			// DungeonName
			GUI.color		= colorTierupDungeonName;
			GUI.skin.customStyles[1].fontSize = (int)(boxSide * fontSizeTierupDungeonName);
			GUI.Label (rectTierupDungeonName, gameControl.dungeon.nameID, "header_center");

			if( tierupPrepare ){			
					GUI.skin 		= guiSkinIblis;
					GUI.depth = 2;
					// Alpha follows the prepare count as it falls from 4 to 0, so the overlay
					// fades toward the end of the prepare stage.
					GUI.color = new Color (1f, 1f, 1f, dungeonRatingList [(int)eTierupType.prepare].count);
					GUI.DrawTexture (rectCompleted, texWinInfoLvlUp, ScaleMode.StretchToFill, true);
					GUI.DrawTexture (rectCompleted, texOvInfoCompleted, ScaleMode.StretchToFill, true);
					// TEXT
					GUI.skin.customStyles [1].fontSize = (int)(boxSide * 0.6f);
					GUI.Label (new Rect (Screen.width / 2, rectCompleted.yMin + 2f * boxSide, 0, 0), keyword.completed, "header_center");
			}
			// The player panel, rating bar and stats appear only after the prepare stage ends.
			if (tierupStage != eTierupType.prepare) {
					GUI.color = colorPlayerInfo;
					GUI.skin.customStyles [0].fontSize = (int)(boxSide * fontSizePlayer);			// playername
					// The gold label below adds the share of winGoldMax counted so far while the
					// count runs, so the figure climbs; once counting stops the inventory already
					// holds that gold.
					GUI.skin.customStyles [3].fontSize = (int)(boxSide * fontSizePlayerInfo);
					// playername
					GUI.Label (rectPlayerName, string.Format ("{0}", gameControl.playerName), "header_left");
					// lvl
					GUI.Label (rectPlayerLvl, string.Format (keyword.playerLvlDiff, playerControl.lvl, keyword.enumDifficulty [(int)gameControl.arcade.difficulty]), "normal_left");
					// gold				
					GUI.Label (rectPlayerGold, string.Format (keyword.playerGold, inventoryControl.gold + (tierupCountActive ? winGoldMax * (tierUpRating / tierUpRatingMax) : 0)), "normal_left");
					GUI.color = colorLevelCap;
					// Non-VIP players see their level cap; VIP players see the member text
					// instead.
					if (shopControl.IsVip () == false) {
							GUI.Label (rectLevelCap, string.Format (keyword.levelCap, shopControl.shopInfo.levelCap), "normal_left");
					} else {
							GUI.Label (rectLevelCap, keyword.vipMember, "normal_left");
					}
					// winGold get
					if (tierupCountActive) {
							GUI.color = colorWinGold;
							GUI.skin.customStyles [6].fontSize = (int)(boxSide * fontSizeWinGold);		
							// Shows the gold still to be earned, counting down as the rating
							// rises. Example: winGoldMax 200 at share 0.25 shows 150.
							GUI.Label (rectWinGoldGet, string.Format ("{0:n0}", winGoldMax - winGoldMax * (tierUpRating / tierUpRatingMax)), "bold_left");	
							GUI.color = Color.white;
							GUI.DrawTexture (rectWinGoldIcon, texGold, ScaleMode.StretchToFill, true);	
					}

					// RatingBar
					GUI.color = colorMagic;
					// The bar spans 6 boxSide from the center minus 3 boxSide: the magic part is 6
					// times rareLimit wide and the rare part fills the rest. Example: rareLimit
					// 0.7 gives 4.2 and 1.8 boxSide.
					GUI.DrawTexture (new Rect (Screen.width / 2 - 3 * boxSide, 1.6f * boxSide, 6f * rareLimit * boxSide, boxSide), texRatingNrg, ScaleMode.StretchToFill, true);
					GUI.color = colorRare;
					GUI.DrawTexture (new Rect (Screen.width / 2 - 3 * boxSide + 6 * rareLimit * boxSide, 1.6f * boxSide, 6f * (1f - rareLimit) * boxSide, boxSide), texRatingNrg, ScaleMode.StretchToFill, true);
					// LINE
					GUI.color		= Color.white;
					GUI.DrawTexture (rectLine, texLine, ScaleMode.StretchToFill);

					GUI.color = Color.white;
					// The pointer below is one boxSide wide and starts half a boxSide left of its
					// mark, so its middle sits at the center minus 3 boxSide plus 6 boxSide times
					// the share, on the same scale as the colored parts; at share rareLimit it
					// points at their border.
					GUI.DrawTexture (rectRatingBar, texRatingBar, ScaleMode.StretchToFill, true);	

					// PROGESS BAR
					GUI.DrawTexture (new Rect (Screen.width / 2 - 3.5f * boxSide + 6 * (tierUpRating / tierUpRatingMax) * boxSide, 1.6f * boxSide, boxSide, boxSide), texPointer, ScaleMode.StretchToFill, true);
					// titles
					GUI.skin.customStyles [4].fontSize = (int)(boxSide * fontSizeRating);		// tierupStats title
					GUI.skin.customStyles [3].fontSize = (int)(boxSide * fontSizeRating);		// tierupStats result
					GUI.color = colorRatingTitle;
					GUI.Label (rectStatsTitle [0], keyword.playTime, "normal_left");
					GUI.color = colorRatingResult;
					// The playtime row shows the animated count against maxValue, the average play
					// time taken from the stats.
					TimeSpan ts = TimeSpan.FromSeconds ((double)(dungeonRatingList [(int)eTierupType.playtime].count));
					TimeSpan tsMax = TimeSpan.FromSeconds ((double)(dungeonRatingList [(int)eTierupType.playtime].maxValue));
					string strPlaytime;
					// Hours appear only when either time reaches one hour. Example: 1250 and 1800
					// seconds show 20:50/30:00.
					if (ts.Hours >= 1 || tsMax.Hours >= 1) {
							// xx:xx:xx
							strPlaytime = string.Format ("{0:D2}:{1:D2}:{2:D2}/{3:D2}:{4:D2}:{5:D2}", ts.Hours, ts.Minutes, ts.Seconds, tsMax.Hours, tsMax.Minutes, tsMax.Seconds);
					} else {
							// zz:zz
							strPlaytime = string.Format ("{0:D2}:{1:D2}/{2:D2}:{3:D2}", ts.Minutes, ts.Seconds, tsMax.Minutes, tsMax.Seconds);
					}
					GUI.Label (rectStatsResult [0], strPlaytime, "normal_center");
					GUI.color = colorRatingTitle;
					GUI.Label (rectStatsTitle [1], keyword.kills, "normal_left");
					GUI.color = colorRatingResult;
					string strKills = string.Format ("{0:0}/{1:0}", (int)dungeonRatingList [(int)eTierupType.killNorm].count, (int)dungeonRatingList [(int)eTierupType.killNorm].maxValue);
					// Normal kills always show; champion, rare and boss pairs are appended, each
					// in its own color tag, only when the stage had any of that kind, that is
					// maxValue above zero.
					if (dungeonRatingList [(int)eTierupType.killChamp].maxValue > 0) {
							strKills += string.Format (", <color=#3399ff>{0:0}/{1:0}</color>", (int)dungeonRatingList [(int)eTierupType.killChamp].count, (int)dungeonRatingList [(int)eTierupType.killChamp].maxValue);
					}
					if (dungeonRatingList [(int)eTierupType.killRare].maxValue > 0) {
							strKills += string.Format (", <color=#ffcc00>{0:0}/{1:0}</color>", (int)dungeonRatingList [(int)eTierupType.killRare].count, (int)dungeonRatingList [(int)eTierupType.killRare].maxValue);
					}
					if (dungeonRatingList [(int)eTierupType.killBoss].maxValue > 0) {
							strKills += string.Format (", <color=#ff00ff>{0:0}/{1:0}</color>", (int)dungeonRatingList [(int)eTierupType.killBoss].count, (int)dungeonRatingList [(int)eTierupType.killBoss].maxValue);
					}
					GUI.Label (rectStatsResult [1], strKills, "normal_center");
					GUI.color = colorRatingTitle;
					GUI.Label (rectStatsTitle [2], keyword.damageRatio, "normal_left");
					GUI.color = colorRatingResult;
					// Damage shows as value out of 100, where value is the clamped damage ratio
					// times 50.
					GUI.Label (rectStatsResult [2], string.Format ("{0:0}/{1:0}", (int)dungeonRatingList [(int)eTierupType.damage].count, (int)dungeonRatingList [(int)eTierupType.damage].maxValue), "normal_center");

					// REWARD			
					// WINDOW
					if (showRewardWin) {
							// Dims the whole screen at 60 percent opacity behind the reward
							// window.
							GUI.color = new Color (1f, 1f, 1f, 0.6f);
							GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), texBlack, ScaleMode.StretchToFill);
							GUI.color = Color.white;
							GUI.DrawTexture (rectRewardWin, texRewardWin, ScaleMode.StretchToFill);
							GUI.color = colorTierupDungeonName;
							GUI.skin.customStyles [1].fontSize = (int)(boxSide * fontSizeTierupDungeonName);
							GUI.Label (new Rect (Screen.width / 2, 2.7f * boxSide, 0, 0), keyword.rewards, "header_center");
			
							GUI.color = colorRatingResult;
							GUI.skin.customStyles [4].fontSize = (int)(boxSide * fontSizeRating);		// tierupStats title
							// The gold line uses the same share as CreateRewardItem, without its
							// int cast.
							GUI.Label (new Rect (Screen.width / 2, 3.5f * boxSide, 0, 0), string.Format (keyword.gold, winGoldMax * (tierUpRating / tierUpRatingMax)), "normal_center");

							// Weapons are named by weapon type, other items by item type; the name
							// is lowercased, title-cased with the current culture, then followed
							// by the quality-colored item name with its prefix and suffix.
							string strText = keyword.enumItemType [(int)rewardItem.type];
							if (rewardItem.type == eItemType.melee || rewardItem.type == eItemType.ranged)
									strText = keyword.enumWeaponType [(int)rewardItem.wType];
							strText = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase (strText.ToLower ());
							strText += " <b>";
							// Low, normal and high quality share one color tag; magic and rare
							// each have their own.
							switch (rewardItem.quality) {
							case eItemQuality.highQ:
							case eItemQuality.normalQ:
							case eItemQuality.lowQ:

									strText += "<color=#ffffff>";
									break;
							case eItemQuality.magic:
									strText += "<color=#5190F6>";
									break;
							case eItemQuality.rare:
									strText += "<color=#CEB22D>";
									break;
							}
							if (!string.IsNullOrEmpty (rewardItem.strPrefix))
									strText += rewardItem.strPrefix + " ";
							strText += rewardItem.nameID;
							if (!string.IsNullOrEmpty (rewardItem.strSuffix))
									strText += " " + rewardItem.strSuffix;
							strText += "</color></b> \n(" + keyword.dropped + ")";

							GUI.Label (new Rect (Screen.width / 2, 3.9f * boxSide, 0, 0), strText, "normal_center");
			
							// item reward
							GUI.color = Color.white;
							// Big items use a one by two boxSide slot and others a one boxSide
							// square; the quality selects the slot frame texture.
							if (rewardItem.invBig) {						
									GUI.DrawTexture (new Rect (Screen.width / 2 + 3 * boxSide, 2.5f * boxSide, boxSide, 2 * boxSide), texSlotTypeBig [(int)rewardItem.quality], ScaleMode.StretchToFill);
									GUI.DrawTexture (new Rect (Screen.width / 2 + 3 * boxSide, 2.5f * boxSide, boxSide, 2 * boxSide), rewardItem.icon, ScaleMode.StretchToFill);
							} else {
									GUI.DrawTexture (new Rect (Screen.width / 2 + 3 * boxSide, 2.5f * boxSide, boxSide, boxSide), texSlotType [(int)rewardItem.quality], ScaleMode.StretchToFill);
									GUI.DrawTexture (new Rect (Screen.width / 2 + 3 * boxSide, 2.5f * boxSide, boxSide, boxSide), rewardItem.icon, ScaleMode.StretchToFill);
							}
							// Only non-VIP players see the soul point lines. The base amount is
							// shown scaled by the share; a final-stage bonus takes precedence over
							// a boss bonus, and either needs the stage not yet cleared, which the
							// next-level button later marks.
							if (!shopControl.IsVip ()) {
									GUI.color = colorRatingResult;
									GUI.Label (new Rect (Screen.width / 2, 4.7f * boxSide, 0, 0), string.Format (keyword.soulpoints, shopControl.soulPointDungeonReward * (tierUpRating / tierUpRatingMax)), "normal_center");
									if (gameControl.arcade.stageIndex == gameControl.arcade.maxStage && !gameControl.arcade.stageCleared [gameControl.arcade.stageIndex])
											GUI.Label (new Rect (Screen.width / 2, 5.1f * boxSide, 0, 0), string.Format (keyword.finalStageSP, shopControl.soulPointFinalReward * (tierUpRating / tierUpRatingMax)), "normal_center");
									else if ((int)dungeonRatingList [(int)eTierupType.killBoss].count > 0 && !gameControl.arcade.stageCleared [gameControl.arcade.stageIndex])
											GUI.Label (new Rect (Screen.width / 2, 5.1f * boxSide, 0, 0), string.Format (keyword.bossStageSP, shopControl.soulPointBossReward * (tierUpRating / tierUpRatingMax)), "normal_center");
							}

							GUI.color = Color.white;
							// Continue closes the window and opens the shop. The soul point bonus
							// is chosen by the same rules as the lines above, but here whether or
							// not the player is VIP, and it is passed unscaled along with the
							// share.
							if (GUI.Button (new Rect (Screen.width / 2 - boxSide, 5.5f * boxSide, 2 * boxSide, boxSide), texBtContinue, "button")) {

									showRewardWin = false;
                                // add soulpoints
                                    int soulpoints = 0;

									// Finishing the last stage for the first time also sets the
									// bag limit by difficulty, 4, 5 or 6 for Atrium, Purgatory and
									// Inferno; any other difficulty keeps it.
									if (gameControl.arcade.stageIndex == gameControl.arcade.maxStage && !gameControl.arcade.stageCleared [gameControl.arcade.stageIndex]) {
											soulpoints = shopControl.soulPointFinalReward;
											switch (gameControl.arcade.difficulty) {
											case eGameDifficulty.Atrium:		
													inventoryControl.bagNumberMax = 4;
													break;
											case eGameDifficulty.Purgatory:		
													inventoryControl.bagNumberMax = 5;
													break;
											case eGameDifficulty.Inferno:		
													inventoryControl.bagNumberMax = 6;
													break;
											}
									} else if ((int)dungeonRatingList [(int)eTierupType.killBoss].count > 0 && !gameControl.arcade.stageCleared [gameControl.arcade.stageIndex]) {
											soulpoints = shopControl.soulPointBossReward;
									}
									shopControl.InitShop(eShopFrom.reward, tierUpRating / tierUpRatingMax, soulpoints);
							}
					}
				
			}// prepare finished
			
			// Shown once backFromShop is raised; its button finishes the stage.
			if( backFromShop ){		// next level button
				GUI.skin.customStyles[4].fontSize		= (int)(boxSide * fontSizeInfo);
				GUI.color								= colorInfo;
				GUI.Label (new Rect(Screen.width/2,5.5f*boxSide,0,0), keyword.continueTo, "normal_center");
				GUI.color = Color.white;                
				if (GUI.Button (rectButtonCenter, texBtContinue, "button")){
                        // STAGE COMPLETED
                        {
						    // Reports the stage result to Unity Analytics, with the stage number
						    // sent 1-based.
						    var table = new System.Collections.Generic.Dictionary<string, object>();
						    table.Add("difficulty", gameControl.arcade.difficulty);
						    table.Add("stage", gameControl.arcade.stageIndex+1);
						    table.Add("dungeonType", gameControl.dungeon.type);
                            table.Add("result", tierUpRating / tierUpRatingMax);
						    table.Add("level", playerControl.lvl);
						    table.Add("levelCap", shopControl.shopInfo.levelCap);                    
						    Analytics.CustomEvent("stageCompleted", table);
                    }

                        // unlock next stage
                        gameControl.arcade.stageCleared[gameControl.arcade.stageIndex]	= true;
					    // Marking the stage cleared here also stops the final and boss soul point
					    // bonuses on any later run of this stage.
					    gameControl.arcade.bossKilled[gameControl.arcade.stageIndex]	= true;
					    showGUI 										= false;
                    // update play time		
                        gameControl.arcade.playTime 			+= gameControl.stats [gameControl.arcade.stageIndex].playtime;
					
                    // reset stats	,do not reset playtime
                        gameControl.ResetDungeonStats(gameControl.arcade.stageIndex, false);
					// load next stage
					gameControl.LevelLoadingEvent.dungeonStageToSave	= gameControl.arcade.stageIndex;
					// The loading event fields are filled in before InitLoadDungeon is asked for
					// the hub.
					gameControl.LevelLoadingEvent.spawnTypeToLoad		= eSpawnType.playerEntry;
					gameControl.LevelLoadingEvent.stage					= eLoadLevelStage.clean_dungeon;
					gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, gameControl.sfxDungeonEvent[2]);
					gameControl.InitLoadDungeon(eLevelType.hub);
				}
			}	
			
			
			
			// After the shop, a compact reminder of the reward item stays on screen;
			// itemRewardDone guards the rewardItem reads, since InitTierup nulls it and only
			// CreateRewardItem sets it.
			if( itemRewardDone ){
				if( !showRewardWin && backFromShop ){	
					GUI.color			= Color.white;
					// icon					
					if( rewardItem.invBig ){
						GUI.DrawTexture (rectRewardIconBig, texSlotTypeBig[(int)rewardItem.quality], ScaleMode.StretchToFill);
						GUI.DrawTexture (rectRewardIconBig, rewardItem.icon, ScaleMode.StretchToFill);
					}else{
						GUI.DrawTexture (rectRewardIconSmall, texSlotType[(int)rewardItem.quality], ScaleMode.StretchToFill);
						GUI.DrawTexture (rectRewardIconSmall, rewardItem.icon, ScaleMode.StretchToFill);
					}
					// name
					GUI.skin.customStyles[8].fontSize		= (int)(boxSide * fontSizePlayerInfo);
					GUI.color		= colorPlayerInfo;					
					GUI.Label (rectRewardItem,string.Format ("{0}", rewardItem.nameID), "bold_right");
			
					GUI.color		= colorWinGold;
					GUI.skin.customStyles[4].fontSize		= (int)(boxSide * fontSizeRewardText);
					GUI.Label (rectRewardText,keyword.dropped, "normal_center");
					GUI.color		= Color.white;
				}	
			}			
		}	// GUI active	
	}

    //==========================================================================================================
    // INIT TIERUP
    //==========================================================================================================
    public void InitTierup()	{
        // Each free reward index returns to 0 once more than 12 hours have passed since its
        // showAdLastTime entry: entry 0 for soul points, entry 1 for treasure.
        if (gameControl.gameSettings.freeSoulpointsIndex > 0) {
            if (DateTime.Now > gameControl.gameSettings.showAdLastTime[0].AddHours(12)) {
                gameControl.gameSettings.freeSoulpointsIndex = 0;
            }
        }
        if (gameControl.gameSettings.freeTreasureIndex > 0) {
            if (DateTime.Now > gameControl.gameSettings.showAdLastTime[1].AddHours(12)) {
                gameControl.gameSettings.freeTreasureIndex = 0;
            }
        }

        // Cleared so no item from an earlier stage is drawn.
        rewardItem				= null;		// reset item to reward
        // Found here, so the player panel in OnGUI relies on InitTierup having run.
        playerControl			= FindObjectOfType<Player_Control> ();	
	
		// Order matters: CalculateTierupRating adds weights with +=, so tierUpRatingMax has to be
		// zeroed first.
		ClearDungeonRatingList();
		tierUpRatingMax			= 0;
		tierUpRating			= 0;
		tierUpRatingOld			= 0;
		tierUpRatingLastFrame	= 0;
		CalculateTierupRating();
		tierupPrepare			= true;
		tierupStage				= eTierupType.prepare;
		// Set after CalculateTierupRating: the prepare entry counts down from 4 to 0 at 2 per
		// second.
		dungeonRatingList[(int)eTierupType.prepare].count		= 4f;
		dungeonRatingList[(int)eTierupType.prepare].value		= 0;
		dungeonRatingList[(int)eTierupType.prepare].countSpeed	= -2.0f;
		itemRewardDone			= false;
		backFromShop			= false;
		StartRewardCount();
	}

	/// <summary>
	/// Plays the event sound and turns on both drawing and counting; it resets no rating state
	/// itself.
	/// </summary>
	public void StartRewardCount(){
		gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, gameControl.sfxDungeonEvent[1]);
		showGUI 				= true;
		tierupCountActive		= true;
	}

	// -------------------------------------------------------------------------------
	// -------------------------------------------------------------------------------
	void CalculateTierupRating(){
		// CheckDungeonStats runs before any field of gameControl.stats for this stage is read.
		gameControl.CheckDungeonStats( gameControl.arcade.stageIndex );
		// winGold
		winGoldMax				= gameControl.dungeon.gold;
        // TIME
        dungeonRatingList[(int)eTierupType.playtime].count				= 0;
		// For playtime, value is the real play time and maxValue the average one.
		dungeonRatingList[(int)eTierupType.playtime].value				= gameControl.stats[gameControl.arcade.stageIndex].playtime;
		// countSpeed equal to value makes the playtime count take one second.
		dungeonRatingList[(int)eTierupType.playtime].countSpeed			= dungeonRatingList[(int)eTierupType.playtime].value;

        dungeonRatingList[(int)eTierupType.playtime].maxValue = gameControl.stats[gameControl.arcade.stageIndex].averagePlayTime;
		// Half the weight scaled by average over real time, clamped to 0.01..1.99. Example:
		// average 300 s and played 200 s give 1.5 / 2 = 0.75 of the weight; played 600 s gives
		// 0.25.
		dungeonRatingList[(int)eTierupType.playtime].rating				= (Mathf.Clamp(dungeonRatingList[(int)eTierupType.playtime].maxValue / dungeonRatingList[(int)eTierupType.playtime].value, 0.01f, 1.99f)/2f) * tierUpWeight[(int)eTierupType.playtime].weight;
		
		// tierUpRatingMax sums all six weights; playtime tops out at 0.995 of its weight, so even
		// a perfect run stays just below the maximum.
		tierUpRatingMax							+= tierUpWeight[(int)eTierupType.playtime].weight;
		
		// KILLS normal
		dungeonRatingList[(int)eTierupType.killNorm].count				= 0;
		dungeonRatingList[(int)eTierupType.killNorm].value				= gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[0];
		dungeonRatingList[(int)eTierupType.killNorm].maxValue			= gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[0];
		dungeonRatingList[(int)eTierupType.killNorm].countSpeed			= dungeonRatingList[(int)eTierupType.killNorm].value;
		// At least 10 per second, so small counts finish quickly: 4 kills take 0.4 seconds.
		if( dungeonRatingList[(int)eTierupType.killNorm].countSpeed < 10 )
			dungeonRatingList[(int)eTierupType.killNorm].countSpeed		= 10;
		tierUpRatingMax							+= tierUpWeight[(int)eTierupType.killNorm].weight;
		// Kill share times weight. Example: 30 of 40 normal kills with weight 20 give 15.
		dungeonRatingList[(int)eTierupType.killNorm].rating				= dungeonRatingList[(int)eTierupType.killNorm].value/dungeonRatingList[(int)eTierupType.killNorm].maxValue * tierUpWeight[(int)eTierupType.killNorm].weight;

		// KILLS champ
		dungeonRatingList[(int)eTierupType.killChamp].count				= 0;
		dungeonRatingList[(int)eTierupType.killChamp].value				= gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[1];
		dungeonRatingList[(int)eTierupType.killChamp].maxValue			= gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[1];
		dungeonRatingList[(int)eTierupType.killChamp].countSpeed			= dungeonRatingList[(int)eTierupType.killChamp].value;
		if( dungeonRatingList[(int)eTierupType.killChamp].countSpeed < 10 )
			dungeonRatingList[(int)eTierupType.killChamp].countSpeed		= 10;
		tierUpRatingMax							+= tierUpWeight[(int)eTierupType.killChamp].weight;
		dungeonRatingList[(int)eTierupType.killChamp].rating				= dungeonRatingList[(int)eTierupType.killChamp].value/dungeonRatingList[(int)eTierupType.killChamp].maxValue * tierUpWeight[(int)eTierupType.killChamp].weight;
	
		// KILLS rare norm
		dungeonRatingList[(int)eTierupType.killRare].count		= 0;
		dungeonRatingList[(int)eTierupType.killRare].value		= gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[2];
		dungeonRatingList[(int)eTierupType.killRare].maxValue	= gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[2];
		dungeonRatingList[(int)eTierupType.killRare].countSpeed	= dungeonRatingList[(int)eTierupType.killRare].value;
		if( dungeonRatingList[(int)eTierupType.killRare].countSpeed < 10 )
			dungeonRatingList[(int)eTierupType.killRare].countSpeed		= 10;
		tierUpRatingMax					+= tierUpWeight[(int)eTierupType.killRare].weight;
		dungeonRatingList[(int)eTierupType.killRare].rating		= dungeonRatingList[(int)eTierupType.killRare].value/dungeonRatingList[(int)eTierupType.killRare].maxValue * tierUpWeight[(int)eTierupType.killRare].weight;
	
		// champ rare npc
		dungeonRatingList[(int)eTierupType.killBoss].count			= 0;
		dungeonRatingList[(int)eTierupType.killBoss].value			= gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[3];
		dungeonRatingList[(int)eTierupType.killBoss].maxValue		= gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[3];
		dungeonRatingList[(int)eTierupType.killBoss].countSpeed		= dungeonRatingList[(int)eTierupType.killBoss].value;
		if( dungeonRatingList[(int)eTierupType.killBoss].countSpeed < 10 )
			dungeonRatingList[(int)eTierupType.killBoss].countSpeed		= 10;
		tierUpRatingMax						+= tierUpWeight[(int)eTierupType.killBoss].weight;
		dungeonRatingList[(int)eTierupType.killBoss].rating			= dungeonRatingList[(int)eTierupType.killBoss].value/dungeonRatingList[(int)eTierupType.killBoss].maxValue * tierUpWeight[(int)eTierupType.killBoss].weight;

		// DMG/ACC ratio
		dungeonRatingList[(int)eTierupType.damage].count	= 0;
		// The +1 keeps the divisor above zero when nothing was attacked.
		float totalRqDmg		= gameControl.stats[gameControl.arcade.stageIndex].attackMelee + gameControl.stats[gameControl.arcade.stageIndex].attackRanged + 1;
		// Ranges from 0.5 for only melee attacks to nearly 1 for only ranged ones, so hits taken
		// count less for melee-heavy play.
		float dmgRatio			= 0.5f + ((gameControl.stats[gameControl.arcade.stageIndex].attackRanged/totalRqDmg) / 2f);
		// Kills are weighted 1, 3, 10 and 20 by tier, plus 1 so the total stays positive with no
		// kills.
		int killTotal1			= 1+gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[0];
		int killTotal2			= killTotal1+(gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[1]*3);
		int killTotal3			= killTotal2+(gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[2]*10);
		int killTotal			= killTotal3+(gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[3]*20);
		float totalGotHitMelee	= (gameControl.stats[gameControl.arcade.stageIndex].gotHitMelee + gameControl.stats[gameControl.arcade.stageIndex].gotHitRanged + 1) * dmgRatio;
		float totalGotHit		= totalGotHitMelee + gameControl.stats[gameControl.arcade.stageIndex].gotHitTileEffect;
		// More hits taken per weighted kill push gotHitPart above 1 and lower the ratio.
		float gotHitPart		= totalGotHit / killTotal + 1f;
		// Example: 100 melee attacks, 50 normal and 2 champion kills, 20 hits taken: totalRqDmg
		// 101, dmgRatio 0.5, killTotal 57, totalGotHit 10.5, gotHitPart about 1.18, ratio about
		// 0.48.
		float damageRatio		= Mathf.Clamp(killTotal / totalRqDmg / gotHitPart, 0.1f, 2f);
		// Times 50 maps the clamped ratio 0.1..2 onto 5..100, matching maxValue 100; the example
		// above gives about 23.8.
		dungeonRatingList[(int)eTierupType.damage].value			= damageRatio * 50;
		dungeonRatingList[(int)eTierupType.damage].maxValue		= 100;
		// Count speed is at least 10 per second; a value of 40 takes one second.
		dungeonRatingList[(int)eTierupType.damage].countSpeed		= Mathf.Clamp(dungeonRatingList[(int)eTierupType.damage].value, 10, dungeonRatingList[(int)eTierupType.damage].value);
		dungeonRatingList[(int)eTierupType.damage].rating			= dungeonRatingList[(int)eTierupType.damage].value/dungeonRatingList[(int)eTierupType.damage].maxValue * tierUpWeight[(int)eTierupType.damage].weight;
		tierUpRatingMax						+= tierUpWeight[(int)eTierupType.damage].weight;
	}
	
	// -------------------------------------------------------------------------------
	// -------------------------------------------------------------------------------
	void InitGUI()	{
		// Every rect is in boxSide units around the horizontal screen center; rects of zero size
		// serve as anchor points for the labels drawn at them.
		boxSide				= Screen.height/gameControl.boxSideDiv;
		rectButtonCenter	= new Rect (Screen.width/2-boxSide, 6.5f*boxSide,2*boxSide,boxSide);

		rectTierupBg			= new Rect(0,0,Screen.width,Screen.height);
		rectTierupDungeonName	= new Rect(Screen.width/2, 0.14f*boxSide,0,0);
		// player
		rectPlayerName	= new Rect(Screen.width/2-posPlayername.x*boxSide, posPlayername.y*boxSide,0,0);
		rectPlayerLvl	= new Rect(Screen.width/2-posPlayerLvl.x*boxSide, posPlayerLvl.y*boxSide,0,0);
		rectPlayerGold	= new Rect(Screen.width/2-posPlayerGold.x*boxSide, posPlayerGold.y*boxSide,0,0);
		rectLevelCap	= new Rect(Screen.width/2-posLevelCap.x*boxSide, posLevelCap.y*boxSide,0,0);
		// rating
		rectRatingBar	= new Rect(Screen.width/2-4*boxSide,1.6f*boxSide,8*boxSide,boxSide);
		// win gold
		rectWinGoldIcon	= new Rect(Screen.width/2-1*boxSide, 2*boxSide+boxSide*0.33f,0.5f*boxSide, 0.5f*boxSide);
		rectWinGoldGet	= new Rect(Screen.width/2,2f*boxSide+boxSide*0.4f, 0,0);
		// status
		float line		= statsLine;
		// Rows start at statsLine and step down 0.35 boxSide; titles sit 2 boxSide left of center,
		// results 0.6 boxSide right of it.
		for( var i=0; i<rectStatsTitle.Length; i++){
			rectStatsTitle[i]	= new Rect(Screen.width/2-2*boxSide,line*boxSide, 0,0);
			rectStatsResult[i]	= new Rect(Screen.width/2+0.6f*boxSide,line*boxSide, 0,0);
			line				+= 0.35f;
		}
		// ranking
		rectCompleted	= new Rect(Screen.width/2-8*boxSide/2, 2.5f*boxSide, 8*boxSide, 4*boxSide);

		// LINE
		rectLine		= new Rect (Screen.width/2-5*boxSide,posLine*boxSide,10*boxSide,boxSide/16f);
		// reward item
		rectRewardItem			= new Rect(Screen.width/2 + posRewardItem.x*boxSide, posRewardItem.y*boxSide, 0,0);
		rectRewardText			= new Rect(Screen.width/2 + posRewardText.x*boxSide, posRewardText.y*boxSide, 0,0);
		rectRewardIconBig		= new Rect(Screen.width/2 + posRewardIcon.x*boxSide,posRewardIcon.y*boxSide, boxSide,2*boxSide);
		// The small icon sits half a boxSide lower, so it is centered where a big icon would be.
		rectRewardIconSmall		= new Rect(Screen.width/2 + posRewardIcon.x*boxSide,(posRewardIcon.y+0.5f)*boxSide, boxSide, boxSide);

        // reward win
        rectRewardWin = new Rect(Screen.width / 2 - 4 * boxSide, 2.5f * boxSide, 8 * boxSide, 4 * boxSide);
    }
}
