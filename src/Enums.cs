/// <summary>
/// Declares the enumerations that the code uses for game states, item and skill stats, triggers,
/// audio, quests and interface modes, plus one class of int constants. Most enums take implicit
/// values from their position, starting at 0. So the first member is also what an unset field
/// holds, and inserting or reordering members renumbers every later member. Unity stores serialized
/// enum fields by that number. A few enums pin their numbers explicitly, and eTargetAreaCat borrows
/// its numbers from eEnemyList.
/// </summary>
public enum eActionEventType {damFire, damIce, damLightning, damPoison, damDouble, allCrit, noLifereg, noLifeLeech, halfLife, doubleLife, spawnUpgrade, none}
/// <summary>
/// There is no none entry, so an unset field reads as attSpeed (0). Related entries are not kept
/// together: resFire is 25, while resLightning is appended last at 47.
/// </summary>
public enum eAffixGroup {attSpeed, attRating, blocking, maxDam, minDam, damage, strength, dexterity, life, hitRecovery, lifeRegen, findGold, findMagic, lightRadius, walkSpeed, durability, defense, targetDamage, targetDefense, targetAttRate, damReflect, specialDamage, knockBack, lifeLeech, resAll, resFire, resPoison, resIce, potionMax, potionReg, skill, skillAll, stun, vitality, critical, blockRate, splinter, spirituality, force, castspeed, stats, damFire, damIce, damPoison, reaction, damMagic, damLightning, resLightning}
public enum eArcadeMode {rush, arena, defend}
public enum eArenaControlStage {idle, start, wavePrepare, waveStart, waveSpawn, wavePlay, stageEnd, waveDelay, stageDelay}
/// <summary>
/// random is 0 and the default; door1 to door5 are 3 to 7, so door n has the value n + 2.
/// </summary>
public enum eArenaSpawnPos {random, near2Player, far2Player, door1, door2, door3, door4, door5}

public enum eAttackEffectPosType {onTargetPos, onPlayerPos}

/// <summary>
/// non sits last at 4, so an unset field of this type holds fist, not non.
/// </summary>
public enum eAttackMode {fist, melee, ranged, auto, non}
public enum eAudioMixerType {Master, Music, Ambient, Interface, Action}
public enum eAuraType {none, heal, speed, damage, defense, fire, poison, immortal, thorns, ice}

public enum eBasedOn {none, meleeDamage, rangedDamage, force, strength, dexterity, vitality, spirituality, mainSkill}

public enum eChestTC {normal, treasure, unique, barrel, arcade}
/// <summary>
/// After the four stat members (0 to 3), each row below holds five members. So lifeProc is 4, the
/// row starting with damageMelee begins at 19, and s_frostOrb ends the enum at 174; adding members
/// at the end keeps all these numbers.
/// </summary>
public enum eCompType {statStrength, statDexterity, statVitality, statSpirituality, // 0
	lifeProc, lifeAdd, lifeReg, resistFire, resistIce,
	poisonCure, walkSpeed, lightRadius,	findGold, findMagic, 
	/// <summary>
	/// From damageTotal (18) through bleedXbow (87), each stat has ten members in one fixed order:
	/// Total, Melee, Ranged, 2Hand, then Axe, Mace, Sword, Spear, Bow, Xbow. Each Total is
	/// therefore 10 above the previous one: attackTotal 28, aSpeedTotal 38, critChTotal 48,
	/// critDmTotal 58, stunChTotal 68, bleedTotal 78. The weapon members follow eWeaponType order,
	/// so Total + 4 + (int)eWeaponType gives the weapon member; for example 18 + 4 + sword 2 = 24,
	/// which is damageSword.
	/// </summary>
	expBonus, potionMax, potionPort, potionReg, damageTotal,
	damageMelee, damageRanged, damage2Hand, damageAxe, damageMace,
	damageSword, damageSpear, damageBow, damageXbow, attackTotal, 
	attackMelee, attackRanged, attack2Hand,	attackAxe, attackMace, 
	attackSword, attackSpear, attackBow, attackXbow, aSpeedTotal,
	aSpeedMelee, aSpeedRanged, aSpeed2Hand, aSpeedAxe, aSpeedMace,	
	aSpeedSword, aSpeedSpear, aSpeedBow, aSpeedXbow, critChTotal, 
	critChMelee, critChRanged, critCh2Hand, critChAxe, critChMace,
	critChSword, critChSpear, critChBow, critChXbow, critDmTotal,
	critDmMelee, critDmRanged, critDm2Hand, critDmAxe, critDmMace,
	critDmSword, critDmSpear, critDmBow, critDmXbow, stunChTotal,
	stunChMelee, stunChRanged, stunCh2Hand, stunChAxe, stunChMace,
	stunChSword, stunChSpear, stunChBow, stunChXbow,	bleedTotal,
	bleedMelee, bleedRanged, bleed2Hand, bleedAxe, bleedMace,
	/// <summary>
	/// Life drain, knockback, fire and poison shrink to three members each (Total, Melee, Ranged):
	/// lDrainTotal is 88, knBackTotal 91, fireTotal 94 and poisonTotal 97.
	/// </summary>
	bleedSword, bleedSpear, bleedBow, bleedXbow, lDrainTotal, 
	lDrainMelee, lDrainRanged, knBackTotal, knBackMelee, knBackRanged, 
	fireTotal, fireMelee, fireRanged, poisonTotal, poisonMelee,
	poisonRanged, defense, blockChance, blockRate, hitRecovery,
	/// <summary>
	/// The target effects keep the same three-member pattern: tarDamRefTotal is 104, tarDamDecTotal
	/// 107, tarAttDecTotal 110 and tarDefDecTotal 113.
	/// </summary>
	tarDamRefTotal, tarDamRefMelee, tarDamRefRanged, tarDamDecTotal, tarDamDecMelee,
	tarDamDecRanged, tarAttDecTotal, tarAttDecMelee, tarAttDecRanged, tarDefDecTotal,
	/// <summary>
	/// skillTree1 to skillTree3 are 116 to 118, but skillTree4 is 167, so the fourth tree can't be
	/// reached by adding to skillTree1.
	/// </summary>
	tarDefDecMelee, tarDefDecRanged, skillTree1, skillTree2, skillTree3,
	pierceChance, splinterCount, splinterDamage, splinterChanceRanged, splinterChanceMelee,
	spearAttDecMelee, identify, townPortal,	inventoryGrow,	s_multishot,
	s_poisonarrow,	s_firearrow,	s_assault, s_bash, s_sweep, 
	s_wildblow,	cooldownMultiplier,	barter, baitLife,	baitDefense, 
	/// <summary>
	/// iceTotal (139) keeps the Total-first order of fire and poison, so iceMelee is 140.
	/// </summary>
	iceTotal,	iceMelee,	iceRanged, s_iceBolt, potionRefillPerHit,
	preventFleeing,	potionRegPerHit,chargePerHit,durabilityFactor,forceMod,
	forceAdd,	castSpeedMod,	s_elementStrike, s_poisonCast,attackRatingAdd,
	attackRatingForce, s_phlebotomy, resistFireMaxAdd, resistIceMaxAdd, resistLightningMaxAdd,	
	/// <summary>
	/// Lightning and magic list Total last (lightningTotal 163, magicTotal 166). For them, Total +
	/// 1 is not the melee member, unlike fire, poison and ice.
	/// </summary>
	resistPoisonMaxAdd, resistLightning, lightningMelee, lightningRanged, lightningTotal,
	magicMelee, magicRanged, magicTotal, skillTree4, pierceFire,
	pierceIce, pierceLightning, s_sparks, s_chainL, s_fireBall,
	s_frostOrb}
public enum eCompare {none, from, to}

/// <summary>
/// none is 0, so an unset count reads as none; the others rise from one (1) to all (6).
/// </summary>
public enum eCount {none, one, few, normal, many, crowded, all}
public enum eCraftType {ruby, emerald, onyx, curse, rune, essence}


/// <summary>
/// physic is 0 and the default. eMissFX shares the first three names at the same numbers, but puts
/// magic at 3, where this enum has bleeding and magic is 4.
/// </summary>
public enum eDamageType {physic, fire, poison, bleeding, magic, ice, lightning}
/// <summary>
/// The first four values line up with eTileType's none, empty, wall and obstacle (0 to 3), and with
/// eMinimapType's none, floor, wall and obstacle. trigger (4) has no counterpart in eTileType.
/// </summary>
public enum eDebugTile {none, floor, wall, obstacle, trigger}
public enum eDotColor {standard, poison, freeze}


public enum eEnemyAttackMode {melee, ranged, spray, grenade, rammer, none}
public enum eEnemyBuffFX {blinded, stunned, enraged, flee, explodeOnDeath}
/// <summary>
/// eTargetAreaCat takes its values from here (ranged = active 0, visible = targetable 1), so
/// reordering these members also renumbers those areas.
/// </summary>
public enum eEnemyList {active, targetable, inFight, fullDetection}
/// <summary>
/// Rows of five: damage is 0, attackSpeed 5, lifeReg 10, spendLife 15 and resistLightning 20, and
/// lifePercent ends the enum at 23.
/// </summary>
public enum eEnemyMod {damage, damFire, damBleeding, damPoison, attackRating,
	attackSpeed, defense, speed, agroRange, attackRange,
	lifeReg, ctB, thorns, damMagic, damIce,
	spendLife, explodeOnDeath, damLightning, resistFire, resistIce,
	resistLightning, resistPoison, chanceToCrit, lifePercent}
public enum eEnemyQualityType {normal, champion, rare, unique, super}
public enum eEnemySkillType {none, resurrect}
public enum eEnemySoundType {idle, taunt, hit, die, attack, impact, block, step, skill, stunned}
public enum eEnemySpeakerType {voice,weapon,body,fx}
public enum eEnemyState {rush, attack, hit, taunt, skill, observe, rushDelay, stunned, knockBack, flee, rammer, blinded, goAgressive, enrage, freeze, frozen} //AI behavior

public enum eEntityType {enemy, triggerPortal, triggerChest, triggerUnique}
public enum eEquipType {oneHand, twoHand, spear, bow, shield, helmet}
public enum eEventID {dungeonLoaded, dungeonExitUsed, dungeonEntryUsed, dungeonKilledAllEnemies, dungeonOpenedAllChest, dungeonFloorNoLootOnUnload, dungeonExploreAll, dungeonEntityTriggered, dungeonEntitySpawned, dungeonEntityFound, dungeonEntityAttacked, dungeonEntityKilled, dungeonNPCTriggered, triggerTriggered, enemySpawned, enemyFound, enemyAttacked, enemyKilled, portalUsed, hellgateUsed}
/// <summary>
/// With no access modifier this top-level enum is internal, so it can't appear in the signature of
/// a public member of a public type.
/// </summary>
enum eEventStage { moveToPresent, present, moveToShow, show }
public enum eExecMode {onPlayer, onItem, passive}
/// <summary>
/// The levels are numbered by order: Atrium 0, Purgatory 1, Inferno 2.
/// </summary>
public enum eGameDifficulty {Atrium, Purgatory, Inferno}
public enum eGrenadeType {spit, fire, poison, bait, magic, fireball, fireball_small, blizzard}
public enum eGuiMode {none, inventory, trade, stats, skills, questLog, options, stash, merchant, cheat, crafting, stone, scene}

public enum eHandType {none, oneHand, twoHand, all}
/// <summary>
/// relic is 0 and the default, and gold is last at 12. The two ring slots are 9 and 11, with boots
/// (10) between them.
/// </summary>
public enum eInvBodyItem {relic, amulet, helm,	potion,	ranged,	melee,	armor,	shield,	gloves,	ring1,	boots,	ring2, gold}
/// <summary>
/// Rows of five: Item_damMinAdd is 0, Item_damFire 5, Item_blockRate 10 and Item_bleedChance 15.
/// The last row holds nine members and ends at Item_damMagic, 28.
/// </summary>
public enum eItemCompType {Item_damMinAdd, Item_damMaxAdd, Item_damAdd, Item_damProc, Item_aSpeed,
	Item_damFire, Item_DamPoison, Item_defProc, Item_defAdd, Item_blockChance,
	Item_blockRate, Item_durability, Item_potionMax, Item_PotionReg, Item_PotionPort,
	Item_bleedChance, Item_damIce, Item_forceAdd, Item_forceProc, ItemCastSpeed,
	Item_attackRatingAdd, Item_attackRatingProc, Item_critChance, Item_critDamage, Item_knockBackChance, Item_stunChance, Item_lifeLeech, Item_damLightning, Item_damMagic}
public enum eItemFrom {inventory, body, stash, loot, merchant, gambler}
/// <summary>
/// none is 0 and the default; unique is 1 and lowQ is 7.
/// </summary>
public enum eItemQuality {none, unique, set, rare, magic, highQ, normalQ, lowQ}
public enum eItemType {melee, ranged, armor, helm, gloves, boots, shield, potion, amulet, ring, relic, socket, gold, quest}

public enum eLevelType {standard, hub, hell, arena}
/// <summary>
/// save_dungeon is 0 and finishing is 21, so adding 1 to a stage walks the 22 stages in the listed
/// order.
/// </summary>
public enum eLoadLevelStage {save_dungeon, clean_dungeon, check_hellgateConnections, init_dungeon, load_dungeon, create_sectors,
	create_placeholder, create_triggerActions, create_nodes, create_spawns, create_minimap, set_portals, cleanUp, spawn_player, setup_camera,
	create_enemies, setup_PVS, setup_player, update_quests, init_NPCs, init_sound, finishing}
public enum eLogicObject {chestRandom, chestEnd, chestUnique, entry, exit, playerSpawn, stash, hellgate, shrine, crafting, portal, exitToHubFromD2, exitToHubFromD3, exitD2, exitD3, breakable, triggerUnique, arcadeUpgrade}
public enum eLootDropQuality {unique, set, rare, magic}
public enum eLootDropType {lootDrop, decreaseLvl, increaseLvl, Armor, Helm, Gloves, Boots, Shield, Melee, Ranged, Relic, Amulet, Potion, Ring, Socket, fixedItem}
public enum eLootType {monStandard, monChampion, monRare, monSuper, chestStandard, 
	chestGood, magicJeweler, chestUnique, rareMelee, rareRanged, 
	rareHelm, rareArmor, rareBoots, rareGloves, rareShield, 
	rareJewelry, rarePotion, merchantArmor, merchantHelm, merchantGloves, 
	merchantBoots, merchantShield, merchantMelee, merchantRanged, merchantPotion, 
	socketGem, monSupRep, socketRune, rareMagicMelee, merchantJewelry }

public enum eMerchantType {support, blacksmith, gambler, healer, sheep, identifier}
public enum eMessagePos {up, center, down}
public enum eMessageState {fadeIn, stay, fadeOut}
public enum eMessageType {center, enterStage, finishStage, revive, lvlUp, backToHub, gotoHell, lowMemWarning, repeatLastStage, upgradeDifficulty, dungeonCleared, creaturesLeft, arenaWaveStart, arenaStageFinished, arenaDead, arenaFinished, arenaMessage2L}
public enum eMinimapType {none, floor, wall, obstacle, entry, exit, exitHub, hellgate, checkpoint, shrine, quest, corpse}
public enum eMissFX {physic, fire, poison, magic, ice, fireball, dartPhys, iceBall, poisonBall, castPoison, castTeeth, lightning, sparks, chainLightning, frostSphere, iceShard}

public enum eNPCFunction {merchant, crafter}
public enum eNPCState {idle, walk, activity, talkWithPlayer}
public enum eOptionsMenu { Game, Audio, Video }
public enum eParticleFX {respawn, respawnPrepare, evilShrineFog, corpseExplosion, poisonNova, iceNova}
/// <summary>
/// Names overlap with eTriggerType, but the positions differ. entry is 3 here and 1 in
/// eTriggerType, so a numeric cast between the two changes the meaning.
/// </summary>
public enum ePlaceholderType {chestRandom, chestUnique, NPC, entry, exit, playerSpawn, enemySpawn, stash, hellgate, shrine, crafting, exitToD2, exitToD3, breakable, trigger, door, doorUnique, checkpoint, arcadeExit, arcadeEntry, arcadeUpgrade, 
	/// <summary>
	/// arenaSpawn_01 to arenaSpawn_05 are 21 to 25, so the nth spawn is 20 + n.
	/// </summary>
	arenaSpawn_01, arenaSpawn_02, arenaSpawn_03, arenaSpawn_04, arenaSpawn_05}
public enum ePlayerSkillType {defaultRanged, fireArrow, heartseeker, multishot, poisonArrow, magicGrenade, // 0 - 5
	defaultMelee, bash, sweep, assault, diligence, wildBlow, // 6 - 11
	elementalStrike, iceBolt, blizzard, // 12 - 14
	impale, poisonCast, defaultCast, teeth, lightningBolt, // 15 - 19
	/// <summary>
	/// The numbering continues with fireBall 20, chainLightning 21 and frostsphere 22. none is last
	/// at 23, so an unset field holds defaultRanged.
	/// </summary>
	fireBall, chainLightning, frostsphere, none}

public enum ePlayerSoundType {walk, idle, taunt, getHit, getSeriousHit, die, weapon, impact, block, skill, poisoned, crit, wildBlow, multiBlade, multiBlunt, multiStab, multiArrow}
public enum ePlayerSpeakerType {voice, weapon, body, skill, loop}
public enum ePlayerState {observe, walk, following, meleeAttack, hit, gotoTrigger, gotoNPC, skill, toBlock, rangedAttack, gotoPortal, finishedAttack, castAttack}
/// <summary>
/// none is 0; the power-ups run from resist (1) to resetCooldowns (15).
/// </summary>
public enum ePowerUp {none, resist, attack, defend, stats, speed, heal, forceShield, repair, identify, fear, 
knockBack, corpsExplosion, poisonNova, iceNova, resetCooldowns}
public enum eProductID {vip_android, vip_25_android, vip_35_android, vip_45_android,
 upgrade_1_atrium_android, upgrade_1_purgatory_android,upgrade_1_inferno_android, 
 upgrade_2_purgatory_android, upgrade_2_inferno_android,
 upgrade_3_inferno_android}
public enum eProductType {VIP, UpgradeLevelCap, ShowAd}
public enum ePropModType {add, multiply, assign}

public enum eQuestEnemyAction {spawned, find, attack, kill}
public enum eQuestLevelAction {loaded, useExit, useEntry, killAll, lootAll, openAllChest, exploreAll, entity, npc}
public enum eQuestLink {level, trigger, enemy}
public enum eQuestList {open, closed}
public enum eQuestRewardItem {none, armor, boots, ranged, gloves, helmet, melee, jewelry, shield, potion}
/// <summary>
/// The order rises here from normal 0 to unique 4, the reverse of eItemQuality, where unique is 1
/// and lowQ is 7.
/// </summary>
public enum eQuestRewardItemQuality {normal, magic, rare, set, unique}
public enum eQuestRewardType {XP, Statpoints, Skillpoints, Gold}
public enum eQueuedTargetType {position, trigger, npc, portal}

public enum eRequirement {strength, dexterity, vitality}
public enum eSectorFunction {standard, start, goal,exitToHub, special1, special2, special3, special4, entity1, entity2, entity3, entity4}
/// <summary>
/// entity1 is 11 and special1 is 15 here, while eSectorFunction has special1 at 4 and entity1 at 8.
/// The shared names don't share numbers.
/// </summary>
public enum eSectorPos {random,	atStart, atGoal, close2Goal, far2Goal, midRange, onDeadEnd, on180, on90, onT, on4, entity1, entity2, entity3, entity4, special1, special2, special3, special4}
public enum eSectorSet {courtyard, winery, abbey, apocalypse, mines}
public enum eSectorTileType {empty, blocked, deadEnd, two90, two180, three, four}
/// <summary>
/// Damage-over-time states of an enemy; the value indexes Enemy_Control.dotActive and matches the
/// order of the target panel's GUI_target.goDoT icons.
/// </summary>
public enum eSelf {poison, freeze, burn}
public enum eShopFrom {death, reward, menue, startMenue}
public enum eShopState {none, showBonus, addBonus}
public enum eShowAdType {freeSoulpoints, freeTreasure}
public enum eShrineType {heal, attack, defend, repair, identify, mastery, monster, resistance, walkspeed, forceShield}
public enum eSkillEffect {none, Components, AttackEffect,TileEffect, Grenade}
public enum eSkillParamType {
	/// <summary>
	/// The numbers are pinned, so moving a member keeps its value; a new member needs its own
	/// unused number.
	/// </summary>
	PlayerComponent = 0,
	EnemyComponent = 1,
	Duration = 2,
	Damage = 3,
	Range = 4,
	TargetCount = 5,
	Special1 = 6,
	Special2 = 7,
	Special3 = 8,
	forceEnemyState = 9,
	grenadeExplosionProc = 10
}
public enum eSkillTreeType {Warrior, Hunter, Exorcist, Magus}
public enum eSkillType {active, passive, booster}
public enum eSocketGemType {Topaz, Amethyst, Saphir, Amber, Diamond, Ruby, Emerald, Skull}
public enum eSocketItemType {armor, shield, weapon}
public enum eSocketQuality {cracked, scratched, standard, polished, perfect}
public enum eSocketRuneType {Ihwa, Elhaz, Ehwaz, Berkano, Kenaz, Ingwaz, Isa, Hagalaz, Othala, Mannaz, Perthro, 
	Gebo, Thurisaz, Uruz, Raidho, Ansuz, Fehu, Dagaz, Wunjo, Jera, Naudiz, Sowilo, Laguz, Tiwaz}
public enum eSocketType {gem, rune}
public enum eSpawnDistance2Goal {even, near2Goal, middle,	far2Goal}
public enum eSpawnType {	playerEntry,	playerExit,	playerPortal,	playerHellgate,	playerCheckpoint,
	playerHubToD2,  playerHubToD3,  playerFromHub,  playerRevive} // spawntype of player or portal
public enum eStatsInfoType {melee, ranged, cast, misc}

/// <summary>
/// Areas the player picks targets from. The value indexes Spawn_Control.enemies, whose lists are
/// laid out by eEnemyList, so each area names the list it reads: visible the enemies on screen
/// (targetable), ranged the active ones, which ranged attacks check for line of sight.
/// </summary>
public enum eTargetAreaCat {visible = (int)eEnemyList.targetable, ranged = (int)eEnemyList.active}
/// <summary>
/// min is 0 and the default, and max is 4.
/// </summary>
public enum eTargetingWeight {min, low, med, high, max}
public enum eTierupType {
	/// <summary>
	/// As in eSkillParamType, the explicit numbers 0 to 7 survive reordering.
	/// </summary>
	playtime = 0,
	killNorm = 1,
	killChamp = 2,
	killRare = 3,
	killBoss = 4,
	damage = 5,
	openShop = 6,
	prepare = 7
}
public enum eTileEntity {none, player, enemy, trigger, npc}
public enum eTileType {none, empty, wall, obstacle}
/// <summary>
/// The ten members run from triggerVis 0 to triggerOpenClose 9.
/// </summary>
public enum eTriggerComponent {triggerVis, triggerMarker, triggerAnim, triggerAnimEnd, triggerStartObject, 
	triggerEndObject, TriggerCol, TriggerTilesCol, removableCol, triggerOpenClose }
public enum eTriggerFunction {getTriggered, showOutline, hideOutline, activatedState, showMarker, hideMarker, inactive, open, close, setTimer, resetTimer}
/// <summary>
/// TriggerClass.type is a public field of this enum on a MonoBehaviour, so Unity saves its number
/// with each trigger. Reordering these members changes what existing triggers are.
/// </summary>
public enum eTriggerType {chest, entry,	exit, door,	stash, merchant, hellgate, shrine, checkpoint, exitToHubFromD2, exitToHubFromD3, exitToD2, exitToD3, breakable, trigger, multifunctional,	doorUnique, arcadeExit, arcadeEntry, arcadeUpgrade}
/// <summary>
/// Numbers of the tutorial hints that are started by name; each indexes Game_Control.tutorial.
/// Game_Control.InitTutorialHint takes an int, so these are int constants, not enum members.
/// </summary>
public static class eTutorialHint {
	/// <summary>
	/// A const is copied into each use when compiled, so the callers pass the plain number 3.
	/// </summary>
	public const int enemyInfo = 3;
}
/// <summary>
/// Interface sounds. Game_Control.soundClip holds one entry per value, in value order; user plays
/// the clip the caller passes, has no entry and stays last.
/// </summary>
public enum eUIsoundType {windowOpen, windowClose, itemPickup, cannotCarry, bagChange, tradeSell, dismantle, countUp,
	/// <summary>
	/// windowOpen to eventMusicLoading are 0 to 14 and user is 15, so soundClip needs 15 entries.
	/// </summary>
	listScroll, skillUp, levelUp, potionDrink, buffUncast, respawn, eventMusicLoading, user}
/// <summary>
/// Interface speakers: Game_Control creates one AudioSource per value, at the index equal to the
/// value. music and musicEvent loop and crossfade.
/// </summary>
public enum eUIspeakerType {musicEvent, music, ambient, window, select, item, effect, speak, buff, unique, skillBoost}
/// <summary>
/// Weapon kinds in the order of the per-weapon groups of eCompType (axe, mace, sword, spear, bow,
/// xbow), then the kinds without such a group; all comes last and stands for any kind.
/// </summary>
public enum eWeaponType {axe, mace, sword, spear, bow, xbow, dagger, staff, scepter, all}
/// <summary>
/// The attribute an item's weight leans on; undefined is the default for items and affixes that
/// have none.
/// </summary>
public enum eWeightClass {undefined, strength, dexterity, mix}
