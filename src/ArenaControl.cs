using UnityEngine;
using System.Collections.Generic;

// Arena control
[System.Serializable]
public class ArenaControl
{
	public eArenaControlStage		controlStage;		// current control state
	public int						arenaIndex;			// set by levelMaster -> arena#_data
	public int						stageIndex;			// arena stage to spawn (starting at 0)
	
	public int						score;				// score during game
	// multiplier to score per kills
	public int						scoreMultiplier;	// current scoreMultiplier

	// after playing there will be a reward for spawnLvl (0-5)
	public int						spawnLvl;			// global lvl-increase for entire game, incremented per stage
	
	public float					shrineInterval;		// every X secs a new shrine is added in the center  
		
	// holds all spawns of a level
	public List<ArenaClass.strArenaStage>		stage= new List<ArenaClass.strArenaStage>();	// need to be public for savegame to load stage.monstertier
	
	[System.Serializable]
	public struct strArenaSpawn
	{
		/// <summary>
		/// The chance of an entry is its weight divided by totalWeight. Example: weights 1, 3 and 6
		/// give 10% for the first entry.
		/// </summary>
		public int					weight;			// likelyhood of being spawned compared to others in list
		public MonsterClass			monClass;		// monster class to spawn
		/// <summary>
		/// Ranges from 0 to 5, with one step for every five difficulty levels.
		/// </summary>
		public int					spawnLvl;		// [lvl]				of monster within this wave {0,5} -> per 5 difficulty lvls the monster gets harder
		public eArenaSpawnPos		spawnPos;		// spawn position in the world
		public eEnemyQualityType	quality;		// monster rare, unique, minion etc
		public string				specialName;	
	}
	public List<strArenaSpawn>		spawnList;		// listing all monsters for random selections

	// helper variables
	// current wave in a stage
	public int						waveIndex;			// Index of current stage wave to spawn - [0] = start wave
	
	// current stage data
	public ArenaClass.strArenaStage.strWave			currentWave;	// current wave data
	
	public float						waveStartTime;		// current time minus the time after a wave ended
	public float						wavePrepareDuration;// expected duration of next wave
	public float						lootDuration;		// if lootDuration is over, next wave spawns automatically
	
	
	public int						totalEnemyCount;
	public float					totalStartTime;
	public float					totalDuration;
	
	public eLevelType				mode;				// set by levelMaster - copy of it
	public float					hubStartTime;
	public float					hubDuration;

	/// <summary>
	/// This has to be summed again whenever spawnList changes, or the spawn chances drift from the
	/// weights.
	/// </summary>
	public int						totalWeight;		// total weight of all spawns in a wave to determine the spawning chance
	public int						enemiesToKill;
	public int						enemiesKilled;
	public float					lastSpawnTime;
	
	/// <summary>
	/// This holds the four monster spawn points as grid coordinates.
	/// </summary>
	public Vector2Int[]				spawnPoint;			// {x,y} the [4] spawnpoints for monsters

	// save values
	public int						data_highScore;		// highest score ever achieved in arena
	public int						data_highStage;		// highest stage ever reached
	public int						data_gamesPlayed;	// number of times played
	/// <summary>
	/// This is used in multiplayer only.
	/// </summary>
	public int						data_savedStage;	// saved last stage -> fastfoward for player 1 - MP only
	public int						data_savedScore;

	// boss spawned?
	public bool						bossSpawn;

	// score relevant
	// highest ingame time for gettin the tiem bonus
	public float					wavePlayStartTime;
	public float					wavePlayGoalTime;
	public int						timeBonus;
	public float					spawnIntervalMulti;
	public bool						gotHiscore;

	// stress data
	public float					stressFactor;
	public float					currentPlayTime;
	public float					lastKillTime;

	// wights for the arena event in switch(Random.Range(0,2,3...) { case 0: SummonMob(); break;} >> 0 >> etc
	public float					eventStartTime;
	public float					eventInterval;
}
