/*
 * Drives the start scene: an intro with a language picker, a one-time notice screen, a loading
 * phase that merges local and cloud saves, and the start menu where save slots are listed,
 * deleted, created and launched. Start chooses the path. If a persistent "SHOP" object already
 * exists, the intro is skipped and Update reloads local data. Otherwise the intro runs, and once
 * the notice is agreed, Update starts LoadLocalData or LoadWithCloudData. Those coroutines fill
 * gameSettings, stashData, localPlayerData and the matching arcadePinUp list, then turn on
 * guiStartMenuActive. OnGUI draws each screen from the same flags Update reads, and a chosen game
 * is handed on by writing gameSettings and loading the "game" scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.SocialPlatforms;

public class startManager : MonoBehaviour {

	/// <summary>
	/// Holds the translated menu strings. TranslateKeywords builds a new instance each time it
	/// runs, and keyword stays null until SkipIntro has run once; no screen that reads it is
	/// switched on before then.
	/// </summary>
	private class Key {
		public string defaultNameGPG;	
		public string loadSettings;
		public string loadedSettings;
		public string loadStash;
		public string loadedStash;
		public string loadPlayer;
		public string finalizing;
		public string defaultNewPlName;
		public string eaHeader;
		public string eaText;
		public string youtubeText;
		public string discordText;
		public string eaVersion;
		public string levelCap;
		public string maxedOut;
		public string soulpoints;
		public string levelShort;
		public string stage;
		public string finalStageName;
		public string holdToDelete;
		public string noSaveGames;
		public string portraitPlay;
		public string portraitLevel;
		public string startNew;
		public string slotsFull;
		public string modeRushUnderline;
		public string modeArenaUnderline;
		public string modeDefenseUnderline;
		public string modeArcadeStart;
		public string modeArenaImpossible;
		public string modeArenaImpossibleReset;
		public string modeDefendImpossible;
		public string rushName;
		public string arenaName;
		public string defendName;
		public string nameText;
		public string vipMember;
		public string msg_playerReset00;
		public string msg_playerReset01;
	}

	private Key keyword;
	public Texture2D texBtHighscore;
	private Rect rectShowHiscoreButton;
	public Vector2 posShowHiscoreBt;
	/// <summary>
	/// Indexed in parallel with availableLanguages and localizationText, so entry i is the flag
	/// drawn for language i in the picker.
	/// </summary>
	public Texture2D[] texLocalizationBt;
	/// <summary>
	/// Display names in the same order as availableLanguages. OnGUI still shows a name ending in
	/// "(0%)" but gives it no button, so that language cannot be picked.
	/// </summary>
	public string[] localizationText;
	public Texture2D texBtTrans256;
	public Texture2D texBtChangeLanguage;
	public Texture2D texBtDiscord;
	public Texture2D texBtForum;
	public Texture2D texBtVideo;
	public Texture2D texLocalizationActive;
	public Texture2D texLocalizationInactive;
	private Texture2D localizationBorder;
	public GUISkin guiSkinIblis;
	/// <summary>
	/// Set while the delete button is held. Update deletes the selected slot once
	/// deleteModeDuration seconds have passed since deleteModeStartTime, and a mouse release before
	/// then cancels it.
	/// </summary>
	private bool deleteModeActive;
	private float deleteModeStartTime;
	/// <summary>
	/// Hold time for deleting a slot; Start sets it to 2 seconds, and OnGUI uses it to scale the
	/// progress bar.
	/// </summary>
	private float deleteModeDuration;
    public BasePlayerStats basePlayerStats;
	public AudioClip buttonClick;
	public AudioClip startGame;
	public AudioClip deleteGame;
	/// <summary>
	/// Base layout unit in pixels, set in InitGUI as Screen.height / boxSideDiv. Almost every rect
	/// and font size in OnGUI is a multiple of it.
	/// </summary>
	private float boxSide;
	private bool textModeArcade;
	/// <summary>
	/// Holds the text of the new-name field. When a game starts, it holds the slot name that Update
	/// writes to gameSettings.gameToPlay.
	/// </summary>
	private string selectedArcadePlayer;
	/// <summary>
	/// Index into both localPlayerData and arcadePinUp. The lists stay aligned because CreatePinUps
	/// sorts the player list in place before building images in that order, and deletion removes
	/// the same index from both.
	/// </summary>
	private int selectionIndexArcade;
	/// <summary>
	/// When set, Update waits until more than 0.1 s have passed since timestamp, then saves
	/// settings and loads the game scene; this gives the start sound and the button press a frame
	/// to finish.
	/// </summary>
	private bool startGameMode;
	/// <summary>
	/// Screen flags read by OnGUI: intro with language picker, start menu, and the notice that must
	/// be agreed on the first session.
	/// </summary>
	private bool guiIntro;
	private bool guiStartMenuActive;
	private bool guiStatement;
	private int selectedDifficulty;
	/// <summary>
	/// Shows the mode dialog for the selected slot; its start and cancel buttons clear it and turn
	/// the menu buttons back on.
	/// </summary>
	private bool guiCheckArcadeStart;
	private bool audioMuted;
	private float timestamp;
	public List<Texture2D> arcadePinUp;
	public Texture2D defaultPinup;
	private AudioSource thisAudioMusic;
	private AudioSource thisAudioInterface;
	public AudioClip musicClip;
	public AudioClip clipMenuLoop;
	public GameObject alreadyStarted;
	public GameObject prefabIAP;
	public GameObject prefabShop;
	public GameObject goLoading;
	public GameObject goLoadingScreen;
	public GameObject goScreen;
	public GameObject goGPGSManager;
	public Texture2D texBtSkipIntro;
	public Texture2D texBtStart;
	public Texture2D texBtStartNew;
	public Texture2D texBtStartNewOff;
	public Texture2D texBtCancel;
	public Texture2D texBtDeleteOff;
	public Texture2D texBtDeleteOn;
	public Texture2D texGameLogo;
	public Texture2D[] texIconDifficulty;
	public Texture2D[] texBtArcadeMode_ON;
	public Texture2D[] texBtArcadeMode_OFF;
	public Texture2D texInputBg;
	public Texture2D texBlack;
	public Texture2D texDifficultyBG;
	public Texture2D texMuteAudio;
	public Texture2D texUnMuteAudio;
	public Texture2D texBtShop;
	public Texture2D texInfo;
	public Texture2D texBtInfo;
	public Texture2D texBtInfoStrong;
	public Texture2D texMessage;
	public Texture2D texBtAgree;
	public Texture2D texBtSignIn;
	public Texture2D texBtSignOut;
	public Texture2D texBtGPGskip;
	/// <summary>
	/// Found by the loaders. While its isActive is true, both Update and OnGUI return at once, so
	/// the shop alone handles input.
	/// </summary>
	private GUI_shop shopControl;
	private HighScoreControl hiscoreControl;
	public bool shopOpen;
	/// <summary>
	/// True when Start had to create the persistent objects. SkipIntro uses it to choose between
	/// the notice screen and a direct menu reload, and it is also sent with the analytics events.
	/// </summary>
	private bool firstSession;
	private bool infoActive;
	public AudioMixerGroup mixerMaster;
	public AudioMixerGroup mixerUI;
	public AudioMixerGroup mixerMusic;
	/// <summary>
	/// Lines of the on-screen log. AddMessagePrompt stores a repeated line once, with a "§n" repeat
	/// count appended.
	/// </summary>
	private List<string> messagePrompter;
	private float messagePrompterLastStartTime;
	/// <summary>
	/// Time the notice screen opened; its agree button appears 3 s later.
	/// </summary>
	private float agreeStartTime;

	/// <summary>
	/// Number of cloud player saves still outstanding. It starts at int.MaxValue, so the cloud
	/// branch in Update waits until it reaches 0. Nothing in this class lowers it.
	/// </summary>
	[NonSerialized]
	public int cloudPlayerDataCount = int.MaxValue;

	/// <summary>
	/// Time the intro camera flight began; the skip button appears 3 s later.
	/// </summary>
	private float camflightStartTime;

	/// <summary>
	/// Number of boxSide units that fit the screen height, chosen from the aspect ratio in
	/// CalculateAspectRatio.
	/// </summary>
	public float boxSideDiv;

	[Header("Arcade GameTable")]
	public Texture2D texSelectionHighlight;
	public Texture2D texSelectionDelFrame;
	public Texture2D texSelectionDelBG;
	public Texture2D texSelectionDelNRG;
	public Texture2D texNewsPic;
	private Texture2D texDelButton;
	private Rect rectHereticGods;
	public Rect posHereticGods;
	private Rect rectVersion;
	public Rect posNewsPic;
	private Rect rectNewsPic;

	public Vector2 posVersion;
	public float fontSizeVersion;
	public Color colorVersion;
	public float posHeaderHeight;
	public float posHeaderLevel;
	public float posHeaderName;
	public float posHeaderStage;
	public float posHeaderArenaScore;
	public float posHeaderDefendScore;
	public float posHighScoreHeight;
	public float posHighScoreLineHeight;
	public float posHighScoreDifficulty;
	public float posHighScoreName;
	public float posHighScoreLvlTxt;
	public float posHighScoreLvl;
	public float posHighScoreStageTxt;
	public float posHighScoreStage;
	public float posArenaScore;
	public float posDefendScore;
	public float fontsizeHeaderText;
	public float fontsizeHighscoreText;
	public float fontsizeHighscoreInfo;
	public float fontsizeHighscoreNumber;
	public float fontsizeDifficulty;
	public float fontsizeDifficultySelected;
	public float fontsizeDifficultyText;
	public Color colorHeaderText;
	public Color colorDifficulty;
	public Color colorDifficultySelected;
	public Color colorDifficultyText;
	public Color colorHighlight;
	public Color colorDelFrame;
	public Color colorDelBG;
	public Color colorDelNRG;
	public Color colorFinished;

	[Header("Arcade Portrait")]
	public Texture2D texArcadePortraitWarrior;
	public Texture2D texArcadePortraitHunter;
	public Texture2D texArcadePortraitMask;
	private Texture2D texArcadePortraitBG;
	private Rect rectArcadePortraitBG;
	public Rect posArcadePortraitBG;
	private Rect rectArcadePortraitName;
	public Rect posArcadePortraitName;
	private Rect rectArcadePortraitLvl;
	public Rect posArcadePortraitLvl;
	private Rect rectArcadePortraitText;
	public Rect posArcadePortraitText;
	private Rect rectArcadePortraitContinue;
	public Rect posArcadePortraitContinue;
	private Rect rectDeleteButton;
	public Rect posArcadePortraitDelete;
	public float fontsizePortraitText;
	public float fontsizePortraitLvl;
	public float fontsizePortraitInfo;

	[Header("Arcade NewGame")]
	public Rect posArcadeNewGameInfo;
	public Rect posArcadeNewGameEnter;
	public Rect posArcadeNewGameButton;

	public Rect posMessageWindow;
	public float heightMessageHeader;
	public Vector2 posMessageText;
	public float heightMessageButton;
	public float heightAcceptCounter;
	public float fontSizeHeaderText;
	public float fontSizeStandardText;
	public Color colorStandardText;
	private Rect rectArcadeNewGameInfo;
	private Rect rectArcadeNewGameEnter;
	private Rect rectArcadeNewGameButton;
	private Rect rectBtGPGsign;
	private Rect rectMessageWindow;
	private Rect rectMessageHeader;
	private Rect rectMessageText;
	private Rect rectLink1Text;
	private Rect rectLink1Button;
	private Rect rectLink2Text;
	private Rect rectLink2Button;
	private Rect rectLink3Text;
	private Rect rectLink3Button;
	public Vector2 posLink1Text;
	public Vector2 posLink1Button;
	public Vector2 posLink2Text;
	public Vector2 posLink2Button;
	public Vector2 posLink3Text;
	public Vector2 posLink3Button;
	public float fontSizeLinkText;
	private Rect rectMessageButton;
	private Rect rectAcceptCounter;

	private bool noGameSettingsFound;

	[Header("Data")]
	public GameSettings gameSettings;
	public GameSettings cloudSettings;
	public GameSettings localSettings;
	public List<ArcadeData> localPlayerData;
	public List<ArcadeData> cloudPlayerData;
	public StoryData stashData;
	public StoryData localStashData;
	public StoryData cloudStashData;
	/// <summary>
	/// Set by the notice's agree button and by the sign-in button. While true, Update does nothing
	/// but data loading and OnGUI shows the loading overlay, until a loader clears it at its end.
	/// </summary>
	public bool setupDataFirstStart;
	/// <summary>
	/// Set by SkipIntro when the scene is re-entered from a game. Update consumes it once to reload
	/// local data without the loading coroutines.
	/// </summary>
	public bool setupDataStartMenu;
	/// <summary>
	/// Together with cloudPlayerDataCount, these gate LoadWithCloudData. The sign-in button resets
	/// both to false before calling SignIn.
	/// </summary>
	public bool loadDataSettingsCompleted;
	public bool loadDataStashCompleted;
	private float loadDataStartTime;
	/// <summary>
	/// True while a loader coroutine runs. It stops Update from starting a second loader and hides
	/// the loading overlay's skip button.
	/// </summary>
	private bool loadDataPending;
	public bool gpgSignedIn;
	public string gpgLocalUserName;
	/// <summary>
	/// Highest level implied by any slot's spent stat points, spent skill points or level, computed
	/// in ComparePlayerData. The loaders use it to rebuild soulpoints when none are recorded.
	/// </summary>
	private int minLevelCap;
	/// <summary>
	/// Status text shown in the loading overlay; the loaders update it between yields.
	/// </summary>
	public string loadDataMessage;

	/// <summary>
	/// Languages with a file available, in picker order; languageIndex points into it and into the
	/// two parallel arrays above.
	/// </summary>
	private List<SystemLanguage> availableLanguages;
	private int languageIndex;
	private SystemLanguage selectedLanguage;
	private bool editLanguage;

	/// <summary>
	/// Mode chosen in the mode dialog; it starts at the enum's first value and persists between
	/// openings of the dialog.
	/// </summary>
	private eArcadeMode selectedArcadeMode;

	/// <summary>
	/// Set by ComparePlayerData when any slot is from a version at or below the reset threshold;
	/// OnGUI then shows the reset notice on top of the menu.
	/// </summary>
	private bool versionReset;

	/// <summary>
	/// Master switch for the start-menu buttons. It is cleared when the highscore table, the mode
	/// dialog or the reset notice opens; the dialog's buttons and the notice's agree button set it
	/// again.
	/// </summary>
	public bool guiButtonsActive;

	/// <summary>
	/// Saves only when the app goes to the background (state true) and settings exist.
	/// CheckGameSettings first repairs any array whose length no longer matches its enum.
	/// </summary>
	private void OnApplicationPause(bool state){
		if (state && gameSettings != null) {
			gameSettings = CheckGameSettings (gameSettings);
			FileIO.SaveGameSettings (gameSettings);
		}
	}

	/// <summary>
	/// No null check is needed here: CheckGameSettings turns a null into fresh defaults, so
	/// quitting before any load writes default settings.
	/// </summary>
	private void OnApplicationQuit(){
		gameSettings = CheckGameSettings (gameSettings);
		FileIO.SaveGameSettings (gameSettings);
	}

    /// <summary>
    /// Subscribed here and removed in OnDisable, so a disabled object gets no low-memory callbacks.
    /// </summary>
    private void OnEnable() {
        Application.lowMemory += OnLowMemory;
    }

    private void OnDisable() {
        Application.lowMemory -= OnLowMemory;
    }

    /// <summary>
    /// Shows the warning in red in the on-screen log and also writes it to the console.
    /// </summary>
    private void OnLowMemory() {
        AddMessagePrompt("Low Memory warning!",true);
        Debug.Log("Low Memory warning!");

    }

	/// <summary>
	/// Switches the quality level only when it differs, so the expensive-changes path of
	/// SetQualityLevel is skipped when nothing would change.
	/// </summary>
	private void SetGraphicsQuality (int quality){
		if(QualitySettings.GetQualityLevel() != quality){
			QualitySettings.SetQualityLevel(quality,true);
		}
	}


	/// <summary>
	/// Reads every menu string from the current Localization table. On the first session it runs
	/// after LoadLanguage has parsed the chosen file; otherwise it uses whatever table is already
	/// loaded.
	/// </summary>
	private void TranslateKeywords(){
		keyword = new Key ();
		keyword.defaultNameGPG = Localization.Translate ("startcontrol.defaultNameGPG");	
		keyword.loadSettings	= Localization.Translate ("startcontrol.loadSettings");
		keyword.loadedSettings	= Localization.Translate ("startcontrol.loadedSettings");
		keyword.loadStash		= Localization.Translate ("startcontrol.loadStash");
		keyword.loadedStash		= Localization.Translate ("startcontrol.loadedStash");
		keyword.loadPlayer		= Localization.Translate ("startcontrol.loadPlayer");
		keyword.finalizing		= Localization.Translate ("startcontrol.finalizing");
		keyword.defaultNewPlName= Localization.Translate ("startcontrol.defaultNewPlayerName");
		keyword.eaHeader 		= Localization.Translate ("startcontrol.earlyAccess.header");
		keyword.eaText 			= Localization.Translate ("startcontrol.earlyAccess.text");
		keyword.youtubeText 	= Localization.Translate ("startcontrol.youtube.text");
		keyword.discordText 	= Localization.Translate ("startcontrol.discord.text");
		keyword.eaVersion		= Localization.Translate ("startcontrol.earlyAccess.version");
		keyword.levelCap		= Localization.Translate ("startcontrol.levelCap");
		keyword.maxedOut		= Localization.Translate ("startcontrol.maxedOut");
		keyword.soulpoints		= Localization.Translate ("startcontrol.soulpoints");
		keyword.levelShort 		= Localization.Translate ("startcontrol.level.short");
		keyword.stage 			= Localization.Translate ("startcontrol.stage");
		keyword.finalStageName 	= Localization.Translate ("startcontrol.finalStage.name");
		keyword.holdToDelete 	= Localization.Translate ("startcontrol.holdToDelete");
		keyword.noSaveGames 	= Localization.Translate ("startcontrol.noSaveGames");
		keyword.portraitPlay 	= Localization.Translate ("startcontrol.portrait.play");
		keyword.portraitLevel 	= Localization.Translate ("startcontrol.portrait.level");
		keyword.startNew 		= Localization.Translate ("startcontrol.toStartNewGameType");
		keyword.slotsFull 		= Localization.Translate ("startcontrol.slotsFullText");
		keyword.nameText 		= Localization.Translate ("startcontrol.name");
		keyword.rushName 		= Localization.Translate ("startcontrol.mode.arcade_rush.name");
		keyword.arenaName 		= Localization.Translate ("startcontrol.mode.arcade_arena.name");
		keyword.defendName 		= Localization.Translate ("startcontrol.mode.arcade_defend.name");
		keyword.modeRushUnderline 		= Localization.Translate ("startcontrol.mode.arcade_rush.underline");
		keyword.modeArenaUnderline 		= Localization.Translate ("startcontrol.mode.arcade_arena.underline");
		keyword.modeDefenseUnderline 	= Localization.Translate ("startcontrol.mode.arcade_defend.underline");
		keyword.modeArcadeStart 		= Localization.Translate ("startcontrol.mode.arcade.start");
		keyword.modeArenaImpossible 	= Localization.Translate ("startcontrol.mode.arcade_arena.impossible");
		keyword.modeArenaImpossibleReset	= Localization.Translate ("startcontrol.mode.arcade_arena.impossible2");
		keyword.modeDefendImpossible 	= Localization.Translate ("startcontrol.mode.arcade_defend.impossible");
		keyword.vipMember 				= Localization.Translate ("startcontrol.vipMember");
		keyword.msg_playerReset00  		= Localization.Translate ("message.playerReset.00");
		keyword.msg_playerReset01  		= Localization.Translate ("message.playerReset.03");

        

    }
	                 


	/// <summary>
	/// Order matters here. CalculateAspectRatio must set boxSideDiv before InitGUI derives boxSide
	/// from it, and settings must be loaded before the language, quality and mute state are read
	/// from them.
	/// </summary>
	private void Start () {
		hiscoreControl = FindObjectOfType<HighScoreControl>();
		hiscoreControl.Initialize();

		messagePrompter = new List<string>();
		CalculateAspectRatio ();

		guiButtonsActive = true;

		gameSettings = FileIO.LoadGameSettings ();
		if (gameSettings == null) {
			gameSettings = CreateDefaultGameSettings ();
		} else {
			// If the earned game soulpoints sum to a negative total, the whole list is discarded.
			// For example, entries 50 and -80 sum to -30, so both are cleared.
			if (gameSettings.spEarned.game!=null){
				if (gameSettings.spEarned.game.Count > 0){
					int sum = 0;
					foreach (int x in gameSettings.spEarned.game){
						sum += x;
					}
					if (sum < 0){
						gameSettings.spEarned.game.Clear();
					}
				}
			}
			// A negative offset is raised to 0. The repaired settings are saved at once.
			if (gameSettings.spEarned.spOffset < 0){
				gameSettings.spEarned.spOffset = 0;
			}

			FileIO.SaveGameSettings (gameSettings,false);
		}
		selectedLanguage = gameSettings.selectedLanguage;
		SetGraphicsQuality (gameSettings.graphicsQuality);


		// The delete button starts in its released look; Update and OnGUI swap it while it is
		// held.
		texDelButton = texBtDeleteOff;
		goLoadingScreen.SetActive (false);
		goLoading.SetActive (false);

		deleteModeDuration = 2.0f;

		InitGUI ();

		// Two sources are added at runtime. Music loops through mixerMusic, and interface sounds
		// play through mixerUI. The exposed mixer parameters are set to 0 for master and -10 for
		// music and UI.
		thisAudioMusic = this.gameObject.AddComponent<AudioSource> ();
		thisAudioMusic.loop = true;
		thisAudioMusic.clip = musicClip;
		thisAudioMusic.outputAudioMixerGroup = mixerMusic;
		mixerMaster.audioMixer.SetFloat ("VolumeMaster", 0);

		thisAudioMusic.outputAudioMixerGroup.audioMixer.SetFloat ("VolumeMusic", -10);
		thisAudioInterface = this.gameObject.AddComponent<AudioSource> ();
		thisAudioInterface.outputAudioMixerGroup = mixerUI;
		thisAudioInterface.outputAudioMixerGroup.audioMixer.SetFloat ("VolumeUI", -10);

		// Music starts paused if either master or music is muted. audioMuted also silences
		// PlaySfx.
		if (gameSettings.audioMute [(int)eAudioMixerType.Master] || gameSettings.audioMute [(int)eAudioMixerType.Music]) {
			thisAudioMusic.Pause ();
			audioMuted = true;
		}

		// An object named "SHOP" survives scene loads through DontDestroyOnLoad. Finding it means
		// the scene was re-entered from a game, so the intro is skipped and Update reloads data
		// through setupDataStartMenu.
		if(GameObject.Find("SHOP")){
			firstSession = false;
			SkipIntro();
		}else{
			// The language list must exist before languageIndex is looked up, and before OnGUI
			// draws the intro picker.
			availableLanguages = FileIO.GetAvailableLanguages();
			languageIndex = GetIndexFromLanguage(selectedLanguage);

			firstSession = true;
			// The manager objects are created only on the first session and kept across scenes,
			// which is what the "SHOP" check above relies on later.
			GameObject goGPGS = Instantiate(goGPGSManager);
			goGPGS.name = "GPG";
			DontDestroyOnLoad(goGPGS.gameObject);
			AddMessagePrompt("gpg instantiated");

			GameObject goShop = Instantiate(prefabShop);
			goShop.name = "SHOP";
			DontDestroyOnLoad(goShop.gameObject);
			AddMessagePrompt("shop instantiated");

			// The purchase object is created 0.6 s later by the coroutine, not in this frame.
			StartCoroutine(InstantiateIAP());
			guiIntro = true;
			FindObjectOfType<CameraPilot>().StartFlight();
			if(!audioMuted){
				thisAudioMusic.Play();
			}
			// Starts the 3 s delay before OnGUI offers the skip button.
			camflightStartTime = Time.time;
		}
	}

	
	/// <summary>
	/// Linear search through availableLanguages. A language that is not listed is logged and maps
	/// to 0, so the picker then shows the first entry.
	/// </summary>
	private int GetIndexFromLanguage(SystemLanguage language){

		for (int i=0; i<availableLanguages.Count;i++) {
			if(language == availableLanguages[i]){
				return i;
			}
		}
		Debug.Log("Error: cannot find index for " + language.ToString());
		return 0;
	}

	/// <summary>
	/// Chooses which settings to keep. Cloud settings count only when the user is signed in, both
	/// soulpoint lists exist and the cloud record says alreadyPlayed. Then the side with more
	/// soulpoints (game plus vid1) wins. Without usable cloud settings, local settings are used if
	/// they pass the same checks; otherwise new defaults are created.
	/// </summary>
	private GameSettings CompareSettingsData(){
		Debug.Log("Compare GameSettings:");
		bool checkCloudSettings=false;
		if (Social.localUser.authenticated && cloudSettings != null){
			if (cloudSettings.spEarned.game != null && cloudSettings.spEarned.vid1 != null){
				if (cloudSettings.alreadyPlayed == true){
					checkCloudSettings = true;
				}
			}
		}
		if(checkCloudSettings){
			if(localSettings != null){
				int cloudSoulpoints = 0;
				foreach(int x in cloudSettings.spEarned.game){
					cloudSoulpoints += x;
				}
				foreach(int x in cloudSettings.spEarned.vid1){
					cloudSoulpoints += x;
				}
				int localSoulpoints = 0;
				if(localSettings.spEarned.game != null){
					foreach(int x in localSettings.spEarned.game){
						localSoulpoints += x;
					}
				}
				if(localSettings.spEarned.vid1 != null){
					foreach(int x in localSettings.spEarned.vid1){
						localSoulpoints += x;
					}
				}
				// A tie goes to the local copy. For example, local 150 and cloud 150 keep local,
				// while local 120 and cloud 150 take the cloud.
				if(localSoulpoints < cloudSoulpoints){
					Debug.Log("use cloud GameSettings (Soulpoints " + cloudSoulpoints +":"+ localSoulpoints +")");
					return cloudSettings;
				}else{
					Debug.Log("use local GameSettings (Soulpoints " + localSoulpoints +":"+ cloudSoulpoints +")");
					return localSettings;
				}
			}else{
				Debug.Log("use cloud GameSettings (no local)");
				return cloudSettings;
			}
		}else{
			if (localSettings!=null && localSettings.spEarned.game != null && localSettings.spEarned.vid1 != null){
				if (localSettings.alreadyPlayed == true){
					Debug.Log("use local GameSettings (no cloud)");
					return localSettings;
				}
			}
		}
		Debug.Log("create new GameSettings (no cloud/local)");
		return CreateDefaultGameSettings();
	}

	/// <summary>
	/// Counts items as the sum of each inner list's Count. A local stash with a non-null item list
	/// is returned whatever the cloud holds. The cloud count matters only when the local stash is
	/// missing: then any cloud items win, and zero items leads to a new empty stash.
	/// </summary>
	private StoryData CompareStashData(){
		Debug.Log("Compare StashData:");
		int cloudItems = 0;
		if (Social.localUser.authenticated && cloudStashData != null && cloudStashData.inventoryItem != null){
			for (int i=0; i<cloudStashData.inventoryItem.Count; i++){
				cloudItems += cloudStashData.inventoryItem[i].Count;
			}
			Debug.Log("cloudStash: " + cloudItems + " Items)");
		}
		int localItems = 0;
		if (localStashData != null && localStashData.inventoryItem != null){
			for (int i=0; i<localStashData.inventoryItem.Count; i++){
				localItems += localStashData.inventoryItem[i].Count;
			}
			Debug.Log("use localStash: " + localItems + " Items)");
			return localStashData;
		}else{
			Debug.Log("NO LOCAL STASHDATA FOUND !!" + localPlayerData.Count);
			if(cloudItems + localItems > 0 ){
				if(cloudItems > localItems ){
					Debug.Log("use cloud StashData");
					return cloudStashData;
				}else if(cloudItems <= localItems ){
					Debug.Log("use local StashData");
					return localStashData;
				}
			}
		}
		Debug.Log("no StashData avaliable, create empty StashData");
		return CreateEmptyStashData();
	}

	private int GetIntFromVersion(string versionString){
		versionString = versionString.Substring(2);
		int major = 10000*int.Parse(versionString.Substring(0,1));
		versionString = versionString.Substring(2);
		int minor = 100*int.Parse( versionString.Substring(0,versionString.IndexOf(".")));
		versionString = versionString.Substring(versionString.IndexOf(".")+1);
		int patch = int.Parse(versionString);
		return major + minor + patch;
	}

	/// <summary>
	/// Merges local and cloud player slots into localPlayerData, then checks, repairs and saves
	/// each slot, raises gameSettings.difficultyLimit, and computes minLevelCap. The loaders call
	/// it after loading local slots and before building pin-ups.
	/// </summary>
	private void ComparePlayerData(){
		Debug.Log("Compare PlayerData:");
		if (localPlayerData != null && localPlayerData.Count>0){
			// Walks backwards, so RemoveAt does not shift an entry past the loop and skip it.
			for(int i= localPlayerData.Count-1;i>=0;i--){
				if(localPlayerData[i]==null || String.IsNullOrEmpty(localPlayerData[i].player_name)){
					localPlayerData.RemoveAt(i);
				}
			}
			Debug.Log("local PlayerData.Count: " + localPlayerData.Count);
		}else{
			Debug.Log("NO LOCAL PLAYERDATA FOUND !!" + localPlayerData.Count);
			localPlayerData = new List<ArcadeData>();
		}
			
		// Cloud slots are used only while signed in; otherwise the cloud list is replaced with an
		// empty one, so the merge below does nothing.
		if(Social.localUser.authenticated&&cloudPlayerData!=null && cloudPlayerData.Count>0){
			for(int i= cloudPlayerData.Count-1;i>=0;i--){
				if(cloudPlayerData[i]==null || String.IsNullOrEmpty(cloudPlayerData[i].player_name)){
					cloudPlayerData.RemoveAt(i);
				}
			}
			Debug.Log("cloud PlayerData.Count: " + cloudPlayerData.Count);
		}else{
			cloudPlayerData = new List<ArcadeData>();
		}

		// With no local slots, the cloud list is adopted as is. When both exist, slots are matched
		// by exact name.
		if(localPlayerData.Count==0 && cloudPlayerData.Count > 0){
			localPlayerData = cloudPlayerData;
		}else if( localPlayerData.Count>0 && cloudPlayerData.Count > 0){
			List<ArcadeData> tobeAdded = new List<ArcadeData>();
			for(int j=0; j<cloudPlayerData.Count;j++){
				bool playerFound = false;
				for(int i=0; i<localPlayerData.Count;i++){
					if(localPlayerData[i].player_name==cloudPlayerData[j].player_name){
						playerFound = true;
						// The copy with more experience wins; on equal experience the local slot
						// is kept.
						if(cloudPlayerData[j].player_exp > localPlayerData[i].player_exp){
							localPlayerData[i] = cloudPlayerData[j];
						}
					}
				}
				if(playerFound == false){
					tobeAdded.Add(cloudPlayerData[j]);
				}
			}
			// Cloud-only slots are appended only while fewer than 10 slots exist. Any beyond that
			// are dropped, matching the 10 rows the menu draws.
			foreach(ArcadeData x in tobeAdded){
				if(localPlayerData.Count<10){
					localPlayerData.Add(x);
				}
			}
		}
			
		// get level cap:
		minLevelCap=0;
		// Sorting first fixes the slot order, and CreatePinUps relies on the same order when it
		// builds the images.
		if (localPlayerData.Count > 0) {
			sortPlayerDataList(localPlayerData);
			bool saveSettings = false;
			foreach(ArcadeData player in localPlayerData){
				// A slot that is above the max level, has more than max gold, or has less
				// experience than the table entry for its level is overwritten with fixed low
				// values and logged as an error. SaveArcadeGame below writes the change to disk.
				if(player.player_lvl>basePlayerStats.PlayerMaxLevel ||
					player.gold>basePlayerStats.maxGold ||
					player.player_exp<basePlayerStats.experience[player.player_lvl-1]
				){
					player.setresHex=666.ToString("X");
					player.difficulty=eGameDifficulty.Atrium;
					player.stageIndex=2;
					player.player_lvl=2;
					player.player_exp=666;
					player.player_statPointsAvaliable=0;
					player.player_str=0;
					player.player_dex=0;
					player.player_vit=0;
					player.player_spi=0;
					player.player_skillPointsAvaliable=0;
					player.player_skillPointsUsed=0;
					player.gold=666;

				
					Debug.LogError("Invalid PlayerData.Exception: 666");
				}
				// The progress arrays grow to stageIndex + 1 entries when too short, then every
				// entry up to stageIndex is set true. For example, stageIndex 3 gives 4 true
				// entries; a longer array keeps its extra entries unchanged.
				if(player.stageCleared==null || player.stageCleared.Length<player.stageIndex+1){
					player.stageCleared = new bool[player.stageIndex +1];
				}
				if(player.bossKilled==null || player.bossKilled.Length<player.stageIndex+1){
					player.bossKilled = new bool[player.stageIndex +1];
				}
				for(int i=0; i<= player.stageIndex; i++){					
					player.stageCleared[i]=true;
					player.bossKilled[i]=true;
				}
				// The global limit rises to the highest difficulty any slot has reached.
				if(player.difficulty>gameSettings.difficultyLimit){
					saveSettings=true;
					gameSettings.difficultyLimit=player.difficulty;
				}
				// A slot at stageIndex 11 also raises the limit one step: Atrium on an Atrium
				// limit becomes Purgatory, and Purgatory becomes Inferno unless the limit is
				// already Inferno or above.
				if(player.stageIndex==11){
					if(player.difficulty==eGameDifficulty.Atrium && gameSettings.difficultyLimit== eGameDifficulty.Atrium){
						saveSettings=true;
						gameSettings.difficultyLimit= eGameDifficulty.Purgatory;
					}else if(player.difficulty==eGameDifficulty.Purgatory && gameSettings.difficultyLimit< eGameDifficulty.Inferno){
						saveSettings=true;
						gameSettings.difficultyLimit= eGameDifficulty.Inferno;
					}
				}
				// Slots from versions at or below 10820 get the reset notice. Their four arena
				// fields are rewritten as encoded zeros, getReset blocks arena mode for them, and
				// menu buttons stay off until the notice is agreed.
				int playerVersion=GetIntFromVersion(player.version);
				if(playerVersion <= 10820){					
					versionReset = true;
				}
				if(playerVersion <= 10820){
					player.getReset=true;
					guiButtonsActive=false;
					Debug.Log("Reset Arena Scores");
					player.a_hSc = Encrypt(0,1234,4321);
					player.a_hSt = Encrypt(0,1253,1234);
					player.a_sSc = Encrypt(0,2584,3698);
					player.a_sSt = Encrypt(0,2814,6377);
					saveSettings=true;
				}else{
					player.getReset=false;
				}
				// Every slot is saved on each pass, including ones that needed no repair.
				FileIO.SaveArcadeGame(player);
				// The level cap is the largest of the levels implied by points spent. For example,
				// with 5 stat points per level, 40 spent points give 40/5 + 2 = 10; integer
				// division drops any remainder.
				int statPoints = player.player_str+player.player_dex+player.player_vit+player.player_spi;
				if(minLevelCap<(statPoints/basePlayerStats.statPointPerLevel)+2){
					minLevelCap=(statPoints/basePlayerStats.statPointPerLevel)+2;
				}
				if(minLevelCap<(player.player_skillPointsUsed/basePlayerStats.skillPointPerLevel)+2){
					minLevelCap=(player.player_skillPointsUsed/basePlayerStats.skillPointPerLevel)+2;
				}
				// The slot's own level counts only when it is within the allowed maximum.
				if(minLevelCap<(player.player_lvl)&&player.player_lvl<=basePlayerStats.PlayerMaxLevel){
					minLevelCap=player.player_lvl;
				}
			}
			if(saveSettings){
				FileIO.SaveGameSettings (gameSettings);
			}
		}
	}

	/// <summary>
	/// Returns the index of the first slot named playerName. It returns 0 when the name is not
	/// found, when the list is empty, or when no game was played yet.
	/// </summary>
	private int GetPlayerDataListIndexForLastGame(string playerName){
		if (localPlayerData != null && localPlayerData.Count>0){
			for(int i= 0;i<localPlayerData.Count;i++){
				if(localPlayerData[i].player_name==playerName){
					return i;
				}
			}
		}
		return 0;
	}
		
	/// <summary>
	/// Runs one branch per frame in priority order: the open shop blocks everything, then
	/// first-start loading, then the one-time reload after a game, then the info overlay, a pending
	/// game start, and finally slot deletion and menu clicks.
	/// </summary>
	private void Update () {
		if (shopControl != null && shopControl.isActive) {
			return;
		}
		// The cloud loader waits for both cloud flags, for cloudPlayerDataCount to reach 0 and for
		// no loader to be running. Without an initialised Advertisement, the local loader starts
		// instead. In both cases the rest of Update is skipped.
		if (setupDataFirstStart) {
			if (Advertisement.isInitialized) {
				if (loadDataSettingsCompleted && loadDataStashCompleted && cloudPlayerDataCount == 0 &&  !loadDataPending) {
					StartCoroutine(LoadWithCloudData());
				}
			}else{
				if(!loadDataPending){
					StartCoroutine(LoadLocalData());
				}
			}
			return;
		}

		// Return path from a game. Settings are reloaded, repaired and saved, and slots and
		// pin-ups are rebuilt from disk. No cloud merge happens here.
		if (setupDataStartMenu) {
            Debug.Log("####################");
            Debug.Log("Return to StartMenue " + Application.version +", on " + DateTime.Now);
            setupDataStartMenu = false;
			// using local data:
			gameSettings = FileIO.LoadGameSettings ();
			if (gameSettings == null) {
				Debug.Log ("local GameSettings NOT found");
				gameSettings = CreateDefaultGameSettings ();
			} else {
				gameSettings = CheckGameSettings (gameSettings);
			}
			// The gift timers must be updated after CheckGameSettings has made sure showAdLastTime
			// has the right length.
			UpdateFreeGiftDate();
			FileIO.SaveGameSettings (gameSettings);

			// player data:
			localPlayerData = new List<ArcadeData>();
			localPlayerData.AddRange(FileIO.LoadAllArcadeGames());
			if (localPlayerData == null || localPlayerData.Count == 0) {
				Debug.Log ("local PlayerData NOT found");
			}




			// CreatePinUps also sorts localPlayerData, so the selection index computed below
			// points into the sorted order.
			arcadePinUp = CreatePinUps (localPlayerData);

			shopControl = FindObjectOfType<GUI_shop>();
			shopControl.Initialize(gameSettings,boxSideDiv);

			// check for last settings:
			selectionIndexArcade = GetPlayerDataListIndexForLastGame(gameSettings.lastGamePlayed);
			guiStartMenuActive = true;
			// use cloud data:
			if(Social.localUser.authenticated){
				// When signed in, settings, the stash and every slot are saved again through
				// FileIO and the user name is taken for the menu.
				gpgSignedIn = true;
				gpgLocalUserName = Social.localUser.userName;
				FileIO.SaveGameSettings(gameSettings);
				FileIO.SaveStash(FileIO.LoadStash());

				foreach(ArcadeData x in localPlayerData){
					FileIO.SaveArcadeGame(x);
				}

			}else{
				Debug.Log("not signed in to GooglePlayGames");
			}
		}

		// if active show only info gui
		if (infoActive) {
			// Any mouse release closes the info overlay; nothing else is handled that frame.
			if (Input.GetMouseButtonUp (0)) {
				infoActive = false;
			}
		} else {
			//load game input:

			if (startGameMode) {
				// Gives the press more than 0.1 s before the menu is hidden and the game scene is
				// loaded.
				if (Time.time - timestamp > 0.1f){
					startGameMode = false;
					guiStartMenuActive = false;
					goLoadingScreen.SetActive (true);
					goLoading.SetActive (true);
					gameSettings.gameToPlay = selectedArcadePlayer;
					FileIO.SaveGameSettings (gameSettings);
					StartCoroutine (asyncLoad ("game"));				
				}
			} else {
				//delete:
				if (deleteModeActive) {
					// The hold lasted the full duration. The save file and pin-up are deleted, the
					// same index is removed from both lists so they stay aligned, and the
					// selection goes back to the first slot.
					if (Time.time - deleteModeStartTime > deleteModeDuration) {
						texDelButton = texBtDeleteOff;
						deleteModeActive = false;
						FileIO.DeleteFileData(localPlayerData[selectionIndexArcade].player_name+".hgp",true);
						FileIO.DeletePinUp(localPlayerData[selectionIndexArcade].player_name);
						localPlayerData.RemoveAt(selectionIndexArcade);
						arcadePinUp.RemoveAt(selectionIndexArcade);
						selectionIndexArcade=0;
						
						thisAudioInterface.clip = deleteGame;
						thisAudioInterface.Play();
					} else if (Input.GetMouseButtonUp (0)) {
						texDelButton = texBtDeleteOff;
						deleteModeActive = false;
					}
				} else if (Input.GetMouseButtonDown (0) && guiStartMenuActive && guiButtonsActive) {
					// A press on the delete button starts the hold timer, but only when at least
					// one slot exists.
					if (rectDeleteButton.Contains(mousePosGUI()) && localPlayerData != null && localPlayerData.Count > 0) {
						deleteModeActive = true;
						deleteModeStartTime = Time.time;
						texDelButton = texBtDeleteOn;
						thisAudioInterface.clip = buttonClick;
						thisAudioInterface.Play();
					}else if(new Rect(Screen.width-boxSide,0, boxSide,boxSide).Contains(mousePosGUI())){
						infoActive = true;
					}
				}
			}

		}
	}

	/// <summary>
	/// Resets the two free-gift counters after 12 hours. For example, a soulpoint gift last shown
	/// at 08:00 becomes available again after 20:00. An array longer than 2 is treated as an older
	/// layout: it is replaced, and both counters reset at once.
	/// </summary>
	private void UpdateFreeGiftDate() {
		if(gameSettings.showAdLastTime.Length > 2){
			// legacy
			gameSettings.showAdLastTime = new DateTime[2];
			gameSettings.showAdLastTime[0] = DateTime.Now;
			gameSettings.showAdLastTime[1] = DateTime.Now;
			gameSettings.freeSoulpointsIndex=0;
			gameSettings.freeTreasureIndex=0;
		} else {
			if(gameSettings.freeSoulpointsIndex>0 && DateTime.Now > gameSettings.showAdLastTime[0].AddHours(12)){
				gameSettings.freeSoulpointsIndex=0;
			}
			if(gameSettings.freeTreasureIndex>0 && DateTime.Now > gameSettings.showAdLastTime[1].AddHours(12)){
				gameSettings.freeTreasureIndex=0;
			}
		}
	}
	
	/// <summary>
	/// Sums the game and vid1 lists; vid2 is not counted. Null settings or null lists add nothing,
	/// so the result can be 0.
	/// </summary>
	private int GetSoulpointsFromSettingsData(GameSettings data){
		int soulpoints = 0;
		if(data!=null){
			if (data.spEarned.game != null){
				foreach(int x in data.spEarned.game){
					soulpoints += x;
				}
			}
			if (data.spEarned.vid1 != null){
				foreach(int x in data.spEarned.vid1){
					soulpoints += x;
				}
			}
		}
		return soulpoints;
	}

	/// <summary>
	/// Loads everything from local files only. A yield follows each step so the loading overlay can
	/// repaint with the new loadDataMessage between slow file reads.
	/// </summary>
	private IEnumerator LoadLocalData(){
		Debug.Log("###########################");
		Debug.Log("First Start (not signed in or offline)");
		// This fixed text shows only until the first yield, after which the keyword messages
		// replace it.
		loadDataMessage = "Cannot connected to GooglePlayGames";
		loadDataPending = true;

		yield return null;
		// using local data:
		loadDataMessage = keyword.loadSettings;
		gameSettings = FileIO.LoadGameSettings ();
		yield return null;

		// Missing settings become defaults; existing ones are repaired. The soulpoint totals
		// before and after are logged for comparison.
		if (gameSettings == null) {
			gameSettings = CreateDefaultGameSettings ();
			Debug.Log("local GameSettings NOT found, create default");
		} else {
            Debug.Log("local GameSettings before Check: " + GetSoulpointsFromSettingsData(gameSettings) + " soulpoints");
            gameSettings = CheckGameSettings (gameSettings);
            Debug.Log("local GameSettings after Check: " + GetSoulpointsFromSettingsData(gameSettings) + " soulpoints");

        }
        // Must follow CheckGameSettings, because it reads showAdLastTime[0] and [1].
        UpdateFreeGiftDate();
		FileIO.SaveGameSettings (gameSettings);
		loadDataMessage = keyword.loadedSettings;
		yield return null;

		loadDataMessage = keyword.loadStash;
		stashData = FileIO.LoadStash();
		yield return null;
		// A missing stash becomes an empty one, and it is saved either way.
		if(stashData==null){
			stashData = CreateEmptyStashData();
			Debug.Log("local StashData NOT found, create default");
		}
		FileIO.SaveStash(stashData);
		loadDataMessage = keyword.loadedStash;
		yield return null;

		loadDataMessage = keyword.loadPlayer;
		yield return null;
		shopControl = FindObjectOfType<GUI_shop>();
		localPlayerData = new List<ArcadeData>();
		localPlayerData.AddRange(FileIO.LoadAllArcadeGames());

		yield return null;
		// Merges and repairs slots. With no cloud data loaded, this only filters, checks and saves
		// the local slots.
		ComparePlayerData();
		yield return null;

		if (localPlayerData != null && localPlayerData.Count>0){
			Debug.Log("PlayerData found: " + localPlayerData.Count + ", with minLevelCap: " + minLevelCap);
			gameSettings.alreadyPlayed = true;
			// Rebuilds soulpoints only when none were earned in game and minLevelCap is between 9
			// and 99. For example, slots implying level 20 add a single entry of
			// GetSoulpointsFromLevelCap(20).
			if(gameSettings.spEarned.game.Count == 0 && minLevelCap>8 && minLevelCap<=99){
				Debug.Log("fix soulpoints from minLevelCap: "+minLevelCap);
				int newSoulpoints = shopControl.GetSoulpointsFromLevelCap(minLevelCap);
				gameSettings.spEarned.game.Add(newSoulpoints);
				Debug.Log("soulpoints recovered: "+newSoulpoints);
			}
			Debug.Log("create PinUps");
			arcadePinUp = CreatePinUps (localPlayerData);
			// check for last settings:
			selectionIndexArcade = GetPlayerDataListIndexForLastGame(gameSettings.lastGamePlayed);
			yield return null;
		}else{
			Debug.Log("PlayerData NOT found");
        }
		// The shop is initialised even when no slots exist, because OnGUI calls shopControl on the
		// start menu.
		shopControl.Initialize(gameSettings,boxSideDiv);
		loadDataMessage = keyword.finalizing;
		yield return null;
		// Clearing setupDataFirstStart stops Update from calling a loader again, and clearing
		// loadDataPending re-enables the overlay's skip button on any later sign-in.
		guiStartMenuActive = true;
		setupDataFirstStart = false;
		loadDataPending = false;
		// alreadyPlayed is still false only when no slot was found, so this event marks a fresh
		// install.
		if (!gameSettings.alreadyPlayed) {
				Analytics.CustomEvent ("defloration");
		}
        Debug.Log("load local Data completed");
	}

	/// <summary>
	/// Same steps as LoadLocalData, but settings and stash are chosen by comparing local data with
	/// cloudSettings, cloudStashData and cloudPlayerData, which must already be filled when Update
	/// starts this coroutine.
	/// </summary>
	private IEnumerator LoadWithCloudData(){
		Debug.Log("###########################");
		Debug.Log("First Start (signed in or online)");
						loadDataPending = true;
						loadDataMessage = keyword.loadSettings;
						localSettings = FileIO.LoadGameSettings ();
						yield return null;


				// CompareSettingsData returns cloud, local or default settings, which are then
				// repaired and saved locally.
				gameSettings = CompareSettingsData();
				yield return null;
				if(gameSettings!=null){
					gameSettings = CheckGameSettings (gameSettings);
					FileIO.SaveGameSettings(gameSettings);
					loadDataMessage = keyword.loadedSettings;	
                    Debug.Log("GameSettings: " + GetSoulpointsFromSettingsData(gameSettings) + " soulpoints");

                }else{
					loadDataMessage = "gamesettings not found";
				}



                UpdateFreeGiftDate();
				yield return null;

				loadDataMessage = keyword.loadStash;
				yield return null;
				// The local stash is read here so CompareStashData can weigh it against the cloud
				// copy; the winner is saved locally.
				localStashData = FileIO.LoadStash();		
				yield return null;

				stashData = CompareStashData();
				yield return null;

				if(stashData!=null){
					FileIO.SaveStash(stashData);
				}
						
				loadDataMessage = keyword.loadPlayer;
				yield return null;

				shopControl = FindObjectOfType<GUI_shop>();
				localPlayerData = new List<ArcadeData>();
				localPlayerData.AddRange(FileIO.LoadAllArcadeGames());
				yield return null;
				// Cloud slots are merged in by name, keeping higher experience, then each slot is
				// checked and saved.
				ComparePlayerData();
				yield return null;
				
						if (localPlayerData != null && localPlayerData.Count>0){
							Debug.Log("PlayerData found: " + localPlayerData.Count + ", with minLevelCap: " + minLevelCap);
							gameSettings.alreadyPlayed = true;

							// Same soulpoint recovery as in LoadLocalData: one entry is added when
							// no game soulpoints exist and minLevelCap is 9 to 99.
							if(gameSettings.spEarned.game.Count == 0 && minLevelCap>8 && minLevelCap<=99){
								Debug.Log("fix soulpoints from minLevelCap: "+minLevelCap);
								int newSoulpoints = shopControl.GetSoulpointsFromLevelCap(minLevelCap);
								gameSettings.spEarned.game.Add(newSoulpoints);
								Debug.Log("soulpoints recovered: "+newSoulpoints);
							}
							arcadePinUp = CreatePinUps (localPlayerData);
							loadDataMessage = "player-pinups created";

							// check for last settings:
							selectionIndexArcade = GetPlayerDataListIndexForLastGame(gameSettings.lastGamePlayed);
							yield return null;
						}else{
							Debug.Log("PlayerData NOT found");
						}

						shopControl.Initialize(gameSettings,boxSideDiv);
				yield return null;



				// Shows the menu and ends loading. Update stops calling loaders once
				// setupDataFirstStart is false.
				guiStartMenuActive = true;
				setupDataFirstStart = false;
				loadDataPending = false;
				if(!gameSettings.alreadyPlayed){
						Analytics.CustomEvent("defloration");
					}

	}




	/// <summary>
	/// Converts the mouse position to GUI coordinates, whose y axis starts at the top. For example,
	/// a height of 1080 and a mouse y of 100 give 980.
	/// </summary>
	public Vector2 mousePosGUI(){
		return new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
	}

	/// <summary>
	/// Leaves the intro. The keyword strings load first, because the notice and menu read them. The
	/// new-name field starts at the default name, which keeps the new-game button disabled until it
	/// is changed.
	/// </summary>
	public void SkipIntro(){
		TranslateKeywords ();
		gpgLocalUserName = keyword.defaultNameGPG;
		guiIntro=false;
		selectedArcadePlayer = keyword.defaultNewPlName;
		FindObjectOfType<CameraPilot>().StopFlight();
		thisAudioMusic.clip = clipMenuLoop;
		if(!audioMuted){
			thisAudioMusic.Play();
		}

		// The first session shows the notice, whose agree button starts loading; a return from a
		// game goes straight to the menu reload in Update.
		if(firstSession){
			guiStatement = true;
			agreeStartTime = Time.time;
		}else{
			setupDataStartMenu = true;
			loadDataStartTime = Time.time;
		}





	}

    /// <summary>
    /// Adds a line to the on-screen log and restarts its 15 s display timer. A line equal to an
    /// existing one, ignoring its "§n" suffix, raises that count instead. For example, a second
    /// "shop instantiated" becomes "shop instantiated§2", and a third becomes "§3".
    /// </summary>
    public void AddMessagePrompt(string newText,bool warning=false)
    {
		if(warning){
			// The colour tag becomes part of the stored text, so a warning and a plain line with
			// the same words count separately.
			newText = "<color=#cc3300>"+newText+"</color>";
		}
		int messageIndex = -1;
		for(int m=0; m<messagePrompter.Count; m++){
			string messagePrompterString = messagePrompter[m];
			// Only a "§" after the first character counts as a suffix; a line starting with it is
			// compared whole.
			if(messagePrompterString.IndexOf("§")>0){
				messagePrompterString = messagePrompterString.Substring(0, messagePrompterString.IndexOf("§"));
			}
			if(messagePrompterString == newText){
				messageIndex = m;
				break;
			}
		}
        if (messageIndex < 0){
            messagePrompter.Add(newText);
        }else{
			string strMessage = messagePrompter[messageIndex];
			// A line without a count gets "§1" first, so the increment below always has a number
			// to parse.
			if(strMessage.IndexOf("§")<=0){
				strMessage = strMessage + "§1";
			}
			strMessage = strMessage.Substring(0, strMessage.IndexOf("§") + 1) + (int.Parse(strMessage.Substring(strMessage.IndexOf("§") + 1)) + 1);
			messagePrompter[messageIndex] = strMessage;
        }
        messagePrompterLastStartTime = Time.time;

    }

    /// <summary>
    /// Saves a changed language choice before loading it, so the next start opens in the same
    /// language.
    /// </summary>
    public void FinishIntro (){
		if(gameSettings.selectedLanguage!=selectedLanguage){
			gameSettings.selectedLanguage=selectedLanguage;
			FileIO.SaveGameSettings(gameSettings);
		}

		StartCoroutine(LoadLanguage());
	}

	/// <summary>
	/// Loads the chosen language file and falls back to English if that load reports an error. If
	/// both fail, nothing is parsed and the current table stays. SkipIntro runs in every case.
	/// </summary>
	IEnumerator LoadLanguage(){
		WWW www = new WWW(Localization.GetLanguagePath (selectedLanguage));
		yield return www;
		if (!string.IsNullOrEmpty(www.error)){
			www.Dispose();
			www = new WWW(Localization.GetLanguagePath (SystemLanguage.English));
			yield return www;
		}
		if(string.IsNullOrEmpty(www.error)){
			// Splits on both newline characters with empty entries removed, so CRLF files still
			// give one entry per line.
			Localization.ParseLocalization(www.text.Split(new char[]{'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries));
		}
		www.Dispose();

		SkipIntro();
	}

	/// <summary>
	/// Reverses Encrypt: it parses the hex text, subtracts add and divides by multi. For example,
	/// "10E1" with multi 1234 and add 4321 gives (4321 - 4321) / 1234 = 0. Null or empty text gives
	/// 0.
	/// </summary>
	int Decrypt(string value, int multi, int add){
		if (string.IsNullOrEmpty (value)) {
			return 0;
		} else {
			return (Int32.Parse (value,System.Globalization.NumberStyles.HexNumber)-add)/multi;
		}
	}

	/// <summary>
	/// Writes value * multi + add as uppercase hex. For example, 0 with multi 1234 and add 4321
	/// gives 4321, written "10E1". Every pair of constants used with Encrypt must match the pair
	/// given to Decrypt for that field.
	/// </summary>
	string Encrypt(int value,int multi,int add){
		return (((value*multi)+add).ToString ("X"));
	}

	/// <summary>
	/// Draws the layers in order, so later ones appear on top: intro, notice, loading overlay, mute
	/// button, start menu, reset notice, then mode dialog. The custom styles are shared, so each
	/// block sets its font sizes just before its labels.
	/// </summary>
	private void OnGUI () {
		GUI.skin = guiSkinIblis;
		GUI.depth = 2;
		if (shopControl != null && shopControl.isActive) {
			return;
		}
		if (guiIntro) {
			// The skip button appears 3 s into the camera flight and stays hidden while the picker
			// is open; it loads the chosen language before leaving the intro.
			if(Time.time- camflightStartTime >3 && ! editLanguage){
				GUI.color = Color.white;
				if (GUI.Button(new Rect((Screen.width / 2) - boxSide, (Screen.height) - boxSide, 2 * boxSide, boxSide), texBtSkipIntro, "button")) {
					FinishIntro ();
					PlaySfx ("click");
				}
			}
			GUI.color = Color.white;
			GUI.skin.customStyles [8].fontSize = (int)(boxSide * 0.26f);
			if (editLanguage) {
				GUI.color = new Color(1, 1, 1, 0.8f);
				// The dark backdrop widens by 3 boxSide for each extra column of 8 languages.
				GUI.DrawTexture(new Rect(Screen.width - 2.5f * boxSide - availableLanguages.Count / 8 * 3 * boxSide, 0, Screen.width, Screen.height), texBlack);
				GUI.color = Color.white;
				// Languages are laid out in columns of 8, growing leftward. For example, with 10
				// languages, entry 9 lands in column 1, at y = 9 - 8 = 1 boxSide and 3 boxSide
				// left of column 0.
				for (int column = 0; column <= availableLanguages.Count / 8; column++) {
					for (int i = column * 8; i < Mathf.Min(column * 8 + 8, availableLanguages.Count); i++) {
						if (selectedLanguage == availableLanguages[i]) {
							GUI.color = Color.white;
							localizationBorder = texLocalizationActive;
						} else {
							GUI.color = Color.grey;
							localizationBorder = texLocalizationInactive;
						}
						GUI.Label(new Rect(Screen.width - 1 * boxSide - column * 3 * boxSide, boxSide * i + 0.3f * boxSide - column * 8 * boxSide, 0, 0), localizationText[i], "bold_right");
						GUI.DrawTexture(new Rect(Screen.width - boxSide - column * 3 * boxSide, boxSide * i - column * 8 * boxSide, boxSide, boxSide), texLocalizationBt[i]);
						GUI.DrawTexture(new Rect(Screen.width - boxSide - column * 3 * boxSide, boxSide * i - column * 8 * boxSide, boxSide, boxSide), localizationBorder);
						// Only languages whose display name does not end in "(0%)" get a
						// transparent button; picking one closes the picker.
						if (!localizationText[i].EndsWith("(0%)") && GUI.Button(new Rect(Screen.width - boxSide - column * 3 * boxSide, boxSide * i - column * 8 * boxSide, boxSide, boxSide), texBtTrans256, "button")) {
							editLanguage = false;
							selectedLanguage = availableLanguages[i];
							languageIndex = i;
							PlaySfx ("click");
						}
					}
				}
			} else {
				// Collapsed picker: only the current language's flag and name, with a 2 by 2
				// boxSide button that opens the full list.
				GUI.Label(new Rect((Screen.width)-1 * boxSide, 0.3f * boxSide, 0, 0), localizationText[languageIndex],"bold_right");
				GUI.DrawTexture(new Rect(Screen.width-boxSide, 0, boxSide, boxSide), texLocalizationBt[languageIndex]);
				GUI.DrawTexture(new Rect(Screen.width-boxSide, 0, boxSide, boxSide), texLocalizationActive);
				GUI.DrawTexture(new Rect(Screen.width-boxSide*2, boxSide, boxSide*2, boxSide), texBtChangeLanguage);
				if(GUI.Button(new Rect((Screen.width)-2*boxSide, 0, 2 * boxSide, 2 * boxSide), texBtTrans256, "button")){
					editLanguage = true;
					PlaySfx ("click");
				}
			}	
		}


		// First-session notice with the version, two link buttons that open external pages, and an
		// agree button.
		if (guiStatement) {
            GUI.color = new Color(1, 1, 1, 0.8f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBlack);
			GUI.color = Color.white;
			GUI.DrawTexture(rectMessageWindow, texMessage);
            GUI.color = Color.white;
            GUI.DrawTexture(rectNewsPic, texNewsPic);
			GUI.skin.customStyles [7].fontSize = (int)(boxSide*fontSizeHeaderText);
			GUI.color = colorStandardText;
			GUI.Label(rectMessageHeader, "<color=#33ccff>" + keyword.eaHeader + "</color> (" + Application.version +")", "bold_center");
			GUI.skin.customStyles [3].fontSize = (int)(boxSide*fontSizeStandardText);
			GUI.Label(rectMessageText, keyword.eaText, "normal_left");
			GUI.skin.customStyles [7].fontSize = (int)(boxSide*fontSizeLinkText);
			GUI.color = Color.white;
			GUI.Label (rectLink1Text, keyword.youtubeText,"bold_center");
			GUI.Label (rectLink2Text, keyword.discordText, "bold_center");
            // Alpha pulses between 1/3 and 1, from (sin + 2) / 3.
            GUI.color = new Color(1, 1, 1, (Mathf.Sin(Time.time * 3) + 2) / 3);
            if (GUI.Button (rectLink2Button, texBtDiscord, "button")) {
                Application.OpenURL ("https://discord.example/invite");
				}
			if (GUI.Button (rectLink1Button, texBtVideo, "button")) {
				Application.OpenURL ("https://videos.example/channel");
			}

			// The agree button appears 3 s after the notice opens. Until then a row of dots grows
			// by 4 per second; for example, 2.5 s shows 10 dots.
			if (Time.time - agreeStartTime > 3) {
				GUI.color = Color.white;
				if (GUI.Button(rectMessageButton, texBtAgree, "button")) {
					// The per-language address is built from the selected language and only
					// logged.
					string url = "http://updates.example/update/"+gameSettings.selectedLanguage.ToString().ToLower()+".txt";
					Debug.Log(url);	
					PlaySfx ("click");
					guiStatement = false;
					// Agreeing starts the first-start loading in Update and restarts the overlay
					// timer.
					setupDataFirstStart = true;
					loadDataStartTime = Time.time;
				}
			} else {
				GUI.color = Color.gray;
				GUI.skin.customStyles [4].fontSize = (int)(boxSide * fontSizeStandardText);
				int dotCount = (int)((Time.time - agreeStartTime)*4);
				string dots = new string('•', dotCount);
				GUI.Label(rectAcceptCounter, dots, "normal_center");
			}




		}
		// Loading overlay. It shows a countdown rounded to whole seconds, the current
		// loadDataMessage and a pulsing row of dots. For example, 4.2 s in shows "(6)", and the
		// number goes negative after 10 s.
		if (setupDataFirstStart || setupDataStartMenu) {
			GUI.color = Color.white;
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), texBlack);
			GUI.DrawTexture (new Rect (Screen.width / 2 - 5 * boxSide, Screen.height / 2 - 1 * boxSide, 10 * boxSide, 2 * boxSide), texMessage);
			GUI.skin.customStyles [7].fontSize = (int)(boxSide * fontSizeHeaderText);
			GUI.color = colorStandardText;
			float timeSince = Time.time - loadDataStartTime;
			string loadingText = String.Format ("({0:0}) <color=#33ccff>{1}</color>", 10-timeSince, loadDataMessage);
			GUI.Label (new Rect (Screen.width / 2, Screen.height / 2 - 0.7f * boxSide, 0, 0), loadingText,"bold_center");


			// The spinner length swings between 4 and 12 dots, from (sin + 2) * 4.
			int spinnerLength = (int)((Mathf.Sin (Time.time * 10) +2)*4);
			string spinner = new string ('•', spinnerLength);
			GUI.skin.customStyles [4].fontSize = (int)(boxSide * fontSizeStandardText);
			GUI.Label(new Rect(Screen.width/2, Screen.height/2, 0, 0), spinner, "normal_center");
			// After 10 s, and only when no loader runs, a skip button starts LoadLocalData so a
			// stalled cloud wait can be abandoned.
			if (Time.time - loadDataStartTime > 10 && !loadDataPending){
				if(GUI.Button(new Rect((Screen.width/2)-boxSide, (Screen.height/2)+2*boxSide,2*boxSide, boxSide),texBtGPGskip,"button")){
					Debug.Log("**********************************");
					Debug.Log("User-Interrupt loading from cloud!");
					Debug.Log("SettingsData found: " + loadDataSettingsCompleted);
					Debug.Log("StashData found: " + loadDataStashCompleted);
					Debug.Log("PlayerData to load: " + cloudPlayerDataCount);
					StartCoroutine(LoadLocalData());
				}
			}
		}



		// Muting only pauses the music source. The click here plays directly on the interface
		// source, so it sounds on both toggles, while later PlaySfx calls stay silent while muted.
		if (audioMuted) {
				GUI.color = Color.white;
				if (GUI.Button(new Rect(0, 0, boxSide, boxSide), texUnMuteAudio, "button")) {
					thisAudioMusic.UnPause ();
					thisAudioInterface.clip = buttonClick;
					thisAudioInterface.Play ();
					audioMuted = false;
				}
		} else {
				GUI.color = Color.white;
				if (GUI.Button(new Rect(0, 0, boxSide, boxSide), texMuteAudio, "button")) {
					thisAudioMusic.Pause ();
					thisAudioInterface.clip = buttonClick;
					thisAudioInterface.Play ();
					audioMuted = true;
				}
		}

		if (guiStartMenuActive) {
			GUI.color = Color.white;
			GUI.DrawTexture (rectHereticGods, texGameLogo);
			GUI.color = colorVersion;
			GUI.skin.customStyles [7].fontSize = (int)(fontSizeVersion*boxSide);
			GUI.Label (rectVersion, keyword.eaVersion +" "+ Application.version, "bold_center");

			// Signed out: the button shows sign-in. Pressing it hides the menu, resets the cloud
			// flags and both slot lists, restarts the first-start loading, and calls SignIn.
			if (! gpgSignedIn) {
				GUI.color = colorFinished;
				GUI.skin.customStyles [7].fontSize = (int)(fontSizeVersion*boxSide);
				GUI.Label (new Rect ( 4 * boxSide, boxSide, 0, 0), gpgLocalUserName, "bold_center");
				GUI.color = Color.white;
				if (guiButtonsActive && GUI.Button (rectBtGPGsign, texBtSignIn, "button")) {
					PlaySfx ("click");
					guiStartMenuActive = false;
					setupDataFirstStart = true;
					loadDataStartTime = Time.time;
					loadDataSettingsCompleted = false;
					loadDataStashCompleted = false;
					localPlayerData = new List<ArcadeData>();
					cloudPlayerData = new List<ArcadeData>();
					FindObjectOfType<PlayGamesManager>().SignIn();
				}
				GUI.color = Color.white;
			} else {
				GUI.color = colorFinished;
				GUI.skin.customStyles [7].fontSize = (int)(fontSizeVersion*boxSide);
				GUI.Label (new Rect ( 4 * boxSide, boxSide, 0, 0), gpgLocalUserName, "bold_center");
				GUI.color = Color.white;
				// Signed in: the button only calls SignOut. gpgSignedIn is not changed here.
				if (guiButtonsActive && GUI.Button (rectBtGPGsign, texBtSignOut, "button")) {
					PlaySfx ("click");
					FindObjectOfType<PlayGamesManager>().SignOut();
				}
			}
				GUI.skin.customStyles [6].fontSize = (int)(fontsizePortraitLvl*boxSide);
			// The shop button and soulpoint status show only after a game has been played and only
			// for non-VIP users.
			if (gameSettings.alreadyPlayed && !shopControl.IsVip()) {
				GUI.color = Color.white;
				if (guiButtonsActive && GUI.Button (new Rect (1 * boxSide, 0, 2 * boxSide, boxSide), texBtShop, "button")) {
					PlaySfx ("click");
					shopControl.InitShop (eShopFrom.startMenue, 0.0f, 0);
				}
				if(shopControl.GetSoulpoints(false)>0){
					GUI.color = colorFinished;
					GUI.Label (new Rect (0.1f * boxSide, 1 * boxSide, 0, 0), 
						String.Format (keyword.levelCap, shopControl.shopInfo.levelCap), "bold_left");
					// At or above maxCap + startCap, the cap is shown as maxed out instead of the
					// remaining soulpoints.
					if (shopControl.shopInfo.levelCap >= basePlayerStats.maxCap + basePlayerStats.startCap) {
						GUI.Label (new Rect (0.1f * boxSide, 1.3f * boxSide, 0, 0), keyword.maxedOut, "bold_left");
					} else {
						GUI.Label (new Rect (0.1f * boxSide, 1.3f * boxSide, 0, 0),
							String.Format (keyword.soulpoints, shopControl.shopInfo.soulpoints), "bold_left");
					}
				}	
			}

			if (shopControl.IsVip()) {
				GUI.color = colorFinished;
				GUI.Label (new Rect (0.1f * boxSide, 1 * boxSide, 0, 0), keyword.vipMember, "bold_left");
			}
				

            if (guiButtonsActive) {
                GUI.color = Color.white;
                // Opening the highscore table disables the menu buttons; this class has no button
                // that turns them back on afterwards.
                if (GUI.Button(rectShowHiscoreButton, texBtHighscore, "button"))
                {
                    hiscoreControl.ShowHighscoreTable();
                    guiButtonsActive = false;
                }
            }
			
			GUI.skin.customStyles [7].fontSize = (int)(fontsizeHeaderText*boxSide);
			GUI.color = colorHeaderText;


			GUI.Label(new Rect(posHeaderLevel * boxSide, posHeaderHeight * boxSide, 0, 0), keyword.levelShort, "bold_center");
			GUI.Label(new Rect(posHeaderName * boxSide, posHeaderHeight * boxSide, 0, 0), keyword.nameText, "bold_center");
			GUI.Label(new Rect(posHeaderStage * boxSide, posHeaderHeight * boxSide, 0, 0), keyword.stage, "bold_center");
			GUI.Label(new Rect(posHeaderArenaScore * boxSide, posHeaderHeight * boxSide, 0, 0), keyword.arenaName, "bold_center");
			GUI.Label (new Rect (posHeaderDefendScore * boxSide, posHeaderHeight * boxSide, 0, 0), keyword.defendName, "bold_center");

			GUI.skin.customStyles [0].fontSize = (int)(fontsizeHighscoreText*boxSide);
			GUI.skin.customStyles [3].fontSize = (int)(fontsizeHighscoreInfo*boxSide);
			GUI.skin.customStyles [6].fontSize = (int)(fontsizeHighscoreNumber*boxSide);
			GUI.skin.customStyles [8].fontSize = (int)(fontsizeHighscoreNumber*boxSide);
			// Always draws 10 rows. Filled rows show a slot, and the rest show placeholders, so
			// the layout does not depend on the slot count.
			for (int i = 0; i <10; i++) {
				if (localPlayerData != null && localPlayerData.Count > i){
					// The highlight is hidden during a delete hold, because the progress bar takes
					// its place.
					if(i==selectionIndexArcade && !deleteModeActive){
						GUI.color = colorHighlight;
						GUI.DrawTexture(new Rect(0.1f*boxSide, (posHighScoreHeight+posHighScoreLineHeight*i)*boxSide*1.01f, Screen.width*0.55f, 0.5f*boxSide), texSelectionHighlight);
					}
					GUI.color = Color.white;
					// The difficulty icon is picked by the enum's integer value, so
					// texIconDifficulty needs one entry per difficulty.
					GUI.DrawTexture(new Rect(posHighScoreDifficulty * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0.5f * boxSide, 0.5f * boxSide), texIconDifficulty [(int)localPlayerData [i].difficulty]);
					GUI.Label(new Rect(posHighScoreLvl * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), string.Format("{0}",localPlayerData[i].player_lvl), "bold_right");
					GUI.Label(new Rect(posHighScoreName * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), localPlayerData[i].player_name, "bold_left");
					// Slots at stageIndex 15 or above get the finished colour.
					if (localPlayerData [i].stageIndex < 15) {
						GUI.color = Color.white;
					} else {
						GUI.color = colorFinished;
					}
					GUI.Label(new Rect(posHighScoreStage * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), string.Format("{0}",(localPlayerData[i].stageIndex+1)), "bold_right");
					// Missing arena fields are first set to an encoded zero on the in-memory slot,
					// so decoding always has hex to parse.
					if(string.IsNullOrEmpty(localPlayerData[i].a_hSc)){
						localPlayerData[i].a_hSc = Encrypt(0,1234,4321);
					}
					int highScore = Decrypt(localPlayerData[i].a_hSc,1234,4321);					
					if(string.IsNullOrEmpty(localPlayerData[i].a_hSt)){
						localPlayerData[i].a_hSt = Encrypt(0,1253,1234);
					}
					int highScoreStage = Decrypt(localPlayerData[i].a_hSt,1253,1234);
					// Arena scores show only when above zero, with the stage one-based. For
					// example, a score of 12345 at stage index 4 reads "12,345/5".
					if (highScore >0){
							GUI.color = Color.white;
						GUI.Label (new Rect (posArenaScore * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), string.Format ("{0:##,#}/{1:0}", highScore, highScoreStage+1), "bold_right");
					}
					if (!deleteModeActive) {
						// Each row is an invisible button across 52% of the width that selects
						// that slot.
						if (guiButtonsActive && GUI.Button(new Rect(0, 
							posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide,Screen.width * 0.52f, posHighScoreLineHeight * boxSide), "", "button")) {
							selectionIndexArcade = i;
							PlaySfx ("click");
						}
					} else {
						if (i == selectionIndexArcade) {
						
							GUI.color = colorDelBG;
							GUI.DrawTexture(new Rect(0.1f*boxSide, (posHighScoreHeight+posHighScoreLineHeight*i)*boxSide*1.01f, Screen.width*0.6f, posHighScoreLineHeight*boxSide*1.05f), texSelectionDelBG);
							GUI.color = colorDelNRG;
							// The bar fills in proportion to the time held. For example, 1 s into
							// a 2 s hold draws it at half of the 60% width.
							GUI.DrawTexture(new Rect(0.1f*boxSide,  (posHighScoreHeight+posHighScoreLineHeight*i)*boxSide*1.01f, Screen.width*0.6f*((Time.time - deleteModeStartTime) / deleteModeDuration), posHighScoreLineHeight*boxSide*1.05f), texSelectionDelNRG);
							GUI.color = colorDelFrame;
							GUI.DrawTexture(new Rect(0.1f*boxSide, (posHighScoreHeight+posHighScoreLineHeight*i)*boxSide*1.01f, Screen.width*0.6f, posHighScoreLineHeight*boxSide*1.05f), texSelectionDelFrame);
							GUI.skin.customStyles [6].fontSize = (int)(boxSide*fontsizeHighscoreNumber);
							GUI.color = Color.white;
							GUI.Label (new Rect (posHighScoreName * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), keyword.holdToDelete + " <" + localPlayerData [i].player_name + ">", "header_left");
						}
					}
				} else {
					GUI.color = Color.gray;
					// Only the first empty row says there are no saves; the others show dashes.
					if (i == 0) {
						GUI.Label (new Rect (posHighScoreName * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), keyword.noSaveGames, "header_left");
					} else {
						GUI.Label (new Rect (posHighScoreName * boxSide, posHighScoreHeight * boxSide + posHighScoreLineHeight * i * boxSide, 0, 0), "----------", "header_left");
					}
				}
			}
			// Portrait panel for the selected slot. The pin-up is drawn only if its image exists,
			// and the continue area opens the mode dialog.
			if (localPlayerData != null && localPlayerData.Count >  0) {
				GUI.color = Color.white;
				if (arcadePinUp [selectionIndexArcade] != null) {
					GUI.DrawTexture (rectArcadePortraitBG, arcadePinUp [selectionIndexArcade]);
				} 
				if (guiButtonsActive) {
					if (!deleteModeActive) {
						GUI.color = new Color (1, 1, 1, (Mathf.Sin (Time.time * 3) + 1) / 2);
						GUI.skin.customStyles [7].fontSize = (int)(fontsizePortraitInfo * boxSide);
						GUI.Label (rectArcadePortraitText, keyword.portraitPlay, "bold_center");
					}
				}
				GUI.color = Color.yellow;
				GUI.skin.customStyles [1].fontSize = (int)(fontsizePortraitText*boxSide);
				GUI.Label (rectArcadePortraitName, localPlayerData [selectionIndexArcade].player_name, "header_center");
				GUI.color = Color.white;
				GUI.skin.customStyles [4].fontSize = (int)(fontsizePortraitLvl*boxSide);
				GUI.Label (rectArcadePortraitLvl, String.Format (keyword.portraitLevel, localPlayerData [selectionIndexArcade].player_lvl), "normal_center");

				GUI.DrawTexture (rectDeleteButton, texDelButton); 
				if (guiButtonsActive && !deleteModeActive) {
					if(GUI.Button (rectArcadePortraitContinue, "", "button")){
						guiCheckArcadeStart=true;
						guiButtonsActive=false;
					}
				}
			}
			// New-game panel, shown only while fewer than 10 slots exist; otherwise a slots-full
			// notice appears.
			if (localPlayerData != null && localPlayerData.Count < 10) {
				GUI.color = Color.gray;
				GUI.skin.customStyles [4].fontSize = (int)(fontsizePortraitLvl*boxSide);
				GUI.Label (rectArcadeNewGameInfo, keyword.startNew, "normal_center");
				GUI.DrawTexture(rectArcadeNewGameEnter, texInputBg);
				GUI.skin.customStyles [1].fontSize = (int)(fontsizePortraitText*boxSide);
				if (guiButtonsActive) {
					GUI.color = new Color(1, 1, 0, (Mathf.Sin(Time.time * 10) + 2) / 3);
					GUI.SetNextControlName("arcadeInput");
					// The field is limited to 12 characters, and any change is filtered to ASCII
					// letters and digits. For example, typing "Ann-3!" keeps "Ann3".
					string enteredName = GUI.TextField(rectArcadeNewGameEnter, selectedArcadePlayer, 12, "header_center");
					if(enteredName != selectedArcadePlayer){
						selectedArcadePlayer = invalidNameCharacters.Replace (enteredName, string.Empty);
					}
				}else{
					GUI.color = new Color (1, 1, 0,1);
					GUI.Label (rectArcadeNewGameEnter, selectedArcadePlayer, "header_center");
				}

				GUI.color = Color.white;
				// The start-new button is active only for a non-empty name different from the
				// default placeholder.
				if (guiButtonsActive && !string.IsNullOrEmpty(selectedArcadePlayer) && selectedArcadePlayer!=keyword.defaultNewPlName) {
					if (GUI.Button(rectArcadeNewGameButton,texBtStartNew,"button")) {	
						bool nameFree = true;
						foreach(ArcadeData player in localPlayerData){
							// Names are compared ignoring case with the current culture, so "ann"
							// clashes with "Ann".
							if(string.Equals(selectedArcadePlayer,player.player_name,StringComparison.CurrentCultureIgnoreCase)){
								nameFree=false;
							}
						}	
						// A taken name resets the field to the placeholder, refocuses it and plays
						// the negative sound.
						if (! nameFree){
							GUI.FocusControl("arcadeInput");
							selectedArcadePlayer = keyword.defaultNewPlName;
							PlaySfx ("negative");
						} else {
							PlaySfx ("start");
							// The new slot starts at level 1 on Atrium and is saved before the
							// start. Update then loads the game scene in rush mode with
							// continueArcadeSession off.
							ArcadeData newPlayerData = new ArcadeData ();
							newPlayerData.player_name=selectedArcadePlayer;
							newPlayerData.player_lvl=1;
							newPlayerData.setresHex=696.ToString("X");
							newPlayerData.difficulty=eGameDifficulty.Atrium;
							FileIO.SaveArcadeGame (newPlayerData);
							startGameMode = true;
							timestamp = Time.time;
							gameSettings.arcadeMode = eArcadeMode.rush;
							gameSettings.alreadyPlayed = true;
							gameSettings.continueArcadeSession = false;
							gameSettings.difficultyToPlay = eGameDifficulty.Atrium;
							var eventKey = "newGame";
							var eventArgs = new Dictionary<string, object>()
							{
								{ "difficulty", newPlayerData.difficulty },
								{ "savedGames", localPlayerData.Count },
								{ "firstSession", firstSession}
							};
							Analytics.CustomEvent(eventKey,eventArgs);
						}
					}
				} else {
					GUI.DrawTexture(rectArcadeNewGameButton,texBtStartNewOff);
				}

			}else{
				GUI.color = Color.gray;
				GUI.skin.customStyles [4].fontSize = (int)(fontsizePortraitLvl*boxSide);
				GUI.Label(rectArcadeNewGameInfo, keyword.slotsFull, "normal_center");
			}

			// The info icon pulses while hints are on. Clicks on it are handled in Update, not
			// here.
			if (!gameSettings.showHints) {
				GUI.color = Color.white;
				GUI.DrawTexture (new Rect (Screen.width - boxSide, 0, boxSide, boxSide), texBtInfo, ScaleMode.StretchToFill, true);
			} else {
				float brightness = (Mathf.Sin (Time.time * 5) + 2) / 3;
				GUI.color = new Color(brightness,brightness,brightness,1);
				GUI.DrawTexture(new Rect(Screen.width-boxSide,0, boxSide,boxSide), texBtInfoStrong, ScaleMode.StretchToFill, true);
			}

			GUI.color = Color.white;

			if (infoActive) {
				GUI.color = Color.white;
				GUI.DrawTexture (new Rect (Screen.width - 16 * boxSide, 0, 16 * boxSide, 8 * boxSide), texInfo, ScaleMode.StretchToFill, true);
			}
		}

		// Modal reset notice shown over the menu; agreeing clears versionReset and turns the menu
		// buttons back on.
		if (versionReset) {
			GUI.color = new Color(1, 1, 1, 0.8f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBlack);
			GUI.color = Color.white;
			GUI.DrawTexture (new Rect (Screen.width/2-5*boxSide, Screen.height/2-2*boxSide, 10*boxSide, 3*boxSide), texMessage);
			GUI.color = colorDifficultyText;
			GUI.skin.customStyles [1].fontSize = (int)(boxSide*fontsizeDifficulty);
			GUI.Label (new Rect (Screen.width/2, Screen.height/2-1.5f*boxSide, 0, 0), keyword.msg_playerReset00 + "\n\n" + keyword.msg_playerReset01, "header_center");

			GUI.color = Color.white;
			if (GUI.Button (new Rect (Screen.width / 2 - boxSide, Screen.height / 2, 2 * boxSide, 1 * boxSide), texBtAgree, "button")) {
				versionReset=false;
				guiButtonsActive=true;
				PlaySfx ("click");
			}
		}
			
			
		// Mode dialog for the selected slot. Each mode gets an icon 2 boxSide apart; the selected
		// one shows its rule text, and the others are buttons that select them.
		if (guiCheckArcadeStart) {
			GUI.color = new Color(1, 1, 1, 0.8f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBlack);
			GUI.color = Color.white;
			GUI.DrawTexture(new Rect(Screen.width / 2 - 3.5f * boxSide, Screen.height / 2 - 2 * boxSide, 8 * boxSide, 4 * boxSide), texDifficultyBG);

			string infoText = string.Empty;
			bool startAllowed = false;
			// Loops over every enum value by index, so texBtArcadeMode_ON and texBtArcadeMode_OFF
			// need one texture per mode.
			for (int m = 0; m < Enum.GetNames (typeof(eArcadeMode)).Length; m++) {	
				GUI.color = Color.white;
				string modeName = string.Empty;
				switch ((eArcadeMode)m) {
				case eArcadeMode.rush:
					modeName = keyword.rushName + "\n" + keyword.modeRushUnderline;
					break;
				case eArcadeMode.arena:
					modeName = keyword.arenaName + "\n" + keyword.modeArenaUnderline;
					break;
				case eArcadeMode.defend:
					modeName = keyword.defendName + "\n" + keyword.modeDefenseUnderline;
					break;
				}
				if (selectedArcadeMode == (eArcadeMode)m) {
					GUI.DrawTexture(new Rect(Screen.width / 2 - 2.5f*boxSide + m*2*boxSide, Screen.height / 2 - 1 * boxSide, boxSide, boxSide), texBtArcadeMode_ON [m]);
					GUI.color = colorDifficultySelected;
					GUI.skin.customStyles [1].fontSize = (int)(boxSide*fontsizeDifficultySelected);
					switch ((eArcadeMode)m) {
					case eArcadeMode.rush:
						infoText = keyword.modeArcadeStart + " " + keyword.rushName + "?";
						startAllowed = true;
						break;
					case eArcadeMode.arena:
						// Arena needs a slot at stageIndex exactly 15 and no version reset;
						// otherwise its text explains why it is blocked.
						if (localPlayerData [selectionIndexArcade].stageIndex == 15) {
							if (localPlayerData [selectionIndexArcade].getReset) {
								startAllowed = false;
								infoText = keyword.modeArenaImpossibleReset;
							}else{
								startAllowed = true;
								infoText = keyword.modeArcadeStart + " " + keyword.arenaName + "?";
							}
						} else {
							startAllowed = false;
							infoText = keyword.modeArenaImpossible;
						}
						break;
					// Defend is never allowed; selecting it only shows its blocked text.
					case eArcadeMode.defend:
						infoText = keyword.modeDefendImpossible;
						startAllowed = false;
						break;
					}	
				} else {
					GUI.DrawTexture(new Rect(Screen.width / 2 - 2.5f*boxSide + m*2*boxSide, Screen.height / 2 - 1 * boxSide, boxSide, boxSide), texBtArcadeMode_OFF [m]);
					if (GUI.Button(new Rect(Screen.width / 2 - 2.5f*boxSide + m*2*boxSide, Screen.height / 2 - 1 * boxSide, boxSide, boxSide), texBtTrans256, "button")) {
						PlaySfx ("click");
						selectedArcadeMode = (eArcadeMode)m;
					}
					GUI.color = colorDifficultyText;
					GUI.skin.customStyles [1].fontSize = (int)(boxSide*fontsizeDifficulty);
				}
				GUI.Label (new Rect (Screen.width / 2 - 2 * boxSide + m * 2 * boxSide, Screen.height / 2 - 2 * boxSide, 0, 0), modeName, "header_center");
			}
			GUI.color = colorDifficultyText;
			GUI.skin.customStyles [1].fontSize = (int)(boxSide*fontsizeDifficulty);
			GUI.Label (new Rect (Screen.width / 2, Screen.height / 2+0.3f*boxSide, 0, 0), infoText, "header_center");
			if (startAllowed) {				
				GUI.color = Color.white;
				// Starting copies the mode and the slot's difficulty into gameSettings, sets the
				// slot name as the game to play, and hands over to Update's delayed scene load.
				if (GUI.Button (new Rect (Screen.width / 2 - 2.5f * boxSide, Screen.height / 2 + 1 * boxSide, 2 * boxSide, 1 * boxSide), texBtStart, "button")) {
					gameSettings.arcadeMode = selectedArcadeMode;
					gameSettings.continueArcadeSession = true;
					gameSettings.difficultyToPlay = localPlayerData [selectionIndexArcade].difficulty;
					guiCheckArcadeStart = false;
					guiButtonsActive = true;
					selectedArcadePlayer = localPlayerData [selectionIndexArcade].player_name;
					startGameMode = true;
					timestamp = Time.time;
					PlaySfx ("start");			
					// Rush and arena send the same continue event with difficulty, level,
					// one-based stage, slot count and session flag.
					switch (selectedArcadeMode) {
					case eArcadeMode.rush:
						var rushEventKey = "continueGame";
						var rushEventArgs = new Dictionary<string, object>()
						{
							{ "difficulty", localPlayerData [selectionIndexArcade].difficulty },
							{ "level", localPlayerData [selectionIndexArcade].player_lvl },
							{ "stage", localPlayerData [selectionIndexArcade].stageIndex + 1 },
							{ "savedGames", localPlayerData.Count },
							{ "firstSession", firstSession}
						};
						Analytics.CustomEvent(rushEventKey,rushEventArgs);
						break;
					case eArcadeMode.arena:
						var arenaEventKey = "continueGame";
						var arenaEventArgs = new Dictionary<string, object>()
						{
							{ "difficulty", localPlayerData [selectionIndexArcade].difficulty },
							{ "level", localPlayerData [selectionIndexArcade].player_lvl },
							{ "stage", localPlayerData [selectionIndexArcade].stageIndex + 1 },
							{ "savedGames", localPlayerData.Count },
							{ "firstSession", firstSession}
						};
						Analytics.CustomEvent(arenaEventKey,arenaEventArgs);
						break;
					}
				}
			} else {
				// When starting is not allowed, the start button is drawn faded and cannot be
				// pressed.
				GUI.color = new Color (1, 1, 1, 0.3f);
				GUI.DrawTexture (new Rect (Screen.width / 2 - 2.5f * boxSide, Screen.height / 2 + 1 * boxSide, 2 * boxSide, 1 * boxSide), texBtStart);
			}
			GUI.color = Color.white;
			// Cancel closes the dialog and turns the menu buttons back on.
			if (GUI.Button (new Rect (Screen.width / 2 + 0.5f * boxSide, Screen.height / 2 + 1 * boxSide, 2 * boxSide, 1 * boxSide), texBtCancel, "button")) {
				guiCheckArcadeStart = false;
				guiButtonsActive = true;
				PlaySfx ("negative");
			}
		}


	}

	/// <summary>
	/// Plays one of three interface sounds by case-insensitive name. Nothing plays while muted. An
	/// unknown name logs an error and replays whatever clip was set last.
	/// </summary>
	void PlaySfx(string mode){
		if (audioMuted) {
			return;
		}
		switch (mode.ToLower()){
		case "negative":
			thisAudioInterface.clip = deleteGame;
			break;
		case "start":
			thisAudioInterface.clip = startGame;
			break;
		case "click":
			thisAudioInterface.clip = buttonClick;
			break;
		default:
			Debug.LogError("PlaySfx string <"+mode+"> not found!");
			break;
		}
		thisAudioInterface.Play ();
	}

    /// <summary>
    /// Draws the log lines above the bottom edge, newest lowest. After 15 s without a new line,
    /// each call drops the oldest one, so the list empties one line per call.
    /// </summary>
    public void MessagePrompter()
    {
        if (messagePrompter.Count > 0)
        {
            GUI.color = Color.gray;
            GUI.skin.customStyles[6].fontSize = (int)(boxSide*0.28f);
            for (int i = 0; i < messagePrompter.Count; i++){
				GUI.Label(new Rect(0, Screen.height-messagePrompter.Count * 0.3f * boxSide + i * 0.3f * boxSide, 0, 0), "> " + messagePrompter[i],"bold_left");
            }
            if (Time.time - messagePrompterLastStartTime > 15)
            {
                messagePrompter.RemoveAt(0);
            }
        }
    }

	/// <summary>
	/// Converts the layout fields into pixel rects. Portrait and new-game rects are anchored to the
	/// right edge, and message and logo rects to the centre. For example, a height of 1080 with
	/// boxSideDiv 8 gives boxSide 135.
	/// </summary>
	private void InitGUI(){
		boxSide = Screen.height/boxSideDiv;
		rectNewsPic = new Rect((Screen.width / 2) - (posNewsPic.xMin * boxSide), posNewsPic.yMin * boxSide, posNewsPic.width * boxSide, posNewsPic.height * boxSide);
		// Right-anchored: x = Screen.width - xMin * boxSide. For example, with xMin 6 on a 1920
		// wide screen and boxSide 135, x is 1110.
		rectArcadePortraitBG = new Rect (Screen.width - (posArcadePortraitBG.xMin * boxSide), posArcadePortraitBG.yMin * boxSide, posArcadePortraitBG.width * boxSide, posArcadePortraitBG.height * boxSide);
		rectArcadePortraitName = new Rect (Screen.width - (posArcadePortraitName.xMin * boxSide), posArcadePortraitName.yMin * boxSide, posArcadePortraitName.width * boxSide, posArcadePortraitName.height * boxSide);
		rectArcadePortraitLvl = new Rect (Screen.width - (posArcadePortraitLvl.xMin * boxSide), posArcadePortraitLvl.yMin * boxSide, posArcadePortraitLvl.width * boxSide, posArcadePortraitLvl.height * boxSide);
		rectArcadePortraitText = new Rect (Screen.width - (posArcadePortraitText.xMin * boxSide), posArcadePortraitText.yMin * boxSide, posArcadePortraitText.width * boxSide, posArcadePortraitText.height * boxSide);
		rectArcadePortraitContinue = new Rect (Screen.width - (posArcadePortraitContinue.xMin * boxSide), posArcadePortraitContinue.yMin * boxSide, posArcadePortraitContinue.width * boxSide, posArcadePortraitContinue.height * boxSide);
		rectDeleteButton = new Rect (Screen.width - (posArcadePortraitDelete.xMin * boxSide), posArcadePortraitDelete.yMin * boxSide, posArcadePortraitDelete.width * boxSide, posArcadePortraitDelete.height * boxSide);
		rectArcadeNewGameInfo = new Rect (Screen.width - (posArcadeNewGameInfo.xMin * boxSide), posArcadeNewGameInfo.yMin * boxSide, posArcadeNewGameInfo.width * boxSide, posArcadeNewGameInfo.height * boxSide);
		rectArcadeNewGameEnter = new Rect (Screen.width - (posArcadeNewGameEnter.xMin * boxSide), posArcadeNewGameEnter.yMin * boxSide, posArcadeNewGameEnter.width * boxSide, posArcadeNewGameEnter.height * boxSide);
		rectArcadeNewGameButton = new Rect (Screen.width - (posArcadeNewGameButton.xMin * boxSide), posArcadeNewGameButton.yMin * boxSide, posArcadeNewGameButton.width * boxSide, posArcadeNewGameButton.height * boxSide);
		// The message window is centred horizontally using half of its width in boxSide units.
		rectMessageWindow = new Rect((Screen.width / 2) - ((posMessageWindow.width / 2) * boxSide), posMessageWindow.yMin * boxSide, posMessageWindow.width * boxSide, posMessageWindow.height * boxSide);
		rectMessageHeader = new Rect (Screen.width / 2, heightMessageHeader * boxSide, 0, 0);
		rectMessageText = new Rect (Screen.width / 2 + (posMessageText.x * boxSide), posMessageText.y * boxSide, 0, 0);
		rectLink1Text = new Rect (Screen.width / 2 + (posLink1Text.x * boxSide), posLink1Text.y * boxSide, 0, 0);
		rectLink1Button = new Rect (Screen.width / 2 + (posLink1Button.x * boxSide), posLink1Button.y * boxSide, 2 * boxSide, boxSide);
		rectLink2Text = new Rect (Screen.width / 2 + (posLink2Text.x * boxSide), posLink2Text.y * boxSide, 0, 0);
		rectLink2Button = new Rect (Screen.width / 2 + (posLink2Button.x * boxSide), posLink2Button.y * boxSide, 2 * boxSide, boxSide);
		rectLink3Text = new Rect (Screen.width / 2 + (posLink3Text.x * boxSide), posLink3Text.y * boxSide, 0, 0);
		rectLink3Button = new Rect (Screen.width / 2 + (posLink3Button.x * boxSide), posLink3Button.y * boxSide, 2 * boxSide, boxSide);
		rectMessageButton = new Rect ((Screen.width / 2) - boxSide, heightMessageButton * boxSide, 2 * boxSide, boxSide);
		rectAcceptCounter = new Rect ((Screen.width / 2) - boxSide, heightAcceptCounter * boxSide, 2 * boxSide, boxSide);
		rectHereticGods = new Rect ((Screen.width/2) + (posHereticGods.xMin * boxSide), posHereticGods.yMin * boxSide, posHereticGods.width * boxSide, posHereticGods.height * boxSide);
		rectVersion = new Rect ((Screen.width / 2) + posVersion.x * boxSide, posVersion.y * boxSide, 0, 0);
		rectBtGPGsign = new Rect (3*boxSide, 0, 2 * boxSide, boxSide);
		rectShowHiscoreButton = new Rect (posShowHiscoreBt.x*boxSide,posShowHiscoreBt.y*boxSide,boxSide, boxSide);
	}

	/// <summary>
	/// Picks how many boxSide units span the height. Wider screens get fewer, larger units. For
	/// example, 1024x768 (1.33) gives 10, and 1920x1080 (1.78) gives 8.
	/// </summary>
	private void CalculateAspectRatio(){
		Vector2 res = new Vector2(Screen.width, Screen.height);

		float aspectRatio = res.x/res.y; 
		if (aspectRatio<1.3f){
			boxSideDiv = 11f;
		}else if (aspectRatio<1.55f){
			boxSideDiv = 10f;
		}else if (aspectRatio<1.61f){
			boxSideDiv = 9f;
		}else{
			boxSideDiv = 8f;
		}
	}

	/// <summary>
	/// Sends every log message to the on-screen log through LogMessageReceived.
	/// </summary>
	private void CaptureDebugLog(){
		Application.logMessageReceived += LogMessageReceived;
	}

	/// <summary>
	/// Adds the message, then each stack-trace line as its own entry. Only exceptions are coloured
	/// red, and repeated lines are counted instead of duplicated.
	/// </summary>
	private void LogMessageReceived(string condition, string stackTrace, LogType type){
		AddMessagePrompt(type.ToString() + ": " + condition,type==LogType.Exception);
		string[] stackLines = stackTrace.Split (new char[]{'\n'});
		foreach (string x in stackLines) {
			AddMessagePrompt(x,type==LogType.Exception);
		}
	}


	/// <summary>
	/// Waits 0.6 s, then creates the persistent purchase object named "IAP".
	/// </summary>
	IEnumerator InstantiateIAP(){
		yield return new WaitForSeconds(0.6F);
		GameObject goIAP = Instantiate(prefabIAP);
		goIAP.name = "IAP";
		DontDestroyOnLoad(goIAP.gameObject);
		AddMessagePrompt("iap instantiated");
	}


	/// <summary>
	/// Repairs loaded settings in place. Null becomes defaults, and each array whose length no
	/// longer matches its enum is replaced with an empty one, which also resets its values. Missing
	/// soulpoint lists become empty lists.
	/// </summary>
	GameSettings CheckGameSettings (GameSettings oldSettings) {
		if (oldSettings == null) {
			oldSettings = CreateDefaultGameSettings ();
		}

		if (oldSettings.pidPurchased == null || oldSettings.pidPurchased.Length != eProductIDNames.Length) {
			oldSettings.pidPurchased = new bool[eProductIDNames.Length];
		}
		if (oldSettings.spEarned.vid1 == null) {
			oldSettings.spEarned.vid1 = new List<int> ();
		}
		if (oldSettings.spEarned.vid2 == null) {
			oldSettings.spEarned.vid2 = new List<int> ();
		}
		if (oldSettings.spEarned.game == null) {
			oldSettings.spEarned.game = new List<int> ();
		}
		if (oldSettings.audioVolume == null || oldSettings.audioVolume.Length != eAudioMixerTypeNames.Length) {
			oldSettings.audioVolume=new float[eAudioMixerTypeNames.Length];
		}
		if (oldSettings.audioVolumeSave == null || oldSettings.audioVolumeSave.Length != eAudioMixerTypeNames.Length) {
			oldSettings.audioVolumeSave=new float[eAudioMixerTypeNames.Length];
		}
		if (oldSettings.audioMute == null || oldSettings.audioMute.Length != eAudioMixerTypeNames.Length) {
			oldSettings.audioMute=new bool[eAudioMixerTypeNames.Length];
		}
        // The ad-time array is replaced only when it is shorter than the enum. A longer one is
        // left for UpdateFreeGiftDate to handle.
        if(oldSettings.showAdLastTime == null || oldSettings.showAdLastTime.Length < eShowAdTypeNames.Length){
            oldSettings.showAdLastTime = new DateTime[eShowAdTypeNames.Length];
            oldSettings.showAdLastTime[0] = DateTime.Now;
            oldSettings.showAdLastTime[1] = DateTime.Now;
        }
		return oldSettings;
	}

	/// <summary>
	/// Builds first-run settings: English, quality level 3, per-channel volumes with nothing muted,
	/// both ad timers set to now, and empty soulpoint lists.
	/// </summary>
	GameSettings CreateDefaultGameSettings () {
		GameSettings newGameSettings = new GameSettings ();
		newGameSettings.version = Application.version;
		newGameSettings.alreadyPlayed = false;
		newGameSettings.lastGamePlayed = string.Empty;
		newGameSettings.difficultyLimit = eGameDifficulty.Atrium;
		newGameSettings.pidPurchased = new bool[eProductIDNames.Length];
		newGameSettings.spEarned = new GUI_shop.SpEarned ();
		newGameSettings.spEarned.vid1 = new List<int>();
		newGameSettings.spEarned.vid2 = new List<int>();
		newGameSettings.spEarned.game = new List<int>();
		newGameSettings.spEarned.spOffset = 0;
		int typeCount = eAudioMixerTypeNames.Length;
		newGameSettings.audioVolume=new float[typeCount];
		newGameSettings.audioVolumeSave=new float[typeCount];
		newGameSettings.audioMute=new bool[typeCount];
		newGameSettings.audioVolume[(int)eAudioMixerType.Master]=0.8f;
		newGameSettings.audioVolumeSave[(int)eAudioMixerType.Master]=0f;
		newGameSettings.audioMute[(int)eAudioMixerType.Master]=false;
		newGameSettings.audioVolume[(int)eAudioMixerType.Music]=0.58f;
		newGameSettings.audioVolumeSave[(int)eAudioMixerType.Music]=0f;
		newGameSettings.audioMute[(int)eAudioMixerType.Music]=false;
		newGameSettings.audioVolume[(int)eAudioMixerType.Interface]=0.61f;
		newGameSettings.audioVolumeSave[(int)eAudioMixerType.Interface]=0f;
		newGameSettings.audioMute[(int)eAudioMixerType.Interface]=false;
		newGameSettings.audioVolume[(int)eAudioMixerType.Ambient]=0.72f;
		newGameSettings.audioVolumeSave[(int)eAudioMixerType.Ambient]=0f;
		newGameSettings.audioMute[(int)eAudioMixerType.Ambient]=false;
		newGameSettings.audioVolume[(int)eAudioMixerType.Action]=0.67f;
		newGameSettings.audioVolumeSave[(int)eAudioMixerType.Action]=0f;
		newGameSettings.audioMute[(int)eAudioMixerType.Action]=false;
		newGameSettings.showMinimap = true;
		newGameSettings.minimapValue = 0.75f;
		newGameSettings.autofight = true;
		newGameSettings.autofightValue = 0.5f;
		newGameSettings.autoheal = false;
		newGameSettings.autohealValue = 0.5f;
		newGameSettings.autoOpenChests = false;
		newGameSettings.autoOpenShrines = false;
		newGameSettings.showDamageNumbers = true;
		newGameSettings.showTargetVisualisation = true;
		newGameSettings.showHints = true;
		newGameSettings.adjustStatsForItems = false;
		newGameSettings.showHints = true;
		newGameSettings.graphicsQuality = 3;
		newGameSettings.showFogMesh = true;
		newGameSettings.showWeatherParticles = true;
		newGameSettings.showFps = false;
		newGameSettings.renderShadows = true;
		newGameSettings.lightQualityHigh = true;
		newGameSettings.showFloorLoot = true;
		newGameSettings.showAdLastTime = new DateTime[eShowAdTypeNames.Length];
		newGameSettings.showAdLastTime[0] = DateTime.Now;
		newGameSettings.showAdLastTime[1] = DateTime.Now;
		newGameSettings.lastTimePlayed = DateTime.Now;
		newGameSettings.selectedLanguage = SystemLanguage.English;
		return newGameSettings;
	}

	/// <summary>
	/// Builds one 512 by 512 portrait per slot, after sorting the list in place so images line up
	/// with slots. The pixel arrays are indexed together, so the pin-up, mask and background
	/// textures need the same pixel count as the result.
	/// </summary>
	List<Texture2D> CreatePinUps (List<ArcadeData> newPlayerData) {
		List<Texture2D> newPinUps = new List<Texture2D>();
		if (newPlayerData.Count > 0) {
			sortPlayerDataList(newPlayerData);
			Color[] maskPixels = texArcadePortraitMask.GetPixels ();
			Color keyPixel = new Color (1, 0, 1, 1);
			foreach (ArcadeData player in newPlayerData) {
				Color[] pinupBgColor = texArcadePortraitWarrior.GetPixels ();
				// A slot without its own pin-up file uses defaultPinup on the warrior background;
				// the hunter background is used only for slots with a pin-up file.
				Texture2D buildPinUp = FileIO.LoadTextureFromPNG (Application.persistentDataPath +"/"+player.player_name+"_pinup.png");
				if (buildPinUp == null) {
					buildPinUp = defaultPinup;
				} else {
					if (player.damTotalRanged > player.damTotalMelee) {
						pinupBgColor = texArcadePortraitHunter.GetPixels ();
					}
				}
				Color[] newPinUpColor = buildPinUp.GetPixels();
				Texture2D newPinUp = new Texture2D(512,512,TextureFormat.ARGB32,false);
				// Magenta pixels are left as background. Others blend by the mask's red channel;
				// for example, red 0.25 gives 25% pin-up and 75% background.
				for (int j = 0; j < newPinUpColor.Length; j++) {
					if (newPinUpColor [j] != keyPixel) {
						pinupBgColor [j] = (newPinUpColor[j] * maskPixels [j].r + pinupBgColor [j] * (1 - maskPixels [j].r));
					}
				}
				newPinUp.SetPixels (pinupBgColor);
				newPinUp.Apply ();
				newPinUp.name = "pinup_" + player.player_name;
				newPinUps.Add (newPinUp);
			}
		}
		return newPinUps;
	}


	/// <summary>
	/// Loads the scene asynchronously and spins the loading icon at 200 degrees per second until
	/// the load finishes.
	/// </summary>
	IEnumerator asyncLoad(string sceneName) {
		AsyncOperation ao = Application.LoadLevelAsync (sceneName);
		while(!ao.isDone) {
			goLoading.transform.Rotate (new Vector3 (0, 0, 1), 200 * Time.deltaTime);
			yield return null;
		}
	}


	StoryData CreateEmptyStashData () {
		return new StoryData () {
			inventoryItem = new List<List<StoryData.ItemSave>>()
		};
	}

	/// <summary>
	/// Enum name lists, used only for their lengths when sizing or checking settings arrays.
	/// </summary>
	static readonly string[] eProductIDNames = Enum.GetNames (typeof(eProductID));
	static readonly string[] eAudioMixerTypeNames = Enum.GetNames (typeof(eAudioMixerType));
	static readonly string[] eShowAdTypeNames = Enum.GetNames (typeof(eShowAdType));
	/// <summary>
	/// Matches any character that is not an ASCII letter or digit; the name field removes each
	/// match.
	/// </summary>
	static readonly Regex invalidNameCharacters = new Regex ("[^a-zA-Z0-9]");

	/// <summary>
	/// Sorts in place with ArcadeData.CompareScore; callers depend on this shared order for slot
	/// and pin-up indices.
	/// </summary>
	public void sortPlayerDataList(List<ArcadeData> data){
		data.Sort (ArcadeData.CompareScore);
	}


} // end class
