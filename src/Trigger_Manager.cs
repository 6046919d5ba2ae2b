using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries out what a level object does when the player uses it: chests and breakables drop
/// loot, shrines grant a power-up, the stash and the merchant open their windows, doors open, and
/// exits, entries and gates open the stage dialogs of Game_Control (finish the stage, back to the
/// hub, enter the next stage or repeat it, go to hell, next difficulty).
/// </summary>
public class Trigger_Manager : MonoBehaviour {
	[Header("Shrine")]
	public float shrineDuration = 30f;
	public int shrineValue = 20;
	/// <summary>
	/// Monsters called by a monster shrine.
	/// </summary>
	public int shrineMonsterCount = 3;

	Game_Control gameControl;
	Dungeon_Control dungeonControl;
	Spawn_Control spawnControl;
	floorLoot lootControl;
	Quest_Manager questControl;

	void Start() {
		gameControl = FindObjectOfType<Game_Control>();
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		spawnControl = FindObjectOfType<Spawn_Control>();
		lootControl = FindObjectOfType<floorLoot>();
		questControl = FindObjectOfType<Quest_Manager>();
	}

	/// <summary>
	/// A trigger with a touch limit does nothing once it has been used that often. Chests,
	/// breakables and shrines work once; exits and gates can be used again after their dialog was
	/// cancelled.
	/// </summary>
	public void ExecTrigger(TriggerClass targetTrigger) {
		if (targetTrigger.maxTouch > 0 && targetTrigger.countTouch >= targetTrigger.maxTouch) {
			return;
		}
		targetTrigger.countTouch++;
		targetTrigger.lastTimeTriggered = Time.time;
		if (targetTrigger.maxTouch > 0 && targetTrigger.countTouch >= targetTrigger.maxTouch) {
			targetTrigger.activated = true;
		}
		if (targetTrigger.clip != null) {
			gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.effect, targetTrigger.clip);
		}
		LevelClass dungeon = gameControl.dungeon;
		Arcade_Mode arcade = gameControl.arcade;
		switch (targetTrigger.type) {
			case eTriggerType.chest:
			case eTriggerType.breakable:
				if (!targetTrigger.open) {
					targetTrigger.activated = true;
					targetTrigger.open = true;
					lootControl.DropLoot(ChestLoot(targetTrigger.TCChestQuality), targetTrigger.spawnLvl, targetTrigger.transform.position);
				}
				break;
			case eTriggerType.shrine:
				targetTrigger.activated = true;
				UseShrine(targetTrigger);
				break;
			case eTriggerType.stash:
				gameControl.setGUI(eGuiMode.stash, true);
				break;
			case eTriggerType.merchant:
				gameControl.setGUI(eGuiMode.merchant, true);
				break;
			case eTriggerType.door:
			case eTriggerType.doorUnique:
			case eTriggerType.trigger:
			case eTriggerType.multifunctional:
				if (!targetTrigger.open) {
					targetTrigger.open = true;
					targetTrigger.activated = true;
					// an open door no longer blocks its tiles
					foreach (Vector2Int tile in targetTrigger.tiles) {
						dungeonControl.activeTileMap[tile.x, tile.y].type = eTileType.empty;
						dungeonControl.activeTileMap[tile.x, tile.y].entity = eTileEntity.none;
						dungeonControl.activeTileMap[tile.x, tile.y].trigger = null;
					}
				}
				break;
			case eTriggerType.checkpoint:
				targetTrigger.activated = true;
				break;
			case eTriggerType.hellgate:
				if (dungeon.type != eLevelType.hell) {
					gameControl.InitOnScreenMessage(eMessageType.gotoHell);
				}
				break;
			case eTriggerType.exit:
			case eTriggerType.arcadeExit:
				if (dungeon.type == eLevelType.standard) {
					gameControl.InitOnScreenMessage(eMessageType.finishStage);
				} else if (dungeon.type == eLevelType.hell) {
					gameControl.InitOnScreenMessage(eMessageType.backToHub);
				} else if (dungeon.type == eLevelType.hub) {
					gameControl.InitOnScreenMessage(eMessageType.repeatLastStage);
				}
				break;
			case eTriggerType.entry:
			case eTriggerType.arcadeEntry:
				if (dungeon.type == eLevelType.hell) {
					gameControl.InitOnScreenMessage(eMessageType.backToHub);
				} else if (dungeon.type == eLevelType.hub) {
					// The next stage opens once the current one is cleared; before that the current
					// stage is offered again.
					if (arcade.stageCleared[arcade.stageIndex] && arcade.stageIndex < arcade.maxStage) {
						gameControl.InitOnScreenMessage(eMessageType.enterStage);
					} else {
						gameControl.InitOnScreenMessage(eMessageType.repeatLastStage);
					}
				}
				break;
			case eTriggerType.arcadeUpgrade:
				if (arcade.stageIndex >= arcade.maxStage && arcade.stageCleared[arcade.stageIndex] && arcade.difficulty != eGameDifficulty.Inferno) {
					gameControl.InitOnScreenMessage(eMessageType.upgradeDifficulty);
				}
				break;
		}

		EventClass newEvent = new EventClass();
		newEvent.eventID = eEventID.triggerTriggered;
		newEvent.dungeon = dungeon;
		newEvent.entityID = targetTrigger.entityID;
		questControl.EventListener(newEvent);
		if (targetTrigger.isEntity) {
			newEvent = new EventClass();
			newEvent.eventID = eEventID.dungeonEntityTriggered;
			newEvent.dungeon = dungeon;
			newEvent.entityID = targetTrigger.entityID;
			questControl.EventListener(newEvent);
		}
	}

	eLootType ChestLoot(eChestTC chestQuality) {
		switch (chestQuality) {
			case eChestTC.treasure:
			case eChestTC.arcade:
				return eLootType.chestGood;
			case eChestTC.unique:
				return eLootType.chestUnique;
		}
		return eLootType.chestStandard;
	}

	/// <summary>
	/// A shrine grants its power-up for shrineDuration seconds, with shrineValue in the place of a
	/// reaction's value. The monster shrine calls champions of the level's monsters instead.
	/// </summary>
	void UseShrine(TriggerClass shrine) {
		Player_Control player = spawnControl.playerControl;
		float value = shrineValue;
		switch (shrine.shrineType) {
			case eShrineType.heal:
				player.StartPowerUp(ePowerUp.heal, shrineDuration, new float[] { value, value, value });
				break;
			case eShrineType.attack:
				value = value / 10f;
				player.StartPowerUp(ePowerUp.attack, shrineDuration, new float[] { 30f * value, 30f * value, 100f * value, 100f * value, 300f * value });
				break;
			case eShrineType.defend:
				value = value / 10f;
				player.StartPowerUp(ePowerUp.defend, shrineDuration, new float[] { 200f * value, 50f * value, 50f * value, 100f * value, 50f * value });
				break;
			case eShrineType.resistance:
				player.StartPowerUp(ePowerUp.resist, shrineDuration, new float[] { value, value, value, value });
				break;
			case eShrineType.mastery:
				player.StartPowerUp(ePowerUp.stats, shrineDuration, new float[] { value, value, value, value });
				break;
			case eShrineType.walkspeed:
				player.StartPowerUp(ePowerUp.speed, shrineDuration, new float[] { value });
				break;
			case eShrineType.forceShield:
				player.StartPowerUp(ePowerUp.forceShield, 0f, new float[] { value, 0f, 0f, 0f, 0f, 0f });
				break;
			case eShrineType.repair:
				// Every worn item that wears is repaired fully.
				foreach (ItemClass item in FindObjectOfType<GUI_Inventory>().body) {
					if (item != null && item.maxDurability > 0) {
						item.durability = item.maxDurability;
					}
				}
				break;
			case eShrineType.identify:
				// Every item the hero carries, worn or in the bag, is identified.
				GUI_Inventory inventory = FindObjectOfType<GUI_Inventory>();
				List<ItemClass> carried = new List<ItemClass>(inventory.body);
				foreach (ItemClass[] page in inventory.bag) {
					carried.AddRange(page);
				}
				foreach (ItemClass item in carried) {
					if (item != null && !item.identified) {
						FindObjectOfType<item_control>().IdentifyItem(item);
					}
				}
				break;
			case eShrineType.monster:
				LevelClass dungeon = gameControl.dungeon;
				if (dungeon.enemyGroup != null && dungeon.enemyGroup.Length > 0) {
					for (int i = 0; i < shrineMonsterCount; i++) {
						MonsterClass monClass = dungeon.enemyGroup[Random.Range(0, dungeon.enemyGroup.Length)].monsterClass;
						spawnControl.InitSpawnNewEnemy(shrine.transform.position, monClass, dungeon.spawnLvl, eEnemyQualityType.champion, 3f, 1f + i * 0.3f);
					}
				}
				break;
		}
	}
}
