using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runtime counterpart of a LevelEditor asset. Game_Control fills one per level asset and copies
/// the current stage (tier) or arena into it before a load; Dungeon_Control builds the level from
/// it.
/// </summary>
[System.Serializable]
public class LevelClass {
	public string nameID;
	public eLevelType type;
	public eSectorSet setType;
	public int dungeonIndex;
	public int stageIndex;
	public int spawnLvl;
	public Texture2D loadingScreen;

	/// <summary>
	/// Standard and hell levels are laid out from a random blueprint with sectors of sectorDir.
	/// </summary>
	public SectorDirInfo sectorDir;
	public LevelBlueprint[] blueprints;
	/// <summary>
	/// Resources path of the hub prefab (hub levels).
	/// </summary>
	public string pathToHub;
	/// <summary>
	/// Resources path of the arena prefab (arena levels).
	/// </summary>
	public string pathToLevelAsset;
	public DungeonTierEditor tier;
	public DungeonArenaEditor arena;

	[System.Serializable]
	public struct strEntities {
		public EntityClass entity;
		public eSectorPos pos;
	}
	public List<strEntities> entities;

	/// <summary>
	/// Set by Dungeon_Control when the level has a checkpoint placeholder and hasCheckpoint is on.
	/// </summary>
	public bool hasCheckpoint;
	public Vector3 checkpointPos;
	public Quaternion checkpointRot;

	// enemies
	public int maxEnemyCount;
	public LevelEditor.structPopulation[] enemyGroup;
	/// <summary>
	/// Chances are percentages; the caps hold for the whole level and for one sector.
	/// </summary>
	public float championChance;
	public int championMax;
	public int championMaxSector;
	public float rareChance;
	public int rareMax;
	public int rareMaxSector;

	// objects
	public eCount maxBreakableCount;
	public eCount maxChestCount;
	public GameObject[] randomChest;
	public float treasureChance;
	public GameObject treasure;
	public float hellgateChance;
	public LevelClass hellgateLevel;
	public float shrineChance;
	public float shrineInterval;
	public List<LevelEditor.strShrine> shrineList;

	[Header("Arcade")]
	public float experienceScale;
	public string startMessage;
	public string endMessage;
	public int gold;

	[Header("Audio")]
	public AudioClip sfxOnLoaded;
	public AudioClip sfxAmbientMusic;
	public AudioClip ambientLoop;
	public List<AudioClip> ambientClips;
	public float ambientDelay;

	[Header("Light")]
	public float ambientLightIntensity;
	public float torchLightIntensity;
	public float torchLightRange;
	public float torchLightHeight;
}
