using UnityEngine;

/// <summary>
/// Unity's serializer and JsonUtility store only public fields of a [System.Serializable] class, so
/// a renamed field loads with its default value instead of its saved one.
/// </summary>
[System.Serializable]
public class SettingsData
{
	public bool			alreadyPlayed;		// if the game has been played
	public string		lastGamePlayed;		// time of last started game
	public string		lastTimePlayed;		// amount of time played so far
	public int			difficultyLimit;	// deepest difficulty achieved so far
	public int			difficultyToPlay;	// current difficulty (SP/single only)
	/// <summary>
	/// Arrays stay null until assigned, so readers have to check for null or a length that doesn't
	/// match before indexing.
	/// </summary>
	public bool[]		pidPurchased;		// supporter packs purchased
	
	/// <summary>
	/// These earned-point arrays and showAdLastTime form a second set of fields with the same names
	/// in StashData, and nothing shown keeps the two sets in step.
	/// </summary>
	public int[]		spEarnedFromDungeons;
	public int[]		spEarnedFromAd1;
	public int[]		spEarnedFromAd2;
	public string[]		showAdLastTime;
	
	public bool			continueGame;		// true if game has been continued last time (SP/single only)
	public string		continueGameName;	// name of the game to be continued
	
	// Audio settings
	public float[]		audioVolume;		// Audio Volume setting value
	/// <summary>
	/// This holds the volume to go back to when a channel is unmuted, so it has to be written
	/// before audioVolume is set to zero.
	/// </summary>
	public float[]		audioVolumeSave;	// Audio Volume setting value of previously active setting, used for toggling
	public bool[]		audioMute;			// MUTE setting value

	// Ingame Setings
	public bool			showMinimap;		// (MP,SP) Minimap active,
	public float		minimapValue;		// (MP,SP) Minimap size on screen
	public bool			autofight;			// (MP,SP) Players autofight setting
	public float		autofightValue;		// (MP,SP) Players autofight threshold
	public bool			autoheal;			// (MP,SP) Players autoheal setting
	public float		autohealValue;		// (MP,SP) Players autoheal threshold
	public bool			autoOpenChests;		// (MP,SP) Automatically open chests
	public bool			autoOpenShrines;	// (MP,SP) Automatically use shrines
	public bool			showDamageNumbers;	// (MP,SP) Shows damage numbers or not
	public bool			showTargetVisualisation;
	public bool			adjustStatsForItems;// (MP,SP) recalculates player stats wrt players items
	public bool			showHints;			// (MP,SP) shows tutorial hints

	// Graphic Settings
	public int			graphicsQuality;	// Graphics quality level
	public bool			showWeatherParticles;//			Show weather particles
	public bool			showFogMesh;		//			Show fog sphere
	public bool			showFps;			//			Show fps
	public bool			showFloorLoot;		//			Show floor loot particles

	public bool			renderShadows;
	public bool			lightQualityHigh;
}
