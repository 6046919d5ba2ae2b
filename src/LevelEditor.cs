/*
 * Holds the designer-set configuration for one level as a ScriptableObject asset: where its
 * sectors come from, which levels it links to, what it spawns, and its arcade, audio and light
 * settings. It has no methods, so all behavior comes from code that reads these fields. Levels
 * reference each other through entry, exit, addExit and hellgateLevel, so assets can form a graph
 * of linked levels.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelEditor : ScriptableObject
{
	// this Properties
	[HideInInspector] public LevelClass thisLevelClass;
	public SectorDirInfo sectorDir;
	public eSectorSet setType;
	public Texture2D loadingScreen;		
	public string dungeonName;
	public int spawnLvl;
	public DungeonTierEditor tier;
	public DungeonArenaEditor arena;
	public eLevelType type;
	public string pathToSector;

	public LevelBlueprint[] blueprints;
	public LevelEditor entry;
	public LevelEditor exit;
	public bool hasCheckpoint;
	public bool hasExitToHub;
	/// <summary>
	/// Pairs an extra linked level with a sector position, beyond the single exit field.
	/// </summary>
	[System.Serializable] public struct strExit
	{
		public LevelEditor toLevel;
		public eSectorPos pos;
	}
	public List<strExit> addExit;
	[System.Serializable] 
	public struct strEntities {
		public EntityEditor entity;
		public eSectorPos pos;
	}
	public List<strEntities> entities;
	public List<QuestEditor> quest;
	// general change constants
	public int maxSpawnPoints;
	public int maxEnemyCount;

	// custom spawn info
	public string pathToThisLevelAsset;

	/// <summary>
	/// One entry of enemyGroup, tying a monster type to a weight, a percent, a level bonus and a
	/// distance band to the goal.
	/// </summary>
	[System.Serializable] 
	public struct structPopulation
	{
		public int weight;
		public float percent;
		public MonsterClass monsterClass;
		public int maxEnemyLevelAdd;
		public eSpawnDistance2Goal distanceToGoal;
	}
	public List<structPopulation> enemyGroup;
	public float championChance;
	public int championMax;
	public int championMaxSector;
	public float rareChance;
	public int rareMax;
	public int rareMaxSector;

	public eCount maxBreakableCount;
	public eCount maxChestCount;
	public List<GameObject> randomChest;

	public float treasureChance;
	public GameObject treasure;

	public float hellgateChance;
	public LevelEditor hellgateLevel;

	public float shrineChance;
	public float shrineInterval;
	[System.Serializable] 
	public struct strShrine {
		public int weight;
		public eShrineType type;
	}
	public List<strShrine> shrineList;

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
