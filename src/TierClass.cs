using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stage of a rush level. Game_Control.UpdateDungeonTier copies these values into the shared
/// standard and hub LevelClass before the stage is loaded.
/// </summary>
[System.Serializable]
public class TierClass {
	public string nameID;
	public int lvl;
	public SectorDirInfo sectorDir;
	public eSectorSet setType;
	/// <summary>
	/// Resources path of the hub prefab, read from the hub level's tier only.
	/// </summary>
	public string pathToHub;
	public Texture2D loadingScreen;

	public List<LevelBlueprint> blueprint = new List<LevelBlueprint>();
	public List<LevelEditor.strEntities> entities = new List<LevelEditor.strEntities>();

	public int maxEnemyCount;
	public List<LevelEditor.structPopulation> enemyGroup = new List<LevelEditor.structPopulation>();
	/// <summary>
	/// Chances are percentages; the caps hold for the whole level and for one sector.
	/// </summary>
	public float championChance;
	public int championMax;
	public int championMaxSector;
	public float rareChance;
	public int rareMax;
	public int rareMaxSector;

	public eCount maxChestCount;
	public eCount maxBreakableCount;
	public float treasureChance;
	public float hellgateChance;
	public float shrineChance;
	public List<LevelEditor.strShrine> shrineList = new List<LevelEditor.strShrine>();

	[Header("Arcade")]
	public float experienceScale;
	public int gold;
	public string startMessage;
	public string endMessage;

	[Header("Audio")]
	public AudioClip sfxOnLoaded;
	public AudioClip sfxAmbientMusic;
	public AudioClip ambientLoop;
	public List<AudioClip> ambientClips = new List<AudioClip>();
	public float ambientDelay;

	[Header("Light")]
	public float ambientLightIntensity;
	public float torchLightIntensity;
	public float torchLightRange;
	public float torchLightHeight;
}
