/*
 * Creates and tracks the player and the enemies, and places loot in the dungeon. Initialize must
 * run first: it builds the per-category enemy lists and looks up the controller objects that every
 * other method uses. Enemies are created in three ways: as timed requests that Update releases
 * through SpawnNewEnemy, directly in SpawnArenaEnemy, or in bulk from a sector's stored spawn
 * entries in SpawnEnemySector. Each path scales table stats by difficulty and then passes the
 * enemy through AdjustSpecialEnemy, which sets its aura and name. AddToEnemyList and
 * RemoveFromEnemyList keep the active list at or below maxTargetable, and EnemyDied books each
 * kill against the stage or arena counters.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Attached to a scene object. The shared state is the enemies lists, the spawn queue, and the
/// spawn position that FindPlayerSpawn writes and the player spawn methods read.
/// </summary>
public class Spawn_Control : MonoBehaviour
{
	private Game_Control			gameControl;
	private EventControl 			eventControl;
	private Dungeon_Control			dungeonControl;
	private missileControl			missControl;
	private Quest_Manager			questControl;
	//---------------------------------------------------
	// Characters
	//---------------------------------------------------
	
	public	Player_Control			playerControl;
	/// <summary>
	/// Cap on the size of the active list. Once it is reached, AddToEnemyList admits a newcomer
	/// only by evicting another enemy.
	/// </summary>
	public	int						maxTargetable; 
	/// <summary>
	/// Distance threshold for admission to a full active list. It grows when a farther enemy is
	/// admitted and is set to the evicted enemy's distance on each eviction. A newcomer at or
	/// beyond it is turned away.
	/// </summary>
	private	float					maxDistanceTargetable;
	/// <summary>
	/// One list per eEnemyList name, indexed by (int) of that enum. The array is null until
	/// Initialize builds it.
	/// </summary>
	public List<Enemy_Control>[]	enemies;
	/// <summary>
	/// Raised by SpawnNewEnemy and SpawnEnemySector but not by SpawnArenaEnemy. Zeroed by CleanUp.
	/// </summary>
	public int						totalEnemies;
	/// <summary>
	/// Raised once per EnemyDied call and zeroed by CleanUp.
	/// </summary>
	public int						killedEnemies;
	/// <summary>
	/// Indexed by (int) enemy quality. It is passed to Enemy_Control.Initialize and supplies the
	/// name prefixes for champions and rares.
	/// </summary>
	public EnemyQualityClass[]		enemyQuality;
	public MonsterClass[]			monClassStandard;
	public MonsterClass[]			monClassUnique;
	public GameObject				frozenDeadFX;
	public AudioClip[]				frozenDeadSFX;
	public GameObject[]				buffFX;
	public AudioClip[]				buffSFX;
	
	/// <summary>
	/// Its length is the exclusive upper bound when AdjustSpecialEnemy rolls a random aura.
	/// </summary>
	private static readonly string[] eAuraTypeNames = System.Enum.GetNames(typeof(eAuraType));
	/// <summary>
	/// Indexed by (int) aura type. It gives the aura word at the start of a champion or rare name.
	/// </summary>
	public EnemyAuraPrefix			enemyAuraPrefix;

	public EnemyStats				enemyStatTable;
	/// <summary>
	/// This and the following multiplier arrays are indexed by (int) gameControl.arcade.difficulty,
	/// so each needs one entry per difficulty.
	/// </summary>
	public float[]					enemyHpBonusOnDiff;
	public float[]					enemyDamBonusOnDiff;
	public float[]					enemyAttackBonusOnDiff;
	public float[]					enemyDefenseBonusOnDiff;
	public float[]					enemyPoisonResOnDiff;
	public float[]					enemyFireResOnDiff;
	public float[]					enemyIceResOnDiff;
	public float[]					enemyPhysResOnDiff;
	
	/// <summary>
	/// Its length sets how many enemy lists Initialize creates.
	/// </summary>
	private static readonly string[] eEnemyListNames = System.Enum.GetNames(typeof(eEnemyList));
	
	//---------------------------------------------------
	// misc
	//---------------------------------------------------
	private EventClass								newEvent;
	/// <summary>
	/// Written by FindPlayerSpawn and read right after by SpawnPlayer or RespawnPlayer.
	/// </summary>
	private Vector3									playerSpawnPos; 
	private Quaternion								playerSpawnRot;
	/// <summary>
	/// Time of the last pruning pass in Update.
	/// </summary>
	private float									cleanTimerLast;
	//---------------------------------------------------
	// Spawn Queue
	//---------------------------------------------------
	private List<StructSpawnQueue>					spawnQueue = new List<StructSpawnQueue>();
	/// <summary>
	/// A deferred spawn request. timer holds the absolute Time.time at which the request becomes
	/// due, not a delay.
	/// </summary>
	private struct StructSpawnQueue					
	{
		public Vector3								centerPos;
		public MonsterClass							monClass;
		public int									lvl;
		public eEnemyQualityType					qualityType;
		public float								range;
		public float								timer;
	}
	
	//---------------------------------------------------
	// Prefabs
	//---------------------------------------------------
	public GameObject   							lootPlane;
	public GameObject   							uniqueItemBeam;
	public GameObject   							prefabHero;
	
	
	/// <summary>
	/// Every 1.3 seconds, removes destroyed enemies from all lists. On every frame, spawns queued
	/// requests that are due. The queue is walked from the end so that RemoveAt never shifts an
	/// entry not yet visited. If any due entry is found while the player is dead, the dungeon is
	/// not ready, or the level is the hub, the whole queue is dropped, including entries not yet
	/// due.
	/// </summary>
	void Update()
	{
		// Example: with cleanTimerLast at 10.0, the pass runs on the first frame after Time.time
		// passes 11.3.
		if(Time.time-cleanTimerLast > 1.3f)
		{
			cleanTimerLast = Time.time;
			for(int l=0;l<enemies.Length;l++)
			{
				// some enemies might have died by DOT BuffFX only or ...
				for(int j=enemies[l].Count-1;j>=0;j--)
				{
					// Unity's == null is also true for a destroyed object whose reference is still
					// held, so this catches enemies that died without being removed.
					if(enemies[l][j] == null)
					{
						enemies[l].RemoveAt(j);
					}
				}
			}
		}
		
		if(spawnQueue.Count > 0)
		{
			for(int ptr=spawnQueue.Count-1;ptr >= 0;ptr--)
			{
				if(spawnQueue[ptr].timer < Time.time)
				{
					if(playerControl != null && !playerControl.AI.dead && gameControl.LevelLoadingEvent.dungeonIsReadyToPlay && gameControl.dungeon.type != eLevelType.hub)
					{
						// SpawnNewEnemy can return null when the sector or tile is invalid. The
						// request is removed either way and is not retried.
						SpawnNewEnemy(spawnQueue[ptr].centerPos, spawnQueue[ptr].monClass, spawnQueue[ptr].lvl, spawnQueue[ptr].qualityType, spawnQueue[ptr].range);
						spawnQueue.RemoveAt(ptr);
					}
					else
					{
						// clear queue > move to new level maybe ?
						spawnQueue.Clear();
						// The queue is now empty, so continuing with a lower ptr would index into
						// an empty list.
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Zeroes both counters and empties each list, but keeps the list objects. Initialize must
	/// already have run.
	/// </summary>
	public void CleanUp()  //clean the loading screen monster
	{
		totalEnemies = 0;
		killedEnemies = 0;
		for (int i=0;i<enemies.Length;i++)
		{
			enemies[i].Clear();
		}
	}
	
	/// <summary>
	/// Must run before any other member is used. Each eEnemyList value gets its own empty list, and
	/// the controller references are looked up once and cached.
	/// </summary>
	public void Initialize()
	{
		//initialize lists
		enemies = new List<Enemy_Control>[eEnemyListNames.Length];
		for (int i=0;i<enemies.Length;i++)
		{
			enemies[i] = new List<Enemy_Control>();
		}
		
		// find control scripts
		questControl = FindObjectOfType<Quest_Manager>();
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		missControl = FindObjectOfType<missileControl>();
		gameControl = FindObjectOfType<Game_Control>();
		eventControl = FindObjectOfType<EventControl>();
	}
	
	/// <summary>
	/// A single delegate instance reused by every sort, so no delegate is created per call. After
	/// sortAiDistance, AddToEnemyList evicts the last element.
	/// </summary>
	private	static readonly Comparison<Enemy_Control>	aiDistSortType = Enemy_Control.CompareAIDist;
	private static void sortAiDistance(List<Enemy_Control> aiList)
	{
		aiList.Sort(aiDistSortType);
	}
	
	/// <summary>
	/// Dead enemies are ignored. A fullDetection request adds the enemy without duplicates. An
	/// inFight request is honoured only for an enemy already in active. An inFight request for an
	/// enemy not yet active falls through to the active-admission branch, so the enemy enters
	/// active, not inFight. An enemy already in active is only marked ready.
	/// </summary>
	public void AddToEnemyList(eEnemyList type, Enemy_Control enemy)
	{
		if(!enemy.AI.isAlive)
			return;
		
		if(type == eEnemyList.fullDetection)
		{
			if(!enemies[(int)eEnemyList.fullDetection].Contains(enemy))
			{
				enemies[(int)eEnemyList.fullDetection].Add(enemy);
			}
			enemy.SetDebugSphere(type, true);
		}
		else if(type == eEnemyList.inFight && enemies[(int)eEnemyList.active].Contains(enemy))
		{
			if(!enemies[(int)eEnemyList.inFight].Contains(enemy))
			{
				enemies[(int)eEnemyList.inFight].Add(enemy);
			}
			enemy.SetDebugSphere(type, true);
		}
		else if(!enemies[(int)eEnemyList.active].Contains(enemy))
		{
			//add to active
			//check if in fight range > add to fight
			//check if more than maxFight > maxFightRange
			// > if distRange < maxDisRange > remove from fight > sleep > add new, add old > to active
			if(enemies[(int)eEnemyList.active].Count < maxTargetable)
			{
				enemies[(int)eEnemyList.active].Add(enemy);
				enemy.GetReadyToFight(true);
				enemy.SetDebugSphere(type, true);
				// The threshold tracks the farthest admitted enemy while the list is still
				// filling.
				if(enemy.distanceToPlayer > maxDistanceTargetable)
				{
					maxDistanceTargetable = enemy.distanceToPlayer;
				}
			}
			else if(enemy.distanceToPlayer < maxDistanceTargetable)
			{
				// The list is sorted only when an eviction is needed, so the last element is
				// chosen by CompareAIDist order.
				sortAiDistance(enemies[(int)eEnemyList.active]);
				Enemy_Control evicted = enemies[(int)eEnemyList.active][enemies[(int)eEnemyList.active].Count-1];
				
				// The new threshold is the evicted enemy's distance. The newcomer's own distance
				// is not folded in.
				maxDistanceTargetable = evicted.distanceToPlayer;
				
				// In rush mode the evicted enemy is put to sleep. In other modes it stays ready
				// to fight but leaves both lists.
				if(gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
				{
					evicted.GetReadyToFight(false);
				}
				evicted.SetDebugSphere(eEnemyList.active, true);
				
				// The evicted enemy also leaves inFight, because an enemy should be in inFight
				// only while it is in active.
				enemies[(int)eEnemyList.inFight].Remove(evicted);
				enemies[(int)eEnemyList.active].Remove(evicted);
				
				enemies[(int)eEnemyList.active].Add(enemy);
				enemy.GetReadyToFight(true);
				enemy.SetDebugSphere(type, true);
			}
		}
		else
		{
			// Reached for an enemy already in active. It sets the ready flag directly instead of
			// calling GetReadyToFight, and it can still widen the threshold.
			enemy.AI.readyToFight = true;
			enemy.SetDebugSphere(type, true);
			if(enemy.distanceToPlayer > maxDistanceTargetable)
			{
				maxDistanceTargetable = enemy.distanceToPlayer;
			}
		}
	}
	
	/// <summary>
	/// Acts only if the enemy was in the named list. Leaving inFight has no further effect. Leaving
	/// fullDetection also clears the enemy from inFight and active in every mode. In both
	/// non-inFight cases the player is retargeted if it was aiming at this enemy.
	/// </summary>
	public void RemoveFromEnemyList(eEnemyList type, Enemy_Control enemy)
	{
		if(enemies[(int)type].Remove(enemy))
		{
			if(type != eEnemyList.inFight)  // when entering state "chasing"
			{
				if(type == eEnemyList.fullDetection)  //when leaving the "detection range"
				{
					enemies[(int)eEnemyList.inFight].Remove(enemy);
					enemies[(int)eEnemyList.active].Remove(enemy);
				}
				else
				{
					// Leaving active puts the enemy to sleep and drops it from inFight only in
					// rush mode.
					if(gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
					{
						enemies[(int)eEnemyList.inFight].Remove(enemy);
						enemy.GetReadyToFight(false);
					}
				}
				
				// This runs after the list removals above, so the ChooseAttacker call sees the
				// updated lists.
				if(playerControl.AI.targetEnemy == enemy)  //remove enemy from player.firingAT enemy
				{
					playerControl.AI.targetEnemy = playerControl.ChooseAttacker();
				}
			}
		}
	}
	
	/// <summary>
	/// Only enemies in the fullDetection list are put to sleep. Enemies in no list are untouched.
	/// </summary>
	public void SetEnemiesSleep()
	{
		foreach(Enemy_Control enemy in enemies[(int)eEnemyList.fullDetection])
		{
			enemy.GetReadyToFight(false);
		}
	}
	
	//---------------------------------------------------
	//---------------------------------------------------
	//------------=  spawn  player control  =------------
	//---------------------------------------------------
	//---------------------------------------------------
	
	private void FindPlayerSpawn(eSpawnType spawnType)
	{
		
		// All markers are collected before the branch because every marker is destroyed at the
		// end, whichever branch supplied the position.
		SpawnClass[] spawnClass = FindObjectsOfType<SpawnClass>();
		if(spawnType == eSpawnType.playerCheckpoint || spawnType == eSpawnType.playerRevive)
		{
			// Checkpoint and revive spawns ignore the markers. They use the stored checkpoint,
			// with its height recomputed by UpdatePosHeight.
			playerSpawnPos = Dungeon_Control.UpdatePosHeight(gameControl.dungeon.checkpointPos);
			playerSpawnRot = gameControl.dungeon.checkpointRot;
		}
		else if(gameControl.dungeon.type == eLevelType.hell && spawnType == eSpawnType.playerPortal)
		{
			playerSpawnPos = dungeonControl.portalPos;
			playerSpawnRot = dungeonControl.portalRot;
			//close portal gate
			dungeonControl.ClosePortal();
		}
		else
		{
			List<Transform> spawns = new List<Transform>();
			foreach(SpawnClass obj in spawnClass)
			{
				if( obj.type == spawnType )
				{
					spawns.Add( obj.transform );
				}
			}
			
			// if there are more exit points (pos with valid suffix):  choose one by rotation
			playerSpawnPos = Vector3.zero;
			if(spawns.Count > 0)
			{
				if(spawns.Count > 1)  // if there are more exit points (pos with valid suffix):  choose one by rotation
				{
					for( int i = 0;i<spawns.Count;i++)
					{
						// Among several markers, the first whose yaw lies strictly between 60 and
						// 210 degrees wins. Example: a marker at 90 degrees is taken, one at 270
						// degrees is not.
						if(spawns[i].transform.rotation.eulerAngles.y > 60 && spawns[i].transform.rotation.eulerAngles.y < 210)
						{
							playerSpawnPos = spawns[i].position;
							playerSpawnRot = spawns[i].rotation;
							break;
						}
					}
				}
				// A single marker always takes this path, and so do several markers when none
				// passes the yaw test.
				if(playerSpawnPos.x == 0)
				{
					playerSpawnPos = spawns[0].position;
					playerSpawnRot = spawns[0].rotation;
				}
			}
			else
			{
				// With no matching marker, the position stays at zero and the rotation keeps
				// whatever value it had before.
				Debug.Log("Error! cannot find Player-Spawnpos: " + spawnType.ToString() + " out of "+spawnClass.Length+" Spawnpositions");
			}
		}
		
		foreach(SpawnClass marker in spawnClass)
		{
			// Unity destroys the markers at the end of the frame, so calls in later frames find
			// none of these markers.
			Destroy(marker.gameObject);
		}
		spawnClass = null;
	}
	
	/// <summary>
	/// The spawn point is resolved before the hero is created, so the markers are gone by the time
	/// it appears. Initialize(lvl) runs only after the hero is placed and activated. The returned
	/// controller is also kept in playerControl for the other methods.
	/// </summary>
	public Player_Control SpawnPlayer(int lvl, eSpawnType spawnType)
	{
		FindPlayerSpawn(spawnType);
		GameObject hero = Instantiate(prefabHero);
		hero.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		
		hero.transform.position = (playerSpawnPos);
		hero.transform.rotation = (playerSpawnRot);
		hero.SetActive(true);
		playerControl = hero.GetComponent<Player_Control>();
		playerControl.Initialize(lvl);
		return playerControl;
	}
	
	/// <summary>
	/// Reuses the existing playerControl, so SpawnPlayer must have run earlier. The tile and sector
	/// are recomputed from the new position, which must lie in an active sector because the player
	/// is reparented under that sector's LOGIC object.
	/// </summary>
	public void RespawnPlayer(eSpawnType spawnType)
	{
		FindPlayerSpawn(spawnType);
		//--- Transform and Nav-Sector set, but no left over path, or simulating is set back to false
		playerControl.transform.position = playerSpawnPos;
		playerControl.transform.rotation = playerSpawnRot;
		playerControl.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		
		//--- move navInfo and re/deactivate AI, DoTs and FX
		playerControl.movement.path.Clear();
		playerControl.movement.tile = Dungeon_Control.Pos2Tile(playerControl.transform.position);
		playerControl.movement.sectorNow = dungeonControl.activeTileMap[playerControl.movement.tile.x, playerControl.movement.tile.y].sector;
		// Setting sectorLast equal to sectorNow means no sector change is recorded for the
		// teleport.
		playerControl.movement.sectorLast = playerControl.movement.sectorNow;
		playerControl.transform.parent = dungeonControl.activeSectors[playerControl.movement.sectorNow].LOGIC.transform;
		
		playerControl.UpdateStats();
		
		//--- reset player AI variables, clear DoTs, FX
		playerControl.AI.attackStarted = false;
		playerControl.AI.autoFight = false;
		playerControl.AI.state = ePlayerState.observe;
		playerControl.AI.sleep = false;
		playerControl.AI.targetEnemy = null;
		playerControl.DoT.Clear();
		
		for(int j=0;j<playerControl.bodyHitFX.Length;j++)
		{
			playerControl.bodyHitFX[j].Stop();
		}
	}
	
	//---------------------------------------------------
	// Spawn Enemy AI_Body
	//---------------------------------------------------
	
	public void InitSpawnNewEnemy(Vector3 spawnPos, MonsterClass monClass, int lvl, eEnemyQualityType quality, float range = 1f, float timer = 1f)
	{
		StructSpawnQueue queued;
		queued = new StructSpawnQueue();
		queued.centerPos 		= 	spawnPos;
		queued.monClass 		= 	monClass;
		queued.lvl 			= 	lvl;
		queued.qualityType 	= 	quality;
		queued.range 			= 	range;
		queued.timer 			= 	Time.time + timer;
		spawnQueue.Add(queued);
	}
	
	/// <summary>
	/// Spawns at once inside a loaded sector and returns null if the sector or the chosen free tile
	/// is invalid. Each base stat is taken from the table at lvl and multiplied by the current
	/// difficulty's bonus, with attack and defense truncated to int. Example: life 200 with a bonus
	/// of 1.5 gives lifeMax 300, and attack 33 times 1.5 gives 49.
	/// </summary>
	public Enemy_Control SpawnNewEnemy(Vector3 spawnPos, MonsterClass monClass, int lvl, eEnemyQualityType quality, float range)
	{
		int sector = dungeonControl.Pos2Sector(spawnPos);
		if(dungeonControl.activeSectors[sector] != null)
		{
			EnemySpawn spawn = new EnemySpawn();
			spawn.monClass = monClass;
			spawn.pos = dungeonControl.GetEmptyTile(Dungeon_Control.Pos2Tile(spawnPos), range);
			
			//--- check for valid spawn (to prevent "index out of bounds")
			if(!dungeonControl.TileIsValidSpawn(spawn.pos))
			{
				Debug.LogError("Spawn Canceled -> SpawnTile not valid("+spawn.pos.x+","+spawn.pos.y+") NULL!");
				return null;
			}
			//-----
			spawn.quality = quality;
			// An active spawnUpgrade event raises every non-unique request to rare. This happens
			// before the stats and the name are set.
			if(quality != eEnemyQualityType.unique && eventControl.isActive && eventControl.activeEvent.type == eActionEventType.spawnUpgrade)
			{
				spawn.quality = eEnemyQualityType.rare;
			}
			spawn.lvl = lvl;
			
			GameObject body = Instantiate(spawn.monClass.body, Dungeon_Control.Tile2Pos(spawn.pos, true), Quaternion.Euler(0,UnityEngine.Random.Range(0f,360f),0));
			body.name = spawn.nameID;
			// A random factor from 1.1 to 1.2 is multiplied onto the prefab's own scale.
			body.transform.localScale *= UnityEngine.Random.Range(1.1f,1.2f);
			body.transform.parent = dungeonControl.activeSectors[sector].LOGIC.transform;
			//---- AI "body"
			Enemy_Control newEnemy = body.AddComponent<Enemy_Control>();
			totalEnemies++;
			dungeonControl.activeSectors[sector].enemy.Add(newEnemy);
			// Marks the tile as occupied by this enemy, so later free-tile searches skip it.
			dungeonControl.activeTileMap[spawn.pos.x, spawn.pos.y].enemy = newEnemy;
			dungeonControl.activeTileMap[spawn.pos.x, spawn.pos.y].entity = eTileEntity.enemy;
			//---- init passed variables
			newEnemy.monClass = spawn.monClass;
			newEnemy.quality = spawn.quality;
			newEnemy.lvl = spawn.lvl;
			newEnemy.TCtype = newEnemy.monClass.TCtype;
			// Outside the arena, a unique enemy gets the monSupRep loot type once this stage's
			// boss is already dead, or in hell.
			if(newEnemy.quality == eEnemyQualityType.unique && gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
			{
				if(gameControl.arcade.bossKilled[gameControl.arcade.stageIndex] || gameControl.dungeon.type == eLevelType.hell)
				{
					newEnemy.TCtype = eLootType.monSupRep;
				}
			}
			newEnemy.auraType = spawn.auraType;
			//---- init main stats
			newEnemy.xp = enemyStatTable.experience[spawn.lvl];
			newEnemy.init.lifeMax = 		enemyStatTable.life[spawn.lvl] 				* 	enemyHpBonusOnDiff[(int)gameControl.arcade.difficulty];
			newEnemy.init.damMin = 			enemyStatTable.damage[spawn.lvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
			newEnemy.init.damMax = 			enemyStatTable.damage[spawn.lvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
			newEnemy.init.attackRating = (int)(enemyStatTable.attackRating[spawn.lvl]	* 	enemyAttackBonusOnDiff[(int)gameControl.arcade.difficulty]);
			newEnemy.init.defense= 		(int)(enemyStatTable.defense[spawn.lvl]		* 	enemyDefenseBonusOnDiff[(int)gameControl.arcade.difficulty]);
			// EnemyDied gives no arena score to resurrected enemies, so enemies created here never
			// score.
			newEnemy.resurrected = true;  // spawned enemies are already "resurrected" to true
			newEnemy.Initialize(playerControl, missControl, enemyQuality[(int)newEnemy.quality]);
			//---
			newEnemy = AdjustSpecialEnemy(newEnemy);
			// fill rest of special slots
			newEnemy.isEntity = spawn.isEntity;
			newEnemy.entityID = spawn.entityID;
			//--- statistics (sum up)
			if(gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
			{
				// Rush totals are raised per quality here, and EnemyDied compares them with the
				// kill counts to detect a cleared stage.
				gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[(int)newEnemy.quality] += 1;
			}
			else if(gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
			{
				// Each arena spawn raises both the wave size and the number of enemies still to
				// kill.
				gameControl.arenaControl.currentWave.maxEnemyCount++;
				gameControl.arenaControl.enemiesToKill++;
				eventControl.ApplyEventStats(newEnemy);
			}
			return(newEnemy);
		}
		Debug.LogError("Spawn Canceled -> Spawn Sector("+sector+") NULL!");
		return(null);
	}

	/// <summary>
	/// Spawns on the given tile as is. The enemy is not parented under a sector, not added to a
	/// sector list, and not counted in totalEnemies. An empty specialName falls back to the class's
	/// NameID. The enemy starts aggressive and ready to fight, and the method returns true on every
	/// path that completes.
	/// </summary>
	public bool SpawnArenaEnemy(MonsterClass monClass , Vector2Int spawnPos, int mLvl, eEnemyQualityType quality, string specialName = "", AudioClip spawnSound = default(AudioClip) )
	{
		if( string.IsNullOrEmpty(specialName) )
		{
			specialName = monClass.NameID;
		}
		
		GameObject body = Instantiate(monClass.body, Dungeon_Control.Tile2Pos(spawnPos, true), Quaternion.Euler(0,UnityEngine.Random.Range(0f,360f),0));
		body.name = specialName;
		body.transform.localScale *= UnityEngine.Random.Range(1.1f,1.2f);
		//---- AI "body"
		Enemy_Control newEnemy = body.AddComponent<Enemy_Control>();
		dungeonControl.activeTileMap[spawnPos.x, spawnPos.y].enemy = newEnemy;
		dungeonControl.activeTileMap[spawnPos.x, spawnPos.y].entity = eTileEntity.enemy;
		//---- init passed variables
		newEnemy.monClass = monClass;
		newEnemy.nameID = specialName;
		newEnemy.quality = quality;
		if(quality != eEnemyQualityType.unique && eventControl.isActive && eventControl.activeEvent.type == eActionEventType.spawnUpgrade)
		{
			newEnemy.quality = eEnemyQualityType.rare;
		}
		newEnemy.lvl = mLvl;
		//---
		newEnemy.TCtype = newEnemy.monClass.TCtype;
		//---
		newEnemy.auraType = monClass.auraType;
		//---- init main stats
		newEnemy.xp = enemyStatTable.experience[mLvl];
		newEnemy.init.lifeMax = 		enemyStatTable.life[mLvl] 				* 	enemyHpBonusOnDiff[(int)gameControl.arcade.difficulty];
		newEnemy.init.damMin = 			enemyStatTable.damage[mLvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
		newEnemy.init.damMax = 			enemyStatTable.damage[mLvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
		newEnemy.init.attackRating = (int)(enemyStatTable.attackRating[mLvl]	* 	enemyAttackBonusOnDiff[(int)gameControl.arcade.difficulty]);
		newEnemy.init.defense= 		(int)(enemyStatTable.defense[mLvl]		* 	enemyDefenseBonusOnDiff[(int)gameControl.arcade.difficulty]);
		newEnemy.Initialize(playerControl, missControl, enemyQuality[(int)newEnemy.quality]);
		//---
		newEnemy = AdjustSpecialEnemy(newEnemy);
		//---
		newEnemy.AI.state = eEnemyState.goAgressive;
		//---
		newEnemy.AI.doInit = true;
		newEnemy.GetReadyToFight(true);
		//---
		eventControl.ApplyEventStats(newEnemy);
		//---
		return( true );
	}

	/// <summary>
	/// Creates every stored spawn entry of a loaded sector and then clears the list, so a second
	/// call for the same sector spawns nothing. Afterwards the sector's ROOT object is deactivated.
	/// Spawns made here do not touch the rush or arena statistics.
	/// </summary>
	public void SpawnEnemySector(int sectorIndex)
	{
		
		//---
		if(dungeonControl.activeSectors[sectorIndex] != null)
		{
			if(dungeonControl.activeSectors[sectorIndex].enemySpawn.Count > 0)
			{
				SectorTile spawnSector = dungeonControl.activeSectors[sectorIndex];
				for(int i = 0; i <spawnSector.enemySpawn.Count; i++)
				{
					EnemySpawn	currSpawn = spawnSector.enemySpawn[i];
					GameObject body = Instantiate(currSpawn.monClass.body, Dungeon_Control.Tile2Pos(currSpawn.pos, true), Quaternion.Euler(0,UnityEngine.Random.Range(0f,360f),0));
					body.name = currSpawn.nameID;
					body.transform.localScale *= UnityEngine.Random.Range(1.1f,1.2f);
					body.transform.parent = spawnSector.LOGIC.transform;
					//---- AI "body"
					Enemy_Control newEnemy = body.AddComponent<Enemy_Control>();
					totalEnemies++;
					spawnSector.enemy.Add(newEnemy);
					dungeonControl.activeTileMap[currSpawn.pos.x, currSpawn.pos.y].enemy = newEnemy;
					dungeonControl.activeTileMap[currSpawn.pos.x, currSpawn.pos.y].entity = eTileEntity.enemy;
					//---- init passed variables
					newEnemy.monClass = currSpawn.monClass;
					newEnemy.quality = currSpawn.quality;
					newEnemy.lvl = currSpawn.lvl;
					newEnemy.TCtype = newEnemy.monClass.TCtype;
					// Unlike in SpawnNewEnemy, this unique loot check does not exclude arena mode.
					if(newEnemy.quality == eEnemyQualityType.unique)
					{
						if(gameControl.arcade.bossKilled[gameControl.arcade.stageIndex] || gameControl.dungeon.type == eLevelType.hell)
						{
							newEnemy.TCtype = eLootType.monSupRep;
						}
					}
					newEnemy.auraType = currSpawn.auraType;
					//---- init main stats
					newEnemy.xp = enemyStatTable.experience[currSpawn.lvl];
					newEnemy.init.lifeMax = 		enemyStatTable.life[currSpawn.lvl] 				* 	enemyHpBonusOnDiff[(int)gameControl.arcade.difficulty];
					newEnemy.init.damMin = 			enemyStatTable.damage[currSpawn.lvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
					newEnemy.init.damMax = 			enemyStatTable.damage[currSpawn.lvl] 			* 	enemyDamBonusOnDiff[(int)gameControl.arcade.difficulty];
					newEnemy.init.attackRating = (int)(enemyStatTable.attackRating[currSpawn.lvl]	* 	enemyAttackBonusOnDiff[(int)gameControl.arcade.difficulty]);
					newEnemy.init.defense= 		(int)(enemyStatTable.defense[currSpawn.lvl]		* 	enemyDefenseBonusOnDiff[(int)gameControl.arcade.difficulty]);
					newEnemy.Initialize(playerControl, missControl, enemyQuality[(int)newEnemy.quality]);
					//---
					newEnemy = AdjustSpecialEnemy(newEnemy);
					// fill rest of special slots
					newEnemy.isEntity = currSpawn.isEntity;
					newEnemy.entityID = currSpawn.entityID;
					// A positive stored life is restored but capped. Example: a stored 350 against
					// a lifeMax of 300 gives 300. A value of 0 or less leaves the life that
					// Initialize set.
					if(currSpawn.life > 0f)
					{
						newEnemy.life = Mathf.Min(currSpawn.life, newEnemy.init.lifeMax);
					}
				}
				spawnSector.enemySpawn.Clear();
				spawnSector.ROOT.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Normal enemies, and super or unique enemies whose class has no aura, are returned unchanged.
	/// Other enemies keep their class aura. Only past stage index 1 or in the arena can they fall
	/// back to their own aura or roll a random one, and only there do a zero value and a zero range
	/// get defaults. Champions and rares are then renamed and given their loot type.
	/// </summary>
	private Enemy_Control AdjustSpecialEnemy(Enemy_Control enemy)
	{
		// NORMAL DOESN'T GET SPECIAL!
		if(enemy.quality == eEnemyQualityType.normal)
		{
			return(enemy);
		}
		if(enemy.monClass.auraType == eAuraType.none)
		{
			if(enemy.quality == eEnemyQualityType.super || enemy.quality == eEnemyQualityType.unique)
			{
				return (enemy);
			}
		}
		//--------
		eAuraType aura = enemy.monClass.auraType;
		float auraRange = enemy.monClass.auraRange;
		float auraValue = enemy.monClass.auraValue;
		
		//--> SPAWN AURA MONSTER (if not in arcade 1 or 2)
		if(gameControl.arcade.stageIndex > 1 || gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
		{
			//---- ASSIGN AURA TYPE
			if(aura == eAuraType.none)
			{
				aura = enemy.auraType; // for arena monster
			}
			
			if(aura == eAuraType.none)
			{
				// auraChance is compared with a uniform 0 to 1 roll, so a chance of 0.25 assigns
				// an aura about one time in four.
				if(UnityEngine.Random.value < enemy.monClass.auraChance)
				{
					if(enemy.monClass.noDamageAura)
					{
						// The int Range excludes its upper bound, so picks run 0 to 3 normally and
						// 0 to 4 only on Inferno in hell. Thorns is therefore reachable on this
						// path only on Inferno in hell.
						int auraPick = 0;
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno && gameControl.dungeon.type == eLevelType.hell)
						{
							auraPick = UnityEngine.Random.Range(0,5);
						}
						else
						{
							auraPick = UnityEngine.Random.Range(0,4);
						}
						switch(auraPick)
						{
							case 0:
								aura = eAuraType.defense;
								break;
							case 1:
								aura = eAuraType.heal;
								break;
							case 2:
								aura = eAuraType.immortal;
								break;
							case 3:
								aura = eAuraType.speed;
								break;
							case 4:
								aura = eAuraType.thorns;
								break;
						}
					}
					else
					{
						// Casts a random integer from 1 up to the number of declared aura names
						// minus one, so the first declared value is never rolled.
						aura = (eAuraType)UnityEngine.Random.Range(1,eAuraTypeNames.Length);
						
						//here i can restrict some types for some arcadeModes or check for things
						// like thorns (for damage monsters only) 
						if(aura == eAuraType.thorns && gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
						{
							// In rush mode, a rolled thorns aura is replaced by ice unless the
							// game is on Inferno in hell.
							if(gameControl.arcade.difficulty != eGameDifficulty.Inferno || gameControl.dungeon.type != eLevelType.hell)
							{
								aura = eAuraType.ice;
							}
						}
					}
				}
			}
			
			//---- VALUE, AURARANGE, AURATIME
			// calculate auraValues -> get from lvl
			if(auraValue == 0)
			{
				switch(aura)
				{
					case eAuraType.heal:
						auraValue = UnityEngine.Random.Range(0.2f * enemy.lifeMax ,0.25f * enemy.lifeMax);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(0.25f * enemy.lifeMax ,0.3f * enemy.lifeMax);
						}
						break;
					case eAuraType.speed:
						auraValue = UnityEngine.Random.Range(0.15f ,0.3f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(0.25f ,0.35f);
						}
						break;
					case eAuraType.damage:
						auraValue = UnityEngine.Random.Range(0.5f ,1f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(1f ,2.5f);
						}
						break;
					case eAuraType.defense:
						auraValue = UnityEngine.Random.Range(4f ,5f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(5f ,6f);
						}
						break;
					case eAuraType.fire:
						auraValue = UnityEngine.Random.Range(0.5f ,1f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(1f ,1.5f);
						}
						break;
					case eAuraType.ice:
						auraValue = UnityEngine.Random.Range(0.5f ,1f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(1f ,1.5f);
						}
						break;
					case eAuraType.poison:
						auraValue = UnityEngine.Random.Range(0.9f ,1.1f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(1.2f ,1.6f);
						}
						break;
					case eAuraType.immortal:
						auraValue = UnityEngine.Random.Range(50f ,75f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(65f ,85f);
						}
						break;
					case eAuraType.thorns:
						auraValue = UnityEngine.Random.Range(5f ,12f);
						if(gameControl.arcade.difficulty == eGameDifficulty.Inferno)
						{
							auraValue = UnityEngine.Random.Range(15f ,20f);
						}
						break;
				}
			}
			
			// calculate auraRange
			if(auraRange == 0)
			{
				// A range of 0 becomes 6. A preset class range is kept.
				auraRange = 6f;
			}
		}
		
		//---- INIT AURA BUFF (if aura set)
		enemy.auraType = aura;
		if(aura != eAuraType.none)
		{
			enemy.InitAura(aura, auraValue, auraRange);
		}
		
		//-----------------------
		
		//---- RENAMING
		if(enemy.quality == eEnemyQualityType.champion || enemy.quality == eEnemyQualityType.rare)
		{
			string monName = string.Empty;
			if(aura != eAuraType.none)
			{
				monName = enemyAuraPrefix.monSpecialStats[(int)aura].nameID[UnityEngine.Random.Range(0,enemyAuraPrefix.monSpecialStats[(int)aura].nameID.Length)];
			}
			switch(enemy.quality)
			{
				case eEnemyQualityType.champion:
					monName += enemyQuality[(int)eEnemyQualityType.champion].monPrefix[UnityEngine.Random.Range(0,enemyQuality[(int)eEnemyQualityType.champion].monPrefix.Length)];
					enemy.TCtype = eLootType.monChampion;
					break;
				case eEnemyQualityType.rare:
					monName += enemyQuality[(int)eEnemyQualityType.rare].monPrefix[UnityEngine.Random.Range(0,enemyQuality[(int)eEnemyQualityType.rare].monPrefix.Length)];
					enemy.TCtype = eLootType.monRare;
					break;
			}
	
			monName += " "+enemy.monClass.specialName[UnityEngine.Random.Range(0,enemy.monClass.specialName.Length)];
			if(!string.IsNullOrEmpty(monName))
			{
				enemy.nameID = monName;
			}
			else
			{
				enemy.nameID = "NameError";
				Debug.Log("no name constructed for: " + enemy.monClass.NameID+" "+enemy.quality.ToString());
			}
		}
		
		return(enemy);
	}
	
	/// <summary>
	/// Books a kill: boss flags and stage statistics in rush mode, score in the arena. It then
	/// removes the enemy from the lists and its sector, and outside the arena it notifies quests
	/// and checks whether the stage is cleared.
	/// </summary>
	public void EnemyDied(Enemy_Control enemy)
	{
		if(gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
		{
			// bossKilled
			if(enemy.quality == eEnemyQualityType.unique)
			{
				gameControl.arcade.bossKilled[gameControl.arcade.stageIndex] = true;
			}
			// statisitcs
			gameControl.stats[gameControl.arcade.stageIndex].killedEnemies[(int)enemy.quality] += 1;
		}
		else if(gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
		{
			gameControl.arenaControl.enemiesToKill--;
			gameControl.arenaControl.enemiesKilled++;
			gameControl.arenaControl.lastKillTime = Time.time;
			// Only enemies not marked resurrected score. killCount is 1 for an enemy with a
			// multiplier and 0 otherwise.
			if(!enemy.resurrected)
			{
				int killCount = 0;
				if(enemy.hasMultiplier)
				{
					killCount = 1;
					gameControl.SfxPlay(eUIsoundType.listScroll, eUIspeakerType.ambient);
				}
				// The score is the quality score plus the aura score, each array indexed by the
				// enemy's enum value.
				gameControl.AddArenaScore(gameControl.arenaScore_enemy[(int)enemy.quality] + gameControl.arenaScore_aura[(int)enemy.auraType], killCount,true);
			}
		}
		// An entry left in another list by this call stays until Update's prune finds the enemy
		// destroyed.
		RemoveFromEnemyList(eEnemyList.active, enemy);
		killedEnemies++;
		// Uses the enemy's current sector, which must still be loaded.
		dungeonControl.activeSectors[enemy.movement.sectorNow].enemy.Remove(enemy);
		if(gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
		{
			if(enemy.isEntity)
			{
				// INFORM QUESTS ABOUT KILLED ENTITY
				newEvent 					= 	new EventClass();
				newEvent.entityID 			= 	enemy.entityID;
				newEvent.dungeon = gameControl.dungeon;
				newEvent.eventID 			= 	eEventID.dungeonEntityKilled;
				questControl.EventListener(newEvent);
			}
			// INFORM QUESTS ABOUT KILLED ENEMY
			newEvent 					= 	new EventClass();
			newEvent.monClass			= 	enemy.monClass;			//kill <NUMBER> <LEVEL> <SPECIAL ENEMY>
			newEvent.eventID 			= 	eEventID.enemyKilled;   //kill <NUMBER> <CLASS>
			questControl.EventListener(newEvent);
			
			// ON SCREEN MESSAGE -> dungeon cleared
			List<string> argList = new List<string>();
			int total = 0;
			// Sums the per-quality spawn and kill counts for the current stage.
			foreach(int x in gameControl.stats[gameControl.arcade.stageIndex].totalEnemies)
			{
				total += x;
			}
			int killed = 0;
			foreach(int x in gameControl.stats[gameControl.arcade.stageIndex].killedEnemies)
			{
				killed += x;
			}
			if(killed == total)
			{
				Debug.Log("playtime + " +(Time.time-gameControl.stats[gameControl.arcade.stageIndex].startTime) );
				gameControl.stats[gameControl.arcade.stageIndex].playtime += (Time.time-gameControl.stats[gameControl.arcade.stageIndex].startTime);
				gameControl.stats[gameControl.arcade.stageIndex].cleared = true;
				// TimeSpan.Minutes excludes whole hours. Example: 754 seconds shows 12:34, and
				// 3725 seconds shows 02:05.
				TimeSpan timeSpan = TimeSpan.FromSeconds(gameControl.stats[gameControl.arcade.stageIndex].playtime);
				gameControl.stats[gameControl.arcade.stageIndex].clearedText = String.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
				argList.Add(gameControl.stats[gameControl.arcade.stageIndex].clearedText);
				gameControl.InitOnScreenMessage(eMessageType.dungeonCleared, argList, eMessagePos.up, 5f);
				// incite sound
				gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select,gameControl.sfxDungeonEvent[0]);
				// ACHIEVE 
				newEvent 					= 	new EventClass();				//hades quest
				newEvent.eventID 			= 	eEventID.dungeonKilledAllEnemies;   //kill <NUMBER> <CLASS>
				newEvent.dungeon = gameControl.dungeon;
				questControl.EventListener(newEvent);
			}
			else
			{
				// Both tests must pass. Example: total 40 and killed 36 leaves 4, and 36 reaches
				// 90% of 40, so "4" is shown. With total 20 and killed 17, 3 are left but 17 is
				// below 18, so nothing is shown.
				if((total - killed) <= 5)
				{
					if(killed >= total*0.9f)
					{
						argList.Add((total - killed).ToString());
						gameControl.InitOnScreenMessage(eMessageType.creaturesLeft, argList, eMessagePos.up, 2f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tries up to ten random tiles, each offset by -5 to 4 on both axes because the int Range
	/// excludes its upper bound. Once the counter reaches 10, the original tile is used, even when
	/// the tenth try was empty. The height then comes from a downward linecast against layer 8. The
	/// loot is parented under the VIS object of the sector at its final position, which must be
	/// loaded.
	/// </summary>
	public GameObject SpawnItem(Vector3 pos, eItemQuality quality)
	{
		// look for an "empty Tile" to prevent collision
		Vector2Int currTile = Dungeon_Control.Pos2Tile(pos);
		Vector2Int lootTile = currTile;
		int timeOut = 0;
		do
		{
			lootTile = new Vector2Int(currTile.x+UnityEngine.Random.Range(-5,5), currTile.y+UnityEngine.Random.Range(-5,5));
			timeOut++;
		}
		while(!dungeonControl.TileIsEmpty(lootTile) && timeOut < 10);
		pos = Dungeon_Control.Tile2Pos(lootTile, false);
		if(timeOut >= 10)
		{
			pos = Dungeon_Control.Tile2Pos(currTile, false);
		}
		
		//--------- loot above ground <-- might not be needed anymore
		LayerMask mask = 1 << 8;
		RaycastHit hit = new RaycastHit();
		Vector3 tmpHeight = pos;
		tmpHeight.y = 30f;
		Vector3 tmpLine = new Vector3();
		tmpLine.y = 60f;
		if (Physics.Linecast(tmpHeight, tmpHeight-tmpLine, out hit, mask))
		{
			pos.y = hit.point.y + UnityEngine.Random.Range(0.02f,0.1f);
		}
		else
		{
			pos.y = playerControl.transform.position.y + 0.1f;
		}
		//---------
		
		GameObject loot = Instantiate(lootPlane, pos , Quaternion.Euler(0,UnityEngine.Random.Range(0f,360f),0));
		if(quality == eItemQuality.unique)
		{
			// A unique item also gets a beam object parented to the loot, so it moves and is
			// destroyed with the loot.
			GameObject beam = Instantiate(uniqueItemBeam ,pos, Quaternion.identity);
			beam.transform.parent = loot.transform;
		}
		
		loot.transform.parent = dungeonControl.activeSectors[dungeonControl.Pos2Sector(loot.transform.position)].VIS.transform;
		return(loot);
	}
}
