using UnityEngine;


/// <summary>
/// The *OnDifficulty arrays are indexed by difficulty, so they all need one entry per difficulty
/// level.
/// </summary>
[System.Serializable]
public class Arcade_Mode
{
	// available dungeons per difficulty
	public eGameDifficulty	difficulty;
	
	public int[]			dungeonIndexOnDifficulty;
	public int[]			hubIndexOnDifficulty;
	public int[]			hellIndexOnDifficulty;
	
	public float[]			findMagicBonusOnDifficulty;
	public float[]			sgLimitOnDifficulty;
	
	public bool[]			stageCleared;
	public bool[]			bossKilled;
	
	// counter
	public int				stageIndex;
	public int				maxStage;
	
	// player data
	public string			strPlayername;
	public int				rank; 			
	public int				topRank; 	
	
	// result data
	public int				score;			
	public int				oldScore;	
	public string			stringScore;
	public string			stringTop;
	public string			stringText;
	
	/*	5: overall success
		4: 	high damage per hit
		3: high gold quantity
		2: low alarm events
		1: low overall damage (>2/3x max hp)
		0: stage complete */
	public int				resultScoreScale;
	
	public float			timeStart;
	/// <summary>
	/// This counts only time spent in the in-game hub, so it is not the time since timeStart.
	/// </summary>
	public float			playTime;		// only counts in ingame-hub
	public float			timeDurationDungeon;
	
	public int				startGold;
	public float			damTotalMelee;
	public float			damTotalRanged;
	
	public float			alarmTime;
	
	public bool				deflowered;		// HC deflo here
	public bool				sgOpen;
	public bool				replayed;
	
}
