using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The options window of the game scene (game, audio and video settings, and the way back to the
/// start menu) and the bridge between the live hero and its save files: SaveArcadeGame and
/// LoadArcadeGame turn the player, his equipment, bags, gold, skills and run progress into an
/// ArcadeData and back, SaveStash and LoadStash do the same for the stash (StoryData), all through
/// FileIO. SavePlayerPinUp renders the hero's face camera into "&lt;name&gt;_pinup.png", which
/// the start menu shows as the hero's portrait.
/// </summary>
public class GUI_GameSettings : MonoBehaviour
{
	[Header("GUI")]
	public GUISkin			guiSkinIblis;
	public Texture2D		texWindow;
	public bool				guiActive;
	public bool				waitMouseUp;
	/// <summary>
	/// The graphics quality when the window opened; a change is applied when it closes.
	/// </summary>
	public int				oldGraphicsQuality;
	/// <summary>
	/// The Fog setting when the window opened; the light changes only when it was switched.
	/// </summary>
	private bool			oldShowFogMesh;

	private eOptionsMenu	menu = eOptionsMenu.Game;
	private float			boxSide;
	private Rect			rectWindow;

	private Game_Control	gameControl;
	private GUI_Inventory	inventoryControl;
	private GUI_stash		stashControl;
	private GUI_Skilltree	skillControl;
	private item_control	itemControl;

	private static readonly string[] eAudioMixerTypeNames = System.Enum.GetNames(typeof(eAudioMixerType));
	private static readonly string[] eOptionsMenuNames = System.Enum.GetNames(typeof(eOptionsMenu));
	/// <summary>
	/// The exposed volume parameters of the mixers, by eAudioMixerType.
	/// </summary>
	private static readonly string[] volumeParameter = {"VolumeMaster", "VolumeMusic", "VolumeAmbient", "VolumeUI", "VolumeAction"};

	public void Initialize()
	{
		gameControl = FindObjectOfType<Game_Control>();
		inventoryControl = FindObjectOfType<GUI_Inventory>();
		stashControl = FindObjectOfType<GUI_stash>();
		skillControl = FindObjectOfType<GUI_Skilltree>();
		itemControl = FindObjectOfType<item_control>();
		boxSide = Screen.height / gameControl.boxSideDiv;
		rectWindow = new Rect(0, 0, Screen.width, Screen.height);
		oldGraphicsQuality = gameControl.gameSettings.graphicsQuality;
		oldShowFogMesh = gameControl.gameSettings.showFogMesh;
		ApplyAudio();
	}

	//---------------------------------------------------
	// hero
	//---------------------------------------------------

	/// <summary>
	/// Writes the hero to "&lt;playerName&gt;" through FileIO. Fields this class does not own
	/// (setresHex, getReset …) are kept from the hero's file.
	/// </summary>
	public void SaveArcadeGame(string playerName)
	{
		Player_Control player = FindObjectOfType<Player_Control>();
		ArcadeData data = FileIO.LoadArcadeGame(playerName);
		if (data == null)
		{
			data = new ArcadeData();
		}
		Arcade_Mode arcade = gameControl.arcade;
		ArenaControl arena = gameControl.arenaControl;

		data.player_name = playerName;
		data.version = Application.version;
		data.player_lvl = player.lvl;
		data.player_exp = (int)player.exp;
		data.player_statPointsAvaliable = player.statPoints.avaliable;
		data.player_str = player.statPoints.str;
		data.player_dex = player.statPoints.dex;
		data.player_vit = player.statPoints.vit;
		data.player_spi = player.statPoints.spi;
		data.player_skillPointsAvaliable = player.skillPointsAvaliable;
		data.player_skillPointsUsed = player.skillPointsUsed;
		data.skillReset = player.skillReset;
		data.gold = inventoryControl.gold;
		data.bagNumberMax = inventoryControl.bagNumberMax;

		// run progress
		data.difficulty = arcade.difficulty;
		data.stageIndex = arcade.stageIndex;
		if (gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
		{
			data.stageCleared = (bool[])arcade.stageCleared.Clone();
			data.bossKilled = (bool[])arcade.bossKilled.Clone();
		}
		data.score = arcade.score;
		data.playTime = arcade.playTime;
		data.damTotalMelee = arcade.damTotalMelee;
		data.damTotalRanged = arcade.damTotalRanged;
		data.deflowered = arcade.deflowered;
		data.sgOpen = arcade.sgOpen;

		// arena: high score and the saved resume point, encoded as the start menu reads them
		data.a_hSc = Encrypt(arena.data_highScore, 1234, 4321);
		data.a_hSt = Encrypt(arena.data_highStage, 1253, 1234);
		data.a_sSc = Encrypt(arena.data_savedScore, 2584, 3698);
		data.a_sSt = Encrypt(arena.data_savedStage, 2814, 6377);

		// equipment and bags; the potion keeps what is left in the flask
		data.bodyItem = new List<StoryData.ItemSave>();
		for (int i = 0; i < inventoryControl.body.Length; i++)
		{
			ItemClass item = inventoryControl.body[i];
			if (item != null)
			{
				StoryData.ItemSave save = ToItemSave(item, i);
				if (item.type == eItemType.potion)
				{
					save.potionLife = player.potion.life;
				}
				data.bodyItem.Add(save);
			}
		}
		data.inventoryItem = new List<List<StoryData.ItemSave>>();
		foreach (ItemClass[] bag in inventoryControl.bag)
		{
			data.inventoryItem.Add(BagToItemSave(bag));
		}

		// skills
		List<int>[] skillLevel;
		List<int>[] skillPoints;
		int[] tierLvl;
		skillControl.GetSkillData(out skillLevel, out skillPoints, out tierLvl);
		data.skillLevel = skillLevel;
		data.skillPoints = skillPoints;
		data.tierLvl = tierLvl;
		data.skillsEquip = (Vector2Int[])skillControl.skillsEquip.Clone();
		data.skillsEquipX = new int[data.skillsEquip.Length];
		data.skillsEquipY = new int[data.skillsEquip.Length];
		for (int i = 0; i < data.skillsEquip.Length; i++)
		{
			data.skillsEquipX[i] = data.skillsEquip[i].x;
			data.skillsEquipY[i] = data.skillsEquip[i].y;
		}

		FileIO.SaveArcadeGame(data);
	}

	/// <summary>
	/// Puts the saved hero into the freshly spawned player (first spawn of a continued run): stats,
	/// points, gold, equipment, bags, skills, cleared stages and arena scores. False when there is
	/// no readable save.
	/// </summary>
	public bool LoadArcadeGame(string playerName)
	{
		ArcadeData data = FileIO.LoadArcadeGame(playerName);
		if (data == null)
		{
			return false;
		}
		Player_Control player = FindObjectOfType<Player_Control>();
		Arcade_Mode arcade = gameControl.arcade;
		ArenaControl arena = gameControl.arenaControl;

		player.lvl = data.player_lvl;
		player.exp = data.player_exp;
		player.statPoints.avaliable = data.player_statPointsAvaliable;
		player.statPoints.str = data.player_str;
		player.statPoints.dex = data.player_dex;
		player.statPoints.vit = data.player_vit;
		player.statPoints.spi = data.player_spi;
		player.skillPointsAvaliable = data.player_skillPointsAvaliable;
		player.skillPointsUsed = data.player_skillPointsUsed;
		player.skillReset = data.skillReset;
		inventoryControl.gold = data.gold;
		if (data.bagNumberMax > 0)
		{
			inventoryControl.bagNumberMax = data.bagNumberMax;
		}

		// run progress (difficulty, stage, play time … were read by Game_Control.Start)
		if (data.stageCleared != null && gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
		{
			for (int i = 0; i < data.stageCleared.Length && i < arcade.stageCleared.Length; i++)
				arcade.stageCleared[i] = data.stageCleared[i];
		}
		if (data.bossKilled != null && gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
		{
			for (int i = 0; i < data.bossKilled.Length && i < arcade.bossKilled.Length; i++)
				arcade.bossKilled[i] = data.bossKilled[i];
		}
		arcade.score = data.score;
		arena.data_highScore = Decrypt(data.a_hSc, 1234, 4321);
		arena.data_highStage = Decrypt(data.a_hSt, 1253, 1234);
		arena.data_savedScore = Decrypt(data.a_sSc, 2584, 3698);
		arena.data_savedStage = Decrypt(data.a_sSt, 2814, 6377);

		// equipment
		if (data.bodyItem != null)
		{
			foreach (StoryData.ItemSave save in data.bodyItem)
			{
				if (save.itemIndex >= 0 && save.itemIndex < inventoryControl.body.Length)
				{
					ItemClass item = FromItemSave(save);
					inventoryControl.body[save.itemIndex] = item;
					player.AddItem(item, true);
				}
			}
		}
		// bags
		if (data.inventoryItem != null)
		{
			for (int b = 0; b < data.inventoryItem.Count; b++)
			{
				if (b >= inventoryControl.bag.Count)
				{
					inventoryControl.bag.Add(new ItemClass[inventoryControl.bag[0].Length]);
				}
				ItemSaveToBag(data.inventoryItem[b], inventoryControl.bag[b]);
			}
		}

		// skills
		Vector2Int[] equip = data.skillsEquip;
		if ((equip == null || equip.Length == 0) && data.skillsEquipX != null && data.skillsEquipY != null)
		{
			equip = new Vector2Int[data.skillsEquipX.Length];
			for (int i = 0; i < equip.Length && i < data.skillsEquipY.Length; i++)
			{
				equip[i] = new Vector2Int(data.skillsEquipX[i], data.skillsEquipY[i]);
			}
		}
		skillControl.SetSkillData(data.skillLevel, data.skillPoints, data.tierLvl, equip);

		player.UpdateStats();
		player.UpdateXPBar();
		if (player.statPoints.avaliable > 0)
		{
			gameControl.goStatsButton.SetActive(true);
		}
		if (player.skillPointsAvaliable > 0)
		{
			gameControl.goSkillButton.SetActive(true);
		}
		return true;
	}

	//---------------------------------------------------
	// stash
	//---------------------------------------------------

	/// <summary>
	/// Fills the stash pages from the stash file. False when there is none (or it holds no page
	/// list), then the caller writes an empty one.
	/// </summary>
	public bool LoadStash()
	{
		StoryData data = FileIO.LoadStash();
		if (data == null || data.inventoryItem == null)
		{
			return false;
		}
		for (int page = 0; page < data.inventoryItem.Count && page < stashControl.bag.Length; page++)
		{
			ItemSaveToBag(data.inventoryItem[page], stashControl.bag[page]);
		}
		return true;
	}

	public void SaveStash()
	{
		StoryData data = FileIO.LoadStash();
		if (data == null)
		{
			data = new StoryData();
		}
		data.inventoryItem = new List<List<StoryData.ItemSave>>();
		for (int page = 0; page < stashControl.bag.Length; page++)
		{
			data.inventoryItem.Add(BagToItemSave(stashControl.bag[page]));
		}
		FileIO.SaveStash(data);
	}

	//---------------------------------------------------
	// items
	//---------------------------------------------------

	/// <summary>
	/// A big item fills two cells (j and j+5) with the same object; it is saved once, at its upper
	/// cell.
	/// </summary>
	private List<StoryData.ItemSave> BagToItemSave(ItemClass[] bag)
	{
		List<StoryData.ItemSave> saves = new List<StoryData.ItemSave>();
		List<ItemClass> saved = new List<ItemClass>();
		for (int j = 0; j < bag.Length; j++)
		{
			if (bag[j] != null && !saved.Contains(bag[j]))
			{
				saved.Add(bag[j]);
				saves.Add(ToItemSave(bag[j], j));
			}
		}
		return saves;
	}

	private void ItemSaveToBag(List<StoryData.ItemSave> saves, ItemClass[] bag)
	{
		if (saves == null)
			return;
		foreach (StoryData.ItemSave save in saves)
		{
			if (save.itemIndex < 0 || save.itemIndex >= bag.Length)
				continue;
			ItemClass item = FromItemSave(save);
			bag[save.itemIndex] = item;
			if (item.invBig && save.itemIndex + 5 < bag.Length)
			{
				bag[save.itemIndex + 5] = item;
			}
		}
	}

	/// <summary>
	/// The item as saved, at position index of its bag or body. The components are saved without
	/// what the inserted socket items added, because loading inserts those again.
	/// </summary>
	private StoryData.ItemSave ToItemSave(ItemClass item, int index)
	{
		StoryData.ItemSave s = new StoryData.ItemSave();
		s.itemIndex = index;
		s.serial = item.serial;
		s.version = item.version;
		s.nameID = item.nameID;
		s.key_nameID = item.key_nameID;
		s.strPrefix = item.strPrefix;
		s.key_prefix = item.key_prefix;
		s.strSuffix = item.strSuffix;
		s.key_suffix = item.key_suffix;
		s.armorSlot = item.armorSlot;
		s.modelBodyPath = item.modelBodyPath;
		s.modelDropPath = item.modelDropPath;
		s.iconTexturePath = item.iconTexturePath;
		s.dropSoundPath = item.dropSoundPath;
		s.iconSize = item.iconSize;
		s.invBig = item.invBig;
		s.identified = item.identified;
		s.durability = item.durability;
		s.maxDurability = item.maxDurability;
		s.baseMaxDurability = item.baseMaxDurability;
		s.durabilityFactor = item.maxDurability / 100f;
		s.qLvl = item.qLvl;
		s.type = item.type;
		s.quality = item.quality;
		s.weight = item.weight;
		s.socketCount = item.socketCount;
		s.socketType = item.socketType;
		s.gemType = item.gemType;
		s.runeType = item.runeType;
		s.socketQuality = item.socketQuality;
		s.reqStrength = item.reqStrength;
		s.reqDexterity = item.reqDexterity;
		s.reqVitality = item.reqVitality;
		s.reqSpirituality = item.reqSpirituality;
		s.reqLevel = item.reqLevel;
		s.defense = item.defense;
		s.baseDefense = item.baseDefense;
		s.blockChance = item.blockChance;
		s.baseBlockChance = item.baseBlockChance;
		s.blockRate = item.blockRate;
		s.baseBlockRate = item.baseBlockRate;
		s.damMin = item.damMin;
		s.baseDamMin = item.baseDamMin;
		s.damMax = item.damMax;
		s.baseDamMax = item.baseDamMax;
		s.wType = item.wType;
		s.twoHand = item.twoHand;
		s.attSpeed = item.attSpeed;
		s.baseAttSpeed = item.baseAttSpeed;
		s.attackRange = item.attackRange;
		s.strDamBonus = item.strDamBonus;
		s.dexDamBonus = item.dexDamBonus;
		s.damFire = item.fireDamage;
		s.damFireMax = item.fireDamageMax;
		s.damIce = item.iceDamage;
		s.damIceMax = item.iceDamageMax;
		s.damPoison = item.poisonDamage;
		s.damLightning = item.lightningDamage;
		s.damLightningMax = item.lightningDamageMax;
		s.damMagic = item.magicDamage;
		s.attackRating = item.attackRating;
		s.baseAttackRating = item.baseAttackRating;
		s.potionLifeMax = item.potionLifeMax;
		s.basePotionLifeMax = item.basePotionLifeMax;
		s.potionLife = item.potionLife;
		s.potionLifeReg = item.potionLifeReg;
		s.basePotionLifeReg = item.basePotionLifeReg;
		s.potionSips = item.potionPullSize;
		s.basePotionSips = item.basePotionPullSize;
		s.force = item.force;
		s.baseForce = item.baseForce;
		s.castSpeed = item.castSpeed;
		s.baseCastSpeed = item.baseCastSpeed;
		s.psiForceBonus = item.psiForceBonus;
		s.setDataPath = item.setDataPath;
		s.setItemId = item.setItemID;
		s.property = item.property != null ? new List<PropertyClassNew>(item.property) : new List<PropertyClassNew>();
		s.insertedSocketItem = item.insertedSocketItem != null ? new List<InsertedSocketItem>(item.insertedSocketItem) : new List<InsertedSocketItem>();

		// components without the socket bonuses
		ItemClass withoutSockets = new ItemClass();
		withoutSockets.component = CopyComponents(item.component);
		withoutSockets.propertyFromSocket = item.propertyFromSocket != null ? item.propertyFromSocket : new List<PropertyClassNew>();
		itemControl.ResetSocketProperties(withoutSockets);
		s.component = withoutSockets.component;
		return s;
	}

	/// <summary>
	/// Rebuilds an item from its save: the art is loaded again from its paths, the socket items are
	/// inserted again, socket items and changed unique or set items are renewed from the catalogue,
	/// and the prices are worked out.
	/// </summary>
	private ItemClass FromItemSave(StoryData.ItemSave s)
	{
		ItemClass item = new ItemClass();
		item.serial = s.serial;
		item.version = s.version;
		item.nameID = s.nameID;
		item.key_nameID = s.key_nameID;
		item.strPrefix = s.strPrefix;
		item.key_prefix = s.key_prefix;
		item.strSuffix = s.strSuffix;
		item.key_suffix = s.key_suffix;
		item.armorSlot = s.armorSlot;
		item.modelBodyPath = s.modelBodyPath;
		item.modelBody = string.IsNullOrEmpty(s.modelBodyPath) ? null : Resources.Load<GameObject>(s.modelBodyPath);
		item.modelDropPath = s.modelDropPath;
		item.modelDrop = string.IsNullOrEmpty(s.modelDropPath) ? null : Resources.Load<GameObject>(s.modelDropPath);
		item.iconTexturePath = s.iconTexturePath;
		item.icon = string.IsNullOrEmpty(s.iconTexturePath) ? null : Resources.Load<Texture2D>(s.iconTexturePath);
		item.dropSoundPath = s.dropSoundPath;
		item.sfxDrop = string.IsNullOrEmpty(s.dropSoundPath) ? null : Resources.Load<AudioClip>(s.dropSoundPath);
		item.iconSize = s.iconSize;
		item.invBig = s.invBig;
		item.identified = s.identified;
		item.examined = true;
		item.durability = s.durability;
		item.maxDurability = s.maxDurability;
		item.baseMaxDurability = s.baseMaxDurability;
		item.qLvl = s.qLvl;
		item.type = s.type;
		item.quality = s.quality;
		item.weight = s.weight;
		item.socketCount = s.socketCount;
		item.socketType = s.socketType;
		item.gemType = s.gemType;
		item.runeType = s.runeType;
		item.socketQuality = s.socketQuality;
		item.reqStrength = s.reqStrength;
		item.reqDexterity = s.reqDexterity;
		item.reqVitality = s.reqVitality;
		item.reqSpirituality = s.reqSpirituality;
		item.reqLevel = s.reqLevel;
		item.defense = s.defense;
		item.baseDefense = s.baseDefense;
		item.blockChance = s.blockChance;
		item.baseBlockChance = s.baseBlockChance;
		item.blockRate = s.blockRate;
		item.baseBlockRate = s.baseBlockRate;
		item.damMin = s.damMin;
		item.baseDamMin = s.baseDamMin;
		item.damMax = s.damMax;
		item.baseDamMax = s.baseDamMax;
		item.wType = s.wType;
		item.twoHand = s.twoHand;
		item.attSpeed = s.attSpeed;
		item.baseAttSpeed = s.baseAttSpeed;
		item.attackRange = s.attackRange;
		item.strDamBonus = s.strDamBonus;
		item.dexDamBonus = s.dexDamBonus;
		item.fireDamage = s.damFire;
		item.fireDamageMax = s.damFireMax;
		item.iceDamage = s.damIce;
		item.iceDamageMax = s.damIceMax;
		item.poisonDamage = s.damPoison;
		item.lightningDamage = s.damLightning;
		item.lightningDamageMax = s.damLightningMax;
		item.magicDamage = s.damMagic;
		item.attackRating = s.attackRating;
		item.baseAttackRating = s.baseAttackRating;
		item.potionLifeMax = s.potionLifeMax;
		item.basePotionLifeMax = s.basePotionLifeMax;
		item.potionLife = s.potionLife;
		item.potionLifeReg = (int)s.potionLifeReg;
		item.basePotionLifeReg = (int)s.basePotionLifeReg;
		item.potionPullSize = (int)s.potionSips;
		item.basePotionPullSize = (int)s.basePotionSips;
		item.force = s.force;
		item.baseForce = s.baseForce;
		item.castSpeed = s.castSpeed;
		item.baseCastSpeed = s.baseCastSpeed;
		item.psiForceBonus = s.psiForceBonus;
		item.setDataPath = s.setDataPath;
		item.setData = string.IsNullOrEmpty(s.setDataPath) ? null : Resources.Load<SetItemClass>(s.setDataPath);
		item.setItemID = s.setItemId;
		item.component = CopyComponents(s.component);
		item.property = s.property != null ? new List<PropertyClassNew>(s.property) : new List<PropertyClassNew>();
		item.insertedSocketItem = new List<InsertedSocketItem>();
		item.propertyFromSocket = new List<PropertyClassNew>();
		itemControl.AddAudioClips(item);
		if (s.insertedSocketItem != null)
		{
			foreach (InsertedSocketItem inserted in s.insertedSocketItem)
			{
				itemControl.AddSocketItem(item, inserted);
			}
		}

		ItemClass renewed = null;
		if (item.type == eItemType.socket)
		{
			renewed = itemControl.UpdateSocketItem(item);
		}
		else if (item.quality == eItemQuality.unique || item.quality == eItemQuality.set)
		{
			renewed = itemControl.UpdateUniqueItem(item);
		}
		if (renewed != null)
		{
			item = renewed;
		}
		itemControl.CalculateItemCost(item);
		return item;
	}

	private List<ItemComponent> CopyComponents(List<ItemComponent> components)
	{
		List<ItemComponent> copy = new List<ItemComponent>();
		if (components != null)
		{
			foreach (ItemComponent c in components)
			{
				ItemComponent newComp = new ItemComponent(c.type, c.value);
				newComp.value2 = c.value2;
				copy.Add(newComp);
			}
		}
		return copy;
	}

	/// <summary>
	/// Stores value*multi+add as hex, the form the start menu decodes.
	/// </summary>
	private string Encrypt(int value, int multi, int add)
	{
		return ((value * multi) + add).ToString("X");
	}

	private int Decrypt(string value, int multi, int add)
	{
		if (string.IsNullOrEmpty(value))
		{
			return 0;
		}
		return (System.Int32.Parse(value, System.Globalization.NumberStyles.HexNumber) - add) / multi;
	}

	//---------------------------------------------------
	// pin-up and end of the game
	//---------------------------------------------------

	/// <summary>
	/// Renders the player's face camera into a 512x512 picture on the key colour (magenta, which
	/// the start menu replaces with the hero's background) and writes it as
	/// "&lt;persistentDataPath&gt;/&lt;playerName&gt;_pinup.png".
	/// </summary>
	public void SavePlayerPinUp()
	{
		Player_Control player = FindObjectOfType<Player_Control>();
		Camera faceCamera = player.faceCam.GetComponent<Camera>();
		RenderTexture renderTexture = new RenderTexture(512, 512, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		faceCamera.backgroundColor = new Color(1, 0, 1, 1);
		faceCamera.targetTexture = renderTexture;
		faceCamera.Render();
		RenderTexture.active = renderTexture;
		Texture2D pinUp = new Texture2D(512, 512, TextureFormat.ARGB32, false);
		pinUp.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
		pinUp.Apply();
		RenderTexture.active = null;
		faceCamera.targetTexture = null;
		File.WriteAllBytes(Application.persistentDataPath + "/" + gameControl.playerName + "_pinup.png", pinUp.EncodeToPNG());
		Destroy(renderTexture);
		Destroy(pinUp);
	}

	/// <summary>
	/// Leaves the run for the start menu (game over on the first stage, or Quit in this window).
	/// The hero and the stash are saved where a save is allowed (hub and hell), the settings always,
	/// and the run is not continued.
	/// </summary>
	public void EndGame()
	{
		if (guiActive)
		{
			gameControl.setGUI(eGuiMode.options, false);
		}
		if (gameControl.dungeon.type == eLevelType.hub || gameControl.dungeon.type == eLevelType.hell)
		{
			gameControl.SaveGame();
			gameControl.SaveStash();
		}
		gameControl.gameSettings.continueArcadeSession = false;
		FileIO.SaveGameSettings(gameControl.gameSettings, true);
		SceneManager.LoadScene("startGame");
	}

	//---------------------------------------------------
	// options window
	//---------------------------------------------------

	/// <summary>
	/// Mixer volumes from the settings: linear 0..1 to decibels, -80 when muted or silent.
	/// </summary>
	private void ApplyAudio()
	{
		GameSettings settings = gameControl.gameSettings;
		if (settings.audioVolume == null || settings.audioMute == null)
			return;
		UnityEngine.Audio.AudioMixer mixer = gameControl.mixerMaster.audioMixer;
		for (int i = 0; i < eAudioMixerTypeNames.Length && i < settings.audioVolume.Length; i++)
		{
			float db = -80f;
			if (!settings.audioMute[i] && settings.audioVolume[i] > 0.0001f)
			{
				db = 20f * Mathf.Log(settings.audioVolume[i], 10f);
			}
			mixer.SetFloat(volumeParameter[i], db);
		}
	}

	void Update()
	{
		if (guiActive && waitMouseUp && Input.GetMouseButtonUp(0))
		{
			waitMouseUp = false;
		}
	}

	/// <summary>
	/// Closes the window: the settings take effect and are saved.
	/// </summary>
	private void CloseOptions()
	{
		GameSettings settings = gameControl.gameSettings;
		if (settings.graphicsQuality != oldGraphicsQuality)
		{
			QualitySettings.SetQualityLevel(settings.graphicsQuality, true);
			oldGraphicsQuality = settings.graphicsQuality;
		}
		gameControl.UpdateGameSettings();
		if (settings.showFogMesh != oldShowFogMesh)
		{
			gameControl.EnableFogMesh(settings.showFogMesh);
			oldShowFogMesh = settings.showFogMesh;
		}
		gameControl.EnableParticles(settings.showWeatherParticles);
		gameControl.ShowFloorLoot(settings.showFloorLoot);
		gameControl.SetShadowQuality(settings.renderShadows);
		gameControl.SetLightQualityHigh(settings.lightQualityHigh);
		ApplyAudio();
		FileIO.SaveGameSettings(settings, true);
		gameControl.setGUI(eGuiMode.options, false);
	}

	private bool Toggle(ref float y, string text, bool value, bool input)
	{
		if (GUI.Button(new Rect(1f * boxSide, y * boxSide, 6f * boxSide, 0.6f * boxSide), text + ": " + (value ? "on" : "off"), "button") && input)
		{
			value = !value;
		}
		y += 0.7f;
		return value;
	}

	private float Stepper(ref float y, string text, float value, float step, float min, float max, bool input)
	{
		GUI.Label(new Rect(1f * boxSide, y * boxSide, 4f * boxSide, 0.6f * boxSide), text + ": " + value.ToString("0.00"), "bold_left");
		if (GUI.Button(new Rect(5.2f * boxSide, y * boxSide, 0.8f * boxSide, 0.6f * boxSide), "-", "button") && input)
		{
			value = Mathf.Clamp(value - step, min, max);
		}
		if (GUI.Button(new Rect(6.2f * boxSide, y * boxSide, 0.8f * boxSide, 0.6f * boxSide), "+", "button") && input)
		{
			value = Mathf.Clamp(value + step, min, max);
		}
		y += 0.7f;
		return value;
	}

	/// <summary>
	/// Tabs for the three pages, the settings of the page as buttons that switch them (numbers
	/// with - and +), Close (applies and saves) and Quit (back to the start menu).
	/// </summary>
	void OnGUI()
	{
		if (!guiActive)
			return;
		GUI.skin = guiSkinIblis;
		GUI.depth = 5;
		GUI.DrawTexture(rectWindow, texWindow, ScaleMode.StretchToFill, true);
		bool input = !waitMouseUp;
		GameSettings settings = gameControl.gameSettings;

		for (int i = 0; i < eOptionsMenuNames.Length; i++)
		{
			string text = eOptionsMenuNames[i];
			if ((int)menu == i)
				text = "> " + text;
			if (GUI.Button(new Rect((1f + i * 2.2f) * boxSide, 0.3f * boxSide, 2f * boxSide, 0.6f * boxSide), text, "button") && input)
			{
				menu = (eOptionsMenu)i;
			}
		}

		float y = 1.2f;
		switch (menu)
		{
			case eOptionsMenu.Game:
				settings.showMinimap = Toggle(ref y, "Minimap", settings.showMinimap, input);
				settings.minimapValue = Stepper(ref y, "Minimap size", settings.minimapValue, 0.25f, 0f, 1f, input);
				settings.autofight = Toggle(ref y, "Autofight", settings.autofight, input);
				settings.autoheal = Toggle(ref y, "Autoheal", settings.autoheal, input);
				settings.autohealValue = Stepper(ref y, "Autoheal below", settings.autohealValue, 0.1f, 0.1f, 0.9f, input);
				settings.autoOpenChests = Toggle(ref y, "Open chests", settings.autoOpenChests, input);
				settings.autoOpenShrines = Toggle(ref y, "Use shrines", settings.autoOpenShrines, input);
				settings.showDamageNumbers = Toggle(ref y, "Damage numbers", settings.showDamageNumbers, input);
				settings.adjustStatsForItems = Toggle(ref y, "Adjust stats for items", settings.adjustStatsForItems, input);
				settings.showHints = Toggle(ref y, "Hints", settings.showHints, input);
				break;
			case eOptionsMenu.Audio:
				for (int i = 0; i < eAudioMixerTypeNames.Length && i < settings.audioVolume.Length; i++)
				{
					settings.audioVolume[i] = Stepper(ref y, eAudioMixerTypeNames[i], settings.audioVolume[i], 0.1f, 0f, 1f, input);
					settings.audioMute[i] = Toggle(ref y, eAudioMixerTypeNames[i] + " mute", settings.audioMute[i], input);
				}
				break;
			case eOptionsMenu.Video:
				settings.graphicsQuality = (int)Stepper(ref y, "Quality", settings.graphicsQuality, 1f, 0f, QualitySettings.names.Length - 1, input);
				settings.showWeatherParticles = Toggle(ref y, "Weather particles", settings.showWeatherParticles, input);
				settings.showFogMesh = Toggle(ref y, "Fog", settings.showFogMesh, input);
				settings.showFloorLoot = Toggle(ref y, "Floor loot", settings.showFloorLoot, input);
				settings.renderShadows = Toggle(ref y, "Shadows", settings.renderShadows, input);
				settings.lightQualityHigh = Toggle(ref y, "High light quality", settings.lightQualityHigh, input);
				settings.showFps = Toggle(ref y, "FPS", settings.showFps, input);
				break;
		}

		if (GUI.Button(new Rect(Screen.width - 2.2f * boxSide, 0.3f * boxSide, 2f * boxSide, 0.6f * boxSide), "Close", "button") && input)
		{
			CloseOptions();
		}
		if (GUI.Button(new Rect(Screen.width - 2.2f * boxSide, Screen.height - 1f * boxSide, 2f * boxSide, 0.6f * boxSide), "Quit", "button") && input)
		{
			EndGame();
		}
	}
}
