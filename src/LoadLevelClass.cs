/// <summary>
/// State of the level load that Game_Control.ManageLevelLoadingEvent runs one stage per frame.
/// </summary>
[System.Serializable]
public class LoadLevelClass {
	public bool inProgress;
	public bool dungeonIsReadyToPlay;
	/// <summary>
	/// Set when this load spawns the player for the first time in the session.
	/// </summary>
	public bool newGameStart;
	public eLoadLevelStage stage;
	/// <summary>
	/// Progress of the loading bar, 0 to 1.
	/// </summary>
	public float progress;

	public LevelClass levelToLoad;
	public eSpawnType spawnTypeToLoad;
	/// <summary>
	/// Stage index under which the level being left is stored by save_dungeon; 0 is never stored.
	/// </summary>
	public int dungeonStageToSave;
	public Dungeon_Control.DungeonSave savedDungeon;

	// enemy creation, one sector per frame
	public int sectorIndex;
	public int enemyIndex;
	public int enemyCount;

	public float respawnStartTime;
}
