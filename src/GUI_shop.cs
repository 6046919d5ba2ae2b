using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The shop window on the "SHOP" object, which startManager keeps across scenes. It keeps the
/// soulpoints and the level cap they give, the VIP membership, the level-cap upgrades bought
/// through the IAP object and the free ad offers. Initialize must run before any other member is
/// used.
/// </summary>
public class GUI_shop : MonoBehaviour {

	/// <summary>
	/// The soulpoints earned, saved inside GameSettings. game holds the rewards of the stages,
	/// vid1 the free-soulpoints ads, vid2 the free-treasure ads and spOffset the soulpoints that
	/// bought level-cap upgrades add.
	/// </summary>
	[Serializable]
	public class SpEarned {
		public List<int> game;
		public List<int> vid1;
		public List<int> vid2;
		public int spOffset;
	}

	/// <summary>
	/// What the shop works out from the settings: all soulpoints and the level cap they give.
	/// </summary>
	public class ShopInfo {
		public int soulpoints;
		public int levelCap;
	}

	/// <summary>
	/// The shop's translated texts, filled in Initialize.
	/// </summary>
	private class Key {
		public string title				= Localization.Translate("shop.title");				// Shop
		public string soulpoints		= Localization.Translate("shop.soulpoints");		// Soulpoints: {0}
		public string levelCap			= Localization.Translate("shop.levelCap");			// Level cap: {0}
		public string maxedOut			= Localization.Translate("shop.maxedOut");			// Level cap maxed out
		public string vipMember			= Localization.Translate("shop.vipMember");			// VIP member: no level cap
		public string noVip				= Localization.Translate("shop.noVip");				// Not a VIP member
		public string earned			= Localization.Translate("shop.earned");			// +{0} soulpoints earned
		public string buyVip			= Localization.Translate("shop.buyVip");			// Become VIP
		public string upgrade			= Localization.Translate("shop.upgrade");			// Raise the level cap to {0}
		public string freeSoulpoints	= Localization.Translate("shop.freeSoulpoints");	// Watch a video: +{0} soulpoints
		public string freeTreasure		= Localization.Translate("shop.freeTreasure");		// Watch a video: a treasure of {0} soulpoints
		public string wait				= Localization.Translate("shop.wait");				// Please wait ...
	}

	private Key keyword;
	public GUISkin guiSkin;
	public Texture2D texBlack;
	public Texture2D texWindow;
	public Texture2D texBtClose;
	/// <summary>
	/// startCap is the level cap without soulpoints; soulpoints can raise it by maxCap at most.
	/// </summary>
	public BasePlayerStats bps;
	/// <summary>
	/// Soulpoints that raise the level cap by one.
	/// </summary>
	public int soulpointsPerLevelCap;
	/// <summary>
	/// The level cap an upgrade buys, indexed by the eGameDifficulty in its product id. The vip
	/// product ids carry the same numbers (vip_25, vip_35, vip_45).
	/// </summary>
	public int[] upgradeLevelCap;
	/// <summary>
	/// Soulpoints of a finished free-soulpoints ad, indexed by gameSettings.freeSoulpointsIndex;
	/// its length is the number of such ads in 12 hours.
	/// </summary>
	public int[] freeSoulpointsReward;
	/// <summary>
	/// Soulpoints of a finished free-treasure ad, indexed by gameSettings.freeTreasureIndex; its
	/// length is the number of such ads in 12 hours.
	/// </summary>
	public int[] freeTreasureReward;
	public float soulPointDungeonReward;
	public int soulPointBossReward;
	public int soulPointFinalReward;
	public string gameId;
	public string placementId;

	public ShopInfo shopInfo;
	/// <summary>
	/// True while the window is open; startManager pauses its own menu meanwhile.
	/// </summary>
	public bool isActive;
	public bool guiActive;
	private GameSettings gameSettings;
	private int soulpointsEarned;
	private eShopFrom shopFrom;
	private bool waitPanelActive;
	private float boxSide;
	private Rect rectWindow;
	private Rect rectBtClose;
	private Rect[] rectLine;
	private Rect[] rectButton;

	private void Start () {
		Advertisement.Initialize (gameId);
	}

	/// <summary>
	/// Keeps the settings the shop reads and writes, and works out the soulpoints and the level
	/// cap from them.
	/// </summary>
	public void Initialize (GameSettings gameSettings, float boxSideDiv) {
		this.gameSettings = gameSettings;
		keyword = new Key ();
		shopInfo = new ShopInfo ();
		boxSide = Screen.height / boxSideDiv;
		InitGUI ();
		UpdateShopInfo ();
	}

	/// <summary>
	/// A window of 8 by 7 boxSide in the middle of the screen: five text lines, then up to six
	/// offer buttons (VIP, three upgrades, two ads), and the close button in its top right corner.
	/// </summary>
	void InitGUI () {
		rectWindow = new Rect (Screen.width / 2 - 4 * boxSide, Screen.height / 2 - 3.5f * boxSide, 8 * boxSide, 7 * boxSide);
		rectBtClose = new Rect (rectWindow.xMax - boxSide, rectWindow.yMin, boxSide, boxSide);
		rectLine = new Rect[5];
		for (int i = 0; i < rectLine.Length; i++) {
			rectLine [i] = new Rect (rectWindow.xMin, rectWindow.yMin + (0.3f + 0.5f * i) * boxSide, rectWindow.width, 0.5f * boxSide);
		}
		rectButton = new Rect[6];
		for (int i = 0; i < rectButton.Length; i++) {
			rectButton [i] = new Rect (Screen.width / 2 - 3 * boxSide, rectWindow.yMin + (3.1f + 0.6f * i) * boxSide, 6 * boxSide, 0.5f * boxSide);
		}
	}

	/// <summary>
	/// Any vip product bought makes the player a VIP.
	/// </summary>
	public bool IsVip () {
		for (int i = 0; i < eProductIDNames.Length; i++) {
			if (eProductIDNames [i].StartsWith ("vip") && gameSettings.pidPurchased [i]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The soulpoints of the stages and the free-soulpoints ads; with all, also those of the
	/// free-treasure ads and of the bought upgrades (spOffset).
	/// </summary>
	public int GetSoulpoints (bool all) {
		int soulpoints = 0;
		foreach (int x in gameSettings.spEarned.game) {
			soulpoints += x;
		}
		foreach (int x in gameSettings.spEarned.vid1) {
			soulpoints += x;
		}
		if (all) {
			foreach (int x in gameSettings.spEarned.vid2) {
				soulpoints += x;
			}
			soulpoints += gameSettings.spEarned.spOffset;
		}
		return soulpoints;
	}

	/// <summary>
	/// startCap plus one for every soulpointsPerLevelCap soulpoints, at most startCap + maxCap.
	/// For example startCap 8, maxCap 42 and 20 per level: 130 soulpoints give 8 + 6 = 14.
	/// </summary>
	int GetLevelCapFromSoulpoints (int soulpoints) {
		return bps.startCap + Mathf.Min (bps.maxCap, soulpoints / soulpointsPerLevelCap);
	}

	/// <summary>
	/// The soulpoints that give this level cap: 0 up to startCap, and those of startCap + maxCap
	/// for any higher cap.
	/// </summary>
	public int GetSoulpointsFromLevelCap (int levelCap) {
		return Mathf.Clamp (levelCap - bps.startCap, 0, bps.maxCap) * soulpointsPerLevelCap;
	}

	/// <summary>
	/// A VIP has the highest cap, startCap + maxCap; everyone else the cap of all soulpoints.
	/// </summary>
	void UpdateShopInfo () {
		shopInfo.soulpoints = GetSoulpoints (true);
		if (IsVip ()) {
			shopInfo.levelCap = bps.startCap + bps.maxCap;
		} else {
			shopInfo.levelCap = GetLevelCapFromSoulpoints (shopInfo.soulpoints);
		}
	}

	/// <summary>
	/// How many of the upgradeLevelCap caps the level cap has reached: 0 to 3.
	/// </summary>
	int GetUpgradeTier () {
		int tier = 0;
		for (int i = 0; i < upgradeLevelCap.Length; i++) {
			if (shopInfo.levelCap >= upgradeLevelCap [i]) {
				tier = i + 1;
			}
		}
		return tier;
	}

	/// <summary>
	/// Grants what the product id (an eProductID name) buys and saves the settings. Every product
	/// sets its pidPurchased flag; a vip product makes the player a VIP. An upgrade
	/// (upgrade_N_difficulty_android) raises the level cap to that difficulty's upgradeLevelCap
	/// by adding the missing soulpoints to spOffset; N is the number of caps it climbs, which only
	/// sets its price.
	/// </summary>
	public void PurchaseSuccess (string pid) {
		eProductID product = (eProductID)Enum.Parse (typeof(eProductID), pid);
		gameSettings.pidPurchased [(int)product] = true;
		if (pid.StartsWith ("upgrade")) {
			eGameDifficulty difficulty = (eGameDifficulty)Enum.Parse (typeof(eGameDifficulty), pid.Split ('_') [2], true);
			int missing = GetSoulpointsFromLevelCap (upgradeLevelCap [(int)difficulty]) - GetSoulpoints (true);
			if (missing > 0) {
				gameSettings.spEarned.spOffset += missing;
			}
		}
		Debug.Log ("shop: purchased " + pid);
		UpdateShopInfo ();
		FileIO.SaveGameSettings (gameSettings);
	}

	public void ShowWaitPanel () {
		waitPanelActive = true;
	}

	public void HideWaitPanel () {
		waitPanelActive = false;
	}

	/// <summary>
	/// Opens the window. From the reward screen, rating (0 to 1) times the dungeon reward plus the
	/// boss or final-stage soulpoints passed in is added to the game soulpoints, as the reward
	/// screen shows them.
	/// </summary>
	public void InitShop (eShopFrom from, float rating, int soulpoints) {
		shopFrom = from;
		soulpointsEarned = 0;
		if (from == eShopFrom.reward) {
			soulpointsEarned = (int)((soulPointDungeonReward + soulpoints) * rating);
			if (soulpointsEarned > 0) {
				gameSettings.spEarned.game.Add (soulpointsEarned);
				UpdateShopInfo ();
				FileIO.SaveGameSettings (gameSettings);
			}
		}
		waitPanelActive = false;
		isActive = true;
		guiActive = true;
	}

	/// <summary>
	/// Back on the reward screen, its next-level button shows.
	/// </summary>
	void CloseShop () {
		isActive = false;
		guiActive = false;
		if (shopFrom == eShopFrom.reward) {
			FindObjectOfType<GUI_DungeonReward> ().backFromShop = true;
		}
	}

	/// <summary>
	/// Buys through the IAP object, which shows the wait panel until the store answers.
	/// </summary>
	void Buy (string pid) {
		FindObjectOfType<Iap> ().BuyProductID (pid);
	}

	void ShowAd (eShowAdType adType) {
		Advertisement.Show (placementId, new ShowOptions { resultCallback = delegate (ShowResult result) {
				AdResult (adType, result);
			}
		});
	}

	/// <summary>
	/// Only a finished ad pays: the reward of the offer's index is added, the index counts up and
	/// the time is kept, so startManager and the reward screen reset the index 12 hours later.
	/// </summary>
	void AdResult (eShowAdType adType, ShowResult result) {
		if (result != ShowResult.Finished) {
			Debug.Log ("shop: ad " + adType + " " + result + ", no reward");
			return;
		}
		switch (adType) {
		case eShowAdType.freeSoulpoints:
			gameSettings.spEarned.vid1.Add (freeSoulpointsReward [gameSettings.freeSoulpointsIndex]);
			gameSettings.freeSoulpointsIndex++;
			break;
		case eShowAdType.freeTreasure:
			gameSettings.spEarned.vid2.Add (freeTreasureReward [gameSettings.freeTreasureIndex]);
			gameSettings.freeTreasureIndex++;
			break;
		}
		gameSettings.showAdLastTime [(int)adType] = DateTime.Now;
		UpdateShopInfo ();
		FileIO.SaveGameSettings (gameSettings);
	}

	private void OnGUI () {
		if (!guiActive) {
			return;
		}
		GUI.depth = 1;
		GUI.skin = guiSkin;
		GUI.color = new Color (1, 1, 1, 0.8f);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), texBlack);
		GUI.color = Color.white;
		GUI.DrawTexture (rectWindow, texWindow);

		bool vip = IsVip ();
		GUI.Label (rectLine [0], keyword.title, "header_center");
		GUI.Label (rectLine [1], string.Format (keyword.soulpoints, shopInfo.soulpoints), "bold_center");
		if (shopInfo.levelCap >= bps.startCap + bps.maxCap) {
			GUI.Label (rectLine [2], keyword.maxedOut, "bold_center");
		} else {
			GUI.Label (rectLine [2], string.Format (keyword.levelCap, shopInfo.levelCap), "bold_center");
		}
		GUI.Label (rectLine [3], vip ? keyword.vipMember : keyword.noVip, "bold_center");
		if (soulpointsEarned > 0) {
			GUI.Label (rectLine [4], string.Format (keyword.earned, soulpointsEarned), "normal_center");
		}

		// While a purchase runs only the wait panel answers.
		if (waitPanelActive) {
			GUI.color = new Color (1, 1, 1, 0.8f);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), texBlack);
			GUI.color = Color.white;
			GUI.Label (new Rect (0, Screen.height / 2 - 0.5f * boxSide, Screen.width, boxSide), keyword.wait, "header_center");
			return;
		}

		int line = 0;
		if (!vip) {
			// The VIP price and the upgrades offered follow the caps already reached: from tier
			// 0 the upgrades climb 1, 2 or 3 caps to Atrium, Purgatory or Inferno; from tier 1 to
			// Purgatory or Inferno; and so on.
			int tier = GetUpgradeTier ();
			if (GUI.Button (rectButton [line], keyword.buyVip, "button")) {
				Buy (tier == 0 ? eProductID.vip_android.ToString () : "vip_" + upgradeLevelCap [tier - 1] + "_android");
			}
			line++;
			for (int target = tier; target < upgradeLevelCap.Length; target++) {
				if (GUI.Button (rectButton [line], string.Format (keyword.upgrade, upgradeLevelCap [target]), "button")) {
					Buy ("upgrade_" + (target + 1 - tier) + "_" + ((eGameDifficulty)target).ToString ().ToLower () + "_android");
				}
				line++;
			}
			if (gameSettings.freeSoulpointsIndex < freeSoulpointsReward.Length && Advertisement.IsReady (placementId)) {
				if (GUI.Button (rectButton [line], string.Format (keyword.freeSoulpoints, freeSoulpointsReward [gameSettings.freeSoulpointsIndex]), "button")) {
					ShowAd (eShowAdType.freeSoulpoints);
				}
				line++;
			}
			if (gameSettings.freeTreasureIndex < freeTreasureReward.Length && Advertisement.IsReady (placementId)) {
				if (GUI.Button (rectButton [line], string.Format (keyword.freeTreasure, freeTreasureReward [gameSettings.freeTreasureIndex]), "button")) {
					ShowAd (eShowAdType.freeTreasure);
				}
				line++;
			}
		}

		if (GUI.Button (rectBtClose, texBtClose, "button")) {
			CloseShop ();
		}
	}

	static readonly string[] eProductIDNames = Enum.GetNames (typeof(eProductID));
}
