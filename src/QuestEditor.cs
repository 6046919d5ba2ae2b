using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Quest design asset. The hidden thisQuestClass field holds its runtime QuestClass.
/// </summary>
[System.Serializable]
public class QuestEditor : ScriptableObject
{
	[System.Serializable]
	public struct strRewards {
		/// <summary>
		/// The type and value lists appear to be read by index, so keep them the same length.
		/// </summary>
		public List<eQuestRewardType> type;
		public List<int> value;
		public eQuestRewardItem itemType;
		public eItemQuality itemQuality;
		public int itemLvl;
	}

	public string title;
	public string questID;
	public bool hidden;
	public bool isStoryQuest;
	public QuestEditor rootQuest;
	public string rootQuestID;
	[HideInInspector]
	public QuestClass thisQuestClass;
	
	[Header("On Load Quest")]
	public bool popUpLoad;
	public string textOnLoad;
	public bool showQuickMessageLoad;
	public string quickMessageLoad;
	public AudioClip soundFXOnLoad;
	[Header("On Finish Quest")]
	public bool popUpFinish;
	public string textOnFinish;
	public bool showQuickMessageFinish;
	public string quickMessageFinish;
	public AudioClip soundFXOnFinish;
	
	[Header("Quest Pointer")]
	public bool showPointer;
	
	[Header("Type of Quest")]
	public eQuestLink link;
		// eQuestLink in ("level"): action to level
		
		// eQuestLink in ("trigger")
	public eTriggerType triggerType;
	
	// TriggerType in ("levelLock"): just open Doors
	
	// TriggerType in ("levelLeverKeyUse")
	public int entityIndex;
	public eEntityType entityType;
	public string entityID;
	public string entityName;
	// TriggerType in ("levelLeverKeyUse","levelUpdateLockStatus","levelUpdateTriggerSolve")
	public LevelEditor level;
	// TriggerType in ("levelLeverKeyUse")
	public eQuestLevelAction levelAction;
	
	// eQuestLink in ("chest")
	public eChestTC chestTCType;
	
	// eQuestLink in ("enemy")
	// TriggerType in ("levelUpdateTriggerSolve")
	public eQuestEnemyAction enemyAction;
	// TriggerType in ("levelLeverKeyUse"): eEntityType in ("trigger"): eTriggerType in ("open", "close"): eQuestEnemyAction in ("tileAction")
	public eQuestEnemyAction entityEnemyAction;
	public MonsterClass monClass;
	/// <summary>
	/// This field is named quality, while QuestClass calls the same data enemyQuality.
	/// </summary>
	public eEnemyQualityType quality;
	// when killing enemies in dungeon, the counter is increased and upon reaching actionCount the quest is finished
	public int actionCount;
	
	// eQuestLink in ("NPC")
	public string NPCname;
	// TriggerType in ("levelUpdateTriggerSolve")
	public int NPCIndex;
	
	// FOLLOWUP QUEST
	public List<QuestEditor> followUp = new List<QuestEditor>();
	
	// REWARD
	public bool giveRewards;
	public bool showRewards;
	public strRewards reward;

}
