using System;
using UnityEngine;

/// <summary>
/// Serializable so the whole settings object can be saved and restored as one unit; fields are
/// public for the serializer.
/// </summary>
[Serializable]
public class GameSettings
{
    public eArcadeMode arcadeMode;
    public bool autoSignIn;
    public string version;
    public bool alreadyPlayed = false;// first time else just wait screen
    public eGameDifficulty difficultyLimit;   // MAX dificulty player can play right now
    /// <summary>
    /// Chosen difficulty, separate from difficultyLimit which caps what may be picked.
    /// </summary>
    public eGameDifficulty difficultyToPlay;  // Setup by Player (for Easier or even impp)
    public SystemLanguage selectedLanguage = SystemLanguage.English; // Language

    public bool[] pidPurchased;

    public GUI_shop.SpEarned spEarned;

    public bool continueArcadeSession = false;
    /// <summary>
    /// Only meaningful when continueArcadeSession is true.
    /// </summary>
    public Arcade_Mode arcadeSave;

    public string lastGamePlayed;
    public string gameToPlay;

    /// <summary>
    /// Each slot holds one audio channel; audioVolumeSave and audioMute are read with the same
    /// index.
    /// </summary>
    public float[] audioVolume;
    /// <summary>
    /// Holds the levels kept alongside audioVolume, indexed the same way.
    /// </summary>
    public float[] audioVolumeSave;
    public bool[] audioMute;

    // all for game options
    public bool showMinimap;
    public float minimapValue;
    public bool autofight;
    public float autofightValue;
    public bool autoheal;
    public float autohealValue;

    public bool autoOpenChests;
    public bool autoOpenShrines;

    public bool showDamageNumbers;
    public bool showTargetVisualisation;
    public bool adjustStatsForItems;
    public bool showHints;

    /*
     *     GFX Quality
     *     0    Minimum
     *     1    Overall High
     *     2    Max
     */
    public int graphicsQuality;
    public bool showWeatherParticles;
    public bool showFogMesh;
    public bool showFps;
    public bool showFloorLoot;

    public bool renderShadows;
    public bool lightQualityHigh;

    // remember last time played
    public DateTime lastTimePlayed;
    /// <summary>
    /// One timestamp per ad slot.
    /// </summary>
    public DateTime[] showAdLastTime;
    public int freeSoulpointsIndex;
    public int freeTreasureIndex;
    public string a_hSc;
}
