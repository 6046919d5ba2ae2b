using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the level the loading steps ask for and answers questions about its ground.
/// A level is a grid of sectors; each sector is a square of sectorTiles x sectorTiles tiles, and a
/// tile is tileSize world units wide (the minimap draws one pixel per tile, at world position x 2).
/// The map starts at world (0,0,0) in the south-west corner: tile (x,y) covers world x from
/// x * tileSize and world z from y * tileSize, and sector cell (sx,sy) holds the tiles from
/// sx * sectorTiles and sy * sectorTiles. Sector prefabs are centred on their cell and turned in
/// steps of 90 degrees. A sector's ground is a floor ringed by walls, with a doorway of doorTiles
/// tiles in the middle of every side that joins a neighbour. Trigger objects (chests, doors,
/// exits…) block the tiles they stand on.
/// </summary>
public class Dungeon_Control : MonoBehaviour {
	/// <summary>
	/// A visited dungeon stored when the player leaves it, restored when the player comes back to
	/// the same stage of the same level type.
	/// </summary>
	[System.Serializable]
	public class DungeonSave {
		public int stageIndex;
		public eLevelType stageType;
		public Vector2Int gridSize;
		public Vector2Int mapRange;
		/// <summary>
		/// Sector layouts with their logic objects, visual objects and the enemies still alive;
		/// the scene objects themselves (ROOT, VIS, LOGIC) are not kept.
		/// </summary>
		public SectorTile[] sectors;
		public TileClass[,] tileMap;
		public Texture2D texMinimap;
		public Texture2D texFoW;
		public Vector3 checkpointPos;
		public Quaternion checkpointRot;
	}

	private struct strBait {
		public Vector2Int pos;
		public float life;
		public float duration;
		public float range;
		public float damage;
		public float startTime;
	}

	/// <summary>
	/// World width of one tile.
	/// </summary>
	public const float tileSize = 0.5f;
	/// <summary>
	/// Height returned for a position without floor; callers test for values below -50.
	/// </summary>
	const int noFloor = -100;

	[Header("Geometry")]
	public int sectorTiles = 32;
	public int doorTiles = 6;
	/// <summary>
	/// Sectors up to this many cells away (also diagonally) are in a sector's PVS.
	/// </summary>
	public int pvsRange = 1;

	[Header("Level")]
	public SectorTile[] activeSectors;
	public TileClass[,] activeTileMap;
	public Vector2Int mapRange;
	public int enemyCount;
	public List<DungeonSave> dungeonSaveList;

	[Header("Portal")]
	public Vector3 portalPos;
	public Quaternion portalRot;

	static Dungeon_Control current;
	Vector2Int gridSize;
	Game_Control gameControl;
	MinimapControl minimapControl;
	PortalClass activePortal;
	List<strBait> baits = new List<strBait>();

	// sides of a sector cell, as bits: north (+z), east (+x), south (-z), west (-x)
	const int sideN = 1, sideE = 2, sideS = 4, sideW = 8;
	static readonly Vector2Int[] sideDir = { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };

	public void Initialize() {
		current = this;
		gameControl = FindObjectOfType<Game_Control>();
		minimapControl = FindObjectOfType<MinimapControl>();
		dungeonSaveList = new List<DungeonSave>();
	}

	void Update() {
		// Baits last for their duration, then vanish.
		for (int i = baits.Count - 1; i >= 0; i--) {
			if (Time.time - baits[i].startTime > baits[i].duration) {
				baits.RemoveAt(i);
			}
		}
	}

	#region Create sectors
	/// <summary>
	/// Lays out a standard or hell level from one of its blueprints, chosen at random, and loads a
	/// prefab of the level's SectorDirInfo into every sector cell.
	/// </summary>
	public void CreateSectors() {
		LevelClass dungeon = gameControl.dungeon;
		LevelBlueprint blueprint = dungeon.blueprints[Random.Range(0, dungeon.blueprints.Length)];
		int width = 0;
		foreach (string row in blueprint.layout) {
			width = Mathf.Max(width, row.Length);
		}
		gridSize = new Vector2Int(width, blueprint.layout.Length);
		activeSectors = new SectorTile[gridSize.x * gridSize.y];
		Vector2Int startCell = new Vector2Int(-1, -1);
		Vector2Int goalCell = new Vector2Int(-1, -1);
		// The first row is the north edge, so rows count down in y.
		for (int r = 0; r < blueprint.layout.Length; r++) {
			string row = blueprint.layout[r];
			for (int x = 0; x < row.Length; x++) {
				eSectorFunction function;
				if (!CharToFunction(row[x], out function)) {
					continue;
				}
				Vector2Int cell = new Vector2Int(x, gridSize.y - 1 - r);
				activeSectors[CellIndex(cell)] = NewSector(function);
				if (function == eSectorFunction.start) startCell = cell;
				if (function == eSectorFunction.goal) goalCell = cell;
			}
		}
		// Neighbouring cells are joined; the joined sides give the piece type and its turn.
		for (int i = 0; i < activeSectors.Length; i++) {
			if (activeSectors[i] == null) continue;
			Vector2Int cell = IndexCell(i);
			int sides = 0;
			for (int d = 0; d < 4; d++) {
				Vector2Int next = new Vector2Int(cell.x + sideDir[d].x, cell.y + sideDir[d].y);
				if (CellInGrid(next) && activeSectors[CellIndex(next)] != null) {
					activeSectors[i].connPos.Add(next);
					sides |= 1 << d;
				}
			}
			SetTypeAndRotation(activeSectors[i], sides);
		}
		SetDistances(startCell, false);
		SetDistances(goalCell, true);
		SetPVS();
		for (int i = 0; i < activeSectors.Length; i++) {
			if (activeSectors[i] == null) continue;
			SectorDirInfo.VariationClass variation = GetVariation(dungeon.sectorDir, activeSectors[i].sectorFunction, activeSectors[i].type);
			// sectorPrefab is not serialized, so it is loaded from its path the first time.
			if (variation.sectorPrefab == null) {
				variation.sectorPrefab = Resources.Load<GameObject>(variation.sectorPath);
			}
			activeSectors[i].sectorPath = variation.sectorPath;
			PlaceSector(activeSectors[i], i, variation.sectorPrefab);
		}
	}

	/// <summary>
	/// The hub is one closed sector, built from the prefab at the level's pathToHub.
	/// </summary>
	public void CreateSectorHub() {
		CreateSingleSector(gameControl.dungeon.pathToHub);
	}

	/// <summary>
	/// The arena is one closed sector, built from the prefab of the chosen arena. The monster
	/// spawn points are read from its arenaSpawn placeholders in EditPlaceholder.
	/// </summary>
	public void CreateArena(eLevelType mode) {
		Debug.Log("Create arena (" + mode + "): " + gameControl.dungeon.pathToLevelAsset);
		CreateSingleSector(gameControl.dungeon.pathToLevelAsset);
	}

	void CreateSingleSector(string path) {
		gridSize = new Vector2Int(1, 1);
		activeSectors = new SectorTile[1];
		activeSectors[0] = NewSector(eSectorFunction.start);
		// closed on all sides
		activeSectors[0].type = eSectorTileType.blocked;
		activeSectors[0].sectorPath = path;
		SetPVS();
		PlaceSector(activeSectors[0], 0, Resources.Load<GameObject>(path));
	}

	SectorTile NewSector(eSectorFunction function) {
		SectorTile sector = new SectorTile();
		sector.sectorFunction = function;
		sector.connPos = new List<Vector2Int>();
		sector.spawnTiles = new List<Vector2Int>();
		sector.PVS = new List<int>();
		sector.enemySpawn = new List<EnemySpawn>();
		sector.enemy = new List<Enemy_Control>();
		sector.goLogicList = new List<LogicObject>();
		sector.goEnemyList = new List<EnemyObject>();
		sector.goVisPrefabList = new List<VisObject>();
		return sector;
	}

	bool CharToFunction(char c, out eSectorFunction function) {
		function = eSectorFunction.standard;
		switch (c) {
			case '#': function = eSectorFunction.standard; return true;
			case 'S': function = eSectorFunction.start; return true;
			case 'G': function = eSectorFunction.goal; return true;
			case 'H': function = eSectorFunction.exitToHub; return true;
			case '1': function = eSectorFunction.special1; return true;
			case '2': function = eSectorFunction.special2; return true;
			case '3': function = eSectorFunction.special3; return true;
			case '4': function = eSectorFunction.special4; return true;
			case 'a': function = eSectorFunction.entity1; return true;
			case 'b': function = eSectorFunction.entity2; return true;
			case 'c': function = eSectorFunction.entity3; return true;
			case 'd': function = eSectorFunction.entity4; return true;
		}
		return false;
	}

	/// <summary>
	/// Pieces are drawn with these open sides at rotation 0: deadEnd north, two180 north and south,
	/// two90 north and east, three north, east and south, four all. A turn of 90 degrees moves
	/// north to east.
	/// </summary>
	void SetTypeAndRotation(SectorTile sector, int sides) {
		eSectorTileType[] types = { eSectorTileType.deadEnd, eSectorTileType.two180, eSectorTileType.two90, eSectorTileType.three, eSectorTileType.four };
		int[] baseSides = { sideN, sideN | sideS, sideN | sideE, sideN | sideE | sideS, sideN | sideE | sideS | sideW };
		sector.type = eSectorTileType.blocked;
		sector.rotation = 0;
		for (int t = 0; t < types.Length; t++) {
			int turned = baseSides[t];
			for (int r = 0; r < 4; r++) {
				if (turned == sides) {
					sector.type = types[t];
					sector.rotation = r * 90;
					return;
				}
				turned = ((turned << 1) | (turned >> 3)) & 15;
			}
		}
	}

	/// <summary>
	/// Steps through joined sectors from one cell; G counts the steps from the start, H the steps
	/// to the goal. maxG and maxH are the largest values of the level.
	/// </summary>
	void SetDistances(Vector2Int from, bool toGoal) {
		if (!CellInGrid(from)) return;
		bool[] visited = new bool[activeSectors.Length];
		List<SectorNode> open = new List<SectorNode>();
		SectorNode first = new SectorNode();
		first.pos = from;
		first.fromPos = from;
		open.Add(first);
		visited[CellIndex(from)] = true;
		int max = 0;
		while (open.Count > 0) {
			SectorNode node = open[0];
			open.RemoveAt(0);
			SectorTile sector = activeSectors[CellIndex(node.pos)];
			if (toGoal) sector.H = node.G; else sector.G = node.G;
			max = Mathf.Max(max, node.G);
			foreach (Vector2Int conn in sector.connPos) {
				if (!visited[CellIndex(conn)]) {
					visited[CellIndex(conn)] = true;
					SectorNode next = new SectorNode();
					next.pos = conn;
					next.fromPos = node.pos;
					next.G = node.G + 1;
					open.Add(next);
				}
			}
		}
		foreach (SectorTile sector in activeSectors) {
			if (sector == null) continue;
			if (toGoal) sector.maxH = max; else sector.maxG = max;
		}
	}

	void SetPVS() {
		for (int i = 0; i < activeSectors.Length; i++) {
			if (activeSectors[i] == null) continue;
			Vector2Int cell = IndexCell(i);
			for (int j = 0; j < activeSectors.Length; j++) {
				Vector2Int other = IndexCell(j);
				if (activeSectors[j] != null && System.Math.Abs(other.x - cell.x) <= pvsRange && System.Math.Abs(other.y - cell.y) <= pvsRange) {
					activeSectors[i].PVS.Add(j);
				}
			}
		}
	}

	/// <summary>
	/// SectorDirInfo is nested by function, then piece type, then variation. A function without a
	/// variation of that type falls back to the standard function.
	/// </summary>
	SectorDirInfo.VariationClass GetVariation(SectorDirInfo dir, eSectorFunction function, eSectorTileType type) {
		List<SectorDirInfo.VariationClass> variations = null;
		if ((int)function < dir.functions.Count && (int)type < dir.functions[(int)function].types.Count) {
			variations = dir.functions[(int)function].types[(int)type].variations;
		}
		if (variations == null || variations.Count == 0) {
			variations = dir.functions[(int)eSectorFunction.standard].types[(int)type].variations;
		}
		return variations[Random.Range(0, variations.Count)];
	}

	/// <summary>
	/// Instantiates the sector prefab on its cell and finds its VIS and LOGIC children (created
	/// when the prefab has none).
	/// </summary>
	void PlaceSector(SectorTile sector, int index, GameObject prefab) {
		Vector2Int cell = IndexCell(index);
		float side = sectorTiles * tileSize;
		sector.sectorPosition = new Vector3((cell.x + 0.5f) * side, 0f, (cell.y + 0.5f) * side);
		sector.sectorRotation = Quaternion.Euler(0f, sector.rotation, 0f);
		sector.ROOT = Instantiate(prefab, sector.sectorPosition, sector.sectorRotation);
		sector.sectorName = prefab.name;
		sector.ROOT.name = prefab.name + "_" + cell.x + "_" + cell.y;
		foreach (Transform child in sector.ROOT.transform) {
			if (child.name == "VIS") sector.VIS = child.gameObject;
			if (child.name == "LOGIC") sector.LOGIC = child.gameObject;
		}
		if (sector.VIS == null) {
			sector.VIS = new GameObject("VIS");
			sector.VIS.transform.parent = sector.ROOT.transform;
		}
		if (sector.LOGIC == null) {
			sector.LOGIC = new GameObject("LOGIC");
			sector.LOGIC.transform.parent = sector.ROOT.transform;
		}
	}
	#endregion

	#region Placeholder, trigger, tiles
	/// <summary>
	/// Replaces every placeholder of the new level with what it stands for, under the LOGIC object
	/// of its sector, and records it in the sector's goLogicList (goVisPrefabList for the base
	/// prefab and NPCs), so a saved dungeon can rebuild it. Random chests and breakables are
	/// limited by the level's counts; treasure, hellgate and shrine appear by their chances
	/// (percent). The level's trigger entities are placed in the sectors their position names.
	/// </summary>
	public void EditPlaceholder() {
		LevelClass dungeon = gameControl.dungeon;
		Placeholder[] placeholders = FindObjectsOfType<Placeholder>();
		HashSet<Placeholder> chosen = new HashSet<Placeholder>();
		ChooseByCount(placeholders, ePlaceholderType.chestRandom, dungeon.maxChestCount, chosen);
		ChooseByCount(placeholders, ePlaceholderType.breakable, dungeon.maxBreakableCount, chosen);

		foreach (Placeholder ph in placeholders) {
			SectorTile sector = activeSectors[Pos2Sector(ph.transform.position)];
			GameObject prefab = ph.prefab;
			eLogicObject logicType = eLogicObject.triggerUnique;
			bool place = true;
			bool asVisObject = false;
			switch (ph.type) {
				case ePlaceholderType.chestRandom:
					logicType = eLogicObject.chestRandom;
					place = chosen.Contains(ph);
					if (dungeon.randomChest != null && dungeon.randomChest.Length > 0) {
						prefab = dungeon.randomChest[Random.Range(0, dungeon.randomChest.Length)];
					}
					break;
				case ePlaceholderType.breakable:
					logicType = eLogicObject.breakable;
					place = chosen.Contains(ph);
					break;
				case ePlaceholderType.chestUnique:
					logicType = eLogicObject.chestUnique;
					place = Random.value * 100f < dungeon.treasureChance;
					if (dungeon.treasure != null) prefab = dungeon.treasure;
					break;
				case ePlaceholderType.hellgate:
					logicType = eLogicObject.hellgate;
					place = Random.value * 100f < dungeon.hellgateChance;
					break;
				case ePlaceholderType.shrine:
					logicType = eLogicObject.shrine;
					place = Random.value * 100f < dungeon.shrineChance;
					break;
				case ePlaceholderType.checkpoint:
					logicType = eLogicObject.playerSpawn;
					place = dungeon.hasCheckpoint;
					if (place) {
						dungeon.checkpointPos = ph.transform.position;
						dungeon.checkpointRot = ph.transform.rotation;
					}
					break;
				case ePlaceholderType.NPC:
					asVisObject = true;
					break;
				case ePlaceholderType.enemySpawn:
					sector.spawnTiles.Add(Pos2Tile(ph.transform.position));
					place = false;
					break;
				case ePlaceholderType.arenaSpawn_01:
				case ePlaceholderType.arenaSpawn_02:
				case ePlaceholderType.arenaSpawn_03:
				case ePlaceholderType.arenaSpawn_04:
				case ePlaceholderType.arenaSpawn_05:
					if (dungeon.type == eLevelType.arena) {
						gameControl.arenaControl.spawnPoint[(int)ph.type - (int)ePlaceholderType.arenaSpawn_01] = Pos2Tile(ph.transform.position);
					}
					place = false;
					break;
				case ePlaceholderType.entry:
				case ePlaceholderType.arcadeEntry:
					logicType = eLogicObject.entry;
					break;
				case ePlaceholderType.exit:
				case ePlaceholderType.arcadeExit:
					logicType = eLogicObject.exit;
					break;
				case ePlaceholderType.exitToD2:
					logicType = eLogicObject.exitD2;
					break;
				case ePlaceholderType.exitToD3:
					logicType = eLogicObject.exitD3;
					break;
				case ePlaceholderType.playerSpawn:
					logicType = eLogicObject.playerSpawn;
					break;
				case ePlaceholderType.stash:
					logicType = eLogicObject.stash;
					break;
				case ePlaceholderType.crafting:
					logicType = eLogicObject.crafting;
					break;
				case ePlaceholderType.arcadeUpgrade:
					logicType = eLogicObject.arcadeUpgrade;
					break;
			}
			if (ph.basePrefab != null) {
				AddVisObject(sector, ph.basePrefab, ph.transform.position, ph.transform.rotation, sector.VIS);
			}
			if (place && prefab != null) {
				if (asVisObject) {
					AddVisObject(sector, prefab, ph.transform.position, ph.transform.rotation, sector.LOGIC);
				} else {
					AddLogicObject(sector, logicType, prefab, ph.transform.position, ph.transform.rotation);
				}
			}
			Destroy(ph.gameObject);
		}

		// trigger entities of the level (chests, portals, unique triggers that quests refer to)
		foreach (LevelClass.strEntities entry in dungeon.entities) {
			EntityClass entity = entry.entity;
			if (entity.type == eEntityType.enemy) continue;
			if (entity.triggerPrefab != null) {
				entity.trigger = PlaceEntityTrigger(entity.triggerPrefab, FindSectorIndex(entry.pos), entity.uniqueID, entity.questLinked);
			}
			if (entity.triggerUniquePrefab != null) {
				PlaceEntityTrigger(entity.triggerUniquePrefab, FindSectorIndex(eSectorPos.random), entity.triggerUniqueID, entity.questLinked);
			}
		}
	}

	/// <summary>
	/// Marks a share of the placeholders of one type, picked at random: none, one, a quarter, a
	/// half, three quarters, nine tenths or all of them.
	/// </summary>
	void ChooseByCount(Placeholder[] placeholders, ePlaceholderType type, eCount count, HashSet<Placeholder> chosen) {
		List<Placeholder> list = new List<Placeholder>();
		foreach (Placeholder ph in placeholders) {
			if (ph.type == type) list.Add(ph);
		}
		int number = 0;
		switch (count) {
			case eCount.one: number = Mathf.Min(1, list.Count); break;
			case eCount.few: number = Mathf.CeilToInt(list.Count * 0.25f); break;
			case eCount.normal: number = Mathf.CeilToInt(list.Count * 0.5f); break;
			case eCount.many: number = Mathf.CeilToInt(list.Count * 0.75f); break;
			case eCount.crowded: number = Mathf.CeilToInt(list.Count * 0.9f); break;
			case eCount.all: number = list.Count; break;
		}
		for (int i = 0; i < number; i++) {
			int pick = Random.Range(0, list.Count);
			chosen.Add(list[pick]);
			list.RemoveAt(pick);
		}
	}

	LogicObject AddLogicObject(SectorTile sector, eLogicObject type, GameObject prefab, Vector3 position, Quaternion rotation) {
		LogicObject logic = new LogicObject();
		logic.type = type;
		logic.name = prefab.name;
		logic.prefab = prefab;
		logic.position = position;
		logic.rotation = rotation;
		logic.spawnLvl = gameControl.dungeon.spawnLvl;
		logic.triggerTiles = new List<Vector2Int>();
		logic.entityID = string.Empty;
		logic.questLinked = string.Empty;
		GameObject go = Instantiate(prefab, position, rotation);
		go.transform.parent = sector.LOGIC.transform;
		logic.trigger = go.GetComponent<TriggerClass>();
		sector.goLogicList.Add(logic);
		return logic;
	}

	void AddVisObject(SectorTile sector, GameObject prefab, Vector3 position, Quaternion rotation, GameObject parent) {
		VisObject vis = new VisObject();
		vis.name = prefab.name;
		vis.prefab = prefab;
		vis.position = position;
		vis.rotation = rotation;
		GameObject go = Instantiate(prefab, position, rotation);
		go.transform.parent = parent.transform;
		sector.goVisPrefabList.Add(vis);
	}

	/// <summary>
	/// Places an entity's trigger in the middle of the sector; a quest-linked trigger carries the
	/// entity id in questLinked.
	/// </summary>
	TriggerClass PlaceEntityTrigger(GameObject prefab, int sectorIndex, string entityID, bool questLinked) {
		SectorTile sector = activeSectors[sectorIndex];
		LogicObject logic = AddLogicObject(sector, eLogicObject.triggerUnique, prefab, sector.sectorPosition, sector.sectorRotation);
		logic.isEntity = true;
		logic.entityID = entityID;
		if (questLinked) logic.questLinked = entityID;
		return logic.trigger;
	}

	/// <summary>
	/// Prepares every trigger of the level: its level, the tiles it stands on (its own tile and
	/// the four next to it, walls left out), a shrine type drawn by the level's shrine weights, and
	/// the entity and quest ids of its logic object.
	/// </summary>
	public void CreateTriggerActions() {
		LevelClass dungeon = gameControl.dungeon;
		int shrineWeight = 0;
		foreach (LevelEditor.strShrine shrine in dungeon.shrineList) {
			shrineWeight += shrine.weight;
		}
		foreach (TriggerClass trigger in FindObjectsOfType<TriggerClass>()) {
			trigger.spawnLvl = dungeon.spawnLvl;
			trigger.countTouch = 0;
			trigger.activated = false;
			trigger.tiles = TriggerTiles(trigger.transform.position);
			trigger.bestPos = Pos2Tile(trigger.transform.position);
			if (trigger.type == eTriggerType.shrine && shrineWeight > 0) {
				int pick = Random.Range(0, shrineWeight);
				foreach (LevelEditor.strShrine shrine in dungeon.shrineList) {
					pick -= shrine.weight;
					if (pick < 0) {
						trigger.shrineType = shrine.type;
						break;
					}
				}
			}
			LogicObject logic = FindLogicObject(trigger);
			if (logic != null) {
				trigger.isEntity = logic.isEntity;
				trigger.entityID = logic.entityID;
				trigger.questLinked = logic.questLinked;
				logic.triggerTiles = new List<Vector2Int>(trigger.tiles);
			}
		}
	}

	LogicObject FindLogicObject(TriggerClass trigger) {
		foreach (SectorTile sector in activeSectors) {
			if (sector == null) continue;
			foreach (LogicObject logic in sector.goLogicList) {
				if (logic.trigger == trigger) return logic;
			}
		}
		return null;
	}

	List<Vector2Int> TriggerTiles(Vector3 position) {
		Vector2Int center = Pos2Tile(position);
		List<Vector2Int> footprint = new List<Vector2Int>();
		footprint.Add(center);
		foreach (Vector2Int dir in sideDir) {
			footprint.Add(new Vector2Int(center.x + dir.x, center.y + dir.y));
		}
		List<Vector2Int> tiles = new List<Vector2Int>();
		foreach (Vector2Int tile in footprint) {
			if (TileInGrid(tile) && LayoutTileType(tile) == eTileType.empty) {
				tiles.Add(tile);
			}
		}
		return tiles;
	}

	/// <summary>
	/// Builds the tile map of the new level from the sector layout, blocks the trigger tiles and
	/// fills every sector's spawn tiles (its enemySpawn placeholders, or else all its free floor).
	/// </summary>
	public void CreateTiles() {
		mapRange = new Vector2Int(gridSize.x * sectorTiles, gridSize.y * sectorTiles);
		activeTileMap = new TileClass[mapRange.x, mapRange.y];
		for (int x = 0; x < mapRange.x; x++) {
			for (int y = 0; y < mapRange.y; y++) {
				activeTileMap[x, y] = new TileClass();
				activeTileMap[x, y].sector = CellIndex(new Vector2Int(x / sectorTiles, y / sectorTiles));
				activeTileMap[x, y].type = LayoutTileType(new Vector2Int(x, y));
			}
		}
		foreach (TriggerClass trigger in FindObjectsOfType<TriggerClass>()) {
			LinkTrigger(trigger);
		}
		for (int i = 0; i < activeSectors.Length; i++) {
			SectorTile sector = activeSectors[i];
			if (sector == null) continue;
			Vector2Int cell = IndexCell(i);
			bool fromPlaceholders = sector.spawnTiles.Count > 0;
			sector.emptyTiles = 0;
			for (int x = cell.x * sectorTiles; x < (cell.x + 1) * sectorTiles; x++) {
				for (int y = cell.y * sectorTiles; y < (cell.y + 1) * sectorTiles; y++) {
					if (activeTileMap[x, y].type == eTileType.empty) {
						sector.emptyTiles++;
						if (!fromPlaceholders) sector.spawnTiles.Add(new Vector2Int(x, y));
					}
				}
			}
		}
	}

	/// <summary>
	/// Ground of a tile by the sector layout alone: none outside sectors, wall on a sector's rim
	/// except the doorways of its joined sides, floor elsewhere.
	/// </summary>
	eTileType LayoutTileType(Vector2Int tile) {
		Vector2Int cell = new Vector2Int(tile.x / sectorTiles, tile.y / sectorTiles);
		SectorTile sector = activeSectors[CellIndex(cell)];
		if (sector == null) return eTileType.none;
		int lx = tile.x - cell.x * sectorTiles;
		int ly = tile.y - cell.y * sectorTiles;
		int last = sectorTiles - 1;
		if (lx > 0 && ly > 0 && lx < last && ly < last) return eTileType.empty;
		int doorFrom = sectorTiles / 2 - doorTiles / 2;
		int doorTo = doorFrom + doorTiles;
		bool doorX = lx >= doorFrom && lx < doorTo;
		bool doorY = ly >= doorFrom && ly < doorTo;
		foreach (Vector2Int conn in sector.connPos) {
			int dx = conn.x - cell.x;
			int dy = conn.y - cell.y;
			if (dy == 1 && ly == last && doorX) return eTileType.empty;
			if (dy == -1 && ly == 0 && doorX) return eTileType.empty;
			if (dx == 1 && lx == last && doorY) return eTileType.empty;
			if (dx == -1 && lx == 0 && doorY) return eTileType.empty;
		}
		return eTileType.wall;
	}

	/// <summary>
	/// Blocks the tiles a trigger stands on and marks them with it, so a tap finds the trigger.
	/// </summary>
	void LinkTrigger(TriggerClass trigger) {
		eMinimapType minimapType = eMinimapType.obstacle;
		switch (trigger.type) {
			case eTriggerType.entry:
			case eTriggerType.arcadeEntry:
				minimapType = eMinimapType.entry;
				break;
			case eTriggerType.exit:
			case eTriggerType.arcadeExit:
				minimapType = eMinimapType.exit;
				break;
			case eTriggerType.exitToHubFromD2:
			case eTriggerType.exitToHubFromD3:
				minimapType = eMinimapType.exitHub;
				break;
			case eTriggerType.hellgate:
				minimapType = eMinimapType.hellgate;
				break;
			case eTriggerType.checkpoint:
				minimapType = eMinimapType.checkpoint;
				break;
			case eTriggerType.shrine:
				minimapType = eMinimapType.shrine;
				break;
		}
		if (!string.IsNullOrEmpty(trigger.questLinked)) minimapType = eMinimapType.quest;
		foreach (Vector2Int tile in trigger.tiles) {
			activeTileMap[tile.x, tile.y].type = eTileType.obstacle;
			activeTileMap[tile.x, tile.y].entity = eTileEntity.trigger;
			activeTileMap[tile.x, tile.y].trigger = trigger;
			activeTileMap[tile.x, tile.y].minimapType = minimapType;
		}
	}
	#endregion

	#region Enemies
	/// <summary>
	/// Fills the sectors' enemySpawn lists of a standard or hell level (Spawn_Control spawns them
	/// sector by sector). Monsters come in groups from the level's enemy groups by weight; a
	/// group's distanceToGoal favours sectors near the goal, far from it or in the middle. No
	/// monster waits in the start sector. Champions and rares are rolled by their chances
	/// (percent) up to their caps; the level's enemy entities come on top, in the sectors their
	/// positions name. The stage statistics count every spawn by quality.
	/// </summary>
	public void CreateEnemySpawnNormal() {
		LevelClass dungeon = gameControl.dungeon;
		DungeonStatistics stats = gameControl.stats[gameControl.arcade.stageIndex];
		// A new standard dungeon starts its kill count afresh.
		if (dungeon.type == eLevelType.standard) {
			for (int q = 0; q < stats.totalEnemies.Length; q++) {
				stats.totalEnemies[q] = 0;
				stats.killedEnemies[q] = 0;
			}
		}
		enemyCount = 0;
		int[] championSector = new int[activeSectors.Length];
		int[] rareSector = new int[activeSectors.Length];
		int championCount = 0;
		int rareCount = 0;

		List<int> candidates = new List<int>();
		for (int i = 0; i < activeSectors.Length; i++) {
			if (activeSectors[i] != null && activeSectors[i].sectorFunction != eSectorFunction.start) candidates.Add(i);
		}
		if (candidates.Count == 0) {
			for (int i = 0; i < activeSectors.Length; i++) {
				if (activeSectors[i] != null) candidates.Add(i);
			}
		}
		int totalWeight = 0;
		foreach (LevelEditor.structPopulation population in dungeon.enemyGroup) {
			totalWeight += population.weight;
		}

		int tries = 0;
		while (enemyCount < dungeon.maxEnemyCount && totalWeight > 0 && tries < dungeon.maxEnemyCount * 4) {
			tries++;
			LevelEditor.structPopulation population = dungeon.enemyGroup[0];
			int pick = Random.Range(0, totalWeight);
			foreach (LevelEditor.structPopulation entry in dungeon.enemyGroup) {
				pick -= entry.weight;
				if (pick < 0) {
					population = entry;
					break;
				}
			}
			MonsterClass monClass = population.monsterClass;
			int sectorIndex = PickSectorByDistance(candidates, population.distanceToGoal);
			int groupSize = Random.Range(Mathf.Max(1, monClass.minGroup), Mathf.Max(1, monClass.maxGroup) + 1);
			groupSize = Mathf.Min(groupSize, dungeon.maxEnemyCount - enemyCount);
			for (int g = 0; g < groupSize; g++) {
				eEnemyQualityType quality = monClass.quality;
				if (quality == eEnemyQualityType.normal || quality == eEnemyQualityType.champion || quality == eEnemyQualityType.rare) {
					quality = eEnemyQualityType.normal;
					if (Random.value * 100f < dungeon.rareChance && rareCount < dungeon.rareMax && rareSector[sectorIndex] < dungeon.rareMaxSector) {
						quality = eEnemyQualityType.rare;
						rareCount++;
						rareSector[sectorIndex]++;
					} else if (Random.value * 100f < dungeon.championChance && championCount < dungeon.championMax && championSector[sectorIndex] < dungeon.championMaxSector) {
						quality = eEnemyQualityType.champion;
						championCount++;
						championSector[sectorIndex]++;
					}
				}
				int lvl = dungeon.spawnLvl + Random.Range(0, population.maxEnemyLevelAdd + 1);
				AddEnemySpawn(sectorIndex, monClass, lvl, quality, false, string.Empty, stats);
			}
		}

		foreach (LevelClass.strEntities entry in dungeon.entities) {
			EntityClass entity = entry.entity;
			if (entity.type != eEntityType.enemy) continue;
			int lvl = entity.spawnLvl > 0 ? entity.spawnLvl : dungeon.spawnLvl;
			AddEnemySpawn(FindSectorIndex(entry.pos), entity.monClass, lvl, entity.monClass.quality, true, entity.uniqueID, stats);
		}
	}

	void AddEnemySpawn(int sectorIndex, MonsterClass monClass, int lvl, eEnemyQualityType quality, bool isEntity, string entityID, DungeonStatistics stats) {
		SectorTile sector = activeSectors[sectorIndex];
		// a free spawn tile of the sector, not taken by another spawn
		List<Vector2Int> free = new List<Vector2Int>();
		foreach (Vector2Int tile in sector.spawnTiles) {
			if (TileIsValidSpawn(tile) && !activeTileMap[tile.x, tile.y].isSpawn) free.Add(tile);
		}
		if (free.Count == 0) return;
		Vector2Int pos = free[Random.Range(0, free.Count)];
		activeTileMap[pos.x, pos.y].isSpawn = true;

		EnemySpawn spawn = new EnemySpawn();
		spawn.monClass = monClass;
		spawn.nameID = monClass.NameID;
		spawn.pos = pos;
		spawn.lvl = lvl;
		spawn.quality = quality;
		spawn.auraType = eAuraType.none;
		spawn.isEntity = isEntity;
		spawn.entityID = entityID;
		sector.enemySpawn.Add(spawn);
		enemyCount++;
		stats.totalEnemies[(int)quality]++;
	}

	int PickSectorByDistance(List<int> candidates, eSpawnDistance2Goal distance) {
		int[] weights = new int[candidates.Count];
		int total = 0;
		for (int i = 0; i < candidates.Count; i++) {
			SectorTile sector = activeSectors[candidates[i]];
			switch (distance) {
				case eSpawnDistance2Goal.near2Goal:
					weights[i] = sector.maxH - sector.H + 1;
					break;
				case eSpawnDistance2Goal.far2Goal:
					weights[i] = sector.H + 1;
					break;
				case eSpawnDistance2Goal.middle:
					weights[i] = sector.maxH + 1 - System.Math.Abs(2 * sector.H - sector.maxH);
					break;
				default:
					weights[i] = 1;
					break;
			}
			weights[i] = Mathf.Max(1, weights[i]);
			total += weights[i];
		}
		int pick = Random.Range(0, total);
		for (int i = 0; i < candidates.Count; i++) {
			pick -= weights[i];
			if (pick < 0) return candidates[i];
		}
		return candidates[candidates.Count - 1];
	}

	/// <summary>
	/// A random sector that fits a level position; with none fitting, any sector but the start.
	/// </summary>
	int FindSectorIndex(eSectorPos pos) {
		List<int> fits = new List<int>();
		List<int> others = new List<int>();
		for (int i = 0; i < activeSectors.Length; i++) {
			SectorTile sector = activeSectors[i];
			if (sector == null) continue;
			bool isStart = sector.sectorFunction == eSectorFunction.start;
			bool isGoal = sector.sectorFunction == eSectorFunction.goal;
			bool fit = false;
			switch (pos) {
				case eSectorPos.random: fit = !isStart; break;
				case eSectorPos.atStart: fit = isStart; break;
				case eSectorPos.atGoal: fit = isGoal; break;
				case eSectorPos.close2Goal: fit = !isGoal && sector.H <= 1; break;
				case eSectorPos.far2Goal: fit = !isStart && sector.H >= sector.maxH - 1; break;
				case eSectorPos.midRange: fit = !isStart && !isGoal && System.Math.Abs(sector.G - sector.H) <= 1; break;
				case eSectorPos.onDeadEnd: fit = !isStart && sector.type == eSectorTileType.deadEnd; break;
				case eSectorPos.on180: fit = sector.type == eSectorTileType.two180; break;
				case eSectorPos.on90: fit = sector.type == eSectorTileType.two90; break;
				case eSectorPos.onT: fit = sector.type == eSectorTileType.three; break;
				case eSectorPos.on4: fit = sector.type == eSectorTileType.four; break;
				case eSectorPos.entity1: fit = sector.sectorFunction == eSectorFunction.entity1; break;
				case eSectorPos.entity2: fit = sector.sectorFunction == eSectorFunction.entity2; break;
				case eSectorPos.entity3: fit = sector.sectorFunction == eSectorFunction.entity3; break;
				case eSectorPos.entity4: fit = sector.sectorFunction == eSectorFunction.entity4; break;
				case eSectorPos.special1: fit = sector.sectorFunction == eSectorFunction.special1; break;
				case eSectorPos.special2: fit = sector.sectorFunction == eSectorFunction.special2; break;
				case eSectorPos.special3: fit = sector.sectorFunction == eSectorFunction.special3; break;
				case eSectorPos.special4: fit = sector.sectorFunction == eSectorFunction.special4; break;
			}
			if (fit) fits.Add(i);
			if (!isStart || activeSectors.Length == 1) others.Add(i);
		}
		if (fits.Count == 0) fits = others;
		return fits[Random.Range(0, fits.Count)];
	}
	#endregion

	#region Portals
	/// <summary>
	/// Prepares the portals of the new level. The first one is the arrival portal: it opens, and a
	/// player coming by portal stands at its place.
	/// </summary>
	public void SetPortals() {
		activePortal = null;
		PortalClass[] portals = FindObjectsOfType<PortalClass>();
		foreach (PortalClass portal in portals) {
			portal.Initialize();
		}
		if (portals.Length > 0) {
			activePortal = portals[0];
			portalPos = activePortal.transform.position;
			portalRot = activePortal.transform.rotation;
			activePortal.InitOpen();
		}
	}

	/// <summary>
	/// Closes the arrival portal once the player has come through.
	/// </summary>
	public void ClosePortal() {
		if (activePortal != null) {
			activePortal.InitClose();
			activePortal = null;
		}
	}
	#endregion

	#region Save and load
	/// <summary>
	/// Stores the level being left under LevelLoadingEvent.dungeonStageToSave: its sectors with
	/// their logic and visual objects (a used trigger stays used), the enemies still alive (with
	/// their life) and still waiting, the tile map and the minimap with its fog.
	/// </summary>
	public void SaveDungeon() {
		DungeonSave save = new DungeonSave();
		save.stageIndex = gameControl.LevelLoadingEvent.dungeonStageToSave;
		save.stageType = gameControl.dungeon.type;
		save.gridSize = gridSize;
		save.mapRange = mapRange;
		save.checkpointPos = gameControl.dungeon.checkpointPos;
		save.checkpointRot = gameControl.dungeon.checkpointRot;
		save.texMinimap = minimapControl.texMinimap;
		save.texFoW = minimapControl.texFoW;
		save.sectors = new SectorTile[activeSectors.Length];
		for (int i = 0; i < activeSectors.Length; i++) {
			SectorTile sector = activeSectors[i];
			if (sector == null) continue;
			foreach (LogicObject logic in sector.goLogicList) {
				if (logic.trigger != null) logic.used = logic.trigger.activated;
			}
			SectorTile saved = CopySector(sector);
			foreach (Enemy_Control enemy in sector.enemy) {
				if (enemy == null || !enemy.AI.isAlive) continue;
				EnemySpawn spawn = new EnemySpawn();
				spawn.monClass = enemy.monClass;
				spawn.nameID = enemy.nameID;
				spawn.pos = Pos2Tile(enemy.transform.position);
				spawn.lvl = enemy.lvl;
				spawn.quality = enemy.quality;
				spawn.auraType = enemy.auraType;
				spawn.isEntity = enemy.isEntity;
				spawn.entityID = enemy.entityID;
				spawn.life = enemy.life;
				saved.enemySpawn.Add(spawn);
			}
			save.sectors[i] = saved;
		}
		save.tileMap = CopyTileMap(activeTileMap, mapRange);
		dungeonSaveList.Add(save);
		Debug.Log("Dungeon saved: " + save.stageType + " " + save.stageIndex);
	}

	/// <summary>
	/// Rebuilds a stored level: the sector prefabs (their placeholders are dropped, as the stored
	/// logic and visual objects take their place), the tile map with its triggers, the enemies
	/// waiting to spawn and the minimap with its fog.
	/// </summary>
	public void LoadDungeon(DungeonSave savedDungeon) {
		gridSize = savedDungeon.gridSize;
		mapRange = savedDungeon.mapRange;
		gameControl.dungeon.checkpointPos = savedDungeon.checkpointPos;
		gameControl.dungeon.checkpointRot = savedDungeon.checkpointRot;
		activeSectors = new SectorTile[savedDungeon.sectors.Length];
		for (int i = 0; i < activeSectors.Length; i++) {
			if (savedDungeon.sectors[i] == null) continue;
			activeSectors[i] = CopySector(savedDungeon.sectors[i]);
			PlaceSector(activeSectors[i], i, Resources.Load<GameObject>(activeSectors[i].sectorPath));
		}
		foreach (Placeholder ph in FindObjectsOfType<Placeholder>()) {
			Destroy(ph.gameObject);
		}
		activeTileMap = CopyTileMap(savedDungeon.tileMap, mapRange);
		enemyCount = 0;
		HashSet<TriggerClass> restored = new HashSet<TriggerClass>();
		foreach (SectorTile sector in activeSectors) {
			if (sector == null) continue;
			enemyCount += sector.enemySpawn.Count;
			foreach (LogicObject logic in sector.goLogicList) {
				GameObject go = Instantiate(logic.prefab, logic.position, logic.rotation);
				go.transform.parent = sector.LOGIC.transform;
				logic.trigger = go.GetComponent<TriggerClass>();
				if (logic.trigger != null) {
					logic.trigger.spawnLvl = logic.spawnLvl;
					logic.trigger.activated = logic.used;
					logic.trigger.open = logic.used;
					logic.trigger.isEntity = logic.isEntity;
					logic.trigger.entityID = logic.entityID;
					logic.trigger.questLinked = logic.questLinked;
					logic.trigger.tiles = new List<Vector2Int>(logic.triggerTiles);
					logic.trigger.bestPos = Pos2Tile(logic.position);
					restored.Add(logic.trigger);
				}
			}
			foreach (VisObject vis in sector.goVisPrefabList) {
				GameObject go = Instantiate(vis.prefab, vis.position, vis.rotation);
				go.transform.parent = sector.VIS.transform;
			}
		}
		// triggers that are part of the sector prefabs themselves
		foreach (TriggerClass trigger in FindObjectsOfType<TriggerClass>()) {
			if (!restored.Contains(trigger)) {
				trigger.spawnLvl = gameControl.dungeon.spawnLvl;
				trigger.tiles = TriggerTiles(trigger.transform.position);
				trigger.bestPos = Pos2Tile(trigger.transform.position);
			}
			LinkTrigger(trigger);
		}
		minimapControl.ResetTexFoW4newDungeon(mapRange, savedDungeon.texMinimap, savedDungeon.texFoW);
		Debug.Log("Dungeon loaded: " + savedDungeon.stageType + " " + savedDungeon.stageIndex);
	}

	/// <summary>
	/// Copies a sector's layout and records into new lists; the scene objects and live enemies are
	/// left out.
	/// </summary>
	SectorTile CopySector(SectorTile source) {
		SectorTile sector = NewSector(source.sectorFunction);
		sector.type = source.type;
		sector.rotation = source.rotation;
		sector.connPos.AddRange(source.connPos);
		sector.G = source.G;
		sector.maxG = source.maxG;
		sector.H = source.H;
		sector.maxH = source.maxH;
		sector.emptyTiles = source.emptyTiles;
		sector.spawnTiles.AddRange(source.spawnTiles);
		sector.PVS.AddRange(source.PVS);
		sector.sectorPath = source.sectorPath;
		sector.sectorName = source.sectorName;
		sector.sectorPosition = source.sectorPosition;
		sector.sectorRotation = source.sectorRotation;
		sector.enemySpawn.AddRange(source.enemySpawn);
		foreach (LogicObject logic in source.goLogicList) {
			LogicObject copy = new LogicObject();
			copy.type = logic.type;
			copy.name = logic.name;
			copy.prefab = logic.prefab;
			copy.position = logic.position;
			copy.rotation = logic.rotation;
			copy.used = logic.used;
			copy.spawnLvl = logic.spawnLvl;
			copy.triggerTiles = new List<Vector2Int>(logic.triggerTiles);
			copy.isEntity = logic.isEntity;
			copy.entityID = logic.entityID;
			copy.questLinked = logic.questLinked;
			sector.goLogicList.Add(copy);
		}
		sector.goVisPrefabList.AddRange(source.goVisPrefabList);
		return sector;
	}

	/// <summary>
	/// Copies the ground of a tile map; occupants, triggers, effects and spawn marks are left out.
	/// </summary>
	TileClass[,] CopyTileMap(TileClass[,] source, Vector2Int range) {
		TileClass[,] map = new TileClass[range.x, range.y];
		for (int x = 0; x < range.x; x++) {
			for (int y = 0; y < range.y; y++) {
				map[x, y] = new TileClass();
				map[x, y].sector = source[x, y].sector;
				map[x, y].type = source[x, y].type;
				map[x, y].minimapType = source[x, y].minimapType;
			}
		}
		return map;
	}
	#endregion

	#region Baits
	/// <summary>
	/// A bait thrown by the player lies on its tile for its duration.
	/// </summary>
	public void addBait(Vector2Int pos, float life, float duration, float range, float damage) {
		strBait bait = new strBait();
		bait.pos = pos;
		bait.life = life;
		bait.duration = duration;
		bait.range = range;
		bait.damage = damage;
		bait.startTime = Time.time;
		baits.Add(bait);
	}

	public void removeBait() {
		baits.Clear();
	}
	#endregion

	#region Positions and tiles
	public static Vector2Int Pos2Tile(Vector3 position) {
		return new Vector2Int(Mathf.FloorToInt(position.x / tileSize), Mathf.FloorToInt(position.z / tileSize));
	}

	/// <summary>
	/// Centre of a tile; with getHeight the y is the floor height there, otherwise 0.
	/// </summary>
	public static Vector3 Tile2Pos(Vector2Int pos, bool getHeight = false) {
		Vector3 position = new Vector3((pos.x + 0.5f) * tileSize, 0f, (pos.y + 0.5f) * tileSize);
		if (getHeight) {
			position.y = GetHeight(position);
		}
		return position;
	}

	/// <summary>
	/// Index into activeSectors of the sector holding a world position.
	/// </summary>
	public int Pos2Sector(Vector3 position) {
		Vector2Int tile = Pos2Tile(position);
		int x = Mathf.Clamp(Mathf.FloorToInt((float)tile.x / sectorTiles), 0, gridSize.x - 1);
		int y = Mathf.Clamp(Mathf.FloorToInt((float)tile.y / sectorTiles), 0, gridSize.y - 1);
		return CellIndex(new Vector2Int(x, y));
	}

	/// <summary>
	/// Floor height at a position (the floor is flat at 0), or -100 where there is no floor: off
	/// the map or outside every sector.
	/// </summary>
	public static int GetHeight(Vector3 position) {
		Vector2Int tile = Pos2Tile(position);
		if (current == null || !current.TileInMap(tile) || current.activeTileMap[tile.x, tile.y].type == eTileType.none) {
			return noFloor;
		}
		return 0;
	}

	/// <summary>
	/// Like GetHeight, but only open floor counts: walls and obstacles give -100 as well.
	/// </summary>
	public static int GetHeightCheck(Vector3 position) {
		Vector2Int tile = Pos2Tile(position);
		if (current == null || !current.TileInMap(tile) || current.activeTileMap[tile.x, tile.y].type != eTileType.empty) {
			return noFloor;
		}
		return 0;
	}

	/// <summary>
	/// The position set onto the floor.
	/// </summary>
	public static Vector3 UpdatePosHeight(Vector3 pos) {
		int height = GetHeight(pos);
		if (height > noFloor) {
			pos.y = height;
		}
		return pos;
	}

	/// <summary>
	/// Open floor with nobody and nothing on it.
	/// </summary>
	public bool TileIsEmpty(Vector2Int tile) {
		return TileInMap(tile) && activeTileMap[tile.x, tile.y].type == eTileType.empty && activeTileMap[tile.x, tile.y].entity == eTileEntity.none;
	}

	/// <summary>
	/// A tile an enemy can be spawned on: on the map, open floor, nobody on it.
	/// </summary>
	public bool TileIsValidSpawn(Vector2Int tile) {
		return TileIsEmpty(tile);
	}

	/// <summary>
	/// A free tile within range of a tile: a few random tries, then the nearest ring by ring.
	/// Without one the tile itself is returned.
	/// </summary>
	public Vector2Int GetEmptyTile(Vector2Int center, float range) {
		int r = Mathf.Max(1, (int)range);
		for (int i = 0; i < 10; i++) {
			Vector2Int tile = new Vector2Int(center.x + Random.Range(-r, r + 1), center.y + Random.Range(-r, r + 1));
			if (TileIsValidSpawn(tile)) return tile;
		}
		for (int d = 0; d <= r; d++) {
			for (int x = -d; x <= d; x++) {
				for (int y = -d; y <= d; y++) {
					if (System.Math.Abs(x) != d && System.Math.Abs(y) != d) continue;
					Vector2Int tile = new Vector2Int(center.x + x, center.y + y);
					if (TileIsValidSpawn(tile)) return tile;
				}
			}
		}
		return center;
	}

	/// <summary>
	/// Inside the tile map in use.
	/// </summary>
	bool TileInMap(Vector2Int tile) {
		return activeTileMap != null && tile.x >= 0 && tile.y >= 0 && tile.x < activeTileMap.GetLength(0) && tile.y < activeTileMap.GetLength(1);
	}

	/// <summary>
	/// Inside the sector grid of the level being built.
	/// </summary>
	bool TileInGrid(Vector2Int tile) {
		return tile.x >= 0 && tile.y >= 0 && tile.x < gridSize.x * sectorTiles && tile.y < gridSize.y * sectorTiles;
	}

	bool CellInGrid(Vector2Int cell) {
		return cell.x >= 0 && cell.y >= 0 && cell.x < gridSize.x && cell.y < gridSize.y;
	}

	int CellIndex(Vector2Int cell) {
		return cell.x + cell.y * gridSize.x;
	}

	Vector2Int IndexCell(int index) {
		return new Vector2Int(index % gridSize.x, index / gridSize.x);
	}
	#endregion
}
