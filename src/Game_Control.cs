/*
 * Runs a play session of the scene. Start localizes texts, fits the HUD to the screen ratio,
 * restores saved settings and, when continuing, arcade or arena progress, gathers the scene's
 * other controllers into the shared remote struct, initializes them and queues the first level
 * load. Update advances that load one stage per frame and, once the level is ready, runs the arena
 * wave cycle, FPS counter, skill boost, ambient sounds and music crossfades. OnGUI draws the
 * loading screen, HUD, hints, damage numbers, one fading message or dialog whose buttons save and
 * queue further loads, and a debug command console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class Game_Control : MonoBehaviour
{
    /// <summary>
    /// Bundles references to the other controllers this class drives. Start fills most fields with
    /// FindObjectOfType and then calls their Initialize methods. playerControl stays null until the
    /// spawn_player loading stage creates the player, which is why CleanLevel, InitLoadDungeon and
    /// the save stage test it for null before using it.
    /// </summary>
    private struct RemoteScript
    {
        public Player_Control playerControl;
        public floorLoot lootControl;
        public trade_control tradeControl;
        public GUI_Inventory inventoryControl;
        public playerStats statControl;
        public GUI_Skilltree skillControl;
        public Dungeon_Control dungeonControl;
        public Spawn_Control spawnControl;
        public Quest_Manager questControl;
        public GUI_GameSettings gameSettingsControl;
        public item_control itemControl;
        public Input_Control inputControl;
        public missileControl missileControl;
        public Grenade_Control grenadeControl;
        public Skillbutton_Control skillButtonControl;
        public CameraMovement cameraControl;
        public GUI_stash stashControl;
        public GUI_merchant merchantControl;
        public TileEffect_Control tileEffectControl;
        public GUI_DungeonReward rewardControl;
        public item_info itemInfoControl;
        public MinimapControl minimapControl;
        public Trigger_Manager triggerControl;
        public GUI_crafting craftingControl;
        public GUI_target targetInfoControl;
        public GUI_shop shopControl;
        public EventControl eventControl;
        public HighScoreControl hiscoreControl;
    }
    /// <summary>
    /// Localized texts used by messages, hints and the HUD. Every field initializer calls
    /// Localization.Translate, so the translations are fetched once, when Start runs new Key().
    /// Code that reads keyword must therefore run after Start.
    /// </summary>
    private class Key
    {
        /// <summary>
        /// Display names of the difficulties, indexed by (int)eGameDifficulty. Start fills it from
        /// the "enum.difficulty." keys, one entry per enum value.
        /// </summary>
        public string[] enumDifficulty;

        /// <summary>
        /// The fourteen tutorial texts are copied into tutorial[0] to tutorial[13] in Start, so the
        /// tutorial array needs at least fourteen entries.
        /// </summary>
        public string tutorial_00 = Localization.Translate("tutorial.00");
        public string tutorial_01 = Localization.Translate("tutorial.01");
        public string tutorial_02 = Localization.Translate("tutorial.02");
        public string tutorial_03 = Localization.Translate("tutorial.03");
        public string tutorial_04 = Localization.Translate("tutorial.04");
        public string tutorial_05 = Localization.Translate("tutorial.05");
        public string tutorial_06 = Localization.Translate("tutorial.06");
        public string tutorial_07 = Localization.Translate("tutorial.07");
        public string tutorial_08 = Localization.Translate("tutorial.08");
        public string tutorial_09 = Localization.Translate("tutorial.09");
        public string tutorial_10 = Localization.Translate("tutorial.10");
        public string tutorial_11 = Localization.Translate("tutorial.11");
        public string tutorial_12 = Localization.Translate("tutorial.12");
        public string tutorial_13 = Localization.Translate("tutorial.13");

        /// <summary>
        /// Shown as three lines of a center message when the hub is entered below the last stage.
        /// </summary>
        public string msg_hubStart00 = Localization.Translate("message.hub.start.00");
        public string msg_hubStart01 = Localization.Translate("message.hub.start.01");
        public string msg_hubStart02 = Localization.Translate("message.hub.start.02");
        /// <summary>
        /// Used when the hub is reached at the last stage. The first is followed by the mastered
        /// difficulty's name, the second by the name of the newly unlocked one.
        /// </summary>
        public string msg_masteredDiff00 = Localization.Translate("message.masteredDifficulty.00");
        public string msg_masteredDiff01 = Localization.Translate("message.masteredDifficulty.01");

        /// <summary>
        /// The three lines shown after a level finishes loading while gotPointReset is set.
        /// </summary>
        public string msg_playerReset00 = Localization.Translate("message.playerReset.00");
        public string msg_playerReset01 = Localization.Translate("message.playerReset.01");
        public string msg_playerReset02 = Localization.Translate("message.playerReset.02");
        /// <summary>
        /// Start messages for standard and hell levels, shown low on the screen for four seconds.
        /// </summary>
        public string msg_StageStart = Localization.Translate("message.stage.start");
        public string msg_SheepStart = Localization.Translate("message.sheep.start");
        public string msg_lowMemWarning = Localization.Translate("message.lowMemWarning");
        /// <summary>
        /// Format strings: InitOnScreenMessage fills {0} with the first text entry passed to it.
        /// </summary>
        public string msg_creaturesLeft = Localization.Translate("message.creaturesLeft");
        public string msg_dungeonCleared = Localization.Translate("message.dungeonCleared");

        /// <summary>
        /// Dialog texts for the stage, hell-level and difficulty prompts built in
        /// InitOnScreenMessage.
        /// </summary>
        public string msg_enterLevel = Localization.Translate("message.enter.level");
        public string msg_leaveLevel = Localization.Translate("message.leave.level");
        public string msg_repeatLevel = Localization.Translate("message.repeat.level");
        public string msg_finishLevel = Localization.Translate("message.finish.level");
        public string msg_dontForgetLoot = Localization.Translate("message.dontForgetLoot");
        public string msg_enterNextDiff = Localization.Translate("message.enterNextDifficulty");
        public string msg_cannotComeBack = Localization.Translate("message.cannotComeBack");
        public string msg_sheepLevelName = Localization.Translate("message.sheepLevel.name");

        /// <summary>
        /// Parts of the revive dialog. msg_youLost is followed by msg_lostGold and msg_lostXP, each
        /// formatted with its amount, and each only for an amount above zero.
        /// </summary>
        public string msg_youLost = Localization.Translate("message.youLost");
        public string msg_lostGold = Localization.Translate("message.lostGold");
        public string msg_lostXP = Localization.Translate("message.lostExperience");
        public string msg_levelUp = Localization.Translate("message.levelUp");
        public string msg_youDied = Localization.Translate("message.youDied");

        public string msg_score = Localization.Translate("message.score");
        /// <summary>
        /// Arena texts. msg_arenaTimeBonus is a format string whose {0} takes the time bonus
        /// points.
        /// </summary>
        public string msg_arenaCompleted = Localization.Translate("message.arena.completed");
        public string msg_arenaFirstWave = Localization.Translate("message.arena.waveGetReady");
        public string msg_arenaStageCleared = Localization.Translate("message.arena.StageCleared");
        public string msg_arenaContinue = Localization.Translate("message.arena.continue");
        public string msg_arenaWaveStart = Localization.Translate("message.arena.waveStart");
        public string msg_arenaWaveCleared = Localization.Translate("message.arena.waveCleared");
        public string msg_arenaWaveFinal = Localization.Translate("message.arena.waveFinal");
        public string msg_arenaWaveNext = Localization.Translate("message.arena.waveNext");
        public string msg_arenaTimeBonus = Localization.Translate("message.arena.timeBonus");
        public string msg_arenaHighScore = Localization.Translate("message.arena.highScore");
        public string msg_arenaStart = Localization.Translate("message.arena.start");

        /// <summary>
        /// Used in the stage-cleared arena message, with msg_bonus as the label in front of the
        /// stage bonus.
        /// </summary>
        public string msg_wellDone = Localization.Translate("message.wellDone");
        public string msg_bonus = Localization.Translate("message.bonus");
    }
    /// <summary>
    /// Created in Start. Nearly every message and HUD label reads it, so it is null until Start has
    /// run.
    /// </summary>
    private Key keyword;
    /// <summary>
    /// Colors of damage numbers, indexed by (int)damage.type in InitDamageMessage. The array needs
    /// one entry for each damage type value in use.
    /// </summary>
    public Color[] colorDamageType;
    public Color colorMiss, colorBlock;
    #region Settings
    public Material[] debugMat;
    /// <summary>
    /// Hint definitions. Start sets each text, and InitGUI turns the boxSide-based positions into
    /// pixel rects. InitTutorialHint starts a hint. OnGUI moves it from started to active after its
    /// delay, and to done when OK is pressed.
    /// </summary>
    public Tutorial[] tutorial;
    public eArcadeMode gameMode;
    /// <summary>
    /// Rush-mode progress: difficulty, current stage, per-stage cleared and boss flags, and which
    /// gameLevel entries hold the dungeon, hub and hell level for each difficulty.
    /// </summary>
    public Arcade_Mode arcade;
    /// <summary>
    /// Textures of the loading bar. The background and frame fill rectLoadingBar. The fill is drawn
    /// in rectLoadingBarFill, with its width scaled by the load progress.
    /// </summary>
    [Header("GUI")]
    public Texture2D texLoadingBarBG;
    public Texture2D texLoadingBarFill;
    public Texture2D texLoadingBarFrame;
    public Texture2D black;
    /// <summary>
    /// One entry per eGuiMode, where the array index equals the enum value, and on marks the window
    /// open. The none entry is on exactly when setGUI has found all listed windows closed. The HUD,
    /// hints and messages draw only then.
    /// </summary>
    [Serializable]
    public struct GUIInfo
    {
        public eGuiMode mode;
        public bool on;
    }
    /// <summary>
    /// Pixel rects computed once in InitGUI from boxSide.
    /// </summary>
    Rect rectLoadingBar, rectLoadingBarFill;
    public GUISkin guiSkinIblis;
    /// <summary>
    /// Pixel size of one layout unit, one eighth of the screen height, set in InitGUI. Almost every
    /// GUI rect and font size is a multiple of it. Screen.height / 8 is integer division, so 1080
    /// gives 135 and 1084 also gives 135.
    /// </summary>
    float boxSide;
    Rect rectFPS, rectFPSbg;
    Rect rectArcadeScore, rectArcadeScoreMulti, rectArcadeText;
    /// <summary>
    /// Positions in boxSide units. For the arcade score, multiplier and text, the x value is
    /// measured leftward from the right screen edge.
    /// </summary>
    public Rect posArcadeScore, posArcadeScoreMulti, posArcadeText;
    Rect rectArcadeInfo;
    public Rect posDungeonClearedText;
    /// <summary>
    /// Font sizes as fractions of boxSide. A value of 0.5 with boxSide 135 gives a 67 pixel font
    /// after truncation.
    /// </summary>
    public float fontSizeArcadeScore, fontSizeArcadeText;
    public Color colorArcadeScore, colorArcadeText;
    Rect rectMinimapName;
    /// <summary>
    /// Position of the dungeon name under the minimap, in boxSide units from the top left.
    /// </summary>
    public Rect posMinimapName;
    public float fontSizeMinimap;
    public Color colorMinimapName;
    public Texture2D loadingScreen;
    public Texture2D texCheatLine, texCheatHelp;
    /// <summary>
    /// Set by InitLoadDungeon and cleared in the init_sound loading stage. While it is set, OnGUI
    /// draws only the loading screen and bar.
    /// </summary>
    bool showLoadingScreen;
    /// <summary>
    /// Copy of LevelLoadingEvent.progress, from 0 to 1, taken on each loading frame to scale the
    /// bar fill.
    /// </summary>
    float loadingBarScale;
    /// <summary>
    /// Start sets this only for Windows (false) and for Android or iPhone (true). On any other
    /// platform the inspector value stays.
    /// </summary>
    public bool isTouchScreen;
    #endregion

    #region DungeonStats
    /// <summary>
    /// Per-stage statistics indexed by arcade.stageIndex. Rush mode makes one entry per tier of the
    /// current difficulty's dungeon plus one; arena mode makes a single entry.
    /// </summary>
    [Header("Dungeon Stats")]
    public DungeonStatistics[] stats;
    #endregion

    #region Cheat
    [Header("Cheat")]
    public bool debugTiles;
    /// <summary>
    /// allEnemiesSleep is set while a level is torn down or loaded, and cleared when the load
    /// finishes. sleepCheat is switched by the sleep console command.
    /// </summary>
    public bool allEnemiesSleep, sleepCheat;
    /// <summary>
    /// Text of the console input line. OnGUI binds it to the TextField, and ExecCheat parses it
    /// when Return or the ENTER button is used.
    /// </summary>
    public string command;
    /// <summary>
    /// lastCommand is restored by the Up arrow. cheatHelpText is the help screen built by
    /// InitCheatData.
    /// </summary>
    string lastCommand, cheatHelpText;
    public bool guiCheatActive;
    /// <summary>
    /// Switched by the showenemylist command. While it is on, OnGUI lists the spawn controller's
    /// enemy lists outside the hub.
    /// </summary>
    public bool showEnemyList;
    #endregion

    #region GameObjects
    /// <summary>
    /// gameCam's Camera projects world positions to the screen for damage numbers and score
    /// multipliers.
    /// </summary>
    [Header("GameObjects")]
    public GameObject gameCam;
    Camera gameCamera;
    public GameObject minimap;
    public Shader shaderBlit;
    /// <summary>
    /// Side HUD panels. Start shifts them sideways according to the aspect ratio, and HideArenaHUD
    /// moves them up out of view and back.
    /// </summary>
    public GameObject leftHUD, rightHUD;
    /// <summary>
    /// HUD is hidden by moving it ten units up. Parts placed at x 10 are pushed out of view the
    /// same way.
    /// </summary>
    public GameObject controlsHUD, lootHUD, statsHUD, skillHUD, questHUD, portalHUD, HUD;
    /// <summary>
    /// ambientLight is set from the level on each load and made brighter when the fog mesh is off.
    /// torchLight takes the level's height, range and intensity and the chosen shadow and render
    /// quality.
    /// </summary>
    public Light ambientLight, torchLight;
    /// <summary>
    /// Caches of the fog and particle controllers. EnableFogMesh and EnableParticles refill them
    /// only when called with clear true, which the setup_camera loading stage does on every load.
    /// </summary>
    Fog_Control[] sectorFog;
    public Color ambientColorDark, ambientColorLight;
    Particle_Control[] sectorParticle;
    #endregion

    #region Dungeon_Control
    public BasePlayerStats basePlayerStats;
    /// <summary>
    /// Energy gauge filled by kills. Its value from 0 to 1 activates up to four bonus stages
    /// through ManageSkillBoost.
    /// </summary>
    public SkillBoost skillBoost;
    /// <summary>
    /// State of the current level load. While inProgress is set, Update runs one loading stage per
    /// frame. dungeonIsReadyToPlay gates the gameplay part of Update and the HUD in OnGUI.
    /// </summary>
    public LoadLevelClass LevelLoadingEvent;
    /// <summary>
    /// The level being played. It is assigned in the init_dungeon loading stage, or at once by
    /// InitLoadDungeon for the arena.
    /// </summary>
    public LevelClass dungeon;
    /// <summary>
    /// Runtime level definitions. Rush mode holds every level asset found and reaches the right one
    /// through arcade's per-difficulty index arrays. Arena mode holds a single entry at index 0.
    /// </summary>
    LevelClass[] gameLevel;
    #endregion

    #region Level-Control
    /// <summary>
    /// Save slot name passed to SaveArcadeGame and LoadArcadeGame. It comes from the arcade save
    /// when continuing, otherwise from gameSettings.gameToPlay.
    /// </summary>
    [Header("Level-Control")]
    public string playerName;
    /// <summary>
    /// Direction of the crossfade between the music and musicEvent speakers. Update checks
    /// startEventMusic first, and setting one flag clears the other.
    /// </summary>
    bool stopEventMusic, startEventMusic;
    /// <summary>
    /// Volume change per second during a crossfade. At 0.5, a full fade from 1 to 0 takes two
    /// seconds.
    /// </summary>
    public float musicFadeSpeed;
    /// <summary>
    /// Running effect instances created by StartParticleFX. ManageParticleFX removes finished ones
    /// and CleanParticleFX removes all of them.
    /// </summary>
    List<strParticleFX> activeParticleFX;
    /// <summary>
    /// A particle effect. The prefab table fills go and sfx, and StartParticleFX fills the rest for
    /// a spawned instance. A duration above zero ends the effect after that many seconds; zero
    /// waits until the particle system stops.
    /// </summary>
    [Serializable]
    public struct strParticleFX
    {
        public GameObject go;
        public ParticleSystem particleSystem;
        public float duration, startTime;
        public AudioClip sfx;
    }
    /// <summary>
    /// Effect prefabs indexed by (int)eParticleFX.
    /// </summary>
    public strParticleFX[] particleFX;
    RemoteScript remote;
    #endregion

    #region GUI-System
    /// <summary>
    /// Start rebuilds this array with one entry per eGuiMode, so inspector contents are discarded.
    /// </summary>
    [Header("GUI-System")]
    public GUIInfo[] guiInfo;
    /// <summary>
    /// Cached enum names. Their lengths size arrays and loops, and the code casts loop indices
    /// straight to these enums, so each enum is taken as numbered from 0 without gaps.
    /// </summary>
    static readonly string[] eGuiModeNames = Enum.GetNames(typeof(eGuiMode));
    static readonly string[] eEnemyQualityTypeNames = Enum.GetNames(typeof(eEnemyQualityType));
    static readonly string[] eItemTypeNames = Enum.GetNames(typeof(eItemType));
    static readonly string[] eLootTypeNames = Enum.GetNames(typeof(eLootType));
    #endregion

    #region ClickTimings
    /// <summary>
    /// Start overwrites both values, to 0.1 and 0.3 seconds.
    /// </summary>
    [Header("Click timings")]
    public float mouseDownDurationForInfo;
    public float mouseDownDurationForCompare;
    #endregion

    #region SFX
    /// <summary>
    /// Mixer routing. Start sends the music speaker to mixerMusic, the event music and ambient
    /// speakers to mixerAmbient, and every other UI speaker to mixerUI. SetupAudioSource maps
    /// eAudioMixerType onto the same groups, with Action going to mixerGame.
    /// </summary>
    [Header("Audio Mixer")]
    public AudioMixerGroup mixerMaster;
    public AudioMixerGroup mixerUI;
    public AudioMixerGroup mixerMusic;
    public AudioMixerGroup mixerAmbient;
    public AudioMixerGroup mixerGame;

    /// <summary>
    /// One 2D AudioSource per eUIspeakerType, created in Start. soundPlayer is indexed by the enum
    /// value, so each speaker plays one sound at a time and a new clip cuts off the previous one.
    /// </summary>
    struct structSoundPlayer
    {
        public eUIspeakerType speakerType;
        public AudioSource speaker;
    }
    static readonly string[] eUIspeakerTypeNames = Enum.GetNames(typeof(eUIspeakerType));
    structSoundPlayer[] soundPlayer;

    /// <summary>
    /// One entry per eUIsoundType. SfxPlay indexes soundClip by (int)soundType, so the array order
    /// must follow the enum. SfxPlay then picks one of the entry's clips at random and plays it on
    /// the entry's speaker.
    /// </summary>
    [Serializable]
    public struct strSoundClip
    {
        public eUIsoundType soundType;
        public eUIspeakerType speakerType;
        public AudioClip[] clip;
    }
    [Header("Audio Clips/SoundType")]
    public strSoundClip[] soundClip;

    /// <summary>
    /// The finishing loading stage also plays index 4, so this array needs at least five clips.
    /// </summary>
    [Header("Audio Dungeon-Events")]
    public AudioClip[] sfxDungeonEvent;     //0:victory, 1:death, 2:advanced, 3:ventThrough

    /// <summary>
    /// ambientLoopSpeaker loops the level's ambientLoop clip. ambientSpeaker plays one random
    /// ambientClips entry at a time, at randomized intervals.
    /// </summary>
    AudioSource ambientLoopSpeaker, ambientSpeaker;
    List<AudioClip> ambientClips;
    /// <summary>
    /// ambientRandomDelay is redrawn after each clip, between 0.75 and 1.25 times ambientDelay, and
    /// is measured from ambientLastTime.
    /// </summary>
    float ambientLastTime, ambientRandomDelay, ambientDelay;
    #endregion

    #region aura
    [Header("Aura Materials")]
    public Material[] auraType;
    #endregion

    #region SkillButtons
    public GameObject goSkillButton, goStatsButton;
    #endregion

    #region Options
    /// <summary>
    /// Loaded in Start, and written back on pause, on quit and by several dialog choices.
    /// </summary>
    public GameSettings gameSettings;
    #endregion

    #region FPS
    /// <summary>
    /// Frame counting for the FPS label. lastFpsCount holds the last computed rate.
    /// </summary>
    float fpsLastTime;
    int fpsCount;
    public int lastFpsCount;
    #endregion

    #region Hint System
    /// <summary>
    /// Set when a hint becomes active. It is cleared when the hint's OK button is pressed or a
    /// level finishes loading.
    /// </summary>
    public bool hintsLockScreenTouch;
    /// <summary>
    /// While set, no random hint is started, so at most one hint is pending or shown at a time.
    /// </summary>
    bool hintsActive;
    #endregion

    #region Tutorial
    public Texture2D texOkButton, texCancelButton, texTutorialBG;
    #endregion

    #region DamageVisualisation
    /// <summary>
    /// Base font size of damage numbers, as a fraction of boxSide.
    /// </summary>
    [Header("Damage Visualisation")]
    public float editFontSizeDamage;
    /// <summary>
    /// Floating damage numbers. InitDamageMessage adds them, and OnGUI animates and removes them.
    /// </summary>
    List<strDamageMessage> damageList;
    /// <summary>
    /// pos is the GUI pixel position, with y measured from the top. progress runs from 0 to just
    /// past 1 over the label's life, and scale multiplies the font size.
    /// </summary>
    struct strDamageMessage
    {
        public Vector2 pos;
        public string damage;
        public float progress;
        public float width;
        public Color color;
        public float scale;
    }
    #endregion

    #region Message-System
    [Header("Message-System")]
    public MessageClass message;
    /// <summary>
    /// Chosen in Start from the aspect ratio and passed to the shop's Initialize.
    /// </summary>
    public float boxSideDiv;
    /// <summary>
    /// Log lines shown by MessagePrompter. A repeated line is kept once, with a "§n" repeat count
    /// appended.
    /// </summary>
    List<string> messagePrompter;
    float messagePrompterLastStartTime;
    #endregion

    #region Error/Exception-Handling
    /// <summary>
    /// When set, the next finished level load shows the reset message, puts the three default
    /// skills back into skill slots 2 to 4, and clears the flag.
    /// </summary>
    public bool gotPointReset;
    /// <summary>
    /// Set when saved player data could not be read. Update then does nothing, and OnGUI only shows
    /// the error screen while the start scene loads.
    /// </summary>
    bool playerDataBroken;
    /// <summary>
    /// Added to arcade.stageIndex when the player revives from a standard level. It is -1 after
    /// entering the next stage, and 0 after repeating a stage or raising the difficulty.
    /// </summary>
    int addStageOnDeath;
    /// <summary>
    /// Time of the last low-memory warning, which limits the warning to one per minute.
    /// </summary>
    float lastTimeLowMemWarning;
    #endregion

    #region Arena
		/// <summary>
		/// Arena state: the stage and wave definitions, the current control stage of
		/// ManageArenaControl, the spawn list, timers, score and high score.
		/// </summary>
		[Header("Arena")]
		public ArenaControl arenaControl;

		public int[] arenaScore_enemy;
		public int[] arenaScore_aura;
		List<string> arenaMessage = new List<string>();
		public Rect rectTargetable = new Rect( -0.3f, -0.3f, 1.6f, 1.6f ); //eigener Radius für ArenaTargeting
		public Rect rectMissiles = new Rect( -0.05f, -0.05f, 1.05f, 1.05f );
		public Rect rectOnScreen = new Rect(0.1f, 0.1f, 0.8f, 0.8f );
		/// <summary>
		/// Screen positions queued by AddArenaMultiplierPos. OnGUI draws each one at the next
		/// repaint and then clears the list.
		/// </summary>
		public List<Vector2> arenaMultiplierPos = new List<Vector2>();
    #endregion

    #region GUI HUD-Positions
    /// <summary>
    /// The HUD offsets computed in Start, kept so HideArenaHUD(false) can put the side panels back.
    /// </summary>
    Vector3 leftHudPos, rightHudPos;
    #endregion

    #region Particles
    /// <summary>
    /// particle_multiplier plays when AddArenaScore raises the multiplier. particle_hiscore_big
    /// plays when a cleared stage brought a new high score.
    /// </summary>
    public ParticleSystem particle_multiplier,particle_hiscore_big;
    #endregion

    /// <summary>
    /// Coroutine that starts loading the scene in the background and yields once per frame until
    /// the operation reports done. LoadSceneAsync without a mode replaces the current scene, and
    /// this object ends with it.
    /// </summary>
    private IEnumerator asyncLoad(string sceneName)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
        while (!ao.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Subscribes to Unity's low-memory callback while enabled. OnDisable removes the same handler,
    /// so a disabled or destroyed object is not called.
    /// </summary>
    void OnEnable()
    {
        Application.lowMemory += OnLowMemory;
    }

    void OnDisable()
    {
        Application.lowMemory -= OnLowMemory;
    }

    /// <summary>
    /// Shows the warning at most once per 60 seconds. Because lastTimeLowMemWarning starts at 0, a
    /// call during the first minute of play shows nothing.
    /// </summary>
    void OnLowMemory()
    {
        if (Time.time - lastTimeLowMemWarning > 60f)
        {
            lastTimeLowMemWarning = Time.time;
            InitOnScreenMessage(eMessageType.lowMemWarning);
        }
    }

    /// <summary>
    /// Unity passes true when the app goes to the background. Settings are always saved; the player
    /// and stash are saved only in the hub or a hell level.
    /// </summary>
    void OnApplicationPause(bool state)
    {
        if (state)
        {
            FileIO.SaveGameSettings(gameSettings, true);
            if (dungeon.type == eLevelType.hub || dungeon.type == eLevelType.hell)
            {
                 SaveGame();
                SaveStash();
            }
        }
    }
    /// <summary>
    /// Same saving rules as on pause, applied on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        FileIO.SaveGameSettings(gameSettings, true);
        if (dungeon.type == eLevelType.hub || dungeon.type == eLevelType.hell)
        {
            SaveGame();
            SaveStash();
        }
    }

    /// <summary>
    /// Converts the mouse position from Input's bottom-left origin to the top-left origin used by
    /// GUI rects. On a 1080 pixel screen, a mouse y of 80 becomes 1000.
    /// </summary>
    public Vector2 mousePosGUI()
    {
        return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    }

    /// <summary>
    /// Sets the session up in a fixed order: texts, screen layout, saved settings and progress, HUD
    /// placement, skill boost, audio sources, window table, controller references and their
    /// Initialize calls, level data and the first InitLoadDungeon, then the remaining controllers
    /// and the console help. The load itself only runs in later Update calls. Every controller
    /// initialized after InitLoadDungeon is therefore still ready before the first loading stage
    /// executes.
    /// </summary>
    void Start()
    {
        keyword = new Key();
        // Tutorial texts are assigned by index, so fewer than fourteen tutorial entries fail here.
        tutorial[0].text = keyword.tutorial_00;
        tutorial[1].text = keyword.tutorial_01;
        tutorial[2].text = keyword.tutorial_02;
        tutorial[3].text = keyword.tutorial_03;
        tutorial[4].text = keyword.tutorial_04;
        tutorial[5].text = keyword.tutorial_05;
        tutorial[6].text = keyword.tutorial_06;
        tutorial[7].text = keyword.tutorial_07;
        tutorial[8].text = keyword.tutorial_08;
        tutorial[9].text = keyword.tutorial_09;
        tutorial[10].text = keyword.tutorial_10;
        tutorial[11].text = keyword.tutorial_11;
        tutorial[12].text = keyword.tutorial_12;
        tutorial[13].text = keyword.tutorial_13;
        // One translated name per difficulty, looked up by the name of the enum value.
        var len = Enum.GetNames(typeof(eGameDifficulty)).Length;
        keyword.enumDifficulty = new string[len];
        for (int i = 0; i < len; i++)
        {
            keyword.enumDifficulty[i] = Localization.Translate("enum.difficulty." + ((eGameDifficulty)i).ToString());
        }

        messagePrompter = new List<string>();
        gameCamera = gameCam.GetComponent<Camera>();
        damageList = new List<strDamageMessage>();

        #region CheckPlattform
        // Only these platforms set the flag; the editor and all other platforms keep the inspector
        // value.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            isTouchScreen = false;
        }
        else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isTouchScreen = true;
        }
        #endregion

        #region ResolutionHandling
        // The side panels move by 0.75 units for each unit the ratio falls short of 16:9. A 4:3
        // screen (1.333) gives (1.7778 - 1.333) * 0.75 = 0.333, which pulls the left panel right
        // and the right panel left by a third of a unit. 16:9 gives 0, and wider screens give a
        // negative value that spreads the panels apart.
        Vector2 res = new Vector2(Screen.width, Screen.height);
        float ratio = res.x / res.y;
        float posXdiff = (1.777777f - ratio) * 0.75f;

        leftHudPos = new Vector3(posXdiff, 0f, 0f);
        leftHUD.transform.localPosition = leftHudPos;
        rightHudPos = new Vector3(-posXdiff, 0f, 0f);
        rightHUD.transform.localPosition = rightHudPos;
        Debug.Log("Start Game with Resolution: " + res + ", Ratio: " + ratio);
        // Maps the aspect ratio to a divisor for the shop: 5:4 (1.25) gives 11, 4:3 (1.333) gives
        // 10, 16:10 (1.6) gives 9, and 16:9 or wider gives 8.
        if (ratio < 1.3f)
        {
            boxSideDiv = 11;
        }
        else if (ratio < 1.55f)
        {
            boxSideDiv = 10;
        }
        else if (ratio < 1.61f)
        {
            boxSideDiv = 9;
        }
        else
        {
            boxSideDiv = 8;
        }
        #endregion
        #region GetSavedSettings
        // lastTimePlayed is stamped now but only reaches disk with the next settings save.
        gameSettings = FileIO.LoadGameSettings();
        gameSettings.lastTimePlayed = DateTime.Now;
        // A continued session restores progress from the arcade save of the chosen slot. If the
        // save cannot be read, the start scene is loaded, playerDataBroken is set and Start
        // returns at once. Nothing below runs, and Update and OnGUI stop before they touch
        // uninitialized fields.
        if (gameSettings.continueArcadeSession)
        {
            ArcadeData data = FileIO.LoadArcadeGame(gameSettings.gameToPlay);
            if (data == null)
            {
                SceneManager.LoadScene("startGame");
                playerDataBroken = true;
                return;
            }
            else
            {
                playerName = data.player_name;
                arcade.difficulty = data.difficulty;
                arcade.playTime = data.playTime;
                arcade.damTotalMelee = data.damTotalMelee;
                arcade.damTotalRanged = data.damTotalRanged;
                arcade.stageIndex = data.stageIndex;
				// A saved stage beyond the last one is clamped to maxStage.
				if (arcade.stageIndex > arcade.maxStage) { arcade.stageIndex = arcade.maxStage; }
				arcade.deflowered = data.deflowered;
                arcade.sgOpen = data.sgOpen;
                //Arena - Data
                if (gameSettings.arcadeMode == eArcadeMode.arena)
                {
					// The saved arena stage is a hexadecimal string: stage = (parsed value - 6377)
					// / 2814, with integer division. A null or empty value is replaced by the hex
					// form of 6377 itself, which gives stage 0.
					if (string.IsNullOrEmpty(data.a_sSt))
						// nicht übergeben
					{
						data.a_sSt = 6377.ToString("X");
					}
					arenaControl.stageIndex = (Int32.Parse(data.a_sSt, System.Globalization.NumberStyles.HexNumber) - 6377 ) / 2814;
					// The saved score is read the same way, with its own offset and divisor, but
					// only when the stage is above 0. For stage 0 the score field keeps its
					// previous value.
					if (arenaControl.stageIndex > 0)
					{
						if (string.IsNullOrEmpty(data.a_sSc))
							// nicht übergeben
						{
							data.a_sSc = 3698.ToString("X");
						}
						arenaControl.score = (Int32.Parse(data.a_sSc, System.Globalization.NumberStyles.HexNumber) - 3698) / 2584;
					}

					// Five spawn points, matching the five door positions and the Random.Range(0,
					// 5) draws in ManageArenaControl.
					arenaControl.spawnPoint = new Vector2Int[5];
                    for (int i = 0; i < arenaControl.spawnPoint.Length; i++)
                    {
                        arenaControl.spawnPoint[i] = new Vector2Int();
                    }
                    // Fixed durations that override the inspector values, giving ten seconds of
                    // countdown before each wave.
                    arenaControl.wavePrepareDuration = 10f;
                    arenaControl.lootDuration = 30f;
                }
            }
        }
        else
        {
            // A new session takes the slot name and difficulty chosen in the start menu settings.
            playerName = gameSettings.gameToPlay;
            arcade.difficulty = gameSettings.difficultyToPlay;
        }
        // Hides the skill and stats buttons and places the HUD parts. The quest and portal panels
        // at x 10 start out of view; the finishing loading stage moves the portal panel in for
        // hell levels.
        goSkillButton.SetActive(false);
        goStatsButton.SetActive(false);
		lootHUD.transform.localPosition = new Vector3(0.18f, 0f, 0f);
		statsHUD.transform.localPosition = new Vector3(0.44f, 0f, 0f);
		skillHUD.transform.localPosition = new Vector3(0.7f, 0f, 0f);
		questHUD.transform.localPosition = new Vector3(10f, 0f, 0f);
		portalHUD.transform.localPosition = new Vector3(10f, 0f, 0f);
        #endregion
        // Starts the energy gauge empty. isActive has four entries because ManageSkillBoost
        // handles stages 0 to 3.
        skillBoost.matEnergy = skillBoost.goEnergy.transform.GetComponent<Renderer>().material;
        skillBoost.matEnergy.SetFloat("_vOffset", 0);
        skillBoost.isActive = new bool[4];
        for (int i = 0; i < skillBoost.goGlow.Length; i++)
        {
            skillBoost.goGlow[i].SetActive(false);
        }

        //Level Control
        LevelLoadingEvent = new LoadLevelClass();
        // A fresh load state that is neither in progress nor ready, so Update does nothing until
        // InitLoadDungeon starts a load.
        LevelLoadingEvent.dungeonIsReadyToPlay = false;
        //GUI
        InitGUI();
        activeParticleFX = new List<strParticleFX>();
        #region AudioSources
        // Adds one 2D AudioSource per speaker type to this GameObject. Music and event music loop
        // and are crossfaded by Update. Ambient plays single clips. All remaining types go to the
        // UI mixer with the default loop setting.
        soundPlayer = new structSoundPlayer[eUIspeakerTypeNames.Length];
        for (int i = 0; i < eUIspeakerTypeNames.Length; i++)
        {
            soundPlayer[i].speakerType = (eUIspeakerType)i;
            soundPlayer[i].speaker = gameObject.AddComponent<AudioSource>();
            soundPlayer[i].speaker.spatialBlend = 0f;
            soundPlayer[i].speaker.playOnAwake = false;
            switch (soundPlayer[i].speakerType)
            {
                case eUIspeakerType.musicEvent:
                    soundPlayer[i].speaker.outputAudioMixerGroup = mixerAmbient;
                    soundPlayer[i].speaker.loop = true;
                    break;
                case eUIspeakerType.music:
                    soundPlayer[i].speaker.outputAudioMixerGroup = mixerMusic;
                    soundPlayer[i].speaker.loop = true;
                    break;
                case eUIspeakerType.ambient:
                    soundPlayer[i].speaker.outputAudioMixerGroup = mixerAmbient;
                    soundPlayer[i].speaker.loop = false;
                    break;
                case eUIspeakerType.window:
                case eUIspeakerType.select:
                case eUIspeakerType.item:
                case eUIspeakerType.effect:
                case eUIspeakerType.speak:
                case eUIspeakerType.buff:
                case eUIspeakerType.unique:
                case eUIspeakerType.skillBoost:
                    soundPlayer[i].speaker.outputAudioMixerGroup = mixerUI;
                    break;
            }
        }
        // Two more ambient sources outside soundPlayer: a looping bed restarted in the init_sound
        // loading stage, and a one-shot source for random ambient clips driven by Update.
        ambientLoopSpeaker = gameObject.AddComponent<AudioSource>();
        ambientLoopSpeaker.outputAudioMixerGroup = mixerAmbient;
        ambientLoopSpeaker.loop = true;
        ambientLoopSpeaker.spatialBlend = 0f;
        ambientLoopSpeaker.playOnAwake = false;
        ambientSpeaker = gameObject.AddComponent<AudioSource>();
        ambientSpeaker.outputAudioMixerGroup = mixerAmbient;
        ambientSpeaker.loop = false;
        ambientSpeaker.spatialBlend = 0f;
        ambientSpeaker.playOnAwake = false;
        ambientClips = new List<AudioClip>();
        #endregion
        mouseDownDurationForInfo = 0.1f;
        mouseDownDurationForCompare = 0.3f;
        #region GUIInfo
        //guiInfo Settings
        guiInfo = new GUIInfo[eGuiModeNames.Length];
        // Each entry's mode equals its index. Only none starts open, meaning no window is shown.
        for (int i = 0; i < eGuiModeNames.Length; i++)
        {
            guiInfo[i].mode = (eGuiMode)i;
        }
        guiInfo[(int)eGuiMode.none].on = true;
        #endregion
        #region RemoteScript
        // FindObjectOfType returns one active instance or null, so each of these controllers must
        // exist in the scene for the Initialize calls below. playerControl is filled later, by the
        // spawn_player loading stage.
        remote.shopControl = FindObjectOfType<GUI_shop>();
        remote.lootControl = FindObjectOfType<floorLoot>();
        remote.tradeControl = FindObjectOfType<trade_control>();
        remote.statControl = FindObjectOfType<playerStats>();
        remote.inventoryControl = FindObjectOfType<GUI_Inventory>();
        remote.skillControl = FindObjectOfType<GUI_Skilltree>();
        remote.dungeonControl = FindObjectOfType<Dungeon_Control>();
        remote.spawnControl = FindObjectOfType<Spawn_Control>();
        remote.questControl = FindObjectOfType<Quest_Manager>();
        remote.gameSettingsControl = FindObjectOfType<GUI_GameSettings>();
        remote.itemControl = FindObjectOfType<item_control>();
        remote.inputControl = FindObjectOfType<Input_Control>();
        remote.missileControl = FindObjectOfType<missileControl>();
        remote.grenadeControl = FindObjectOfType<Grenade_Control>();
        remote.skillButtonControl = FindObjectOfType<Skillbutton_Control>();
        remote.cameraControl = FindObjectOfType<CameraMovement>();
        remote.stashControl = FindObjectOfType<GUI_stash>();
        remote.merchantControl = FindObjectOfType<GUI_merchant>();
        remote.craftingControl = FindObjectOfType<GUI_crafting>();
        remote.tileEffectControl = FindObjectOfType<TileEffect_Control>();
        remote.rewardControl = FindObjectOfType<GUI_DungeonReward>();
        remote.itemInfoControl = FindObjectOfType<item_info>();
        remote.minimapControl = FindObjectOfType<MinimapControl>();
        remote.triggerControl = FindObjectOfType<Trigger_Manager>();
        remote.targetInfoControl = FindObjectOfType<GUI_target>();
        remote.eventControl = FindObjectOfType<EventControl>();

        // These are initialized before the levels are built. InitializeLevels_rush adds quests
        // through questControl, and InitLoadDungeon uses the spawn and tile-effect controllers.
        // The shop also receives boxSideDiv.
        remote.shopControl.Initialize(gameSettings, boxSideDiv);
        remote.dungeonControl.Initialize();
        remote.minimapControl.Initialize();
        remote.missileControl.Initialize();
        remote.grenadeControl.Initialize();
        remote.tileEffectControl.Initialize();
        remote.spawnControl.Initialize();
        remote.questControl.Initialize();
        remote.rewardControl.Initialize();
        remote.itemInfoControl.Initialize();
        #endregion

        // Rush mode builds all levels, sizes stats and the per-stage flags from the tier count of
        // the current difficulty's dungeon, and then queues the first load.
        if (gameSettings.arcadeMode == eArcadeMode.rush)
        {
            #region LoadLevels
            InitializeLevels_rush();
            #endregion
            #region DungeonStats
            // stats gets one entry more than there are tiers, while stageCleared and bossKilled
            // get exactly one per tier. With 12 tiers that is 13 stats entries and 12 flags each.
            stats = new DungeonStatistics[gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]].tier.tierList.Count + 1];
            for (int i = 0; i < stats.Length; i++)
            {
                stats[i] = new DungeonStatistics();
                stats[i].killedEnemies = new int[eEnemyQualityTypeNames.Length];
                stats[i].totalEnemies = new int[eEnemyQualityTypeNames.Length];
            }
            #endregion
            arcade.stageCleared = new bool[gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]].tier.tierList.Count];
            arcade.bossKilled = new bool[gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]].tier.tierList.Count];
            // A new session, or a continued one that never entered a level, starts in the first
            // standard level. Any other continued session starts in the hub.
            if (!gameSettings.continueArcadeSession || !arcade.deflowered)
            {
                #region LoadStandardLevel
                InitLoadDungeon(eLevelType.standard);
                #endregion
            }
            else
            {
                InitLoadDungeon(eLevelType.hub);
            }
        }
        else if(gameSettings.arcadeMode == eArcadeMode.arena)
        {
            // The event controller is only needed for arena action events, so it is initialized
            // only here.
            remote.eventControl.Initialize();
            InitializeLevel_arena(gameSettings.difficultyToPlay);
            #region DungeonStats
            // Arena mode keeps a single stats entry.
            stats = new DungeonStatistics[1];
            stats[0] = new DungeonStatistics();
            stats[0].killedEnemies = new int[eEnemyQualityTypeNames.Length];
            stats[0].totalEnemies = new int[eEnemyQualityTypeNames.Length];
            #endregion
            InitLoadDungeon(eLevelType.arena);
        }
        // These are initialized after the first load was queued, but before Update runs any
        // loading stage.
        remote.inputControl.Initialize();
        remote.lootControl.Initialize();
        remote.tradeControl.Initialize();
        remote.craftingControl.Initialize();
        remote.statControl.Initialize();
        remote.inventoryControl.Initialize();
        remote.skillControl.Initialize();
        remote.stashControl.Initialize();
        remote.merchantControl.Initialize();
        remote.itemControl.Initialize();
        remote.gameSettingsControl.Initialize();
        // Needs the spawn controller's monster lists, which exist after its Initialize above.
        InitCheatData();
    }


    /// <summary>
    /// Runs the level load while one is in progress. Otherwise, once a level is ready, it runs the
    /// arena logic, FPS counter, skill boost and ambient sounds. Particle effects and music
    /// crossfades are handled every frame in either state.
    /// </summary>
    void Update()
    {
        //if profile is broken -> abort game
        if (playerDataBroken) { return; }

        // One loading stage per frame; gameplay logic is skipped until the load completes.
        if (LevelLoadingEvent.inProgress)
        {
            ManageLevelLoadingEvent();
        }
        else if (LevelLoadingEvent.dungeonIsReadyToPlay)
        {
            if (gameSettings.arcadeMode == eArcadeMode.arena)
            {
                ManageArenaControl();
            }
            // Frames are counted over windows of at least 0.2 real seconds and then scaled to a
            // per-second rate: 12 frames over 0.2 seconds gives 12 * 5 = 60. Counting runs while
            // the FPS display is on or the options window is open.
            if (gameSettings.showFps || guiInfo[(int)eGuiMode.options].on)
            {
                fpsCount++;
                if (Time.realtimeSinceStartup - fpsLastTime >= 0.2f)
                {
                    lastFpsCount = (int)((float)fpsCount * (1f / (Time.realtimeSinceStartup - fpsLastTime)));
                    fpsLastTime = Time.realtimeSinceStartup;
                    fpsCount = 0;
                }
            }
            // The gauge only needs managing while it holds energy.
            if (skillBoost.value > 0f)
            {
                ManageSkillBoost();
            }
            // Plays a random ambient clip once the randomized delay has passed, then draws the
            // next delay. With ambientDelay 20 the next clip follows 15 to 25 seconds later.
            if (ambientClips.Count > 0 && Time.time - ambientLastTime > ambientRandomDelay)
            {
                ambientRandomDelay = UnityEngine.Random.Range(ambientDelay * .75f, ambientDelay * 1.25f);
                ambientLastTime = Time.time;
                ambientSpeaker.clip = ambientClips[UnityEngine.Random.Range(0, ambientClips.Count)];
                ambientSpeaker.Play();
            }
        }

        // Effects finish even while a level loads.
        if (activeParticleFX.Count > 0)
        {
            ManageParticleFX();
        }

        // Fades the regular music down and the event music up by musicFadeSpeed * deltaTime per
        // frame. When both reach their limits, the volumes are snapped to exactly 0 and 1 and the
        // fade ends. At speed 0.5 and 60 frames per second, each step is about 0.0083.
        if (startEventMusic)
        {
            if (soundPlayer[(int)eUIspeakerType.music].speaker.volume > 0f)
            {
                soundPlayer[(int)eUIspeakerType.music].speaker.volume -= musicFadeSpeed * Time.deltaTime;
            }
            if (soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume < 1f)
            {
                soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume += musicFadeSpeed * Time.deltaTime;
            }
            if (soundPlayer[(int)eUIspeakerType.music].speaker.volume <= 0f && soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume >= 1)
            {
                startEventMusic = false;
                soundPlayer[(int)eUIspeakerType.music].speaker.volume = 0f;
                soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume = 1f;
            }
        }
        else if (stopEventMusic)
        {
            // Reverse fade back to the regular music, ending with the volumes snapped to 1 and 0.
            if (soundPlayer[(int)eUIspeakerType.music].speaker.volume < 1f)
            {
                soundPlayer[(int)eUIspeakerType.music].speaker.volume += musicFadeSpeed * Time.deltaTime;
            }
            if (soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume > 0f)
            {
                soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume -= musicFadeSpeed * Time.deltaTime;
            }
            if (soundPlayer[(int)eUIspeakerType.music].speaker.volume >= 1 && soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume <= 0f)
            {
                stopEventMusic = false;
                soundPlayer[(int)eUIspeakerType.music].speaker.volume = 1f;
                soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume = 0f;
            }
        }
    }
    #region ArenaControlManagement
    /// <summary>
    /// The arena wave cycle, advanced once per ready frame. start resets counters, waveDelay waits
    /// five seconds, wavePrepare shows a countdown, waveStart builds the spawn list in one frame,
    /// waveSpawn releases enemies, and wavePlay waits for all kills and awards bonuses. After that,
    /// either the next wave's waveDelay follows or stageDelay leads to a dialog. From idle, only
    /// OnGUI's dialog buttons move the cycle on.
    /// </summary>
    private void ManageArenaControl()
    {
        switch (arenaControl.controlStage)
        {
            case eArenaControlStage.idle:
                break;
            // Entered from the finishing loading stage. It resets timers and counters and creates
            // the spawn list reused by every wave.
            case eArenaControlStage.start:
                arenaControl.totalStartTime = Time.time;
                arenaControl.waveStartTime = Time.time;
                arenaControl.waveIndex = 0;
                arenaControl.totalEnemyCount = 0;
                arenaControl.spawnList = new List<ArenaControl.strArenaSpawn>();
                arenaControl.controlStage = eArenaControlStage.waveDelay;
                break;
            case eArenaControlStage.waveDelay:
                // After five seconds, a countdown message is shown for one second less than
                // wavePrepareDuration, so it fades out before the wave starts.
                if (Time.time - arenaControl.waveStartTime > 5f)
                {
                    arenaControl.scoreMultiplier = 1;
                    arenaControl.waveStartTime = Time.time;
                    arenaMessage.Clear();
                    arenaMessage.Add(keyword.msg_arenaWaveStart);
					InitOnScreenMessage(eMessageType.arenaWaveStart, arenaMessage, eMessagePos.up, arenaControl.wavePrepareDuration - 1f);
                    arenaControl.controlStage = eArenaControlStage.wavePrepare;
                }
                break;
            case eArenaControlStage.wavePrepare:
                // When the countdown has passed, the message is hidden. The last wave of a stage
                // is flagged to include the end boss.
                if (Time.time - arenaControl.waveStartTime > arenaControl.wavePrepareDuration)
                {
                    arenaControl.scoreMultiplier = 1;
                    message.showGUI = false;
                    if (arenaControl.waveIndex == arenaControl.stage[arenaControl.stageIndex].wave.Count - 1)
                    {
                        arenaControl.bossSpawn = true;
                    }
                    arenaControl.controlStage = eArenaControlStage.waveStart;
                }
                break;
            case eArenaControlStage.waveStart:
                // eventStartTime is set back by one eventInterval, so an action event may start as
                // soon as ManageActionEvent's other conditions hold.
                arenaControl.eventStartTime = Time.time - arenaControl.eventInterval;
                arenaControl.spawnLvl = arenaControl.stage[arenaControl.stageIndex].spawnLvl;
                arenaControl.spawnList.Clear();
                // The weights of all enemy kinds in the wave are summed first, so each kind's
                // share can be computed.
                arenaControl.totalWeight = 0;
                arenaControl.currentWave = arenaControl.stage[arenaControl.stageIndex].wave[arenaControl.waveIndex];
                foreach (var enemy in arenaControl.currentWave.enemySpawn)
                {
                    arenaControl.totalWeight += enemy.weight;
                }
                foreach (var enemy in arenaControl.currentWave.enemySpawn)
                {
                    // The boss flag is cleared on first use, so the end boss is added once, as the
                    // first list entry.
                    if (arenaControl.bossSpawn)
                    {
                        arenaControl.bossSpawn = false;
                        var newSpawn = new ArenaControl.strArenaSpawn();
                        newSpawn.monClass = arenaControl.stage[arenaControl.stageIndex].endBoss.monsterClass;
                        newSpawn.spawnLvl = arenaControl.spawnLvl + arenaControl.stage[arenaControl.stageIndex].endBoss.levelAdd;
                        newSpawn.spawnPos = arenaControl.stage[arenaControl.stageIndex].endBoss.spawnPos;
                        newSpawn.quality = newSpawn.monClass.quality;
                        newSpawn.specialName = arenaControl.stage[arenaControl.stageIndex].endBoss.specialName;
                        arenaControl.spawnList.Add(newSpawn);
                    }
                    // Each kind gets floor(weight / totalWeight * maxEnemyCount) entries. With
                    // weights 3 and 1 and maxEnemyCount 10 this gives 7 and 2; with a boss added,
                    // the list holds 10.
                    for (int i = 0; i < (int)(((float)enemy.weight / arenaControl.totalWeight) * arenaControl.currentWave.maxEnemyCount); i++)
                    {
                        var newSpawn = new ArenaControl.strArenaSpawn();
                        newSpawn.monClass = enemy.monsterClass;
                        newSpawn.spawnLvl = arenaControl.spawnLvl + enemy.levelAdd;
                        newSpawn.quality = eEnemyQualityType.unique;
                        // Unique monster classes stay unique. Others roll for rare first, and for
                        // champion only if not rare. With rareChance 10 and championChance 20 the
                        // odds are 10% rare, 18% champion and 72% normal.
                        if (enemy.monsterClass.quality != eEnemyQualityType.unique)
                        {
                            newSpawn.quality = eEnemyQualityType.normal;
                            if (UnityEngine.Random.value < arenaControl.currentWave.rareChance / 100f)
                            {
                                newSpawn.quality = eEnemyQualityType.rare;
                            }
                            if (newSpawn.quality != eEnemyQualityType.rare && UnityEngine.Random.value < arenaControl.currentWave.championChance / 100f)
                            {
                                newSpawn.quality = eEnemyQualityType.champion;
                            }
                        }
                        arenaControl.spawnList.Add(newSpawn);
                    }
                }
                // Brings the list to exactly maxEnemyCount. Missing entries copy the first entry's
                // class and level as normal quality at a random door; surplus entries are removed
                // from the end. In the 3-to-1 example without a boss, one entry is added.
                if (arenaControl.spawnList.Count < arenaControl.currentWave.maxEnemyCount)
                {
                    var diff = arenaControl.currentWave.maxEnemyCount - arenaControl.spawnList.Count;
                    for (int i = 0; i < diff; i++)
                    {
                        var newSpawn = new ArenaControl.strArenaSpawn();
                        newSpawn.monClass = arenaControl.spawnList[0].monClass;
                        newSpawn.spawnPos = (eArenaSpawnPos)UnityEngine.Random.Range(0, 5);
                        newSpawn.spawnLvl = arenaControl.spawnList[0].spawnLvl;
                        newSpawn.quality = eEnemyQualityType.normal;
                        arenaControl.spawnList.Add(newSpawn);
                    }
                }
                else if (arenaControl.spawnList.Count > arenaControl.currentWave.maxEnemyCount)
                {
                    var diff = arenaControl.spawnList.Count - arenaControl.currentWave.maxEnemyCount;
                    for (int i = 0; i < diff; i++)
                    {
                        arenaControl.spawnList.RemoveAt(arenaControl.spawnList.Count-1);
                    }
                }

                // Stress starts at 1 for each wave. The goal time for the time bonus is
                // spawnInterval * spawnIntervalMulti * maxEnemyCount, for example 2 * 1 * 10 = 20
                // seconds.
                arenaControl.stressFactor = 1f;
                arenaControl.enemiesToKill = 0;
                arenaControl.enemiesKilled = 0;
                arenaControl.wavePlayStartTime = Time.time;
                arenaControl.wavePlayGoalTime = arenaControl.currentWave.spawnInterval* arenaControl.spawnIntervalMulti * arenaControl.currentWave.maxEnemyCount;
                arenaControl.controlStage = eArenaControlStage.waveSpawn;
                break;
            case eArenaControlStage.waveSpawn:
                // Spawns while the list has entries, then switches to wavePlay. Action events may
                // start during spawning.
                arenaControl.currentPlayTime = Time.time - arenaControl.wavePlayStartTime;
                ManageActionEvent();
                if (arenaControl.spawnList.Count > 0)
                {
                    // The spawn interval is stretched by stressFactor, which stays between 1 and
                    // 3.
                    if (Time.time - arenaControl.lastSpawnTime > arenaControl.currentWave.spawnInterval * arenaControl.stressFactor)
                    {
                        // The time is taken before the spawn checks, so a spawn skipped below
                        // waits a full interval before the next try.
                        arenaControl.lastSpawnTime = Time.time;
                        //adjust stress
                        if (remote.spawnControl.enemies[(int)eEnemyList.targetable].Count > 6 && Time.time - arenaControl.lastKillTime>2f)
                        {
                            //spawned in buffer, accelerate by killing times
                            if (arenaControl.enemiesKilled / arenaControl.currentPlayTime < 0.5f)
                            {
                                // With more than six targetable enemies and no kill in the last
                                // two seconds, the kill rate sets the stress. Below 0.5 kills per
                                // second it doubles, below 1 it grows by half, otherwise it
                                // halves. In every other case it halves. Killing 3 enemies in 10
                                // seconds (0.3 per second) at stress 1 gives stress 2, which
                                // doubles the wait between spawns.
                                arenaControl.stressFactor *= 2;
                            }
                            else if (arenaControl.enemiesKilled / arenaControl.currentPlayTime < 1f)
                            {
                                arenaControl.stressFactor *= 1.5f;
                            }
                            else
                            {
                                arenaControl.stressFactor *= 0.5f;
                            }
                        }
                        else
                        {
                            arenaControl.stressFactor *= 0.5f;
                        }
                        arenaControl.stressFactor = Mathf.Clamp(arenaControl.stressFactor, 1, 3);
                        //adding enemies
                        int pos = 0;
                        // The next entry is the first in the list, or a random one for waves with
                        // randomSpawnOrder.
                        if (arenaControl.currentWave.randomSpawnOrder)
                        {
                            pos = UnityEngine.Random.Range(0, arenaControl.spawnList.Count);
                        }
                        // A unique is held back while more than half of maxEnemyCount is still
                        // waiting; break leaves the switch, so nothing spawns this frame. With
                        // maxEnemyCount 10, a unique can spawn once 5 or fewer entries remain.
                        if (arenaControl.spawnList[pos].quality == eEnemyQualityType.unique && arenaControl.spawnList.Count> arenaControl.currentWave.maxEnemyCount/2)
                            {
                            //bring the last unique at the very end
                            break;
                        }

                        //set up pos
                        var spawnPointIndex = UnityEngine.Random.Range(0, 5);
                        // The spawn point defaults to a random one of the five, and the switch
                        // overrides it for the named positions.
                        Vector2Int playerTile = remote.playerControl.movement.tile;
                        switch (arenaControl.spawnList[pos].spawnPos)
                        {
                            
                            // Picks the spawn point nearest to the player's tile. On equal
                            // distances the lower index stays.
                            case eArenaSpawnPos.near2Player:
                                spawnPointIndex = 0;
                                for (int k = 1; k < arenaControl.spawnPoint.Length; k++)
                                {
                                    if (Vector2Int.Distance(playerTile, arenaControl.spawnPoint[k]) < Vector2Int.Distance(playerTile, arenaControl.spawnPoint[spawnPointIndex]))
                                    {
                                        spawnPointIndex = k;
                                    }
                                }
                                break;
                            // Picks the spawn point farthest from the player's tile.
                            case eArenaSpawnPos.far2Player:
                                spawnPointIndex = 0;
                                for (int k = 1; k < arenaControl.spawnPoint.Length; k++)
                                {
                                    if (Vector2Int.Distance(playerTile, arenaControl.spawnPoint[k]) > Vector2Int.Distance(playerTile, arenaControl.spawnPoint[spawnPointIndex]))
                                    {
                                        spawnPointIndex = k;
                                    }
                                }
                                break;
                            case eArenaSpawnPos.door1:
                                spawnPointIndex = 0;
                                break;
                            case eArenaSpawnPos.door2:
                                spawnPointIndex = 1;
                                break;
                            case eArenaSpawnPos.door3:
                                spawnPointIndex = 2;
                                break;
                            case eArenaSpawnPos.door4:
                                spawnPointIndex = 3;
                                break;
                            case eArenaSpawnPos.door5:
                                spawnPointIndex = 4;
                                break;
                        }
                        Vector2Int spawnTile = arenaControl.spawnPoint[spawnPointIndex];
                        // An invalid spawn tile is replaced by an empty tile searched near it,
                        // with the argument 5. If that fails too, the entry stays in the list for
                        // a later frame.
                        if (!remote.dungeonControl.TileIsValidSpawn(spawnTile))
                        {
                            spawnTile = remote.dungeonControl.GetEmptyTile(spawnTile, 5);
                            if (!remote.dungeonControl.TileIsValidSpawn(spawnTile))
                            {
                                break;
                            }
                        }

                        var newEnemy = remote.spawnControl.SpawnArenaEnemy(arenaControl.spawnList[pos].monClass, spawnTile, arenaControl.spawnList[pos].spawnLvl, arenaControl.spawnList[pos].quality, arenaControl.spawnList[pos].specialName);
                        // The entry is removed only when SpawnArenaEnemy returned an enemy, so a
                        // failed spawn is retried.
                        if (newEnemy)
                        {
                            arenaControl.enemiesToKill++;
                            arenaControl.spawnList.RemoveAt(pos);
                        }
                    }
                }
                else
                {
                    arenaControl.controlStage = eArenaControlStage.wavePlay;
                }
                break;
            case eArenaControlStage.wavePlay:
                // Action events keep running, but spawnUpgrade events are excluded once nothing is
                // left to spawn.
                arenaControl.currentPlayTime = Time.time - arenaControl.wavePlayStartTime;
                ManageActionEvent(false, true);
                // All enemies are killed: the running event stops, and the time bonus is computed
                // before the cycle moves on.
                if (arenaControl.enemiesToKill <= 0)
                {
                    ManageActionEvent(true);
                    var timeBonus = 0;
                    if (arenaControl.currentPlayTime < arenaControl.wavePlayGoalTime)
                    {
                        // Only whole seconds under the goal count, and the bonus grows with the
                        // stage. Goal 20, played 12.7, timeBonus 50 and stageIndex 1 give (int)7.3
                        // * 50 * 2 = 700.
                        timeBonus = (int)(arenaControl.wavePlayGoalTime - arenaControl.currentPlayTime) * arenaControl.timeBonus * (arenaControl.stageIndex + 1);

                        // Bonus points ignore the score multiplier.
                        AddArenaScore(timeBonus, 0, false);
                        Debug.Log("TimeBonus: playtime: " + arenaControl.currentPlayTime + ", goalTime: " + arenaControl.wavePlayGoalTime + ", bonusTime: "+(int)(arenaControl.wavePlayGoalTime - arenaControl.currentPlayTime) + " x "+ arenaControl.timeBonus + " = "+timeBonus);
                    }
                    // If waves remain, the cycle returns to waveDelay with a cleared message. Its
                    // second line announces either the final wave or the next one.
                    if (arenaControl.waveIndex < arenaControl.stage[arenaControl.stageIndex].wave.Count - 1)
                    {
                        arenaControl.waveIndex++;
                        arenaControl.waveStartTime = Time.time;
                        arenaControl.controlStage = eArenaControlStage.waveDelay;
                        arenaMessage.Clear();
                        arenaMessage.Add(keyword.msg_arenaWaveCleared);

                        SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[0]);
                        
                        if (arenaControl.waveIndex == arenaControl.stage[arenaControl.stageIndex].wave.Count - 1)
                        {
                            arenaMessage.Add(keyword.msg_arenaWaveFinal);
						}
                        else
                        {
                            arenaMessage.Add(keyword.msg_arenaWaveNext);
                        }
                        if (timeBonus > 0)
                        {
                            // With a time bonus, the first line is replaced by the bonus text.
                            arenaMessage[0] = string.Format(keyword.msg_arenaTimeBonus, timeBonus);
                        }
                        InitOnScreenMessage(eMessageType.arenaMessage2L, arenaMessage, eMessagePos.up, 5f); 
                    }
                    else
                    {
                        // The last wave ends the stage with a bonus of 10% of the score after the
                        // time bonus, truncated; for example 12345 gives 1234.
                        var stageCompleteBonus = (int)(arenaControl.score * 0.1f);
                        AddArenaScore(stageCompleteBonus, 0, false);
                        arenaMessage.Clear();
                        arenaMessage.Add(keyword.msg_arenaStageCleared + ", " + keyword.msg_bonus + ": " + stageCompleteBonus);
                        // gotHiscore is consumed here, so the celebration plays once per stage.
                        if (arenaControl.gotHiscore)
                        {
                            arenaControl.gotHiscore = false;
                            arenaMessage.Add(keyword.msg_arenaHighScore);
                            SfxPlay(eUIsoundType.levelUp, eUIspeakerType.ambient);
                            particle_hiscore_big.Play();
                        }
                        else
                        {
                            arenaMessage.Add(keyword.msg_wellDone);
                            SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[0]);
                        }
                        // The stage message then combines the time bonus and the stage bonus in
                        // one line.
                        if (timeBonus > 0)
                        {
                            arenaMessage[0] = string.Format(keyword.msg_arenaTimeBonus, timeBonus)+", "+ keyword.msg_bonus + ": " + stageCompleteBonus;
                        }
                        InitOnScreenMessage(eMessageType.arenaMessage2L, arenaMessage, eMessagePos.up, 5f);
                        arenaControl.waveStartTime = Time.time;
                        // stageDelay counts from this moment.
                        arenaControl.controlStage = eArenaControlStage.stageDelay;
                    }
                }
                break;
            case eArenaControlStage.stageDelay:
                // After six seconds, the stage dialog appears, or after the last stage the final
                // dialog. The cycle then idles until a button is used.
                if (Time.time - arenaControl.waveStartTime > 6)
                {
                    if (arenaControl.stageIndex < arenaControl.stage.Count-1)
                    {
                        InitOnScreenMessage(eMessageType.arenaStageFinished);
                        arenaControl.controlStage = eArenaControlStage.idle;
                    }
                    else
                    {
                        InitOnScreenMessage(eMessageType.arenaFinished);
                        arenaControl.controlStage = eArenaControlStage.idle;
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Starts a random action event or stops the current one. disable stops it. noSpawn excludes
    /// spawnUpgrade and is used while the wave has nothing left to spawn.
    /// </summary>
    void ManageActionEvent(bool disable = false, bool noSpawn = false)
    {
        if (disable)
        {
            remote.eventControl.StopEvent();
        }
        else
        {
            // A new event starts only when none is active, the wave has run for more than ten
            // seconds, and eventInterval has passed since the last start.
            if (remote.eventControl.activeEvent.type == eActionEventType.none && arenaControl.currentPlayTime > 10f && Time.time - arenaControl.eventStartTime > arenaControl.eventInterval)
            {
                eActionEventType eventType = eActionEventType.none;
                do
                { 
                    // Random.Range with int arguments excludes its maximum, so the last
                    // eActionEventType value is never drawn. Draws of none, or of spawnUpgrade
                    // under noSpawn, are repeated.
                    eventType = (eActionEventType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(eActionEventType)).Length - 1);
                    if (noSpawn && eventType == eActionEventType.spawnUpgrade)
                    {
                        eventType = eActionEventType.none;
                    }
                } while (eventType == eActionEventType.none);

                remote.eventControl.StartEvent(eventType, 1f);
                arenaControl.eventStartTime = Time.time;
                // The event start reuses the fourth skill boost clip.
                SfxPlay(eUIsoundType.user, eUIspeakerType.skillBoost, skillBoost.clip[3]);
            }
        }
    }

    /// <summary>
    /// The multiplier is raised first and stays raised. With multiplier 1, a call with 50 points
    /// and multiplier 1 sets it to 2 and adds 100. With useMultiplier false, the multiplier is
    /// still raised but the points are added as given. Passing the high score records the score,
    /// the stage and gotHiscore.
    /// </summary>
    public void AddArenaScore(int newScore, int multiplier = 0, bool useMultiplier = true)
    {
        arenaControl.scoreMultiplier += multiplier;
        if (useMultiplier)
        {
            arenaControl.score += newScore * arenaControl.scoreMultiplier;
            if (multiplier > 0)
            {
                particle_multiplier.Play();
            }
        }
        else
        {
            arenaControl.score += newScore;
        }
        if (arenaControl.score > arenaControl.data_highScore)
        {
            arenaControl.data_highScore = arenaControl.score;
            arenaControl.data_highStage = arenaControl.stageIndex;
            arenaControl.gotHiscore = true;
        }
    }
    #endregion
    #region MessagePrompter
    /// <summary>
    /// Routes every Unity log message to LogMessageReceived.
    /// </summary>
    private void CaptureDebugLog()
    {
        Application.logMessageReceived += LogMessageReceived;
    }

    /// <summary>
    /// Adds the log type and message as one prompt line, and each non-empty stack trace line after
    /// it. Exception lines are colored red.
    /// </summary>
    void LogMessageReceived(string condition, string stackTrace, LogType type)
    {
        AddMessagePrompt(type.ToString() + ": " + condition, type == LogType.Exception);
        var lines = stackTrace.Split(new string[] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            AddMessagePrompt(line, type == LogType.Exception);
        }
    }
    /// <summary>
    /// Adds a line to the prompter or counts a repeat. The first repeat of "A" turns it into "A§2",
    /// the next into "A§3". Lines are compared without their counter, and empty text is ignored.
    /// Any call restarts the ten-second display timer.
    /// </summary>
    public void AddMessagePrompt(string newText, bool warning = false)
    {
        if (string.IsNullOrEmpty(newText))
        {
            return;
        }

        if (warning)
        {
            newText = "<color=#cc3300>" + newText + "</color>";
        }
        int matchText = -1;
        for (int i = 0; i < messagePrompter.Count; i++)
        {
            var chkTxt = messagePrompter[i];
            // The counter is stripped only when "§" comes after the first character; IndexOf
            // returns -1 when it is absent.
            if (chkTxt.IndexOf("§") > 0)
            {
                chkTxt = chkTxt.Substring(0, chkTxt.IndexOf("§"));
            }
            if (chkTxt == newText)
            {
                matchText = i;
                break;
            }
        }

        if (matchText >= 0)
        {
            string edit = messagePrompter[matchText];
            // A line without a counter is first given "§1", so the increment below yields 2.
            if (edit.IndexOf("§") <= 0)
            {
                edit += "§1";
            }
            edit = edit.Substring(0, edit.IndexOf("§") + 1) + (int.Parse(edit.Substring(edit.IndexOf("§") + 1)) + 1).ToString();
            messagePrompter[matchText] = edit;
        }
        else
        {
            messagePrompter.Add(newText);
        }
        messagePrompterLastStartTime = Time.time;
    }

    /// <summary>
    /// Draws the prompter lines upward from the bottom of the screen, in cyan. Once ten seconds
    /// have passed since the last added line, each call removes the oldest line.
    /// </summary>
    public void MessagePrompter()
    {
        if (messagePrompter.Count > 0)
        {
            GUI.color = Color.cyan;
            GUI.skin.customStyles[6].fontSize = (int)(0.2f * boxSide);
            for (int i = 0; i < messagePrompter.Count; i++)
            {
                // Line i is drawn (count - i) * 0.2 boxSide above the bottom, so the last line
                // sits nearest the bottom edge.
                GUI.Label(new Rect(0, Screen.height - messagePrompter.Count * 0.2f * boxSide + i * (0.2f * boxSide), 0, 0), "> " + messagePrompter[i], "bold_left");
            }
            if(Time.time- messagePrompterLastStartTime > 10)
            {
                messagePrompter.RemoveAt(0);
            }
        }
    }
    #endregion

    /// <summary>
    /// Adds gold up to the inventory's maxGold. Nothing changes when gold is already at or above
    /// maxGold. Otherwise the result is clamped between 0 and maxGold, so 990 plus 50 with maxGold
    /// 1000 gives 1000.
    /// </summary>
    public void AddGoldToPlayer(int gold)
    {
        if (remote.inventoryControl.gold < remote.inventoryControl.maxGold)
        {
            remote.inventoryControl.gold = Mathf.Clamp(remote.inventoryControl.gold + gold, 0, remote.inventoryControl.maxGold);
        }
    }

    /// <summary>
    /// Unity calls OnGUI once per GUI event, so several times per frame. Pure drawing is wrapped in
    /// Repaint checks, while dialogs with buttons are drawn for every event so their buttons
    /// receive clicks. The drawing order is: broken-data screen, version label, then either the
    /// loading screen or the play HUD with hints, damage numbers and messages, and finally the
    /// console overlay.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = guiSkinIblis;
        GUI.depth = 0;

        // Only the error screen is drawn while the start scene loads after unreadable player data.
        if (playerDataBroken)
        {
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen, ScaleMode.StretchToFill);
            GUI.color = Color.red;
            GUI.skin.customStyles[7].fontSize = (int)(0.4f * boxSide);
            GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 0, 0), "ERROR READING PLAYERDATA\n\nLoading Start Menue", "bold_center");
            return;
        }
        GUI.color = Color.gray;
        GUI.skin.customStyles[5].fontSize = (int)(0.2f * boxSide);
        // The version label sits in the bottom right corner on every screen except the error
        // screen.
        GUI.Label(new Rect(Screen.width - 0.04f * boxSide, Screen.height - 0.24f * boxSide, 0, 0), "early access " + Application.version, "normal_right");

        #region LoadingScreen
        // The bar fill width follows the progress. With boxSide 135 and progress 0.44 the fill is
        // 7 * 135 * 0.44, about 416 pixels wide.
        if (showLoadingScreen)
        {
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen, ScaleMode.StretchToFill);

            GUI.color = Color.white;
            GUI.DrawTexture(rectLoadingBar, texLoadingBarBG);
            GUI.DrawTexture(new Rect(rectLoadingBarFill.xMin, rectLoadingBarFill.yMin, rectLoadingBarFill.width * loadingBarScale, rectLoadingBarFill.height), texLoadingBarFill);
            GUI.DrawTexture(rectLoadingBar, texLoadingBarFrame);
        }
        #endregion
        else if (LevelLoadingEvent.dungeonIsReadyToPlay)
        {
            // The HUD, hints and messages appear only while no window is open and the shop is
            // closed.
            if (guiInfo[(int)eGuiMode.none].on && !remote.shopControl.guiActive)
            {
                #region Hud
                if (Event.current.type == EventType.Repaint)
                {
                    // Arena HUD: score caption, the multiplier when above 1, stage and wave info
                    // with the remaining bonus time, and then the score.
                    if (gameSettings.arcadeMode == eArcadeMode.arena)
                    {
                        GUI.color = colorArcadeText;
                        GUI.skin.customStyles[8].fontSize = (int)((boxSide) * fontSizeArcadeText);
                        GUI.Label(rectArcadeText, keyword.msg_score, "bold_right");
                        GUI.skin.customStyles[6].fontSize = (int)((boxSide) * fontSizeArcadeText);
                        if (arenaControl.scoreMultiplier > 1)
                        {
                            GUI.color = colorMinimapName;
                            GUI.Label(rectArcadeScoreMulti, string.Format("x{0}", arenaControl.scoreMultiplier), "bold_left");
                        }

                        GUI.color = colorArcadeText;
                        if(arenaControl.controlStage == eArenaControlStage.waveSpawn || arenaControl.controlStage == eArenaControlStage.wavePlay) // bei idle o.ä keine Info
                        {
                            // Remaining bonus time. Under ten seconds the label turns orange and
                            // its alpha pulses between 0.5 and 1 via (sin + 3) / 4. 75.4 seconds
                            // shows as 01:15. Once the time is exceeded, the label says no bonus
                            // is left.
                            var timeLeft = arenaControl.wavePlayGoalTime - arenaControl.currentPlayTime;
                            if (timeLeft >= 0)
                            {
                                if (timeLeft < 10)
                                {
                                    GUI.color = new Color(1f, 0.5f, 0f, (Mathf.Sin(Time.time * 6f) + 3f) / 4f);
                                }
                                TimeSpan timeSpan = TimeSpan.FromSeconds(timeLeft);
                                GUI.Label(rectArcadeInfo, string.Format("stage:{0:0} wave:{1:0} time:{2:D2}:{3:D2}", arenaControl.stageIndex + 1, arenaControl.waveIndex + 1, timeSpan.Minutes, timeSpan.Seconds), "bold_left");
                            }
                            else
                            {
                                GUI.Label(rectArcadeInfo, string.Format("stage:{0:0} wave:{1:0} no timeBonus", arenaControl.stageIndex + 1, arenaControl.waveIndex + 1, arenaControl.stressFactor), "bold_left");
                            }
                        }
                        else
                        {
                            GUI.Label(rectArcadeInfo, string.Format("stage:{0:0} wave:{1:0}", arenaControl.stageIndex + 1, arenaControl.waveIndex + 1), "bold_left");
                        }
                        // A new high score makes the score pulse yellow.
                        if (arenaControl.gotHiscore)
                        {
                            GUI.color = new Color(1f, 1f, 0.1f, (Mathf.Sin(Time.time * 6f) + 3f) / 4f);
                        }
                        else
                        {
                            GUI.color = colorArcadeScore;
                        }

                        GUI.skin.customStyles[8].fontSize = (int)((boxSide) * fontSizeArcadeScore);
                        // The "##,#" format groups thousands, so 12345 shows as 12,345 with the
                        // current culture's separator, and a score of 0 shows as an empty string.
                        GUI.Label(rectArcadeScore, string.Format("{0:##,#}", arenaControl.score), "bold_right");
                        //Score-Multiplier
                        if (arenaMultiplierPos.Count > 0)
                        {
                            // Each queued position shows the multiplier the next score will reach,
                            // scoreMultiplier + 1. The list is cleared after this repaint, so a
                            // popup stays visible only as long as positions keep being added.
                            for (int i = arenaMultiplierPos.Count - 1; i >= 0; i--)
                            {
                                GUI.color = colorMinimapName;
                                GUI.skin.customStyles[7].fontSize = (int)((boxSide) * fontSizeArcadeText);
                                GUI.Label(new Rect(arenaMultiplierPos[i].x, arenaMultiplierPos[i].y, 0, 0), string.Format("x{0:0}", arenaControl.scoreMultiplier + 1), "bold_center");
                            }
                            arenaMultiplierPos.Clear();
                        }
                    }

                    GUI.skin.customStyles[7].fontSize = (int)((boxSide) * fontSizeMinimap);
                    GUI.color = colorMinimapName;
                    // The dungeon name with the translated difficulty, drawn under the minimap.
                    GUI.Label(rectMinimapName, dungeon.nameID + " (" + keyword.enumDifficulty[(int)arcade.difficulty] + ")", "bold_center");
                    if (gameSettings.showFps)
                    {
                        GUI.color = Color.white;
                        GUI.DrawTexture(rectFPSbg, black, ScaleMode.StretchToFill);
                        GUI.skin.customStyles[5].fontSize = (int)((boxSide) * 0.24f);
                        GUI.Label(rectFPS, String.Format("{0:0}", lastFpsCount), "normal_right");
                    }
                }
                // Hint handling, outside the hub only. A started hint waits for its delay, then
                // becomes active and blocks touch. An active hint is drawn with a pulsing picture
                // and an OK button. An idle random hint is started when no hint is in progress.
                if (gameSettings.showHints && dungeon.type != eLevelType.hub)
                {
                    for (int i = 0; i < tutorial.Length; i++)
                    {
                        if (!tutorial[i].done)
                        {
                            if (tutorial[i].started)
                            {
                                // The delay is measured from InitTutorialHint. The continue skips
                                // drawing until the hint is active.
                                if (Time.time - tutorial[i].timeStarted > tutorial[i].delay)
                                { 
                                    tutorial[i].started = false;
                                    tutorial[i].active = true;
                                    hintsLockScreenTouch = true;
                                }
                                continue;
                            }
                            if (tutorial[i].active)
                            {
                                GUI.color = Color.white;
                                GUI.DrawTexture(tutorial[i].rectTextBox, texTutorialBG);
                                GUI.skin.customStyles[6].fontSize = (int)(boxSide * (0.26f));
                                GUI.Label(tutorial[i].rectText, tutorial[i].text, "bold_left");
                                // Brightness pulses between 1/3 and 1 to draw attention to the
                                // hint picture.
                                float brightness = (Mathf.Sin(Time.time * 6f) + 2f) / 3f;
                                GUI.color = new Color(brightness, brightness, brightness, 1f);
                                GUI.DrawTexture(tutorial[i].rectTexture, tutorial[i].texture, ScaleMode.StretchToFill);
                                if (GUI.Button(tutorial[i].rectOK, texOkButton, "button"))
                                {
                                    // Pressing OK completes the hint and unlocks touch. Some hints
                                    // then start a follow-up hint.
                                    tutorial[i].done = true;
                                    tutorial[i].active = false;
                                    hintsLockScreenTouch = false;
                                    hintsActive = false;
                                    //special random nextHint: two tutorials are not random connected
                                    switch (i)
                                    {
                                        case 2://stats
                                            InitTutorialHint(0);
                                            break;
                                        case 0://skills
                                            InitTutorialHint(1);
                                            break;
                                        case 1://beltSlot
                                            InitTutorialHint(6);
                                            break;
                                        case 6://statsButton
                                            InitTutorialHint(8);
                                            break;
                                    }
                                }
                                GUI.color = Color.white;
                            }
                            else if (!hintsActive && tutorial[i].random)
                            {
                                // InitTutorialHint sets hintsActive, so later random hints in this
                                // loop wait.
                                InitTutorialHint(i);
                            }

                        }
                    }
                }
                // Damage numbers and the enemy list are not drawn in the hub.
                if (dungeon.type != eLevelType.hub)
                {
                    if (Event.current.type == EventType.Repaint)
                    {
                        #region Damagelist
                        if (damageList.Count > 0)
                        {
                            // The list is walked backwards so RemoveAt does not skip entries. Each
                            // repaint adds Time.deltaTime to progress, so a number lives about one
                            // second. Alpha falls as 1 - progress, the font grows by (1 +
                            // progress) * scale, and the label rises by up to half a boxSide. A
                            // critical hit (scale 1.6) at progress 0.5 is drawn at 2.4 times the
                            // base font size.
                            for (int i = damageList.Count - 1; i >= 0; i--)
                            {
                                if (damageList[i].progress > 1)
                                {
                                    damageList.RemoveAt(i);
                                    continue;
                                }
                                // The list indexer returns a copy of the struct, so the changed
                                // copy is written back after drawing.
                                var edit = damageList[i];
                                edit.progress += Time.deltaTime;
                                GUI.color = damageList[i].color * new Color(1f, 1f, 1f, 1f - edit.progress);
                                GUI.skin.customStyles[7].fontSize = (int)((boxSide) * editFontSizeDamage * ((1 + edit.progress) * damageList[i].scale));
                                GUI.Label(new Rect(damageList[i].pos.x, damageList[i].pos.y - edit.progress * boxSide / 2, 0, 0), damageList[i].damage, "bold_center");
                                damageList[i] = edit;
                            }
                            GUI.color = Color.white;
                        }
                        #endregion
                        #region Debug
                        // Debug readout of the spawn controller's lists: counts of active and
                        // fighting enemies and, for each targetable one, its distance or whether
                        // it is null or dead.
                        if (showEnemyList)
                        {
                            GUI.skin.customStyles[3].fontSize = (int)((boxSide) * 0.24f);
                            GUI.color = Color.cyan;
                            GUI.Label(new Rect(0f, 3 * boxSide, 0, 0), "isActive: " + remote.spawnControl.enemies[(int)eEnemyList.active].Count, "normal_left");

                            GUI.skin.customStyles[3].fontSize = (int)((boxSide) * 0.24f);
                            GUI.color = Color.white;
                            int countInList = remote.spawnControl.enemies[(int)eEnemyList.targetable].Count;
                            string msg = "<color=#2EFE2E>targetable</color>(" + countInList + ")";
                            foreach (Enemy_Control mon in remote.spawnControl.enemies[(int)eEnemyList.targetable])
                            {
                                msg += ", ";
                                if (mon == null)
                                {
                                    msg += "<b><color=#FF00FF>null</color></b>";
                                }
                                else if (mon.AI.isAlive)
                                {
                                    msg += "<b><color=#2EFE2E>" + ((int)mon.distanceToPlayer) + "</color></b>";
                                }
                                else
                                {
                                    msg += "<color=#FF0000>dead</color>";
                                }
                            }
                            GUI.Label(new Rect(0f, 3.3f * boxSide, 0, 0), msg, "normal_left");

                            GUI.skin.customStyles[3].fontSize = (int)((boxSide) * 0.24f);
                            GUI.color = Color.yellow;
                            GUI.Label(new Rect(0f, 3.6f * boxSide, 0, 0), "in fight: " + remote.spawnControl.enemies[(int)eEnemyList.inFight].Count, "normal_left");
                        }
                        #endregion
                    }
                }
                // Message timing runs on repaint only. fadeIn raises alpha as elapsed /
                // fadeInDuration. stay lasts stayDuration for timed messages and until a button is
                // pressed for dialogs. fadeOut lowers alpha until the message hides. A 0.5 second
                // fade-in reaches alpha 0.5 after 0.25 seconds.
                if (message.showGUI)
                {
                    #region State
                    if (Event.current.type == EventType.Repaint)
                    {
                        message.deltaTime = Time.time - message.startTime;
                        switch (message.state)
                        {
                            case eMessageState.fadeIn:
                                if (message.deltaTime > message.fadeInDuration)
                                {
                                    // Each state change resets startTime, so the next phase is
                                    // timed from this moment.
                                    message.startTime = Time.time;
                                    message.state = eMessageState.stay;
                                    message.alphaCol = new Color(1f, 1f, 1f, 1f);
                                }
                                else
                                {
                                    message.alphaCol = new Color(1f, 1f, 1f, message.deltaTime / message.fadeInDuration);
                                }
                                break;
                            case eMessageState.stay:
                                // Dialogs set stayTimer false and remain until a button starts
                                // their fade-out.
                                if (message.stayTimer)
                                {
                                    if (message.deltaTime > message.stayDuration)
                                    {
                                        message.startTime = Time.time;
                                        message.state = eMessageState.fadeOut;
                                    }
                                }
                                break;
                            case eMessageState.fadeOut:
                                if (message.deltaTime > message.fadeOutDuration)
                                {
                                    message.showGUI = false;
                                }
                                else
                                {
                                    message.alphaCol = new Color(1f, 1f, 1f, 1f - (message.deltaTime / message.fadeOutDuration));
                                }
                                break;
                        }
                    }
                    #endregion
                    #region Types
                    // Draws the current message by type. Types with buttons are not wrapped in
                    // Repaint checks, and their buttons appear only in the stay state, so nothing
                    // can be clicked while a dialog fades.
                    switch (message.type)
                    {
                        // Timed single-box messages with centered text.
                        case eMessageType.center:
                        case eMessageType.dungeonCleared:
                        case eMessageType.creaturesLeft:
                        case eMessageType.lowMemWarning:
                            if (Event.current.type == EventType.Repaint)
                            {
                                GUI.color = Color.white * message.alphaCol;
                                GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                                GUI.color = message.colorInfo * message.alphaCol;
                                GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeText);
                                GUI.Label(message.rectText, message.text, "header_center");
                            }
                            break;
                        case eMessageType.arenaWaveStart:
                            if (Event.current.type == EventType.Repaint)
                            {
                                GUI.color = Color.white * message.alphaCol;
                                GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                                GUI.color = message.colorInfo * message.alphaCol;
                                GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeText*1.2f);
                                // The countdown shows the whole seconds left before the wave. With
                                // wavePrepareDuration 10 and 3.4 seconds elapsed it shows 6.
                                GUI.Label(message.rectText, message.text+"\n" + (int)(arenaControl.wavePrepareDuration - (Time.time - arenaControl.waveStartTime)), "header_center");
                            }
                            break;
                        case eMessageType.arenaMessage2L:
                            if (Event.current.type == EventType.Repaint)
                            {
                                GUI.color = Color.white * message.alphaCol;
                                GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                                GUI.color = message.colorHeader * message.alphaCol;
                                GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                                GUI.Label(message.rectHeader, message.header, "header_center");
                                GUI.color = message.colorText * message.alphaCol;
                                GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                                GUI.Label(message.rectText, message.text, "normal_center");
                            }
                            break;
                        // Stage-end dialog in the arena, offering to continue with the next stage
                        // or to stop and keep the position.
                        case eMessageType.arenaStageFinished:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Continue shows the side panels, saves, advances to the next
                                // stage and jumps straight to wavePrepare with a new countdown,
                                // skipping the five-second waveDelay.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.arenaRequestActive = false;
                                    HideArenaHUD(false);
                                    SaveGame();

                                    arenaControl.stageIndex++;
                                    arenaControl.waveIndex = 0;
                                    arenaMessage.Clear();
                                    arenaMessage.Add(keyword.msg_arenaFirstWave);
                                    InitOnScreenMessage(eMessageType.arenaWaveStart, arenaMessage, eMessagePos.up, arenaControl.wavePrepareDuration-1f);
                                    arenaControl.waveStartTime = Time.time;
                                    arenaControl.controlStage = eArenaControlStage.wavePrepare;
                                }
                                // Cancel stores the next stage (stageIndex + 1) and the score as
                                // the saved arena position, saves settings and game, fades out,
                                // and loads the start scene in the background.
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                    gameSettings.lastGamePlayed = gameSettings.gameToPlay;
                                    gameSettings.alreadyPlayed = true;
                                    gameSettings.lastTimePlayed = DateTime.Now;
                                    FileIO.SaveGameSettings(gameSettings, true);
                                    arenaControl.data_savedStage = arenaControl.stageIndex + 1;
                                    arenaControl.data_savedScore = arenaControl.score;
                                    SaveGame();
                                    StartCoroutine(asyncLoad("startGame"));
                                }
                            }
                            break;
                        // After death, the continue button saves settings and game and returns to
                        // the start scene. The saved stage and score are left as they were.
                        case eMessageType.arenaDead:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texDead, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                if (GUI.Button(message.rectButtonCenter, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    gameSettings.lastGamePlayed = gameSettings.gameToPlay;
                                    gameSettings.alreadyPlayed = true;
                                    gameSettings.lastTimePlayed = DateTime.Now;
                                    FileIO.SaveGameSettings(gameSettings, true);
                                    Debug.Log("save HighScore: "+ arenaControl.data_highScore);
                                    SaveGame();
                                    StartCoroutine(asyncLoad("startGame"));
                                }
                            }
                            break;
                        // Completing the last stage clears the saved arena position before saving,
                        // so the next session starts fresh.
                        case eMessageType.arenaFinished:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texLvlUpBG, ScaleMode.StretchToFill, true);
                            GUI.DrawTexture(message.rectTexture, message.texLvlUpText, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                if (GUI.Button(message.rectButtonCenter, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.arenaRequestActive = false;
                                    HideArenaHUD(false);
                                    gameSettings.lastGamePlayed = gameSettings.gameToPlay;
                                    gameSettings.alreadyPlayed = true;
                                    gameSettings.lastTimePlayed = DateTime.Now;
                                    FileIO.SaveGameSettings(gameSettings, true);
                                    arenaControl.data_savedStage = 0;
                                    arenaControl.data_savedScore = 0;
                                    SaveGame();
                                    StartCoroutine(asyncLoad("startGame"));
                                }
                            }
                            break;
                        // Level-up banner showing the player's new level.
                        case eMessageType.lvlUp:
                            if (Event.current.type == EventType.Repaint)
                            {
                                GUI.color = Color.white * message.alphaCol;
                                GUI.DrawTexture(message.rectTexture, message.texLvlUpBG, ScaleMode.StretchToFill, true);
                                GUI.DrawTexture(message.rectTexture, message.texLvlUpText, ScaleMode.StretchToFill, true);
                                GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeRank * 1.2f);
                                GUI.Label(new Rect(Screen.width / 2, message.rectTexture.yMin + 2 * boxSide, 0, 0), keyword.msg_levelUp, "header_center");
                                GUI.DrawTexture(message.rectTexture, message.texLvlUpRank, ScaleMode.StretchToFill, true);
                                GUI.color = message.colorHeader * message.alphaCol;
                                GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeRank);
                                GUI.Label(message.rectText, string.Format("{0:0}", remote.playerControl.lvl.ToString()), "header_center");
                            }
                            break;
                        // The revive dialog. The loss text appears only when InitOnScreenMessage
                        // was given lost gold or experience.
                        case eMessageType.revive:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texDead, ScaleMode.StretchToFill, true);
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeRank * 1.2f);
                            GUI.Label(new Rect(Screen.width / 2, message.rectTexture.yMin + 1.5f * boxSide, 0, 0), keyword.msg_youDied, "header_center");
                            if (!string.IsNullOrEmpty(message.text))
                            {
                                GUI.color = Color.white * message.alphaCol;
                                GUI.skin.customStyles[7].fontSize = (int)(boxSide * message.fontSizeText);
                                GUI.Label(message.rectText, message.text, "bold_center");
                            }
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Dying in the very first stage of the first difficulty ends the
                                // game instead of offering a revive.
                                if (arcade.stageIndex == 0 && arcade.difficulty == eGameDifficulty.Atrium)
                                {
                                    if (GUI.Button(message.rectButtonCenter, message.texBtContinue, "button"))
                                    {
                                        message.showGUI = false;
                                        message.requestActive = false;
                                        remote.gameSettingsControl.EndGame();
                                    }
                                }
                                else
                                {
                                    if (GUI.Button(message.rectButtonCenter, message.texBtRevive, "button"))
                                    {
                                        message.showGUI = false;
                                        message.requestActive = false;
                                        // Reports the death with the 1-based stage number before
                                        // anything is reset.
                                        Analytics.CustomEvent("playerDied", new Dictionary<string, object>
                                        {
                                            { "difficulty", arcade.difficulty },
                                            { "stage", (arcade.stageIndex+1) },
                                            { "dungeonType", dungeon.type },
                                            { "level", remote.playerControl.lvl},
                                            { "levelCap", remote.shopControl.shopInfo.levelCap },
                                        });
                                        SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[1]);
                                        // Stops the level before the hub load: enemies and player
                                        // sleep, and the ready flag drops.
                                        ResetOnDeathOrLeave();
                                        if (dungeon.type == eLevelType.standard)
                                        {
                                            // The dungeon left behind is saved under its stage,
                                            // then the stage moves by addStageOnDeath. After
                                            // entering stage index 3 from 2, a death saves stage 3
                                            // and sets stageIndex back to 2. The hub load starts
                                            // at save_dungeon and spawns the player at the entry.
                                            LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                            arcade.stageIndex = arcade.stageIndex + addStageOnDeath;
                                            remote.gameSettingsControl.SaveArcadeGame(playerName);
                                            LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerEntry;
                                            LevelLoadingEvent.stage = eLoadLevelStage.save_dungeon;
                                            InitLoadDungeon(eLevelType.hub);
                                        }
                                        else if (dungeon.type == eLevelType.hell)
                                        {
                                            // A death in a hell level keeps the stage and returns
                                            // the player to the hub at the hell gate.
                                            LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                            remote.gameSettingsControl.SaveArcadeGame(playerName);
                                            LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerHellgate;
                                            LevelLoadingEvent.stage = eLoadLevelStage.save_dungeon;
                                            InitLoadDungeon(eLevelType.hub);
                                        }
                                        else
                                        {
                                            //no save needed, player died in hub
                                            Debug.Log("Player died in Hub");
                                        }
                                    }
                                }
                            }
                            break;
                        case eMessageType.enterStage:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Continue saves before stageIndex++, so the save file still holds
                                // the stage being left. The load starts at clean_dungeon, skipping
                                // the dungeon save, and a later death will step back one stage.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    arcade.stageIndex++;
                                    LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                    LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerEntry;
                                    LevelLoadingEvent.stage = eLoadLevelStage.clean_dungeon;
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[2]);
                                    addStageOnDeath = -1;
                                    InitLoadDungeon(eLevelType.standard);
                                }
                                // Cancel only fades the dialog out and clears the request.
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                    message.requestActive = false;
                                }
                            }
                            break;
                        case eMessageType.upgradeDifficulty:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Raises Atrium to Purgatory and Purgatory to Inferno; from other
                                // difficulties only the resets apply. Saved dungeons, the shadow
                                // gate, per-stage flags and arena scores are cleared, and the
                                // first stage is loaded.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    arcade.stageIndex = 0;
                                    switch (arcade.difficulty)
                                    {
                                        case eGameDifficulty.Atrium:
                                            arcade.difficulty = eGameDifficulty.Purgatory;
                                            break;
                                        case eGameDifficulty.Purgatory:
                                            arcade.difficulty = eGameDifficulty.Inferno;
                                            break;
                                    }
                                    remote.dungeonControl.dungeonSaveList.Clear();
                                    arcade.sgOpen = false;
                                    for (int i = 0; i < arcade.stageCleared.Length; i++)
                                    {
                                        arcade.stageCleared[i] = false;
                                        arcade.bossKilled[i] = false;
                                    }

                                    arenaControl.data_highScore = 0;
                                    arenaControl.data_highStage = 0;
                                    arenaControl.data_savedScore = 0;
                                    arenaControl.data_savedStage = 0;

                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                    LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerEntry;
                                    LevelLoadingEvent.stage = eLoadLevelStage.clean_dungeon;
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[2]);
                                    addStageOnDeath = 0;
                                    InitLoadDungeon(eLevelType.standard);
                                }
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                    message.requestActive = false;
                                }
                            }
                            break;
                        case eMessageType.repeatLastStage:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Repeats the current stage. Below the last stage the level is
                                // discarded (clean_dungeon); at maxStage or beyond it is saved
                                // first.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    Analytics.CustomEvent("stageReplay", new Dictionary<string, object>
                                    {
                                        { "difficulty", arcade.difficulty },
                                        { "stage", arcade.stageIndex },
                                        { "dungeonType", dungeon.type },
                                        { "level", remote.playerControl.lvl},
                                        { "levelCap", remote.shopControl.shopInfo.levelCap },
                                    });
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                    LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerEntry;
                                    LevelLoadingEvent.stage = eLoadLevelStage.clean_dungeon;
                                    if (arcade.stageIndex >= arcade.maxStage)
                                    {
                                        LevelLoadingEvent.stage = eLoadLevelStage.save_dungeon;
                                    }
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[2]);
                                    addStageOnDeath = 0;
                                    InitLoadDungeon(eLevelType.standard);
                                }
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                    message.requestActive = false;
                                }
                            }
                            break;
                        case eMessageType.finishStage:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    // Removes at most one saved dungeon: the first entry that
                                    // either is this level at this stage or belongs to an earlier
                                    // stage. break ends the search after one removal.
                                    if (remote.dungeonControl.dungeonSaveList.Count > 0)
                                    {
                                        if (remote.playerControl != null)
                                        {
                                            for (int i = 0; i < remote.dungeonControl.dungeonSaveList.Count; i++)
                                            {
                                                if (remote.dungeonControl.dungeonSaveList[i].stageType == dungeon.type && remote.dungeonControl.dungeonSaveList[i].stageIndex == arcade.stageIndex)
                                                {
                                                    remote.dungeonControl.dungeonSaveList.RemoveAt(i);
                                                    Debug.Log("saved dungeon deleted after finishing it");
                                                    break;
                                                }
                                                if (remote.dungeonControl.dungeonSaveList[i].stageIndex < arcade.stageIndex)
                                                {
                                                    remote.dungeonControl.dungeonSaveList.RemoveAt(i);
                                                    Debug.Log("saved previous dungeon deleted after finishing next");
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    // The time spent is added to the stage's playtime only while
                                    // the stage is not yet marked cleared.
                                    if (!stats[arcade.stageIndex].cleared)
                                    {
                                        Debug.Log("playtime + " + (Time.time - stats[arcade.stageIndex].startTime));
                                        stats[arcade.stageIndex].playtime = stats[arcade.stageIndex].playtime + (Time.time - stats[arcade.stageIndex].startTime);
                                    }
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[1]);
                                    ResetOnDeathOrLeave();
                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    // The reward controller takes over from here; this button
                                    // starts no level load itself.
                                    remote.rewardControl.InitTierup();
                                }
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.requestActive = false;
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                }
                            }
                            break;
                        case eMessageType.gotoHell:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Enters the hell level. The current level is saved first
                                // (save_dungeon), so it can be restored later.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                    LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerEntry;
                                    LevelLoadingEvent.stage = eLoadLevelStage.save_dungeon;
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[2]);
                                    InitLoadDungeon(eLevelType.hell);
                                }
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.requestActive = false;
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                }
                            }
                            break;
                        case eMessageType.backToHub:
                            GUI.color = Color.white * message.alphaCol;
                            GUI.DrawTexture(message.rectTexture, message.texMsgStandard, ScaleMode.StretchToFill, true);
                            GUI.color = message.colorText * message.alphaCol;
                            GUI.skin.customStyles[4].fontSize = (int)(boxSide * message.fontSizeText);
                            GUI.Label(message.rectText, message.text, "normal_center");
                            GUI.color = message.colorHeader * message.alphaCol;
                            GUI.skin.customStyles[1].fontSize = (int)(boxSide * message.fontSizeHeader);
                            GUI.Label(message.rectHeader, message.header, "header_center");
                            if (message.state == eMessageState.stay)
                            {
                                GUI.color = Color.white;
                                // Leaves the hell level for the hub, spawning at the hell gate
                                // after the hell level is saved.
                                if (GUI.Button(message.rectButtonLeft, message.texBtContinue, "button"))
                                {
                                    message.showGUI = false;
                                    message.requestActive = false;
                                    ResetOnDeathOrLeave();
                                    remote.gameSettingsControl.SaveArcadeGame(playerName);
                                    remote.gameSettingsControl.SavePlayerPinUp();
                                    LevelLoadingEvent.dungeonStageToSave = arcade.stageIndex;
                                    LevelLoadingEvent.spawnTypeToLoad = eSpawnType.playerHellgate;
                                    LevelLoadingEvent.stage = eLoadLevelStage.save_dungeon;
                                    SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[2]);
                                    InitLoadDungeon(eLevelType.hub);
                                }
                                if (GUI.Button(message.rectButtonRight, message.texBtCancel, "button"))
                                {
                                    message.requestActive = false;
                                    message.startTime = Time.time;
                                    message.state = eMessageState.fadeOut;
                                }
                            }
                            break;
                    }
                    #endregion
                }
                #endregion
            }

            #region Cheatmode
            // Debug console drawn over everything while open, with the command line at the top and
            // the help text below. Focus goes to the command field whenever no control has it, so
            // typing reaches it at once.
            if (guiCheatActive) 
            {
                GUI.color = Color.white;
                GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height / 16), texCheatLine, ScaleMode.StretchToFill);
                GUI.color = new Color(0f, 0f, 0f, 0.75f);
                GUI.DrawTexture(new Rect(0, Screen.height / 16, Screen.width, Screen.height - Screen.height / 16), texCheatHelp, ScaleMode.StretchToFill);
                GUI.color = Color.white;
                GUI.skin.customStyles[6].fontSize = (int)(boxSide / 5.2f);
                GUI.TextArea(new Rect(0, Screen.height / 16, Screen.width, Screen.height - Screen.height / 16), cheatHelpText, "bold_left");
                if (GUI.GetNameOfFocusedControl() == string.Empty)
                {
                    GUI.FocusControl("cheatText");
                }
                Event e = Event.current;
                #region TouchScreenHandling
                // Return runs the command on its key-down event only (its key-up event carries
                // the same key code), and the on-screen button covers touch screens.
                if ((e.type == EventType.KeyDown && e.keyCode == KeyCode.Return) || GUI.Button(new Rect(Screen.width - boxSide * 4f, 0, boxSide * 2f, 0.5f * boxSide), "<ENTER>"))
                {
                    // lastCommand is stored before running, so even a rejected line can be
                    // recalled. ExecCheat returns false only for an unknown first word, and the
                    // field then shows the error text.
                    lastCommand = command;
                    if(ExecCheat(command))
                    {
                        setGUI(eGuiMode.cheat, false);
                    }
                    else
                    {
                        command = "Syntax Mismatch !";
                        GUI.FocusControl("cheatText");
                    }
                } 
                else if (e.keyCode == KeyCode.UpArrow)
                {
                    // keyCode is checked for every event type here, so both key down and key up
                    // recall the last command.
                    command = lastCommand;
                }
                else if (e.keyCode == KeyCode.Escape || GUI.Button(new Rect(Screen.width - boxSide * 2f, 0, boxSide * 2f, 0.5f * boxSide), "<ESCAPE>"))
                {
                    // Escape or the ESCAPE button closes the console, and setGUI also clears the
                    // command field.
                    setGUI(eGuiMode.cheat, false);
                }
                #endregion
                GUI.color = new Color(1f,1f,1f);
                GUI.skin.customStyles[6].fontSize = (int)(boxSide / 3f);
                // The name must be set right before the TextField so that
                // FocusControl("cheatText") can find it. TextField returns the edited text.
                GUI.SetNextControlName("cheatText");
                command = GUI.TextField(new Rect(0, 0, Screen.width, Screen.height / 16), command, "bold_left");
            }
            #endregion
        }
    }

    /// <summary>
    /// Freezes the current level before leaving it. Enemies and player sleep, and the ambient loop
    /// stops. Tile effects, player damage-over-time, target, power-up and shield state are cleared.
    /// dungeonIsReadyToPlay drops, so Update and OnGUI stop their gameplay parts until the next
    /// load finishes.
    /// </summary>
    public void ResetOnDeathOrLeave()
    {
        allEnemiesSleep = true;
        remote.spawnControl.SetEnemiesSleep();
        ambientLoopSpeaker.Stop();
        LevelLoadingEvent.dungeonIsReadyToPlay = false;
        remote.tileEffectControl.CleanUp();
        remote.playerControl.DoT.Clear();
        remote.playerControl.AI.sleep = true;
        remote.playerControl.ClearTarget();
        remote.playerControl.EndPowerUp();
        remote.playerControl.ClearCoT();
        remote.playerControl.DisableForceShield(false);
    }

    #region Initializing
    /// <summary>
    /// Computes boxSide and every fixed GUI rect. Rects of zero width and height mark anchor points
    /// for labels whose styles do the alignment.
    /// </summary>
    void InitGUI()
    {
        boxSide = Screen.height / 8;
        // With boxSide 135 the loading bar is 1350 pixels wide, centered horizontally, and starts
        // 877.5 pixels from the top.
        rectLoadingBar = new Rect(Screen.width / 2 - 5 * boxSide, 6.5f * boxSide, 10 * boxSide, 0.5f * boxSide);
        rectLoadingBarFill = new Rect(Screen.width / 2 - 3.5f * boxSide, 6.6f * boxSide, 7 * boxSide, 0.28f * boxSide);
        rectMinimapName = new Rect(posMinimapName.xMin * boxSide, posMinimapName.yMin * boxSide, posMinimapName.width * boxSide, posMinimapName.height * boxSide);
        rectArcadeScore = new Rect(Screen.width - posArcadeScore.xMin * boxSide, posArcadeScore.yMin * boxSide, 0, 0);
        rectArcadeScoreMulti = new Rect(Screen.width - posArcadeScoreMulti.xMin * boxSide, posArcadeScoreMulti.yMin * boxSide, 0, 0);
        rectArcadeText = new Rect(Screen.width - posArcadeText.xMin * boxSide, posArcadeText.yMin * boxSide, 0, 0);
        rectArcadeInfo = new Rect(Screen.width - posDungeonClearedText.xMin * boxSide, posDungeonClearedText.yMin * boxSide, 0, 0);
        rectFPS = new Rect(Screen.width, 0f, 0f, 0f);
        rectFPSbg = new Rect(Screen.width - 0.5f * boxSide, 0, 0.5f * boxSide, 0.3f * boxSide);
        for (int i = 0; i < tutorial.Length; i++)
        {
            float leftDiv = 0;
            // orientation picks the horizontal anchor: 0 is the left edge, 1 the screen center,
            // and 2 the right edge.
            if (tutorial[i].orientation == 1)
            {
                leftDiv = Screen.width / 2;
            }
            else if (tutorial[i].orientation == 2)
            {
                leftDiv = Screen.width;
            }
            tutorial[i].rectTexture = new Rect(leftDiv + tutorial[i].posTexture.xMin * boxSide, tutorial[i].posTexture.yMin * boxSide, tutorial[i].posTexture.width * boxSide, tutorial[i].posTexture.height * boxSide);
            tutorial[i].rectText = new Rect(leftDiv + tutorial[i].posText.xMin * boxSide, tutorial[i].posText.yMin * boxSide, tutorial[i].posText.width * boxSide, tutorial[i].posText.height * boxSide);
            // The OK button is a one-boxSide square just left of the text. The background box
            // starts at the button and is four boxSides wide.
            tutorial[i].rectOK = new Rect(leftDiv + tutorial[i].posText.xMin * boxSide - boxSide, tutorial[i].posText.yMin * boxSide - 0.14f * boxSide, boxSide, boxSide);
            tutorial[i].rectCancel = new Rect(leftDiv + tutorial[i].posText.xMin * boxSide + 2 * boxSide, tutorial[i].posText.yMin * boxSide - 0.14f * boxSide, boxSide, boxSide);
            tutorial[i].rectTextBox = new Rect(leftDiv + tutorial[i].posText.xMin * boxSide - boxSide, tutorial[i].posText.yMin * boxSide - 0.14f * boxSide, 4 * boxSide, boxSide);
        }
    }

    /// <summary>
    /// Sets up the single on-screen message and always restarts it at fadeIn, with newDuration as
    /// the stay time. Types that read newMessageTxt need a list with enough entries: one for the
    /// center and count messages, two for arenaMessage2L. The caller's list is changed in place.
    /// </summary>
    public void InitOnScreenMessage(eMessageType newMessageType, List<string> newMessageTxt = null, eMessagePos msgPos = eMessagePos.up, float newDuration = 2f, int lostGold = 0, int lostXP = 0)
    {
        message.type = newMessageType;
        message.pos = msgPos;
        // A new message replaces a dialog that still asked; the dialog types below ask again.
        message.requestActive = false;
        message.arenaRequestActive = false;
        #region Check string for line-break and split
        // A single entry containing line breaks is split into one entry per line. "A\nB\nC"
        // becomes ["A","B","C"]: each pass moves the text before the first break to the end of the
        // list and keeps the rest in front, and the remainder is moved last. A break at index 0 is
        // not split.
        var myList = newMessageTxt;
        if (myList != null)
        {
            if (myList.Count == 1)
            {
                if (myList[0].IndexOf("\n") > 0)
                {
                    while (myList[0].IndexOf("\n") > 0)
                    {
                        myList.Add(myList[0].Substring(0, myList[0].IndexOf("\n")));
                        myList[0] = myList[0].Substring(myList[0].IndexOf("\n") + 1);
                    }
                    myList.Add(myList[0]);
                    myList.RemoveAt(0);
                }
            }
        }
        #endregion
        switch (message.type)
        {
            // Center messages take their vertical center from the position. The box height is (1 +
            // lines / 2) boxSides with integer division, so three lines give 2 boxSides. The lines
            // are joined with breaks, and the first one is removed from the caller's list.
            case eMessageType.center:
                message.stayTimer = true; //center-Messages shows just timed
                float centerY = 2 * boxSide;
                if (message.pos == eMessagePos.center) centerY = 3 * boxSide;
                else if (message.pos == eMessagePos.down) centerY = 5.5f * boxSide;

                float boxHeight = (1 + myList.Count / 2) * boxSide;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, centerY - boxHeight/2, 8 * boxSide, boxHeight);
                message.rectText = new Rect(Screen.width / 2, centerY - boxHeight/3, 0f, 0f);
                message.text = myList[0];
                myList.RemoveAt(0);
                if (myList.Count>0)
                {
                    foreach (string line in myList)
                    {
                        message.text = message.text + "\n" + line;
                    }
                }
                break;
            // Only the first line is used; OnGUI adds the countdown below it.
            case eMessageType.arenaWaveStart:
                message.stayTimer = true; 
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 1.2f*boxSide, 8 * boxSide, 1.5f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 2*boxSide-(2* boxSide/3), 0f, 0f);
                message.text = myList[0];
                break;
            // The first entry becomes the header and the second the text.
            case eMessageType.arenaMessage2L:
                message.stayTimer = true;
                message.rectTexture = new Rect(Screen.width / 2 - 6 * boxSide, 2.15f * boxSide, 12 * boxSide, 1.7f * boxSide);
                message.rectHeader = new Rect(Screen.width / 2, 2.3f * boxSide, 0f, 0f);
                message.rectText = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);

                message.header = myList[0];
                message.text =  myList[1];
                break;
            // Dialog after a stage, with the score in the header and text asking whether to
            // continue. The side panels are hidden while it shows.
            case eMessageType.arenaStageFinished:
                message.stayTimer = false;
                if (arenaControl.gotHiscore)
                {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_arenaHighScore, arenaControl.score);
                }
                else {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_arenaStageCleared, arenaControl.score);
                }
                message.text = keyword.msg_arenaContinue;
                message.rectTexture = new Rect(Screen.width / 2 - 6 * boxSide, 2.15f * boxSide, 12 * boxSide, 1.7f * boxSide);
                message.rectHeader = new Rect(Screen.width / 2, 2.3f * boxSide, 0f, 0f);
                message.rectText = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 4.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 4.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.arenaRequestActive = true;
                HideArenaHUD(true);
                break;
            // Death dialog in the arena; the whole HUD is hidden.
            case eMessageType.arenaDead:
                if(arenaControl.gotHiscore)
                {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_arenaHighScore, arenaControl.score);
                }
                else
                {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_score, arenaControl.score);
                }
                message.text = keyword.msg_youDied;
                message.stayTimer = false;
                message.rectHeader = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectText = new Rect(Screen.width / 2, 4.3f  * boxSide, 0f, 0f);
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 2.28f * boxSide, 8 * boxSide, 3.8f * boxSide);
                message.rectButtonCenter = new Rect(Screen.width / 2 - boxSide, 5.36f * boxSide, 2 * boxSide, 1 * boxSide);
                message.arenaRequestActive = true;
                ShowHUD(false);
                break;
            case eMessageType.arenaFinished:
                if (arenaControl.gotHiscore)
                {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_arenaHighScore, arenaControl.score);
                }
                else
                {
                    message.header = string.Format("{0}: {1:##,#}", keyword.msg_arenaCompleted, arenaControl.score);
                }
                message.stayTimer = false;
                message.rectTexture = new Rect(Screen.width / 2 - 6 * boxSide, 2.15f * boxSide, 12 * boxSide, 1.7f * boxSide);
                message.rectHeader = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);
                message.rectButtonCenter = new Rect(Screen.width / 2 - boxSide, 4.36f * boxSide, 2 * boxSide, 1 * boxSide);
                message.arenaRequestActive = true;
                HideArenaHUD(true);
                break;
            // dungeonCleared and creaturesLeft format their text with the first entry.
            case eMessageType.dungeonCleared:
                message.stayTimer = true;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3f * boxSide, 8 * boxSide, 2f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);
                message.text = string.Format(keyword.msg_dungeonCleared, myList[0]);
                break;
            case eMessageType.creaturesLeft:
                message.stayTimer = true;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3f * boxSide, 8 * boxSide, 2f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);
                message.text = string.Format(keyword.msg_creaturesLeft, myList[0]);
                break;
            case eMessageType.lowMemWarning:
                message.stayTimer = true;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3f * boxSide, 8 * boxSide, 2f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3f * boxSide, 0f, 0f);
                message.text = keyword.msg_lowMemWarning;
                break;
            case eMessageType.lvlUp:
                message.stayTimer = true;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.14f * boxSide, 8 * boxSide, 4f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 4.48f * boxSide, 0f, 0f);
                break;
            case eMessageType.enterStage:
                message.stayTimer = false;
                message.text = keyword.msg_enterLevel;
                // The header names the next tier (stageIndex + 1), so that tier must exist in the
                // list.
                message.header = gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]].tier.tierList[arcade.stageIndex + 1].nameID + " ?";
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.5f * boxSide, 8 * boxSide, 1.35f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 4f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            case eMessageType.repeatLastStage:
                message.stayTimer = false;
                message.text = keyword.msg_repeatLevel;
                // The header names the current tier.
                message.header = gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]].tier.tierList[arcade.stageIndex].nameID + " ?";
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.5f * boxSide, 8 * boxSide, 1.35f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 4f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            case eMessageType.finishStage:
                message.stayTimer = false;
                message.text = keyword.msg_dontForgetLoot + " " + keyword.msg_finishLevel;
                message.header = dungeon.nameID + " ?";
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.5f * boxSide, 8 * boxSide, 1.35f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 4f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            // The header names the next difficulty only for Atrium and Purgatory; other
            // difficulties keep the bare question text.
            case eMessageType.upgradeDifficulty:
                message.stayTimer = false;
                string diffString = string.Empty;
                message.header = keyword.msg_enterNextDiff;
                switch (arcade.difficulty)
                {
                    case eGameDifficulty.Atrium:
                        diffString = keyword.enumDifficulty[0];
                        message.header = message.header + " " + keyword.enumDifficulty[1] + " ?";
                        break;
                    case eGameDifficulty.Purgatory:
                        diffString = keyword.enumDifficulty[1];
                        message.header = message.header + " " + keyword.enumDifficulty[2] + " ?";
                        break;
                }
                message.text = keyword.msg_cannotComeBack;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 1.5f * boxSide, 8 * boxSide, 3 * boxSide);
                message.rectText = new Rect(Screen.width / 2, 2.5f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 2f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            case eMessageType.gotoHell:
                message.stayTimer = false;
                message.text = keyword.msg_enterLevel;
                message.header = keyword.msg_sheepLevelName;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.5f * boxSide, 8 * boxSide, 1.35f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 4f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            case eMessageType.backToHub:
                message.stayTimer = false;
                message.text = keyword.msg_leaveLevel;
                message.header = keyword.msg_sheepLevelName;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 3.5f * boxSide, 8 * boxSide, 1.35f * boxSide);
                message.rectText = new Rect(Screen.width / 2, 3.66f * boxSide, 0f, 0f);
                message.rectHeader = new Rect(Screen.width / 2, 4f * boxSide, 0f, 0f);
                message.rectButtonLeft = new Rect(Screen.width / 2 - 2.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.rectButtonRight = new Rect(Screen.width / 2 + 0.5f * boxSide, 5.36f * boxSide, 2f * boxSide, 1f * boxSide);
                message.requestActive = true;
                break;
            case eMessageType.revive:
                message.stayTimer = false;
                message.rectTexture = new Rect(Screen.width / 2 - 4 * boxSide, 2.28f * boxSide, 8 * boxSide, 3.8f * boxSide);
                message.rectButtonCenter = new Rect(Screen.width / 2 - boxSide, 5.36f * boxSide, 2 * boxSide, 1 * boxSide);
                message.requestActive = true;
                message.rectText = new Rect(Screen.width / 2, 4.86f * boxSide, 0f, 0f);
                message.text = string.Empty;
                // The loss text lists gold and experience only when above zero. lostGold 120 and
                // lostXP 0 give msg_youLost followed by msg_lostGold formatted with 120.
                if (lostGold + lostXP > 0)
                {
                    message.text = keyword.msg_youLost;
                    if (lostGold > 0) message.text = message.text + string.Format(keyword.msg_lostGold, lostGold);
                    if (lostXP > 0) message.text = message.text + string.Format(keyword.msg_lostXP, lostXP);
                }
                break;
        }
        // Every type ends here: the stay time is set and the message restarts at fadeIn, replacing
        // whatever was shown.
        message.stayDuration = newDuration;
        message.showGUI = true;
        message.state = eMessageState.fadeIn;
        message.startTime = Time.time;
    }

    /// <summary>
    /// Shows or hides the first child renderer of every floor item. Nothing happens while there is
    /// no item list.
    /// </summary>
    public void ShowFloorLoot(bool on)
    {
        if (remote.lootControl.floorItems != null)
        {
            foreach (LootClass loot in remote.lootControl.floorItems)
            {
                loot.body.GetComponentInChildren<Renderer>().enabled = on;
            }
        }
    }
    /// <summary>
    /// Turns weather particles on or off. With clear, the controllers are found again first, which
    /// is needed after a new level replaced the sector objects.
    /// </summary>
    public void EnableParticles(bool on, bool clear = false)
    {
        if (clear)
        {
            sectorParticle = FindObjectsOfType<Particle_Control>();
        }
        foreach (Particle_Control particle in sectorParticle)
        {
            particle.EnableParticle(on);
        }
    }

    /// <summary>
    /// Fog on sets the level's ambient intensity and the dark color. Fog off multiplies the current
    /// intensity by 1.5 and uses the light color, so the result depends on the value before the
    /// call: 0.4 becomes 0.6.
    /// </summary>
    public void EnableFogMesh(bool on, bool clear = false)
    {
        if (clear)
        {
            sectorFog = FindObjectsOfType<Fog_Control>();
        }
        foreach (Fog_Control fog in sectorFog)
        {
            fog.EnableFog(on);
        }
        if (on)
        {
            ambientLight.intensity = dungeon.ambientLightIntensity;
            ambientLight.color = ambientColorDark;
        }
        else
        {
            ambientLight.intensity = ambientLight.intensity * 1.5f;
            ambientLight.color = ambientColorLight;
        }
    }

    /// <summary>
    /// Torch shadows follow the quality level: 0 and 1 give none, 2 gives hard, 3 and 4 give soft.
    /// Higher levels leave the setting unchanged.
    /// </summary>
    public void SetShadowQuality(bool on)
    {
        if (on)
        {
            switch (QualitySettings.GetQualityLevel())
            {
                case 0:
                case 1:
                    torchLight.shadows = LightShadows.None;
                    break;
                case 2:
                    torchLight.shadows = LightShadows.Hard;
                    break;
                case 3:
                case 4:
                    torchLight.shadows = LightShadows.Soft;
                    break;
                default:
                    break;
            }
        }
        else
        {
            torchLight.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// High quality forces per-pixel lighting on both lights; otherwise both use per-vertex
    /// lighting.
    /// </summary>
    public void SetLightQualityHigh(bool on)
    {
        if (on)
        {
            torchLight.renderMode = LightRenderMode.ForcePixel;
            ambientLight.renderMode = LightRenderMode.ForcePixel;
        }
        else
        {
            torchLight.renderMode = LightRenderMode.ForceVertex;
            ambientLight.renderMode = LightRenderMode.ForceVertex;
        }
    }

    /// <summary>
    /// Walks the list backwards so removals do not skip entries. Timed effects end after their
    /// duration, others when their particle system has stopped. The instance is destroyed and its
    /// entry removed.
    /// </summary>
    void ManageParticleFX()
    {
        for (int i = activeParticleFX.Count - 1; i >= 0; i--)
        {
            if (activeParticleFX[i].duration > 0)
            {
                if (Time.time - activeParticleFX[i].startTime > activeParticleFX[i].duration)
                {
                    Destroy(activeParticleFX[i].go);
                    activeParticleFX.Remove(activeParticleFX[i]);
                }
            }
            else
            {
                if (activeParticleFX[i].particleSystem.isStopped)
                {
                    Destroy(activeParticleFX[i].go);
                    activeParticleFX.Remove(activeParticleFX[i]);
                }
            }
        }
    }
    #endregion
    #region GameSettings
    /// <summary>
    /// Applies option values to the minimap and the player's automation. minimapScale = 500 - value
    /// * 400, so 0 gives 500, 0.5 gives 300 and 1 gives 100. Needs the player, which exists after
    /// spawn_player.
    /// </summary>
    public void UpdateGameSettings()
    {
        remote.minimapControl.minimapScale = 500f - gameSettings.minimapValue * 400f;
        remote.minimapControl.EnableRenderer(gameSettings.showMinimap);
        if (gameSettings.showMinimap)
        {
            remote.minimapControl.UpdateMinimap(new Vector2(remote.playerControl.transform.position.x * 2, remote.playerControl.transform.position.z * 2), true);
        }
        remote.playerControl.AI.autoFightModeOn = gameSettings.autofight;
        remote.playerControl.AI.autofightStyle = gameSettings.autofightValue;
        remote.playerControl.AI.autoHealActive = gameSettings.autoheal;
        remote.playerControl.AI.autoHealPercent = gameSettings.autohealValue;
        remote.playerControl.AI.autoOpenChests = gameSettings.autoOpenChests;
        remote.playerControl.AI.autoOpenShrines = gameSettings.autoOpenShrines;
    }
    #endregion
    #region Music/SFX
    /// <summary>
    /// Configures a source for code-driven playback: linear falloff between 5 and 15 units when 3D,
    /// fully 2D otherwise, routed to the group of the given mixer type. Music always loops.
    /// </summary>
    public void SetupAudioSource(AudioSource newAudioSource, eAudioMixerType mixer, bool mode3D, bool loop = false)
    {
        newAudioSource.playOnAwake = false;
        newAudioSource.rolloffMode = AudioRolloffMode.Linear;
        newAudioSource.minDistance = 5f;
        newAudioSource.maxDistance = 15f;
        newAudioSource.loop = loop;
        if (mode3D)
        {
            newAudioSource.spatialBlend = 1;
        }
        else
        {
            newAudioSource.spatialBlend = 0;
        }
        switch (mixer)
        {
            case eAudioMixerType.Action:
                newAudioSource.outputAudioMixerGroup = mixerGame;
                break;
            case eAudioMixerType.Ambient:
                newAudioSource.outputAudioMixerGroup = mixerAmbient;
                break;
            case eAudioMixerType.Interface:
                newAudioSource.outputAudioMixerGroup = mixerUI;
                break;
            case eAudioMixerType.Music:
                newAudioSource.outputAudioMixerGroup = mixerMusic;
                newAudioSource.loop = true;
                break;
        }
    }

    /// <summary>
    /// Copies the current stage's tier data into the standard and hub LevelClass objects of the
    /// current difficulty, so the same objects serve every stage. InitLoadDungeon calls it before
    /// the level is chosen. stageIndex must be valid in both tier lists. The hell level is not
    /// updated here.
    /// </summary>
    void UpdateDungeonTier()
    {
        LevelClass myLevelStandard = gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]];
        TierClass myTierStd = myLevelStandard.tier.tierList[arcade.stageIndex];
        LevelClass myLevelHub = gameLevel[arcade.hubIndexOnDifficulty[(int)arcade.difficulty]];
        TierClass myTierHub = myLevelHub.tier.tierList[arcade.stageIndex];

        myLevelStandard.nameID = myTierStd.nameID;
        myLevelHub.nameID = myTierHub.nameID;

        myLevelStandard.sectorDir = myTierStd.sectorDir;
        myLevelStandard.setType = myTierStd.setType;
        myLevelStandard.spawnLvl = myTierStd.lvl;
        myLevelHub.pathToHub = myTierHub.pathToHub;
        myLevelStandard.loadingScreen = myTierStd.loadingScreen;
        myLevelHub.loadingScreen = myTierHub.loadingScreen;

        // Blueprints and enemy groups become new arrays and entities become new runtime objects,
        // so the level does not share these lists with the tier.
        myLevelStandard.blueprints = myTierStd.blueprint.ToArray();
        myLevelStandard.entities = ImportEntities(myTierStd.entities);

        myLevelStandard.maxEnemyCount = myTierStd.maxEnemyCount;
        myLevelStandard.enemyGroup = myTierStd.enemyGroup.ToArray();
        myLevelStandard.championChance = myTierStd.championChance;
        myLevelStandard.championMax = myTierStd.championMax;
        myLevelStandard.championMaxSector = myTierStd.championMaxSector;
        myLevelStandard.rareChance = myTierStd.rareChance;
        myLevelStandard.rareMax = myTierStd.rareMax;
        myLevelStandard.rareMaxSector = myTierStd.rareMaxSector;
        myLevelStandard.maxChestCount = myTierStd.maxChestCount;
        myLevelStandard.maxBreakableCount = myTierStd.maxBreakableCount;
        myLevelStandard.treasureChance = myTierStd.treasureChance;
        myLevelStandard.hellgateChance = myTierStd.hellgateChance;
        myLevelHub.hellgateChance = myTierHub.hellgateChance;
        myLevelStandard.shrineChance = myTierStd.shrineChance;
        // The shrine list is cleared and refilled rather than replaced.
        myLevelStandard.shrineList.Clear();
        foreach (var shrine in myTierStd.shrineList)
        {
            myLevelStandard.shrineList.Add(shrine);
        }
        myLevelStandard.experienceScale = myTierStd.experienceScale;
        myLevelStandard.gold = myTierStd.gold;


        myLevelStandard.startMessage = myTierStd.startMessage;
        myLevelStandard.endMessage = myTierStd.endMessage;
        myLevelStandard.sfxOnLoaded = myTierStd.sfxOnLoaded;
        myLevelStandard.sfxAmbientMusic = myTierStd.sfxAmbientMusic;
        myLevelHub.sfxOnLoaded = myTierHub.sfxOnLoaded;
        myLevelHub.sfxAmbientMusic = myTierHub.sfxAmbientMusic;

        myLevelStandard.ambientLoop = myTierStd.ambientLoop;
        myLevelHub.ambientLoop = myTierHub.ambientLoop;
        myLevelStandard.ambientClips = myTierStd.ambientClips;
        myLevelHub.ambientClips = myTierHub.ambientClips;
        myLevelStandard.ambientDelay = myTierStd.ambientDelay;
        myLevelHub.ambientDelay = myTierHub.ambientDelay;

        myLevelStandard.ambientLightIntensity = myTierStd.ambientLightIntensity;
        myLevelHub.ambientLightIntensity = myTierHub.ambientLightIntensity;

        myLevelStandard.torchLightIntensity = myTierStd.torchLightIntensity;
        myLevelHub.torchLightIntensity = myTierHub.torchLightIntensity;
        myLevelStandard.torchLightRange = myTierStd.torchLightRange;
        myLevelHub.torchLightRange = myTierHub.torchLightRange;
        myLevelStandard.torchLightHeight = myTierStd.torchLightHeight;
        myLevelHub.torchLightHeight = myTierHub.torchLightHeight;
    }

    /// <summary>
    /// Copies the selected arena (arenaIndex) into gameLevel[0] and hands its stage list and shrine
    /// interval to arenaControl.
    /// </summary>
    void UpdateArena()
    {
        LevelClass myLevelStandard = gameLevel[0];
        ArenaClass myArenaPlayStd = myLevelStandard.arena.arenaList[arenaControl.arenaIndex];

        arenaControl.stage = myArenaPlayStd.stage;
        arenaControl.shrineInterval= myArenaPlayStd.shrineRefreshInterval;

        myLevelStandard.nameID = myArenaPlayStd.nameID;
        myLevelStandard.setType = myArenaPlayStd.setType;
        myLevelStandard.pathToLevelAsset = myArenaPlayStd.pathToArena;
        myLevelStandard.loadingScreen = myArenaPlayStd.loadingScreenArena;

        myLevelStandard.shrineInterval = myArenaPlayStd.shrineRefreshInterval;
        myLevelStandard.shrineList.Clear();
        foreach (var shrine in myArenaPlayStd.shrineList)
        {
            myLevelStandard.shrineList.Add(shrine);
        }

        myLevelStandard.sfxOnLoaded = myArenaPlayStd.sfxOnLoaded;
        myLevelStandard.sfxAmbientMusic = myArenaPlayStd.sfxAmbientMusic;

        myLevelStandard.ambientLoop = myArenaPlayStd.ambientLoop;
        myLevelStandard.ambientClips = myArenaPlayStd.ambientClips;
        myLevelStandard.ambientDelay = myArenaPlayStd.ambientDelay;

        myLevelStandard.ambientLightIntensity = myArenaPlayStd.ambientLightIntensity;

        myLevelStandard.torchLightIntensity = myArenaPlayStd.torchLightIntensity;
        myLevelStandard.torchLightRange = myArenaPlayStd.torchLightRange;
        myLevelStandard.torchLightHeight = myArenaPlayStd.torchLightHeight;
    }

    /// <summary>
    /// Converts editor entity entries into runtime entries with fresh EntityClass objects whose
    /// enemy and trigger links start null. An empty list gives an empty result.
    /// </summary>
    List<LevelClass.strEntities> ImportEntities(List<LevelEditor.strEntities> entityList)
    {
        var retval = new List<LevelClass.strEntities>();
        if (entityList.Count > 0)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                var newEntity = new LevelClass.strEntities();
                newEntity.pos = entityList[i].pos;
                newEntity.entity = new EntityClass();
                newEntity.entity.uniqueID = entityList[i].entity.uniqueID;
                newEntity.entity.nameID = entityList[i].entity.name;
                newEntity.entity.type = entityList[i].entity.type;
                newEntity.entity.monClass = entityList[i].entity.monClass;
                newEntity.entity.enemy = null;
                newEntity.entity.triggerPrefab = entityList[i].entity.triggerPrefab;
                newEntity.entity.trigger = null;
                newEntity.entity.spawnLvl = entityList[i].entity.lvl;
                newEntity.entity.triggerUniqueID = entityList[i].entity.triggerUniqueID;
                newEntity.entity.triggerUniquePrefab = entityList[i].entity.triggerUniquePrefab;
                newEntity.entity.questLinked = entityList[i].entity.questLinked;
                retval.Add(newEntity);
            }
        }
        return retval;
    }

    /// <summary>
    /// Loads the arena level asset named after the difficulty from "Game/Levels Arena" into a
    /// single gameLevel entry. Entities and shrines start as empty lists; UpdateArena fills the
    /// shrines later.
    /// </summary>
    void InitializeLevel_arena(eGameDifficulty difficulty)
    {
        Debug.Log("Difficulty: " + difficulty);
        LevelEditor levelArena = Resources.Load<LevelEditor>("Game/Levels Arena/" + difficulty.ToString());
        gameLevel = new LevelClass[1];
        gameLevel[0] = new LevelClass();
        gameLevel[0].setType = levelArena.setType;
        gameLevel[0].type = eLevelType.arena;
        if (levelArena.arena != null)
        {
            gameLevel[0].arena = levelArena.arena;
        }
        else
        {
            Debug.LogError("Arena Dungeon has no Arena.asset");
        }
        gameLevel[0].entities = new List<LevelClass.strEntities>();
        gameLevel[0].shrineList = new List<LevelEditor.strShrine>();
    }

    /// <summary>
    /// Builds one LevelClass per level asset in "Game/Levels Rush". A level's index in gameLevel is
    /// the asset's position in the loaded list and is stored as dungeonIndex. Hellgate links need a
    /// second pass, because a level may point to one that is built later.
    /// </summary>
    void InitializeLevels_rush()
    {
        #region LoadLevels
        List<LevelEditor> tempListLevels = new List<LevelEditor>();
        tempListLevels.AddRange(Resources.LoadAll<LevelEditor>("Game/Levels Rush"));
        gameLevel = new LevelClass[tempListLevels.Count];
        for (int i = 0; i < tempListLevels.Count; i++)
        {
            gameLevel[i] = new LevelClass();
            gameLevel[i].sectorDir = tempListLevels[i].sectorDir;
            gameLevel[i].setType = tempListLevels[i].setType;
            gameLevel[i].loadingScreen = tempListLevels[i].loadingScreen;
            gameLevel[i].nameID = tempListLevels[i].dungeonName;
            gameLevel[i].spawnLvl = tempListLevels[i].spawnLvl;
            gameLevel[i].type = tempListLevels[i].type;
            gameLevel[i].pathToHub = tempListLevels[i].pathToSector;
            gameLevel[i].stageIndex = 0;
            if (tempListLevels[i].tier != null)
            {
                gameLevel[i].tier = tempListLevels[i].tier;
            }
            gameLevel[i].dungeonIndex = i;
            gameLevel[i].blueprints = tempListLevels[i].blueprints;
            gameLevel[i].hasCheckpoint = tempListLevels[i].hasCheckpoint;
            gameLevel[i].entities = new List<LevelClass.strEntities>();
            if (tempListLevels[i].entities.Count > 0)
            {
                gameLevel[i].entities = ImportEntities(tempListLevels[i].entities);
            }
            gameLevel[i].maxEnemyCount = tempListLevels[i].maxEnemyCount;
            gameLevel[i].enemyGroup = tempListLevels[i].enemyGroup.ToArray();
            gameLevel[i].championChance = tempListLevels[i].championChance;
            gameLevel[i].championMax = tempListLevels[i].championMax;
            gameLevel[i].championMaxSector = tempListLevels[i].championMaxSector;
            gameLevel[i].rareChance = tempListLevels[i].rareChance;
            gameLevel[i].rareMax = tempListLevels[i].rareMax;
            gameLevel[i].rareMaxSector = tempListLevels[i].rareMaxSector;
            gameLevel[i].maxBreakableCount = tempListLevels[i].maxBreakableCount;
            gameLevel[i].maxChestCount = tempListLevels[i].maxChestCount;
            gameLevel[i].randomChest = tempListLevels[i].randomChest.ToArray();
            gameLevel[i].treasureChance = tempListLevels[i].treasureChance;
            gameLevel[i].treasure = tempListLevels[i].treasure;
            gameLevel[i].hellgateChance = tempListLevels[i].hellgateChance;
            if (tempListLevels[i].hellgateLevel != null)
            {
                gameLevel[i].hellgateLevel = new LevelClass();
            }
            gameLevel[i].shrineChance = tempListLevels[i].shrineChance;
            gameLevel[i].shrineList = new List<LevelEditor.strShrine>();
            foreach (var shrine in tempListLevels[i].shrineList)
            {
                gameLevel[i].shrineList.Add(shrine);
            }
            gameLevel[i].experienceScale = tempListLevels[i].experienceScale;
            gameLevel[i].gold = tempListLevels[i].gold;


            gameLevel[i].startMessage = tempListLevels[i].startMessage;
            gameLevel[i].endMessage = tempListLevels[i].endMessage;
            gameLevel[i].sfxOnLoaded = tempListLevels[i].sfxOnLoaded;
            gameLevel[i].sfxAmbientMusic = tempListLevels[i].sfxAmbientMusic;

            gameLevel[i].ambientLoop = tempListLevels[i].ambientLoop;
            gameLevel[i].ambientClips = tempListLevels[i].ambientClips;
            gameLevel[i].ambientDelay = tempListLevels[i].ambientDelay;

            gameLevel[i].ambientLightIntensity = tempListLevels[i].ambientLightIntensity;

            gameLevel[i].torchLightIntensity = tempListLevels[i].torchLightIntensity;
            gameLevel[i].torchLightRange = tempListLevels[i].torchLightRange;
            gameLevel[i].torchLightHeight = tempListLevels[i].torchLightHeight;

            // Each asset keeps a reference to its runtime level, so the second pass can translate
            // asset links into runtime links.
            tempListLevels[i].thisLevelClass = gameLevel[i];
        }
        //activate Hellgate for levels
        for (int i = 0; i < tempListLevels.Count; i++)
        {
            // The level's quests run from here on, linked to the runtime levels.
            remote.questControl.AddQuests(tempListLevels[i].quest);
            // Non-hell levels that have a hell gate asset are linked to that asset's runtime
            // level.
            if (gameLevel[i].type != eLevelType.hell)
            {
                if (tempListLevels[i].hellgateLevel != null)
                {
                    gameLevel[i].hellgateLevel = tempListLevels[i].hellgateLevel.thisLevelClass;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Starts the fade from event music back to the regular music.
    /// </summary>
    public void initStopEventMusic()
    {
        stopEventMusic = true;
        startEventMusic = false;
    }

    /// <summary>
    /// Plays a sound on one of the UI speakers. Table sounds take a random clip from their entry
    /// and play on the entry's speaker; user sounds play the given clip on the given speaker. A
    /// user call with a null clip leaves the index at 0 and replays that speaker's current clip.
    /// Play restarts the speaker, cutting off what it was playing.
    /// </summary>
    public void SfxPlay(eUIsoundType soundType, eUIspeakerType speaker = eUIspeakerType.ambient, AudioClip clip = null)
    {
        int index = 0;
        if (soundType != eUIsoundType.user)
        {
            #region Test for eventMusic
            // Event music: when the regular music is at full volume, the event speaker is first
            // silenced. The loading music switches over instantly; any other event music starts a
            // crossfade in Update.
            if (soundClip[(int)soundType].speakerType == eUIspeakerType.musicEvent)
            {
                if (soundPlayer[(int)eUIspeakerType.music].speaker.volume == 1)
                {
                    soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume = 0;
                    soundPlayer[(int)eUIspeakerType.music].speaker.volume = 1f;
                }
                if (soundType == eUIsoundType.eventMusicLoading)
                {
                    soundPlayer[(int)eUIspeakerType.musicEvent].speaker.volume = 1f;
                    soundPlayer[(int)eUIspeakerType.music].speaker.volume = 0f;
                }
                else
                {
                    startEventMusic = true;
                    stopEventMusic = false;
                }
            }
            #endregion
            index = (int)soundClip[(int)soundType].speakerType;
            soundPlayer[index].speaker.clip = soundClip[(int)soundType].clip[UnityEngine.Random.Range(0, soundClip[(int)soundType].clip.Length)];
        }
        else if (clip != null)
        {
            index = (int)speaker;
            soundPlayer[index].speaker.clip = clip;
        }
        soundPlayer[index].speaker.Play();
    }

    /// <summary>
    /// Pauses one speaker, or every soundPlayer speaker when all is set. The ambient loop and
    /// one-shot sources are not included.
    /// </summary>
    public void SfxPause(eUIspeakerType speaker = eUIspeakerType.ambient, bool all = false)
    {
        if (all)
        {
            for (int i = 0; i < eUIspeakerTypeNames.Length; i++)
            {
                soundPlayer[i].speaker.Pause();
            }
        }
        else
        {
            soundPlayer[(int)speaker].speaker.Pause();
        }
    }
    /// <summary>
    /// Resumes only the regular music speaker.
    /// </summary>
    public void SfxUnPause()
    {
        soundPlayer[(int)eUIspeakerType.music].speaker.UnPause();
    }

    public bool SfxIsPlaying(eUIspeakerType speaker = eUIspeakerType.music)
    {
        return soundPlayer[(int)speaker].speaker.isPlaying;
    }
    #endregion

    #region PlayerFunction

    /// <summary>
    /// Removes the enemies, missiles, grenades, tile effects, baits and particle effects of the
    /// level being left.
    /// </summary>
    void CleanUpTempObjects()
    {
        remote.spawnControl.CleanUp();
        remote.missileControl.CleanUp();
        remote.grenadeControl.CleanUp();
        remote.tileEffectControl.CleanUp();
        remote.dungeonControl.removeBait();
        CleanParticleFX();
    }
    /// <summary>
    /// The player is detached from the sector hierarchy first, because destroying a sector root
    /// also destroys its children and would take the player with it.
    /// </summary>
    void CleanLevel()
    {
        if (remote.playerControl != null)
        {
            remote.playerControl.transform.parent = null;
            remote.playerControl.AI.sleep = true;
        }
        
        remote.lootControl.Reset();
        if (remote.dungeonControl.activeSectors != null)
        {
            for (int i = 0; i < remote.dungeonControl.activeSectors.Length; i++)
            {
                if (remote.dungeonControl.activeSectors[i] != null)
                {
                    Destroy(remote.dungeonControl.activeSectors[i].ROOT);
                }
            }
        }
    }

    /// <summary>
    /// Equips a new character with a low-quality level 1 bow, scepter and potion, each selling for
    /// 1. It fills the potion, grants three skill resets, and puts the first three skills into
    /// skill slots 4, 3 and 2.
    /// </summary>
    private void SetUpDefaultPlayer()
    {
        ItemClass tempItem = new ItemClass();
        tempItem = remote.itemControl.GetItem(eItemType.ranged, eItemQuality.lowQ, 1, eWeaponType.bow, true, 1, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked);
        tempItem.priceSell = 1;
        remote.inventoryControl.body[(int)eInvBodyItem.ranged] = tempItem;
        remote.playerControl.AddItem(tempItem, true);
        tempItem = remote.itemControl.GetItem(eItemType.melee, eItemQuality.lowQ, 1, eWeaponType.scepter, false, 1, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked);
        tempItem.priceSell = 1;
        remote.inventoryControl.body[(int)eInvBodyItem.melee] = tempItem;
        remote.playerControl.AddItem(tempItem, true);
        tempItem = remote.itemControl.GetItem(eItemType.potion, eItemQuality.lowQ, 1, eWeaponType.all, false, 1, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked);
        tempItem.priceSell = 1;
        remote.inventoryControl.body[(int)eInvBodyItem.potion] = tempItem;
        remote.playerControl.AddItem(tempItem, true);
        remote.playerControl.potion.life = remote.playerControl.potion.lifeMax;
        remote.playerControl.updatePotionBar();
        remote.playerControl.UpdateStats();
        remote.playerControl.skillReset = 3;
        remote.skillControl.skillsEquip[4] = new Vector2Int(0, 0);
        remote.skillControl.skillsEquip[3] = new Vector2Int(1, 0);
        remote.skillControl.skillsEquip[2] = new Vector2Int(2, 0);
        remote.skillControl.UpdateSkillButtonControl();
    }
    /// <summary>
    /// Spawns an effect at pos, parented to the visual root of the sector containing pos, so
    /// destroying that sector removes the effect too. A duration of 0 keeps it until its particle
    /// system stops. Its sound plays on the effect speaker.
    /// </summary>
    public void StartParticleFX(Vector3 pos, eParticleFX pType, float duration = 0)
    {
        strParticleFX newP = new strParticleFX();
        newP.go = Instantiate(particleFX[(int)pType].go);
        newP.go.transform.position = pos;
        newP.go.transform.parent = remote.dungeonControl.activeSectors[remote.dungeonControl.Pos2Sector(pos)].VIS.transform;
        newP.particleSystem = newP.go.transform.GetComponentInChildren<ParticleSystem>();
        newP.startTime = Time.time;
        newP.duration = duration;
        newP.sfx = particleFX[(int)pType].sfx;
        activeParticleFX.Add(newP);
        if (newP.sfx != null)
        {
            SfxPlay(eUIsoundType.user, eUIspeakerType.effect, newP.sfx);
        }
    }

    /// <summary>
    /// Destroys all running effects at once; used when a level is cleaned up.
    /// </summary>
    void CleanParticleFX()
    {
        foreach (strParticleFX pFX in activeParticleFX)
        {
            Destroy(pFX.go);
        }
        activeParticleFX.Clear();
    }

    /// <summary>
    /// Queues a level load; the work itself runs in ManageLevelLoadingEvent over the following
    /// frames. Callers set LevelLoadingEvent.stage, the spawn type and the stage to save
    /// beforehand; only the arena forces create_sectors. The level data is first refreshed for the
    /// current stage, then the level of the requested type for the current difficulty is chosen.
    /// </summary>
    public void InitLoadDungeon(eLevelType type)
    {
        allEnemiesSleep = true;
        remote.spawnControl.SetEnemiesSleep();
        ambientLoopSpeaker.Stop();
        remote.tileEffectControl.CleanUp();
        if (remote.playerControl != null)
        {
            remote.playerControl.DoT.Clear();
            remote.playerControl.AI.sleep = true;
        }
        // eventMusicLoading switches to the loading music at once instead of crossfading.
        SfxPlay(eUIsoundType.eventMusicLoading);

        LevelLoadingEvent.dungeonIsReadyToPlay = false;
        LevelLoadingEvent.inProgress = true;
        LevelLoadingEvent.newGameStart = false;
        // Progress starts slightly above zero.
        LevelLoadingEvent.progress = 0.001f;
        ShowHUD(false);
        switch (gameSettings.arcadeMode)
        {
            case eArcadeMode.rush:
                UpdateDungeonTier();
                break;
            case eArcadeMode.arena:
                UpdateArena();
                break;
            case eArcadeMode.defend:
                break;
        }

        switch (type)
        {
            case eLevelType.hub:
                LevelLoadingEvent.levelToLoad = gameLevel[arcade.hubIndexOnDifficulty[(int)arcade.difficulty]];
                break;
            case eLevelType.standard:
                LevelLoadingEvent.levelToLoad = gameLevel[arcade.dungeonIndexOnDifficulty[(int)arcade.difficulty]];
                break;
            case eLevelType.hell:
                LevelLoadingEvent.levelToLoad = gameLevel[arcade.hellIndexOnDifficulty[(int)arcade.difficulty]];
                // In Inferno, the hell level's enemy level follows the player's level, which needs
                // an existing player.
                if (arcade.difficulty == eGameDifficulty.Inferno)
                {
                    LevelLoadingEvent.levelToLoad.spawnLvl = remote.playerControl.lvl;
                }
                break;
            case eLevelType.arena:
                LevelLoadingEvent.levelToLoad = gameLevel[0];
                dungeon = LevelLoadingEvent.levelToLoad;
                LevelLoadingEvent.stage = eLoadLevelStage.create_sectors;
                break;
        }
        // The chosen level's loading screen is shown until the init_sound stage.
        loadingScreen = LevelLoadingEvent.levelToLoad.loadingScreen;
        showLoadingScreen = true;
    }

    /// <summary>
    /// Zeros the statistics of one stage or, with all, of every stage. A stage index beyond the
    /// array is ignored.
    /// </summary>
    public void ResetDungeonStats(int stageIndex, bool all = false)
    {
        if (all)
        {
            for (int i = 0; i < stats.Length; i++)
            {
                stats[i].playtime = 0f;
                for (int j = 0; j < stats[i].killedEnemies.Length; j++)
                {
                    stats[i].killedEnemies[j] = 0;
                    stats[i].totalEnemies[j] = 0;
                }
                stats[i].damageOutMelee = 0f;
                stats[i].damageOutRanged = 0f;
                stats[i].gotDamage = 0f;
                stats[i].attackMelee = 0;
                stats[i].attackRanged = 0;
                stats[i].averagePlayTime = 0;
                stats[i].gotHitMelee = 0;
                stats[i].gotHitRanged = 0;
                stats[i].gotHitTileEffect = 0;
            }
        }
        else
        {
            if (stats.Length >= stageIndex + 1)
            {
                stats[stageIndex].playtime = 0f;
                for (int j = 0; j < stats[stageIndex].killedEnemies.Length; j++)
                {
                    stats[stageIndex].killedEnemies[j] = 0;
                    stats[stageIndex].totalEnemies[j] = 0;
                }
                stats[stageIndex].damageOutMelee = 0f;
                stats[stageIndex].damageOutRanged = 0f;
                stats[stageIndex].gotDamage = 0f;
                stats[stageIndex].attackMelee = 0;
                stats[stageIndex].attackRanged = 0;
                stats[stageIndex].averagePlayTime = 0;
                stats[stageIndex].gotHitMelee = 0;
                stats[stageIndex].gotHitRanged = 0;
                stats[stageIndex].gotHitTileEffect = 0;
            }
        }
    }

    /// <summary>
    /// Repairs negative statistics: playtime becomes 300 seconds, total enemy counts become 10, and
    /// every other counter becomes 0.
    /// </summary>
    public void CheckDungeonStats(int stageIndex)
    {
        if (stats[stageIndex].playtime < 0f) { stats[stageIndex].playtime = 300f; }
        for (int i = 0; i < stats[stageIndex].killedEnemies.Length; i++)
        {
            if (stats[stageIndex].killedEnemies[i] < 0) { stats[stageIndex].killedEnemies[i] = 0; }
            if (stats[stageIndex].totalEnemies[i] < 0) { stats[stageIndex].totalEnemies[i] = 10; }
        }
        if (stats[stageIndex].damageOutMelee < 0) { stats[stageIndex].damageOutMelee = 0; }
        if (stats[stageIndex].damageOutRanged < 0) { stats[stageIndex].damageOutRanged = 0; }
        if (stats[stageIndex].gotDamage < 0) { stats[stageIndex].gotDamage = 0; }
        if (stats[stageIndex].attackMelee < 0) { stats[stageIndex].attackMelee = 0; }
        if (stats[stageIndex].attackRanged < 0) { stats[stageIndex].attackRanged = 0; }
        if (stats[stageIndex].averagePlayTime < 0) { stats[stageIndex].averagePlayTime = 0; }
        if (stats[stageIndex].gotHitMelee < 0) { stats[stageIndex].gotHitMelee = 0; }
        if (stats[stageIndex].gotHitRanged < 0) { stats[stageIndex].gotHitRanged = 0; }
        if (stats[stageIndex].gotHitTileEffect < 0) { stats[stageIndex].gotHitTileEffect = 0; }
    }

    /// <summary>
    /// Adds the kill value for the enemy's quality, restarts the drain and caps the gauge at 1: 0.9
    /// plus 0.2 gives 1.
    /// </summary>
    public void PushSkillBoost(eEnemyQualityType enemyType)
    {
        skillBoost.value += skillBoost.killPush[(int)enemyType];
        skillBoost.drain = 0f;
        if (skillBoost.value > 1f) { skillBoost.value = 1f; }
    }

    /// <summary>
    /// Applies or removes one boost stage. The stage's attack speed (also used for cast speed),
    /// crit chance and attack rating are added to the player's totals, or subtracted with flipped
    /// signs. The drain rate is set to drainBase times the stage's modifier. Only the highest
    /// active stage glows: adding a stage hides the glow below it, removing it shows that glow
    /// again.
    /// </summary>
    void AdjustSkillBoost(int stage, bool add = true)
    {
        skillBoost.isActive[stage] = add;
        skillBoost.goGlow[stage].SetActive(add);
        int attackSpeed = skillBoost.attackSpeed[stage];
        int critChance = skillBoost.critChance[stage];
        int attRating = skillBoost.attackRating[stage];

        skillBoost.drain = 0f;
        skillBoost.drainMod = skillBoost.drainBase * skillBoost.drainModStage[stage];
        if (!add)
        {
            attackSpeed = attackSpeed * -1;
            critChance = critChance * -1;
            attRating = attRating * -1;
            if (stage > 0)
            {
                skillBoost.goGlow[stage - 1].SetActive(true);
            }
        }
        else
        {
            // Reaching a stage may start hint 4, and it plays that stage's sound.
            InitTutorialHint(4);
            skillBoost.particle.Play();
            SfxPlay(eUIsoundType.user, eUIspeakerType.skillBoost, skillBoost.clip[stage]);
            if (stage > 0)
            {
                skillBoost.goGlow[stage - 1].SetActive(false);
            }
        }
        remote.playerControl.setComp(remote.playerControl.component, eCompType.aSpeedTotal, (int)remote.playerControl.getComp(remote.playerControl.component, eCompType.aSpeedTotal).x + attackSpeed, 0);
        remote.playerControl.setComp(remote.playerControl.component, eCompType.castSpeedMod, (int)remote.playerControl.getComp(remote.playerControl.component, eCompType.castSpeedMod).x + attackSpeed, 0);
        remote.playerControl.setComp(remote.playerControl.component, eCompType.critChTotal, (int)remote.playerControl.getComp(remote.playerControl.component, eCompType.critChTotal).x + critChance, 0);
        remote.playerControl.setComp(remote.playerControl.component, eCompType.attackTotal, (int)remote.playerControl.getComp(remote.playerControl.component, eCompType.attackTotal).x + attRating, 0);
        remote.playerControl.UpdateStats();
    }

    /// <summary>
    /// Activates every stage whose trigger the value exceeds, from the top down, and deactivates
    /// stages whose trigger it has fallen below, from the bottom up. A value equal to a trigger
    /// changes nothing. With triggers 0.2, 0.4, 0.7 and 0.9, a value of 0.6 keeps stages 0 and 1
    /// active.
    /// </summary>
    void ManageSkillBoost()
    {
        for (int i = 3; i >= 0; i--)
        {
            if (skillBoost.value > skillBoost.triggerValue[i])
            {
                if (!skillBoost.isActive[i])
                {
                    skillBoost.stayDelay = 5f;
                    AdjustSkillBoost(i, true);
                }
            }
        }
        for (int i = 0; i < 4; i++)
        {
            if (skillBoost.value < skillBoost.triggerValue[i])
            {
                if (skillBoost.isActive[i])
                {
                    AdjustSkillBoost(i, false);
                }
            }
        }

        // The drain grows by drainMod per second up to drainMax, so the gauge empties faster the
        // longer no kill happens. The value only drops once the five seconds of stayDelay after
        // the last activation have passed.
        skillBoost.drain += skillBoost.drainMod * Time.deltaTime;
        if (skillBoost.drain > skillBoost.drainMax) { skillBoost.drain = skillBoost.drainMax; }
        if (skillBoost.stayDelay < 0f)
        {
            skillBoost.value -= skillBoost.drain * Time.deltaTime;
            if (skillBoost.value < 0f) { skillBoost.value = 0f; skillBoost.drain = 0f; }
        }
        skillBoost.stayDelay -= Time.deltaTime;
        // The gauge material shows half the value as its vertical offset.
        skillBoost.matEnergy.SetFloat("_vOffset", skillBoost.value / 2f);
    }

    /// <summary>
    /// Saves the player under playerName through the settings controller.
    /// </summary>
    public void SaveGame()
    {
        remote.gameSettingsControl.SaveArcadeGame(playerName);
    }

    public void SaveStash()
    {
        remote.gameSettingsControl.SaveStash();
    }

    /// <summary>
    /// Shows only the sectors listed in the potentially visible set of the player's current sector.
    /// Hidden sectors are deactivated, and their enemies leave the active list.
    /// </summary>
    void SetupPVS()
    {
        for (int i = 0; i < remote.dungeonControl.activeSectors.Length; i++)
        {
            if (remote.dungeonControl.activeSectors[i] != null)
            {
                bool visible = false;
                foreach (var sector in remote.dungeonControl.activeSectors[remote.playerControl.movement.sectorNow].PVS)
                {
                    if (i == sector)
                    {
                        visible = true;
                        break;
                    }
                }
                if (visible)
                {
                    remote.dungeonControl.activeSectors[i].ROOT.SetActive(true);
                }
                else
                {
                    remote.dungeonControl.activeSectors[i].ROOT.SetActive(false);
                    foreach (var enemy in remote.dungeonControl.activeSectors[i].enemy)
                    {
                        remote.spawnControl.RemoveFromEnemyList(eEnemyList.active, enemy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens or closes one window. Opening hides the touch controls, plays the open sound and
    /// clears none. Closing plays the close sound, and sets none again only when all ten listed
    /// windows are closed. A held left mouse button is passed on as waitMouseUp to the window being
    /// switched.
    /// </summary>
    public void setGUI(eGuiMode mode, bool state)
    {
        guiInfo[(int)mode].on = state;
        if (state)
        {
            controlsHUD.SetActive(false);
            SfxPlay(eUIsoundType.windowOpen);
            guiInfo[(int)eGuiMode.none].on = false;
        }
        else
        {
            SfxPlay(eUIsoundType.windowClose);
            // This list decides when the play HUD returns. A new window mode must be added here to
            // keep the HUD hidden while it is open.
            if (!guiInfo[(int)eGuiMode.inventory].on && !guiInfo[(int)eGuiMode.skills].on && !guiInfo[(int)eGuiMode.stats].on && !guiInfo[(int)eGuiMode.questLog].on && !guiInfo[(int)eGuiMode.options].on && !guiInfo[(int)eGuiMode.trade].on && !guiInfo[(int)eGuiMode.stash].on && !guiInfo[(int)eGuiMode.merchant].on && !guiInfo[(int)eGuiMode.crafting].on && !guiInfo[(int)eGuiMode.cheat].on)
            {
                guiInfo[(int)eGuiMode.none].on = true;
                remote.inputControl.waitMouseUp = true;
                controlsHUD.SetActive(true);
            }
        }
        bool waitMouseSet = false;
        if (Input.GetMouseButton(0)) { waitMouseSet = true; }
        switch (mode)
        {
            case eGuiMode.inventory:
                remote.inventoryControl.guiActive = state;
                remote.inventoryControl.waitMouseUp = waitMouseSet;
                remote.inventoryControl.bagNumber = 0;
                break;
            case eGuiMode.trade:
                remote.tradeControl.guiActive = state;
                remote.tradeControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.skills:
                if (state)
                {
                    remote.targetInfoControl.InitEnemyInfo(null);
                    // Opening the skill tree clears the target info and gives the skill tree the
                    // current player object.
                    remote.skillControl.remote.playerControl = FindObjectOfType<Player_Control>();
                }
                // The skill tree and the options window hide the HUD while open.
                ShowHUD(!state);
                remote.skillControl.guiActive = state;
                remote.skillControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.stats:
                remote.statControl.guiActive = state;
                break;
            case eGuiMode.questLog:
                remote.questControl.guiActive = state;
                break;
            case eGuiMode.options:
                if (state)
                {
                    remote.gameSettingsControl.oldGraphicsQuality = gameSettings.graphicsQuality;
                    remote.targetInfoControl.InitEnemyInfo(null);
                }
                ShowHUD(!state);
                remote.gameSettingsControl.guiActive = state;
                remote.gameSettingsControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.stash:
                remote.stashControl.guiActive = state;
                remote.stashControl.bagNumber = 0;
                remote.stashControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.merchant:
                remote.merchantControl.guiActive = state;
                remote.merchantControl.bagNumber = 0;
                remote.merchantControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.crafting:
                remote.craftingControl.guiActive = state;
                remote.craftingControl.waitMouseUp = waitMouseSet;
                break;
            case eGuiMode.cheat:
                guiCheatActive = state;
                // The command field is cleared both on opening and on closing.
                command = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Closes every window one by one and hides the item info; each call plays the close sound.
    /// </summary>
    void CloseGUIInterfaces()
    {
        setGUI(eGuiMode.inventory, false);
        setGUI(eGuiMode.trade, false);
        setGUI(eGuiMode.skills, false);
        setGUI(eGuiMode.questLog, false);
        setGUI(eGuiMode.options, false);
        setGUI(eGuiMode.stats, false);
        setGUI(eGuiMode.merchant, false);
        setGUI(eGuiMode.cheat, false);
        setGUI(eGuiMode.stash, false);
        setGUI(eGuiMode.crafting, false);
        remote.itemInfoControl.toggleInfo(false);
    }
    /// <summary>
    /// Queues a floating number when damage numbers are enabled. The world position is projected
    /// and flipped to GUI coordinates. It is jittered by -0.2 to 0 boxSide sideways and -1.2 to 0.8
    /// boxSide vertically, then shifted left by half its width of one boxSide per character. Misses
    /// and blocks show text at scale 1; hits show the truncated damage at scale 0.8, or 1.6 when
    /// critical.
    /// </summary>
    public void InitDamageMessage(Vector3 pos, DamageClass damage, bool crit = false, bool missed = false, bool blocked = false)
    {
        if (gameSettings.showDamageNumbers)
        {
            strDamageMessage damageMessage = new strDamageMessage();
            damageMessage.pos = gameCamera.WorldToScreenPoint(pos);
            damageMessage.pos.y = Screen.height - damageMessage.pos.y;
            damageMessage.pos.x += UnityEngine.Random.Range(-0.2f, 0f) * boxSide;
            damageMessage.pos.y += UnityEngine.Random.Range(-1.2f, 0.8f) * boxSide;
            damageMessage.scale = 1f;
            if (missed)
            {
                damageMessage.damage = "miss";
                damageMessage.color = colorMiss;
            }
            else if (blocked)
            {
                damageMessage.damage = "block";
                damageMessage.color = colorBlock;
            }
            else
            {
                damageMessage.damage = ((int)damage.scale).ToString();
                damageMessage.scale = .8f;
                if (crit)
                {
                    damageMessage.scale = 1.6f;
                }
                damageMessage.color = colorDamageType[(int)damage.type];
            }
            damageMessage.progress = 0;
            damageMessage.width = damageMessage.damage.Length * boxSide;
            damageMessage.pos.x = damageMessage.pos.x - damageMessage.width / 2;
            damageList.Add(damageMessage);
        }
    }

    /// <summary>
    /// Converts a world position to GUI coordinates half a boxSide above the point and queues it
    /// for the multiplier popup.
    /// </summary>
    public void AddArenaMultiplierPos(Vector3 pos)
    {
        Vector2 screenPos = gameCamera.WorldToScreenPoint(pos);
        screenPos.y = Screen.height - screenPos.y - 0.5f * boxSide;
        arenaMultiplierPos.Add(screenPos);
    }
    #endregion
    #region Management
    /// <summary>
    /// Applies the loaded level's torch height, range and intensity, and its ambient intensity.
    /// </summary>
    void AdjustDynamicLight()
    {
        torchLight.transform.localPosition = new Vector3(torchLight.transform.localPosition.x, dungeon.torchLightHeight, torchLight.transform.localPosition.z);
        torchLight.range = dungeon.torchLightRange;
        torchLight.intensity = dungeon.torchLightIntensity;
        ambientLight.intensity = dungeon.ambientLightIntensity;
    }

    /// <summary>
    /// Loads a level one stage per frame, so the loading bar repaints between heavy steps. A new
    /// standard level runs create_sectors, create_placeholder, create_triggerActions, create_nodes,
    /// create_spawns, create_minimap, set_portals, spawn_player, setup_camera, create_enemies (one
    /// sector per frame), setup_PVS, setup_player, init_NPCs, init_sound and finishing. A saved
    /// dungeon jumps from init_dungeon to load_dungeon and then to set_portals. Hub and arena skip
    /// spawns and enemies.
    /// </summary>
    void ManageLevelLoadingEvent()
    {
        loadingBarScale = LevelLoadingEvent.progress;
        switch (LevelLoadingEvent.stage)
        {
            case eLoadLevelStage.save_dungeon:
                // The level being left is saved only when a player exists and the stage to save is
                // above 0.
                if ((remote.playerControl != null) && (LevelLoadingEvent.dungeonStageToSave > 0))
                {
                    remote.dungeonControl.SaveDungeon();
                }
                LevelLoadingEvent.stage = eLoadLevelStage.clean_dungeon;
                LevelLoadingEvent.progress = 0.1f;
                break;
            case eLoadLevelStage.clean_dungeon:
                CleanUpTempObjects();
                CleanLevel();
                LevelLoadingEvent.stage = eLoadLevelStage.init_dungeon;
                LevelLoadingEvent.progress = 0.12f;
                break;
            case eLoadLevelStage.init_dungeon:
                dungeon = LevelLoadingEvent.levelToLoad;
                //test for saved dungeon
                int savedIndex = -1;
                // Looks for a saved copy of this level type at the current stage. Stage 0 is never
                // restored, and if several entries match, the last one wins.
                if (remote.dungeonControl.dungeonSaveList.Count > 0 && arcade.stageIndex > 0 && remote.playerControl != null)
                {
                    for (int i = 0; i < remote.dungeonControl.dungeonSaveList.Count; i++)
                    {
                        if (remote.dungeonControl.dungeonSaveList[i].stageType == dungeon.type && remote.dungeonControl.dungeonSaveList[i].stageIndex == arcade.stageIndex)
                        {
                            savedIndex = i;
                        }
                    }
                }
                if (savedIndex < 0)
                {
                    // stats records whether the level came from a save.
                    stats[arcade.stageIndex].loaded = false;
                    LevelLoadingEvent.stage = eLoadLevelStage.create_sectors;
                }
                else
                {
                    stats[arcade.stageIndex].loaded = true;
                    LevelLoadingEvent.savedDungeon = remote.dungeonControl.dungeonSaveList[savedIndex];
                    LevelLoadingEvent.stage = eLoadLevelStage.load_dungeon;
                }
                LevelLoadingEvent.progress = 0.13f;
                break;
            case eLoadLevelStage.load_dungeon:
                remote.dungeonControl.LoadDungeon(LevelLoadingEvent.savedDungeon);
                LevelLoadingEvent.stage = eLoadLevelStage.set_portals;
                LevelLoadingEvent.progress = 0.4f;
                break;
            case eLoadLevelStage.create_sectors:
                // Hub, arena and regular dungeons each build their sectors differently.
                if(dungeon.type == eLevelType.hub)
                {
                    remote.dungeonControl.CreateSectorHub();
                }
                else if(dungeon.type == eLevelType.arena)
                {
                    remote.dungeonControl.CreateArena(arenaControl.mode);
                }
                else
                {
                    remote.dungeonControl.CreateSectors();
                }
                LevelLoadingEvent.stage = eLoadLevelStage.create_placeholder;
                LevelLoadingEvent.progress = 0.25f;
                break;
            case eLoadLevelStage.create_placeholder:
                remote.dungeonControl.EditPlaceholder();
                LevelLoadingEvent.stage = eLoadLevelStage.create_triggerActions;
                LevelLoadingEvent.progress = 0.3f;
                break;
            case eLoadLevelStage.create_triggerActions:
                remote.dungeonControl.CreateTriggerActions();
                LevelLoadingEvent.stage = eLoadLevelStage.create_nodes;
                LevelLoadingEvent.progress = 0.32f;
                break;
            case eLoadLevelStage.create_nodes:
                remote.dungeonControl.CreateTiles();
                // After the tiles are built, hub and arena skip the spawn stage.
                if(dungeon.type == eLevelType.hub)
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.create_minimap;
                }
                else if(dungeon.type == eLevelType.arena)
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.create_minimap;
                }
                else
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.create_spawns;
                }
                LevelLoadingEvent.progress = 0.35f;
                break;
            case eLoadLevelStage.create_spawns:
                // Only reached by dungeon types other than hub and arena.
                remote.dungeonControl.CreateEnemySpawnNormal();
                if (dungeon.type != eLevelType.hub)
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.create_minimap;
                }
                else
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.set_portals;
                    LevelLoadingEvent.progress = 0.44f;
                }
                LevelLoadingEvent.progress = 0.39f;
                break;
            case eLoadLevelStage.create_minimap:
                remote.minimapControl.CreateMinimap(remote.dungeonControl.mapRange, remote.dungeonControl.activeTileMap);
                LevelLoadingEvent.stage = eLoadLevelStage.set_portals;
                LevelLoadingEvent.progress = 0.44f;
                break;
            case eLoadLevelStage.set_portals:
                remote.dungeonControl.SetPortals();
                LevelLoadingEvent.stage = eLoadLevelStage.spawn_player;
                LevelLoadingEvent.progress = 0.44f;
                break;
            case eLoadLevelStage.spawn_player:
                // The first load creates the player at level 1 and marks newGameStart. Later loads
                // only move the existing player to the spawn type chosen by the caller. Every
                // controller that holds a player reference then gets the current one.
                if (remote.playerControl == null)
                {
                    LevelLoadingEvent.newGameStart = true;
                    remote.playerControl = remote.spawnControl.SpawnPlayer(1, LevelLoadingEvent.spawnTypeToLoad);
                }
                else
                {
                    remote.spawnControl.RespawnPlayer(LevelLoadingEvent.spawnTypeToLoad);
                }

                remote.skillButtonControl.playerControl = remote.playerControl;
                remote.cameraControl.playerControl = remote.playerControl;
                remote.missileControl.playerControl = remote.playerControl;
                remote.tileEffectControl.playerControl = remote.playerControl;
                remote.inputControl.playerControl = remote.playerControl;
                remote.inventoryControl.playerControl = remote.playerControl;
                remote.craftingControl.playerControl = remote.playerControl;
                remote.statControl.playerControl = remote.playerControl;
                remote.merchantControl.playerControl = remote.playerControl;
                remote.stashControl.playerControl = remote.playerControl;
                remote.tradeControl.playerControl = remote.playerControl;
                remote.skillControl.remote.playerControl = remote.playerControl;
                remote.grenadeControl.playerControl = remote.playerControl;
                remote.targetInfoControl.playerControl = remote.playerControl;
                remote.eventControl.playerControl = remote.playerControl;
                LevelLoadingEvent.stage = eLoadLevelStage.setup_camera;
                LevelLoadingEvent.progress = 0.45f;
                break;
            case eLoadLevelStage.setup_camera:
                // Fog and weather particles are found again (clear true) because the sector
                // objects are new. Only regular dungeons spawn enemies.
                EnableFogMesh(gameSettings.showFogMesh, true);
                EnableParticles(gameSettings.showWeatherParticles, true);
                if (dungeon.type != eLevelType.hub && dungeon.type != eLevelType.arena)
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.create_enemies;
                    LevelLoadingEvent.progress = 0.46f;
                    LevelLoadingEvent.sectorIndex = 0;
                    LevelLoadingEvent.enemyIndex = 0;
                    LevelLoadingEvent.enemyCount = remote.dungeonControl.enemyCount;
                }
                else
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.setup_PVS;
                    LevelLoadingEvent.progress = 0.86f;
                    LevelLoadingEvent.enemyIndex = 0;
                }
                break;
            case eLoadLevelStage.create_enemies:
                // Spawns one sector's enemies per frame, with progress running from 0.46 to 0.86.
                // With 20 sectors, sector 10 shows 0.46 + 10 / 20 * 0.4 = 0.66. Empty sector slots
                // are skipped.
                if (LevelLoadingEvent.sectorIndex == remote.dungeonControl.activeSectors.Length)
                {
                    LevelLoadingEvent.stage = eLoadLevelStage.setup_PVS;
                    LevelLoadingEvent.progress = 0.86f;
                    LevelLoadingEvent.enemyIndex = 0;
                    Debug.Log("start SetUp PVS");
                }
                else
                {
                    if (remote.dungeonControl.activeSectors[LevelLoadingEvent.sectorIndex] != null)
                    {
                        remote.spawnControl.SpawnEnemySector(LevelLoadingEvent.sectorIndex);
                        LevelLoadingEvent.progress = 0.46f + ((float)LevelLoadingEvent.sectorIndex / (float)remote.dungeonControl.activeSectors.Length) * 0.4f;
                    }
                    LevelLoadingEvent.sectorIndex++;
                }
                break;
            case eLoadLevelStage.setup_PVS:
                SetupPVS();
                LevelLoadingEvent.stage = eLoadLevelStage.setup_player;
                LevelLoadingEvent.progress = 0.9f;
                break;
            case eLoadLevelStage.setup_player:
                // On the first load, a continued session restores the saved player; otherwise a
                // default player is equipped with the starting gold. An unreadable save returns to
                // the start scene and stops here. A missing stash is created by saving an empty
                // one.
                if (LevelLoadingEvent.newGameStart)
                {
                    if (gameSettings.continueArcadeSession && arcade.deflowered)
                    {
                        Debug.Log("Load Player ...");
                        if (!remote.gameSettingsControl.LoadArcadeGame(playerName))
                        {
                            Debug.Log("... not loaded. Playerdata broken! Restart");
                            SceneManager.LoadScene("startGame");
                            playerDataBroken = true;
                            return;
                        }
                        else
                        {
                            Debug.Log("... loaded.");
                        }
                        remote.playerControl.life = remote.playerControl.lifeMax;
                    }
                    else
                    {
                        Debug.Log("Setup default Player ...");
                        SetUpDefaultPlayer();
                        remote.inventoryControl.gold = arcade.startGold;
                    }
                    Debug.Log("Load Stash ...");
                    if(!remote.gameSettingsControl.LoadStash())
                    {
                        Debug.Log("... not loaded (save empty)");
                        remote.gameSettingsControl.SaveStash();
                    }
                    else
                    {
                        Debug.Log("... loaded)");
                    }
                }
                // Any running wild blow is switched off between levels.
                remote.playerControl.wildblow.active = false;
                remote.playerControl.wildblow.init = false;
                remote.playerControl.meshWildBlow.SetActive(false);
                remote.playerControl.SfxStop(ePlayerSoundType.wildBlow);
                // In the hub, weapons are holstered. Elsewhere, a player in auto or no attack mode
                // gets melee if a melee weapon is equipped, otherwise ranged, otherwise fists.
                if (dungeon.type == eLevelType.hub)
                {
                    remote.playerControl.animator.SetFloat("attackMode", 5);
                    remote.playerControl.HolsterAllEquip();
                    remote.playerControl.lifebarColor = new Color(1f, 0f, 0f, 1f);
                }
                else
                {
                    if (remote.playerControl.AI.attackMode == eAttackMode.auto || remote.playerControl.AI.attackMode == eAttackMode.non)
                    {
                        if (remote.playerControl.attEquip[(int)eAttackMode.melee].weapon)
                        {
                            remote.playerControl.AI.attackMode = eAttackMode.melee;
                        }
                        else
                        {
                            if (remote.playerControl.attEquip[(int)eAttackMode.ranged].weapon)
                            {
                                remote.playerControl.AI.attackMode = eAttackMode.ranged;
                            }
                            else
                            {
                                remote.playerControl.AI.attackMode = eAttackMode.fist;
                            }
                        }
                    }
                    remote.playerControl.SetAnimStats();
                }
                // The walk animation speed is the movement speed divided by 4.
                remote.playerControl.animator.SetFloat("walkSpeed", remote.playerControl.movement.speed / 4f);
                remote.playerControl.animator.SetFloat("idleWalkFactor", 0f);

                // After a death, the player is revived with full life, a respawn animation and an
                // effect. respawnStartTime delays finishing by 1.5 seconds.
                if (remote.playerControl.AI.spawnAfterDeath)
                {
                    remote.playerControl.life = remote.playerControl.lifeMax;
                    remote.playerControl.AI.dead = false;
                    remote.playerControl.AI.spawnAfterDeath = false;
                    remote.playerControl.animator.SetTrigger("respawn");
                    StartParticleFX(remote.playerControl.transform.position, eParticleFX.respawn);
                    LevelLoadingEvent.respawnStartTime = Time.time;
                }
                LevelLoadingEvent.stage = eLoadLevelStage.init_NPCs;
                LevelLoadingEvent.progress = 0.94f;
                break;
            case eLoadLevelStage.init_NPCs:
                NPC[] npcs = FindObjectsOfType<NPC>();
                foreach (NPC npc in npcs)
                {
                    npc.Initialize();
                }
                LevelLoadingEvent.stage = eLoadLevelStage.init_sound;
                LevelLoadingEvent.progress = 0.99f;
                break;
            case eLoadLevelStage.init_sound:
                // Switches back to the level music, starts the ambient loop and the random ambient
                // clips, and sets the light.
                initStopEventMusic();
                if (dungeon.ambientLoop != null)
                {
                    ambientLoopSpeaker.clip = dungeon.ambientLoop;
                    ambientLoopSpeaker.Play();
                }
                ambientClips = dungeon.ambientClips;
                ambientDelay = dungeon.ambientDelay;
                ambientLastTime = Time.time;
                if (isTouchScreen)
                {
                    ambientLight.intensity = dungeon.ambientLightIntensity * 1.5f;
                }
                if (LevelLoadingEvent.levelToLoad.sfxAmbientMusic != null)
                {
                    SfxPlay(eUIsoundType.user, eUIspeakerType.music, LevelLoadingEvent.levelToLoad.sfxAmbientMusic);
                }
                // Placeholder objects still left in the level are logged and destroyed
                // immediately.
                Placeholder[] placeholders;
                placeholders = FindObjectsOfType<Placeholder>();
                if (placeholders.Length > 0)
                {
                    Debug.Log("there are still " + placeholders.Length + " Placeholders left in the Level:");
                    for (int i = 0; i < placeholders.Length; i++)
                    {
                        Debug.Log("destroyed :" + placeholders[i].name);
                        DestroyImmediate(placeholders[i].gameObject);
                    }
                }

                // The camera jumps to the player, the loading screen is hidden, and the level's
                // light and quality settings are applied. The level becomes playable in the next
                // stage.
                FindObjectOfType<CameraMovement>().transform.position = remote.playerControl.transform.position;
                showLoadingScreen = false;
                AdjustDynamicLight();
                SetShadowQuality(gameSettings.renderShadows);
                SetLightQualityHigh(gameSettings.lightQualityHigh);
                LevelLoadingEvent.stage = eLoadLevelStage.finishing;
                break;
            case eLoadLevelStage.finishing:
                // Waits until 1.5 seconds after respawnStartTime, giving a respawn animation time
                // to play before control returns.
                if(Time.time - LevelLoadingEvent.respawnStartTime > 1.5f)
                {
                    hintsLockScreenTouch = false;
                    hintsActive = false;
                    LevelLoadingEvent.inProgress = false;
                    LevelLoadingEvent.dungeonIsReadyToPlay = true;
                    // stats entries are marked not cleared and timed only for rush levels; the hub
                    // gets no timing.
                    if (dungeon.type != eLevelType.arena)
                    {
                        stats[arcade.stageIndex].cleared = false;
                    }
                    if (dungeon.type != eLevelType.hub)
                    {
                        if (dungeon.type != eLevelType.arena)
                        {
                            stats[arcade.stageIndex].startTime = Time.time;
                            arcade.timeStart = Time.time;
                            arcade.timeDurationDungeon = stats[arcade.stageIndex].averagePlayTime;
                        }
                        // Entering any non-hub level plays the fifth dungeon event clip.
                        SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxDungeonEvent[4]);
                    }
                    // The portal panel is shown only in hell levels.
                    if (dungeon.type == eLevelType.hell)
                    {
                        portalHUD.transform.localPosition = new Vector3(0.96f, 0f, 0f);
                    }
                    else
                    {
                        portalHUD.transform.localPosition = new Vector3(10f, 0f, 0f);
                    }
                    ShowHUD(true);
                    // First load only: options are applied, cooldowns reset, item registries
                    // checked and built, and the first hint started.
                    if (LevelLoadingEvent.newGameStart)
                    {
                        UpdateGameSettings();
                        remote.skillButtonControl.ResetCooldowns(-1);
                        remote.itemControl.CheckDupeItems();
                        remote.itemControl.GetAllUniqueItems();
                        remote.itemControl.GetAllSetItems();
                        InitTutorialHint(2);
                    }
                    allEnemiesSleep = false;
                    #region message on level-start
                    List<string> msgStartList = new List<string>();

                    // Arena start. The minimap is refreshed and either the reset notice or the
                    // start message is shown. The session is marked as started with no saved arena
                    // position, and continueArcadeSession is cleared so a later start of the scene
                    // takes the new-session branch. Finally the wave cycle is started.
                    if (gameSettings.arcadeMode == eArcadeMode.arena)
                    {
                        remote.minimapControl.UpdateMinimap(new Vector2(remote.playerControl.transform.position.x * 2, remote.playerControl.transform.position.z * 2), true);
                        remote.minimapControl.EnableRenderer(gameSettings.showMinimap);
                        if (gotPointReset)
                        {
                            gotPointReset = false;
                            msgStartList.Add(keyword.msg_playerReset00);
                            msgStartList.Add(keyword.msg_playerReset01);
                            msgStartList.Add(keyword.msg_playerReset02);
                            InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.up, 16f);
                            remote.skillControl.skillsEquip[4] = new Vector2Int(0, 0);
                            remote.skillControl.skillsEquip[3] = new Vector2Int(1, 0);
                            remote.skillControl.skillsEquip[2] = new Vector2Int(2, 0);
                            remote.skillControl.UpdateSkillButtonControl();
                        }
                        else
                        {
                            arenaMessage.Clear();
                            arenaMessage.Add(keyword.msg_arenaStart);
                            arenaMessage.Add(keyword.msg_arenaFirstWave);
                            InitOnScreenMessage(eMessageType.arenaMessage2L, arenaMessage, eMessagePos.up, 4f);
                        }
                        arcade.deflowered = true;
                        arenaControl.data_savedScore = 0;
                        arenaControl.data_savedStage = 0;
                        SaveGame();
                        gameSettings.continueArcadeSession = false;
                        FileIO.SaveGameSettings(gameSettings, true);
                        remote.gameSettingsControl.SavePlayerPinUp();
                        arenaControl.controlStage = eArenaControlStage.start;
                    }
                    else if (gameSettings.arcadeMode == eArcadeMode.rush)
                    {
                        // Standard and hell levels refresh the minimap and show their start
                        // message.
                        if (dungeon.type == eLevelType.standard || dungeon.type == eLevelType.hell)
                        {
                            remote.minimapControl.UpdateMinimap(new Vector2(remote.playerControl.transform.position.x * 2, remote.playerControl.transform.position.z * 2), true);
                            remote.minimapControl.EnableRenderer(gameSettings.showMinimap);
                            if (dungeon.type == eLevelType.standard)
                            {
                                msgStartList.Add(keyword.msg_StageStart);
                                InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.down, 4f);
                            }
                            else if (dungeon.type == eLevelType.hell)
                            {
                                msgStartList.Add(keyword.msg_SheepStart);
                                InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.down, 4f);
                            }
                        }
                        else if (dungeon.type == eLevelType.hub)
                        {
                            // In the hub the minimap is hidden, and the reset notice, the mastery
                            // message or the normal greeting is shown.
                            remote.minimapControl.EnableRenderer(false);
                            if (gotPointReset)
                            {
                                gotPointReset = false;
                                msgStartList.Add(keyword.msg_playerReset00);
                                msgStartList.Add(keyword.msg_playerReset01);
                                msgStartList.Add(keyword.msg_playerReset02);
                                InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.up, 16f);
                                remote.skillControl.skillsEquip[4] = new Vector2Int(0, 0);
                                remote.skillControl.skillsEquip[3] = new Vector2Int(1, 0);
                                remote.skillControl.skillsEquip[2] = new Vector2Int(2, 0);
                                remote.skillControl.UpdateSkillButtonControl();
                            }
                            else
                            {
                                if (arcade.stageIndex == arcade.maxStage)
                                {
                                    //open Shadow-Gate
                                    FindObjectOfType<SwitchObjects>().EnableSwitch(arcade.sgOpen, false);
                                    // Reaching the hub at maxStage counts as mastering the
                                    // difficulty and raises the difficulty limit by one step.
                                    // Inferno unlocks nothing further and shows no message.
                                    msgStartList.Add(keyword.msg_masteredDiff00 + " " + keyword.enumDifficulty[(int)arcade.difficulty]);
                                    if (arcade.difficulty == eGameDifficulty.Atrium)
                                    {
                                        gameSettings.difficultyLimit = eGameDifficulty.Purgatory;
                                        msgStartList.Add(keyword.msg_masteredDiff01 + " " + keyword.enumDifficulty[(int)gameSettings.difficultyLimit]);
                                        InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.down, 8f);
                                    }
                                    else if (arcade.difficulty == eGameDifficulty.Purgatory)
                                    {
                                        gameSettings.difficultyLimit = eGameDifficulty.Inferno;
                                        msgStartList.Add(keyword.msg_masteredDiff01 + " " + keyword.enumDifficulty[(int)gameSettings.difficultyLimit]);
                                        InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.down, 8f);
                                    }
                                }
                                else
                                {
                                    msgStartList.Add(keyword.msg_hubStart00);
                                    msgStartList.Add(keyword.msg_hubStart01);
                                    msgStartList.Add(keyword.msg_hubStart02);
                                    InitOnScreenMessage(eMessageType.center, msgStartList, eMessagePos.down, 3f);
                                }
                            }
                            // Every arrival in the hub saves the player, stash and settings.
                            arcade.deflowered = true;
                            SaveGame();
                            SaveStash();
                            gameSettings.continueArcadeSession = false;
                            FileIO.SaveGameSettings(gameSettings, true);
                            remote.gameSettingsControl.SavePlayerPinUp();
                            //Drop items from arcade-reward-pedestal
                            if (remote.rewardControl.itemsToDropInNextHUB.Count > 0)
                            {
                                // Reward items are dropped at the player's position in the hub,
                                // and the list is cleared.
                                foreach (ItemClass item in remote.rewardControl.itemsToDropInNextHUB)
                                {
                                    remote.lootControl.addToFloor(item, remote.playerControl.transform.position, true);
                                }
                                remote.rewardControl.itemsToDropInNextHUB.Clear();
                            }
                        }
                    }
                    #endregion
                    remote.inputControl.Initialize(); //touch is disabled in menues
                    // Unused assets are unloaded and a collection is forced once per finished
                    // load, after the previous level's objects are gone.
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
        }
    }

    #endregion
    #region HintSystem
    /// <summary>
    /// Starts a hint, at most once per tutorial entry: triggered prevents a repeat. Any other
    /// triggered hint that is still pending or shown is marked done, so only one hint runs. OnGUI
    /// shows the new hint after its delay. Does nothing while hints are off.
    /// </summary>
    public void InitTutorialHint(int index)
    {
        if (gameSettings.showHints && !tutorial[index].triggered)
        {
            hintsActive = true;
            tutorial[index].triggered = true;
            tutorial[index].timeStarted = Time.time;
            tutorial[index].started = true;
            for (int i = 0; i < tutorial.Length; i++)
            {
                if (i != index)
                {
                    if (tutorial[i].triggered)
                    {
                        if (tutorial[i].started || tutorial[i].active)
                        {
                            tutorial[i].started = false;
                            tutorial[i].active = false;
                            tutorial[i].done = true;
                        }
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Hides the HUD by moving it ten units up rather than deactivating it.
    /// </summary>
    public void ShowHUD(bool isVisible)
    {
        if (isVisible)
        {
            HUD.transform.localPosition = Vector3.zero;
        }
        else
        {
            HUD.transform.localPosition = new Vector3(0f, 10f, 0f);
        }
    }
    /// <summary>
    /// true moves both side panels out of view; false restores the offsets computed in Start.
    /// </summary>
    public void HideArenaHUD(bool active)
    {
        if(!active)
        {
            leftHUD.transform.localPosition = leftHudPos;
            rightHUD.transform.localPosition = rightHudPos;
        }
        else
        {
            leftHUD.transform.localPosition = new Vector3(0f, 10f, 0f);
            rightHUD.transform.localPosition = new Vector3(0f, 10f, 0f);
        }
    }
    /// <summary>
    /// Closes every window, hides the HUD and target info, and switches hints off in the settings
    /// object.
    /// </summary>
    public void HideInterfaces()
    {
        Debug.Log("Hide Interfaces");
        CloseGUIInterfaces();
        ShowHUD(false);
        gameSettings.showHints = false;
        FindObjectOfType<GUI_target>().InitEnemyInfo(null);
    }
    /// <summary>
    /// Runs one console line. The line is lowercased, the first word selects the command and the
    /// rest is its argument. Returns false only for an unknown command. Numeric arguments are read
    /// with int.Parse or float.Parse.
    /// </summary>
    bool ExecCheat(string commandline)
    {
        string cmdSt = string.Empty;
        commandline = commandline.ToLower();
        if (commandline.IndexOf(" ") > 0)
        {
            cmdSt = commandline.Substring(0, commandline.IndexOf(" "));
            commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
        }
        else
        {
            cmdSt = commandline;
            commandline = string.Empty;
        }
        switch (cmdSt)
        {
            // "spawn name level quality", with defaults. No argument spawns a level 1 normal
            // "baby"; a missing level gives 1 and a missing quality gives normal. Levels above 50
            // are capped.
            case "spawn":
                string monName = string.Empty;
                int spawnLvl = 0;
                string qualStr = string.Empty;
                if (commandline.Length > 0)
                {
                    if (commandline.IndexOf(" ") > 0)
                    {
                        monName = commandline.Substring(0, commandline.IndexOf(" "));
                        commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                        if (commandline.Length > 0)
                        {
                            if (commandline.IndexOf(" ") > 0)
                            {
                                spawnLvl = int.Parse(commandline.Substring(0, commandline.IndexOf(" ")));
                                commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                                if (commandline.Length > 0)
                                {
                                    if (commandline.IndexOf(" ") > 0)
                                    {
                                        qualStr = commandline.Substring(0, commandline.IndexOf(" "));
                                        commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                                    }
                                    else
                                    {
                                        qualStr = commandline.Substring(0);
                                    }
                                }
                                else
                                {
                                    qualStr = "normal";
                                }
                            }
                            else
                            {
                                spawnLvl = int.Parse(commandline.Substring(0));
                                qualStr = "normal";
                            }
                        }
                        else
                        {
                            spawnLvl = 1;
                            qualStr = "normal";
                        }
                    }
                    else
                    {
                        monName = commandline.Substring(0);
                        spawnLvl = 1;
                        qualStr = "normal";
                    }
                }
                else
                {
                    monName = "baby";
                    spawnLvl = 1;
                    qualStr = "normal";
                }
                if (spawnLvl > 50) { spawnLvl = 50; }
                Debug.Log("command:" + cmdSt + " Monster-Type:" + monName + " Level:" + spawnLvl + " Quality:" + qualStr);
                MonsterClass monClassSpecial = null;
                // Both lists are searched, and a unique class found later replaces a standard one
                // with the same name.
                foreach (MonsterClass monType in remote.spawnControl.monClassStandard)
                {
                    if (monType.NameID.ToLower() == monName)
                    {
                        monClassSpecial = monType;
                        break;
                    }
                }
                foreach (MonsterClass monType in remote.spawnControl.monClassUnique)
                {
                    if (monType.NameID.ToLower() == monName)
                    {
                        monClassSpecial = monType;
                        break;
                    }
                }
                var monQuality = eEnemyQualityType.normal;
                // The quality word is matched exactly against the enum names after the line was
                // lowercased. No match keeps normal.
                int qualityIndex = Array.IndexOf(eEnemyQualityTypeNames, qualStr);
                if (qualityIndex >= 0)
                {
                    monQuality = (eEnemyQualityType)qualityIndex;
                }
                if (monClassSpecial != null)
                {
                    Vector2Int spawnTile = new Vector2Int();
                    Vector2Int playerTile = Dungeon_Control.Pos2Tile(remote.playerControl.transform.position);
                    int rndPosX;
                    int rndPosY;
                    int safetyPass = 0;
                    // Tries up to 100 random tiles 6 to 9 tiles away from the player on each axis,
                    // with random signs.
                    do
                    {
                        safetyPass++;
                        rndPosX = UnityEngine.Random.Range(6, 10);
                        rndPosY = UnityEngine.Random.Range(6, 10);
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            rndPosX *= -1;
                        }
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            rndPosY *= -1;
                        }
                        spawnTile = new Vector2Int(playerTile.x + rndPosX, playerTile.y + rndPosY);
                    } while (!remote.dungeonControl.TileIsValidSpawn(spawnTile) && safetyPass < 100);
                    remote.spawnControl.InitSpawnNewEnemy(remote.playerControl.transform.position, monClassSpecial, spawnLvl, monQuality, 3f, 1f);
                    SfxPlay(eUIsoundType.respawn);
                }
                break;
            // on or 1 and off or 0 switch the flag; any other argument leaves it unchanged.
            case "showenemylist":
                switch (commandline)
                {
                    case "on":
                    case "1":
                        showEnemyList = true;
                        break;

                    case "off":
                    case "0":
                        showEnemyList = false;
                        break;
                }
                break;
            case "gold":
                // Adds the amount, clamped between 0 and maxGold, so negative amounts remove gold.
                remote.inventoryControl.gold = Mathf.Clamp(remote.inventoryControl.gold + int.Parse(commandline), 0, remote.inventoryControl.maxGold);
                SfxPlay(eUIsoundType.tradeSell);
                break;
            case "setstage":
                // The stage is entered 1-based: "setstage 3" sets stageIndex 2. It takes effect
                // with the next load.
                arcade.stageIndex = (int.Parse(commandline) - 1);
                break;
            case "setdifficulty":
                gameSettings.difficultyLimit = (eGameDifficulty)int.Parse(commandline);
                break;
            case "lvlup":
                remote.playerControl.LvlUp(int.Parse(commandline));
                break;
            case "timescale":
                // Sets the global time scale, for example 0.5 for half speed.
                Time.timeScale = float.Parse(commandline);
                break;
            case "skillup":
                int skillPoints = int.Parse(commandline);
                // Adds skill points to those available.
                remote.playerControl.skillPointsAvaliable = remote.playerControl.skillPointsAvaliable + skillPoints;
                remote.playerControl.UpdateStats();
                break;
            case "kill":
                if (commandline == "all")
                {
                    // Kills the first targetable enemy until the list is empty. The loop ends only
                    // because killing removes the enemy from that list.
                    if (remote.spawnControl.enemies[(int)eEnemyList.targetable].Count > 0)
                    {
                        do
                        {
                            remote.spawnControl.enemies[(int)eEnemyList.targetable][0].Kill();
                        } while (remote.spawnControl.enemies[(int)eEnemyList.targetable].Count > 0);
                    }
                }
                else if (commandline == "loot")
                {
                    remote.lootControl.cleanFloor();
                }
                break;
            case "stats":
                // "stats dex 55" sets dexterity to 55 rather than adding to it. The stat word must
                // be followed by a space and a number.
                if (commandline.Length > 0)
                {
                    string cmd = commandline.Substring(0, commandline.IndexOf(" "));
                    int number = int.Parse(commandline.Substring(commandline.IndexOf(" ") + 1));
                    switch (cmd)
                    {
                        case "str":
                        case "strength":
                            remote.playerControl.statPoints.str = number;
                            break;
                        case "dex":
                        case "dexterity":
                            remote.playerControl.statPoints.dex = number;
                            break;
                        case "vit":
                        case "vitality":
                            remote.playerControl.statPoints.vit = number;
                            break;
                        case "spi":
                        case "spirituality":
                            remote.playerControl.statPoints.spi = number;
                            break;
                    }
                    remote.playerControl.UpdateStats();
                }
                break;
            case "ghost":
                string ghostArg = commandline;
                // Blinds or unblinds every enemy in every sector. Inactive sectors are switched on
                // for the change and off again afterwards.
                for (int i = 0; i < remote.dungeonControl.activeSectors.Length; i++)
                {
                    if (remote.dungeonControl.activeSectors[i] != null)
                    {
                        if (remote.dungeonControl.activeSectors[i].ROOT.activeInHierarchy)
                        {
                            foreach (Enemy_Control mon in remote.dungeonControl.activeSectors[i].enemy)
                            {
                                switch (ghostArg)
                                {
                                    case "on":
                                    case "1":
                                        mon.AI.blind = true;
                                        break;
                                    case "off":
                                    case "0":
                                        mon.AI.blind = false;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            remote.dungeonControl.activeSectors[i].ROOT.SetActive(true);
                            foreach (Enemy_Control mon in remote.dungeonControl.activeSectors[i].enemy)
                            {
                                switch (ghostArg)
                                {
                                    case "on":
                                    case "1":
                                        mon.AI.blind = true;
                                        break;
                                    case "off":
                                    case "0":
                                        mon.AI.blind = false;
                                        break;
                                }
                            }
                            remote.dungeonControl.activeSectors[i].ROOT.SetActive(false);
                        }
                    }
                }
                break;
            case "sleep":
                switch (commandline)
                {
                    case "on":
                    case "1":
                        sleepCheat = true;
                        break;

                    case "off":
                    case "0":
                        sleepCheat = false;
                        break;
                }
                break;
            case "showcol":
                switch (commandline)
                {
                    case "on":
                    case "1":
                        debugTiles = true;
                        break;

                    case "off":
                    case "0":
                        debugTiles = false;
                        break;
                }
                break;
            case "resetscore":
                // Clears both the arena high score and the saved arena position, then saves.
                arenaControl.data_highScore = 0;
                arenaControl.data_highStage = 0;
                arenaControl.data_savedScore = 0;
                arenaControl.data_savedStage = 0;
                SaveGame();
                break;
            case "setsavestage":
                // The saved stage is entered 1-based.
                int savedStage = int.Parse(commandline);
                arenaControl.data_highScore = 0;
                arenaControl.data_highStage = 0;
                arenaControl.data_savedScore = 0;
                arenaControl.data_savedStage = savedStage-1;
                SaveGame();
                break;
            case "chancetoblock":
            case "ctb":
                // ctb, ias, ws and mf set the player's component total to the given value.
                int blockChance = int.Parse(commandline);
                remote.playerControl.setComp(remote.playerControl.component, eCompType.blockChance, blockChance, 0);
                remote.playerControl.UpdateStats();
                break;
            case "attackspeed":
            case "ias":
                int attackSpeed = int.Parse(commandline);
                remote.playerControl.setComp(remote.playerControl.component, eCompType.aSpeedTotal, attackSpeed, 0);
                remote.playerControl.UpdateStats();
                break;
            case "ws":
            case "walkspeed":
                int walkSpeed = int.Parse(commandline);
                remote.playerControl.setComp(remote.playerControl.component, eCompType.walkSpeed, walkSpeed, 0);
                remote.playerControl.UpdateStats();
                break;
            case "mf":
            case "magicfind":
                int magicFind = int.Parse(commandline);
                remote.playerControl.setComp(remote.playerControl.component, eCompType.findMagic, magicFind, 0);
                remote.playerControl.UpdateStats();
                break;
            case "dropall":
                // Drops high-quality items for levels 0 to 49: one of each type other than
                // weapons, potions and sockets, one- and two-handed axe, mace and sword, a spear
                // and a bow. Walking backwards and removing while an item still counts more than
                // once keeps the first copy of each duplicate.
                var tempLoot = new List<ItemClass>();
                for (int level = 0; level < 50; level++)
                {
                    for (int iType = 0; iType < eItemTypeNames.Length; iType++)
                    {
                        if ((iType != (int)eItemType.melee) && (iType != (int)eItemType.ranged) && (iType != (int)eItemType.potion) && (iType != (int)eItemType.socket))
                        {
                            tempLoot.Add(remote.itemControl.GetItem((eItemType)iType, eItemQuality.highQ, level, eWeaponType.bow, true, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                        }
                    }
                    bool twoHanded = false;
                    for (int i = 0; i < 2; i++)
                    {
                        tempLoot.Add(remote.itemControl.GetItem(eItemType.melee, eItemQuality.highQ, level, eWeaponType.axe, twoHanded, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                        tempLoot.Add(remote.itemControl.GetItem(eItemType.melee, eItemQuality.highQ, level, eWeaponType.mace, twoHanded, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                        tempLoot.Add(remote.itemControl.GetItem(eItemType.melee, eItemQuality.highQ, level, eWeaponType.sword, twoHanded, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                        twoHanded = true;
                    }
                    tempLoot.Add(remote.itemControl.GetItem(eItemType.melee, eItemQuality.highQ, level, eWeaponType.spear, true, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                    tempLoot.Add(remote.itemControl.GetItem(eItemType.ranged, eItemQuality.highQ, level, eWeaponType.bow, true, 0, false, eSocketType.gem, eSocketGemType.Amber, eSocketRuneType.Fehu, eSocketQuality.cracked));
                }
                for (int z = tempLoot.Count - 1; z >= 0; z--)
                {
                    if (remote.itemControl.CountItemInList(tempLoot[z], tempLoot) > 1)
                    {
                        tempLoot.RemoveAt(z);
                    }
                }
                foreach (ItemClass tempItem in tempLoot)
                {
                    tempItem.examined = true;
                    remote.lootControl.addToFloor(tempItem, remote.playerControl.transform.position, false);
                }
                break;
            case "loot":
                // "loot type level count log", with defaults standard, 1 and 1. The type is read
                // with Enum.Parse ignoring case, and log is only recognized after a count.
                string lootType = string.Empty;
                int itemLevel = 0;
                int lootCount = 0;
                bool writeLog = false;
                if (commandline.Length > 0)
                {
                    if (commandline.IndexOf(" ") > 0)
                    {
                        lootType = commandline.Substring(0, commandline.IndexOf(" "));
                        commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                        if (commandline.Length > 0)
                        {
                            if (commandline.IndexOf(" ") > 0)
                            {
                                itemLevel = int.Parse(commandline.Substring(0, commandline.IndexOf(" ")));
                                commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                                if (commandline.Length > 0)
                                {
                                    if (commandline.IndexOf(" ") > 0)
                                    {
                                        lootCount = int.Parse(commandline.Substring(0, commandline.IndexOf(" ")));
                                        commandline = commandline.Substring(commandline.IndexOf(" ") + 1);
                                        if (commandline == "log")
                                        {
                                            writeLog = true;
                                        }
                                        else
                                        {
                                            writeLog = false;
                                        }
                                    }
                                    else
                                    {
                                        lootCount = int.Parse(commandline.Substring(0));
                                        writeLog = false;
                                    }
                                }
                                else
                                {
                                    lootCount = 1;
                                    writeLog = false;
                                }
                            }
                            else
                            {
                                itemLevel = int.Parse(commandline.Substring(0));
                                lootCount = 1;
                                writeLog = false;
                            }
                        }
                        else
                        {
                            itemLevel = 1;
                            lootCount = 1;
                            writeLog = false;
                        }
                    }
                    else
                    {
                        lootType = commandline.Substring(0);
                        itemLevel = 1;
                        lootCount = 1;
                        writeLog = false;
                    }
                }
                else
                {
                    lootType = "standard";
                    itemLevel = 1;
                    lootCount = 1;
                    writeLog = false;
                }
                eLootType lootTypeLocal = (eLootType)Enum.Parse(typeof(eLootType), lootType, true);
                remote.lootControl.LootNow(remote.playerControl.transform.position, lootTypeLocal, itemLevel, lootCount, writeLog);
                break;
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Builds the console help text once at start. The loot types, monster names and quality names
    /// are listed from the enums and the spawn controller's lists, so the spawn controller must be
    /// initialized first.
    /// </summary>
    private void InitCheatData()
    {
        lastCommand = string.Empty;
        cheatHelpText = "<color=magenta>setStage</color> <color=lime><Int:Stage</color> - Stages 1-12, needs reload\n" +
                       "<color=magenta>lvlUp</color> <color=lime><Int:Increase></color> - Player Level +\n" +
                       "<color=magenta>setDifficulty</color> <color=lime><Int:Difficulty></color> - 0:Atrium, 1:Purgatory 2:Inferno .. needs restart!\n" +
                       "<color=magenta>ghost</color> <color=lime>on/1(off/0)</color> - Enemies ignore Player\n" +
                       "<color=magenta>resetScore</color> - reset all Arena-Scores\n" +
                       "<color=magenta>setSaveStage</color> - set Arena-SaveStage\n" +
                       "<color=magenta>loot</color> <color=lime><Type></color> <color=cyan><Int:Level></color> <color=orange><Int:Count></color>\n" +
                       "<color=lime>Type: ";
        for (int i = 0; i < eLootTypeNames.Length; i++)
        {
            cheatHelpText = cheatHelpText + eLootTypeNames[i] + ", ";
        }
        cheatHelpText = cheatHelpText + "</color>\n";

        cheatHelpText = cheatHelpText + "<color=magenta>spawn</color> <color=lime><Type></color> <color=cyan><Int:Level></color> <color=orange><Quality></color> - spawns Enemy with NameID <color=lime><Type></color>, Level <color=cyan><Integer></color> and Quality <color=orange><eEnemyQualityType></color>\n" +
                       "<color=lime>Types: ";
        foreach (var mon in remote.spawnControl.monClassStandard)
        {
            cheatHelpText = cheatHelpText + mon.NameID.ToLower() + ", ";
        }
        foreach (var mon in remote.spawnControl.monClassUnique)
        {
            cheatHelpText = cheatHelpText + mon.NameID.ToLower() + ", ";
        }
        cheatHelpText = cheatHelpText + "</color>\n" +
                       "<color=orange>Quality: ";
        for (int i = 0; i < eEnemyQualityTypeNames.Length; i++)
        {
            cheatHelpText = cheatHelpText + eEnemyQualityTypeNames[i] + ", ";
        }
        cheatHelpText = cheatHelpText + "</color>\n";

        cheatHelpText = cheatHelpText + "<color=magenta>showEnemyList</color> <color=lime>on/1(off/0)</color> - display Enemy-Lists\n" +
                       "<color=magenta>gold</color> <color=lime>amount</color> - adds amount to Gold\n" +
                       "<color=magenta>timeScale</color> <color=lime><Float></color> - Timescale 1=normal, <1=slow, >1=fast +\n" +
                       "<color=magenta>skillUp</color> <color=lime><Integer></color> - add SkillPoints +\n" +
                       "<color=magenta>kill</color> <color=lime>range</color> - kills all Enemies in Range\n" +
                       "<color=magenta>kill</color> <color=lime>all</color> - kills all active Enemies\n" +
                       "<color=magenta>kill</color> <color=lime>loot</color> - destroys all Floorloot\n" +
                       "<color=magenta>stats</color> <color=lime>dex/str/vit/spi</color> <color=cyan><Integer></color> - changes Players Dexterity/Strength/Vitality/Spirituality '<color=white>stats dex 55</color>'\n" +
                       "<color=magenta>showCol</color> <color=lime>on/1(off/0)</color> - draw Colliders on next Level '<color=white>showcol on</color>\n" +
                       "<color=magenta>sleep</color> <color=lime>on/1(off/0)</color> - disable/enable Enemies '<color=white>sleep on</color>'\n" +
                       "<color=magenta>ctb/chancetoblock</color> <color=lime><Integer></color> - changes Players BlockChance% '<color=white>ctb 50</color>\n" +
                       "<color=magenta>ias/attackspeed</color> <color=lime><Integer></color> - changes Players AttackSpeed% '<color=white>ias 60</color>\n" +
                       "<color=magenta>ws/walkspeed</color> <color=lime><Integer></color> - changes Players Infight-Walkspeed% '<color=white>walkspeed 100</color>\n" +
                       "<color=magenta>mf/magicfind</color> <color=lime><Integer></color> - changes Chance% to find Magic+ Items '<color=white>mf 300</color>'";
    }
}
