using UnityEngine;

/// <summary>
/// Runtime copy of a QuestEditor. It references LevelClass rather than LevelEditor, and adds
/// completed and counter.
/// </summary>
[System.Serializable]
public class QuestClass
{
	public EventClass questEvent;

	public string title;
	public string questID;
	public bool hidden;
	public bool isStoryQuest;
	public QuestClass rootQuest;
	public string rootQuestID;
	/// <summary>
	/// The completed flag and counter field change at runtime. The other fields mirror the editor
	/// asset.
	/// </summary>
	public bool completed;
	public string questDescription;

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

	// TriggerType in ("levelLock")
	// just open locked dungeon
	
	// TriggerType in ("levelLeverKeyUse")
	public int entityIndex;
	public eEntityType entityType;
	public string entityID;
	public string entityName;
	// TriggerType in ("levelLeverKeyUse","levelUpdateLock","levelUpdateTriggerSolve")
	public LevelClass level;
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
	public eEnemyQualityType enemyQuality;
	public int actionCount;
	/// <summary>
	/// Counts progress toward actionCount for kill quests.
	/// </summary>
	public int counter;

	// eQuestLink in ("NPC")
	public string NPCname;
		// TriggerType in ("levelUpdateTriggerSolve")
	public int NPCIndex;
	
	// FOLLOWUP QUEST
	public QuestEditor[] followUp;

	// REWARD
	public bool giveRewards;
	public bool showRewards;
	/// <summary>
	/// Uses the QuestEditor reward struct, so both classes stay in step.
	/// </summary>
	public QuestEditor.strRewards reward;
}
