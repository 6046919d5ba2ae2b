using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One arena: its prefab path, look and sound, shrines, and the stages with their waves.
/// Game_Control.UpdateArena copies it into the arena LevelClass and the ArenaControl.
/// </summary>
[System.Serializable]
public class ArenaClass {
	public string nameID;
	public eSectorSet setType;
	/// <summary>
	/// Resources path of the arena prefab, built by Dungeon_Control.CreateArena.
	/// </summary>
	public string pathToArena;
	public Texture2D loadingScreenArena;

	public float shrineRefreshInterval;
	public List<LevelEditor.strShrine> shrineList = new List<LevelEditor.strShrine>();

	public List<strArenaStage> stage = new List<strArenaStage>();

	/// <summary>
	/// One enemy entry of a wave, or the end boss of a stage. weight is used by wave entries only,
	/// spawnPos and specialName by the boss only.
	/// </summary>
	[System.Serializable]
	public struct strArenaEnemy {
		public MonsterClass monsterClass;
		public int weight;
		public int levelAdd;
		public eArenaSpawnPos spawnPos;
		public string specialName;
	}

	[System.Serializable]
	public struct strArenaStage {
		/// <summary>
		/// Base level of every monster of this stage; each entry adds its levelAdd.
		/// </summary>
		public int spawnLvl;
		public List<strWave> wave;
		/// <summary>
		/// Spawned first in the last wave of the stage.
		/// </summary>
		public strArenaEnemy endBoss;

		[System.Serializable]
		public struct strWave {
			public List<strArenaEnemy> enemySpawn;
			public int maxEnemyCount;
			/// <summary>
			/// Seconds between two spawns, before the stress factor.
			/// </summary>
			public float spawnInterval;
			public bool randomSpawnOrder;
			/// <summary>
			/// Percentages.
			/// </summary>
			public float rareChance;
			public float championChance;
		}
	}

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
