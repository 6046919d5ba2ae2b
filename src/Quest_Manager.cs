/*
 * Keeps runtime copies of the quests built from level editor data, tests every incoming game event
 * against each unfinished quest, and counts the matches. A quest finishes when its counter reaches
 * actionCount (at least one). Finishing it shows an optional message and pays rewards to the
 * Player_Control found in the scene. Initialize must run before AddQuests, EventListener or OnGUI,
 * since it creates the list and finds the Game_Control used for messages, gold and closing the
 * log.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the running quests and advances them from the game's events. A quest is done when its
/// action has happened actionCount times (at least once); its rewards are then paid out.
/// </summary>
public class Quest_Manager : MonoBehaviour {
	public bool guiActive;
	public List<QuestClass> quests;
	public GUISkin guiSkin;

	Game_Control gameControl;

	public void Initialize() {
		gameControl = FindObjectOfType<Game_Control>();
		// This replaces any earlier list, so calling Initialize again drops all running quests and
		// their counters.
		quests = new List<QuestClass>();
	}

	/// <summary>
	/// Takes a level's quests into the running ones: each QuestEditor gets its runtime QuestClass
	/// (thisQuestClass), with the editor's level replaced by its runtime level.
	/// </summary>
	public void AddQuests(List<QuestEditor> questList) {
		foreach (QuestEditor editor in questList) {
			QuestClass quest = new QuestClass();
			quest.title = editor.title;
			quest.link = editor.link;
			quest.entityID = editor.entityID;
			// A null editor level stays null, which Matches treats as "any level".
			quest.level = editor.level != null ? editor.level.thisLevelClass : null;
			quest.levelAction = editor.levelAction;
			quest.enemyAction = editor.enemyAction;
			quest.monClass = editor.monClass;
			quest.actionCount = editor.actionCount;
			quest.showQuickMessageFinish = editor.showQuickMessageFinish;
			quest.quickMessageFinish = editor.quickMessageFinish;
			quest.giveRewards = editor.giveRewards;
			quest.reward = editor.reward;
			// Stores the runtime quest on its editor, so each editor points at the quest from its
			// latest AddQuests call.
			editor.thisQuestClass = quest;
			quests.Add(quest);
		}
	}

	public void EventListener(EventClass newEvent) {
		foreach (QuestClass quest in quests) {
			// Completed quests are skipped, so a quest finishes and pays its rewards only once.
			if (quest.completed || !Matches(quest, newEvent)) {
				continue;
			}
			quest.counter++;
			// Mathf.Max makes an actionCount of zero or less behave as one. For example, with
			// actionCount 0 the first matching event raises counter to 1, and 1 >= 1 finishes the
			// quest.
			if (quest.counter >= Mathf.Max(1, quest.actionCount)) {
				FinishQuest(quest);
			}
		}
	}

	/// <summary>
	/// A null monClass, a null level or an empty trigger entityID acts as a wildcard. An unknown
	/// link or action returns false.
	/// </summary>
	bool Matches(QuestClass quest, EventClass newEvent) {
		switch (quest.link) {
			case eQuestLink.enemy:
				if (quest.monClass != null && quest.monClass != newEvent.monClass) return false;
				switch (quest.enemyAction) {
					case eQuestEnemyAction.spawned: return newEvent.eventID == eEventID.enemySpawned;
					case eQuestEnemyAction.find: return newEvent.eventID == eEventID.enemyFound;
					case eQuestEnemyAction.attack: return newEvent.eventID == eEventID.enemyAttacked;
					case eQuestEnemyAction.kill: return newEvent.eventID == eEventID.enemyKilled;
				}
				return false;
			case eQuestLink.trigger:
				return newEvent.eventID == eEventID.triggerTriggered && (string.IsNullOrEmpty(quest.entityID) || quest.entityID == newEvent.entityID);
			case eQuestLink.level:
				if (quest.level != null && quest.level != newEvent.dungeon) return false;
				switch (quest.levelAction) {
					case eQuestLevelAction.loaded: return newEvent.eventID == eEventID.dungeonLoaded;
					case eQuestLevelAction.useExit: return newEvent.eventID == eEventID.dungeonExitUsed;
					case eQuestLevelAction.useEntry: return newEvent.eventID == eEventID.dungeonEntryUsed;
					case eQuestLevelAction.killAll: return newEvent.eventID == eEventID.dungeonKilledAllEnemies;
					case eQuestLevelAction.lootAll: return newEvent.eventID == eEventID.dungeonFloorNoLootOnUnload;
					case eQuestLevelAction.openAllChest: return newEvent.eventID == eEventID.dungeonOpenedAllChest;
					case eQuestLevelAction.exploreAll: return newEvent.eventID == eEventID.dungeonExploreAll;
					case eQuestLevelAction.npc: return newEvent.eventID == eEventID.dungeonNPCTriggered;
					case eQuestLevelAction.entity:
						// Unlike the trigger link, entityID is never a wildcard here and must
						// equal the event's entityID.
						return (newEvent.eventID == eEventID.dungeonEntityKilled || newEvent.eventID == eEventID.dungeonEntityTriggered) && quest.entityID == newEvent.entityID;
				}
				return false;
		}
		return false;
	}

	void FinishQuest(QuestClass quest) {
		quest.completed = true;
		if (quest.showQuickMessageFinish) {
			gameControl.InitOnScreenMessage(eMessageType.center, new List<string> { quest.quickMessageFinish }, eMessagePos.up, 3f);
		}
		// reward.type and reward.value are parallel lists read at the same index, so value needs
		// at least as many entries as type.
		if (quest.giveRewards && quest.reward.type != null) {
			Player_Control playerControl = FindObjectOfType<Player_Control>();
			for (int i = 0; i < quest.reward.type.Count; i++) {
				int value = quest.reward.value[i];
				switch (quest.reward.type[i]) {
					case eQuestRewardType.Gold:
						gameControl.AddGoldToPlayer(value);
						break;
					case eQuestRewardType.XP:
						playerControl.exp += value;
						// Experience is added first, so CheckLvlUp sees the new total.
						playerControl.CheckLvlUp();
						break;
					case eQuestRewardType.Skillpoints:
						playerControl.skillPointsAvaliable += value;
						break;
					case eQuestRewardType.Statpoints:
						playerControl.statPoints.avaliable += value;
						break;
				}
			}
		}
	}

	/// <summary>
	/// The quest log: each quest's title with its progress; a tap on the window closes it.
	/// </summary>
	void OnGUI() {
		if (!guiActive) {
			return;
		}
		GUI.depth = 5;
		GUI.skin = guiSkin;
		// Layout scales with screen height. For example, with a height of 800 boxSide is 100 and
		// the window is 800 by 600, centred horizontally and 100 from the top.
		float boxSide = Screen.height / 8;
		Rect rectWindow = new Rect(Screen.width / 2 - 4 * boxSide, boxSide, 8 * boxSide, 6 * boxSide);
		// The empty button covers the whole window, so a tap anywhere on it closes the log through
		// setGUI.
		if (GUI.Button(rectWindow, string.Empty, "button")) {
			gameControl.setGUI(eGuiMode.questLog, false);
		}
		for (int i = 0; i < quests.Count; i++) {
			string line = quests[i].title + " " + quests[i].counter + "/" + Mathf.Max(1, quests[i].actionCount);
			// Row i sits 0.5 + 0.5·i boxes below the window top and shows counter/target, using
			// the same minimum of one as EventListener.
			GUI.Label(new Rect(rectWindow.x + boxSide * 0.5f, rectWindow.y + boxSide * (0.5f + 0.5f * i), 7 * boxSide, 0.5f * boxSide), line, "normal_left");
		}
	}
}
