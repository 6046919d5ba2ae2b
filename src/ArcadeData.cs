using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hero's save: saved locally as &lt;player_name&gt;.hgp (FileIO) and as a cloud copy of the same
/// name (PlayGamesManager). The arena scores a_* are hex strings written by Encrypt.
/// </summary>
[Serializable]
public class ArcadeData {
	public string player_name;
	public int player_lvl;
	public float player_exp;
	public int player_statPointsAvaliable;
	public int player_str;
	public int player_dex;
	public int player_vit;
	public int player_spi;
	public int player_skillPointsAvaliable;
	public int player_skillPointsUsed;
	public int skillReset;
	public int gold;
	public int bagNumberMax;

	// equipment and bags, as the stash keeps them
	public List<StoryData.ItemSave> bodyItem;
	public List<List<StoryData.ItemSave>> inventoryItem;

	// skills
	public List<int>[] skillLevel;
	public List<int>[] skillPoints;
	public int[] tierLvl;

	// rush progress
	public eGameDifficulty difficulty;
	public int stageIndex;
	public int score;
	public bool[] stageCleared;
	public bool[] bossKilled;
	public float playTime;
	public float damTotalMelee;
	public float damTotalRanged;
	public bool deflowered;
	public bool sgOpen;

	/// <summary>
	/// The equipped skills; skillsEquipX/Y hold the same pairs as plain numbers.
	/// </summary>
	public Vector2Int[] skillsEquip;
	public int[] skillsEquipX;
	public int[] skillsEquipY;

	// arena: high score and its stage, saved score and stage to resume at
	public string a_hSc;
	public string a_hSt;
	public string a_sSc;
	public string a_sSt;

	public string setresHex;
	/// <summary>
	/// Set when the start menu reset the arena scores of a save from an old version.
	/// </summary>
	public bool getReset;
	/// <summary>
	/// The game version the hero was saved with.
	/// </summary>
	public string version = Application.version;

	/// <summary>
	/// Orders the hero list as a ranking: more experience first; heroes with the same experience
	/// (e.g. new ones) by name, so the order is the same every time.
	/// </summary>
	public static int CompareScore(ArcadeData a, ArcadeData b) {
		int result = b.player_exp.CompareTo(a.player_exp);
		if (result == 0) {
			result = string.CompareOrdinal(a.player_name, b.player_name);
		}
		return result;
	}
}
