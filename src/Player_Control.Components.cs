using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's component types, its set-up (Initialize), the per-frame state machine (Update) that
/// drives the states of the other parts, grid walking on an A* path, power-ups and the component
/// accessors.
/// </summary>
public partial class Player_Control : MonoBehaviour
{
	#region Nested types
	/// <summary>
	/// One entry of the hero's component table: value and value2 are the x and y of getComp.
	/// </summary>
	[Serializable]
	public class ComponentClass {
		public eCompType type;
		public int value;
		public int value2;
	}

	/// <summary>
	/// Behaviour: the current state, target and the auto-fight and auto-heal options.
	/// </summary>
	[Serializable]
	public class AIComponent {
		public ePlayerState state;
		public eAttackMode attackMode;
		public bool dead;
		public bool sleep;
		public bool spawnAfterDeath;
		[Header("Targets")]
		public Enemy_Control targetEnemy;
		public Enemy_Control nextTargetEnemy;
		public bool haveNextTargetEnemy;
		public TriggerClass targetTrigger;
		public NPC targetNPC;
		public Vector2Int portalPos;
		public bool hasQueuedTarget;
		[Header("Attack")]
		public bool attackStarted;
		public bool attackEnding;
		public bool waitForSound;
		public bool currentAttackIsAutoAttack;
		public int currentAttackButtonID;
		public float meleeRange;
		public float attackRange;
		public float pierceChance;
		public float splinterCount;
		public float splinterDamage;
		public float splinterRange;
		public bool hasShield;
		[Header("Skill")]
		public float skillDuration;
		public float skillStartTime;
		public Vector3 skillLookAtPos;
		[Header("Auto fight and heal")]
		public bool autoFight;
		public bool autoFightModeOn;
		public float autofightStyle;
		/// <summary>
		/// Distance within which a visible enemy starts auto-fight when autoFightModeOn is set.
		/// </summary>
		public float agroRange;
		public bool autoHealActive;
		public float autoHealPercent;
		public bool autoOpenChests;
		public bool autoOpenShrines;
	}

	/// <summary>
	/// Attack values of one attack mode (index by eAttackMode). speed is the time one attack takes.
	/// </summary>
	[Serializable]
	public class AttackComponent {
		public bool weapon;
		public bool twoHand;
		public eWeaponType weaponType;
		public float damMin;
		public float damMax;
		public float strDamBonus;
		public float dexDamBonus;
		public float range;
		public float speed;
		public float startTime;
		public float rating;
		public float damFire;
		public float damFireMax;
		public float damIce;
		public float damIceMax;
		public float damPoison;
		public float damLightning;
		public float damLightningMax;
		public float damMagic;
		public float chanceBleeding;
		public float critChance;
		public float critDamage;
		public float stunChance;
		public float knockBack;
		public float lifeLeech;
		public float splinterChance;
	}

	/// <summary>
	/// Cast values: force and rating, and the time one cast takes (speed).
	/// </summary>
	[Serializable]
	public class CastComponent {
		public bool equiped;
		public float force;
		public float psiForceBonus;
		public float attackRating;
		public float speed;
		public float startTime;
		public float critChance;
		public float critDamage;
		public float stunChance;
		public float knockBack;
	}

	/// <summary>
	/// Defense values; the dec/reflect values are percents.
	/// </summary>
	[Serializable]
	public class DefenseComponent {
		public float rating;
		public float blockChance;
		public float blockDelay;
		public float hitRecoveryDuration;
		public float hitRecoveryDelay;
		public float hitRecoveryLastTime;
		public float damReflectTotal;
		public float damReflectMelee;
		public float damReflectRanged;
		public float damDecTotal;
		public float damDecMelee;
		public float damDecRanged;
		public float attackRateDecTotal;
		public float attackRateDecMelee;
		public float attackRateDecRanged;
		public float targetDefenseDecTotal;
		public float targetDefenseDecMelee;
		public float targetDefenseDecRanged;
	}

	/// <summary>
	/// One running damage over time: damage is spread over duration from startTime.
	/// </summary>
	[Serializable]
	public class DoTClass {
		public eDamageType type;
		public float damage;
		public float duration;
		public float startTime;
	}

	/// <summary>
	/// The force shield bubble; absorb values and reflect are fractions.
	/// </summary>
	[Serializable]
	public class ForceShield {
		public GameObject bubble;
		public Material matFX;
		public AudioSource audioSource;
		public AudioClip startClip;
		public AudioClip endClip;
		public float life;
		public float lifeMax;
		public float absorbPoison;
		public float absorbFire;
		public float absorbIce;
		public float absorbLightning;
		public float absorbMagic;
		public float reflect;
	}

	/// <summary>
	/// Grid movement: the tile the hero stands on, the path still to walk (next tile first), the
	/// direction of the current step and the sector.
	/// </summary>
	[Serializable]
	public class Movement {
		public float speed;
		public Vector2Int tile;
		public List<Vector2Int> path;
		public Vector2 step;
		public int sectorNow;
		public int sectorLast;
	}

	/// <summary>
	/// The health potion: life is the reserve, one sip is lifeMax / pullSize.
	/// </summary>
	[Serializable]
	public class Potion {
		public bool equiped;
		public float life;
		public float lifeMax;
		public float lifeReg;
		public float pullSize;
		public float autoRefill;
	}

	/// <summary>
	/// A power-up that may start on hit (list 0) or on strike (list 1); chance is a percent.
	/// </summary>
	[Serializable]
	public class Reaction {
		public ePowerUp powerup;
		public int chance;
		public int value;
	}

	/// <summary>
	/// Spent stat points.
	/// </summary>
	[Serializable]
	public class Stats {
		public int avaliable;
		public int str;
		public int dex;
		public int vit;
		public int spi;
	}

	/// <summary>
	/// The clips of one ePlayerSoundType (index) and the speaker that plays them.
	/// </summary>
	[Serializable]
	public struct SoundClip {
		public ePlayerSoundType soundType;
		public ePlayerSpeakerType speakerType;
		public AudioClip[] clip;
	}

	/// <summary>
	/// One AudioSource per ePlayerSpeakerType.
	/// </summary>
	private class SoundPlayer {
		public AudioSource speaker;
	}

	/// <summary>
	/// An order given while an attack was running; it is carried out when the attack ends.
	/// </summary>
	public struct strQueuedTarget {
		public eQueuedTargetType type;
		public Vector2Int pos;
		public TriggerClass trigger;
		public NPC npc;
	}

	/// <summary>
	/// A component change that is undone after duration.
	/// </summary>
	public struct structComponentOverTime {
		public eCompType type;
		public float value;
		public float duration;
		public float startTime;
	}

	/// <summary>
	/// The wild blow spin: it hits every enemy in melee range once per melee attack time.
	/// </summary>
	[Serializable]
	public struct strWildBlow {
		public bool init;
		public bool active;
		public float startTime;
		public float duration;
		public float lastAttack;
		public float damMultiplier;
		public float stunChance;
		public float knockBackChance;
		public List<Enemy_Control> target;
		public List<DamageClass> damage;
	}

	/// <summary>
	/// Controllers the hero talks to, found once in Initialize.
	/// </summary>
	private struct RemoteScript {
		public Game_Control gameControl;
		public Dungeon_Control dungeonControl;
		public Spawn_Control spawnControl;
		public EventControl eventControl;
		public Grenade_Control grenadeControl;
		public Input_Control inputControl;
		public GUI_Inventory inventoryControl;
		public item_control itemControl;
		public missileControl missControl;
		public GUI_shop shopControl;
		public Skillbutton_Control skillButtonControl;
		public GUI_Skilltree skillTreeControl;
		public GUI_target targetControl;
		public Trigger_Manager triggerControl;
	}
	#endregion

	private static readonly string[] eDamageTypeNames = Enum.GetNames(typeof(eDamageType));
	private static readonly string[] eCompTypeNames = Enum.GetNames(typeof(eCompType));
	private static readonly string[] eAttackModeNames = Enum.GetNames(typeof(eAttackMode));
	private static readonly string[] ePlayerSpeakerTypeNames = Enum.GetNames(typeof(ePlayerSpeakerType));
	private static readonly string[] eTargetingWeightNames = Enum.GetNames(typeof(eTargetingWeight));

	private static readonly Comparison<Enemy_Control> aiLowLifeSortType = CompareAILowLife;
	private static readonly Comparison<Enemy_Control> aiWeightSortType = CompareAIWeight;

	// Weapon clips per attack mode (index by eAttackMode): what updateAttackSound puts into the
	// weapon, impact and block sound slots. Slot 0 (fist) keeps the hero's own clips.
	private AudioClip[][] sfxAttackSlot;
	private AudioClip[][] sfxImpactSlot;
	private AudioClip[][] sfxBlockSlot;
	// The enemy the running attack was aimed at: the hero keeps hitting it after the attack.
	private Enemy_Control attackTarget;
	// The tile a plain walk goes to.
	private Vector2Int walkGoal;
	// Auto-fight does not look for a target again before this time after a failed chase.
	private float autoFightRetryTime;

	#region Initialize
	/// <summary>
	/// Sets a newly spawned hero up at level lvl: finds the controllers, sizes the component
	/// tables by their enums, creates the speakers, finds the HUD bars and computes the stats. The
	/// hero starts on full life, unarmed, in the observe state, in the sector it stands in.
	/// </summary>
	public void Initialize(int lvl) {
		remote.gameControl = FindObjectOfType<Game_Control>();
		remote.dungeonControl = FindObjectOfType<Dungeon_Control>();
		remote.spawnControl = FindObjectOfType<Spawn_Control>();
		remote.eventControl = FindObjectOfType<EventControl>();
		remote.grenadeControl = FindObjectOfType<Grenade_Control>();
		remote.inputControl = FindObjectOfType<Input_Control>();
		remote.inventoryControl = FindObjectOfType<GUI_Inventory>();
		remote.itemControl = FindObjectOfType<item_control>();
		remote.missControl = FindObjectOfType<missileControl>();
		remote.shopControl = FindObjectOfType<GUI_shop>();
		remote.skillButtonControl = FindObjectOfType<Skillbutton_Control>();
		remote.skillTreeControl = FindObjectOfType<GUI_Skilltree>();
		remote.targetControl = FindObjectOfType<GUI_target>();
		remote.triggerControl = FindObjectOfType<Trigger_Manager>();

		//level, experience and points
		this.lvl = lvl;
		exp = init.experience[lvl - 1];
		statPoints = new Stats();
		statPoints.avaliable = (lvl - 1) * init.statPointPerLevel;
		skillPointsAvaliable = (lvl - 1) * init.skillPointPerLevel;
		skillPointsUsed = 0;

		//components, one per eCompType
		component = new ComponentClass[eCompTypeNames.Length];
		for (int i = 0; i < component.Length; i++) {
			component[i] = new ComponentClass();
			component[i].type = (eCompType)i;
		}

		//attack, one per eAttackMode; without a weapon every slot has fist range and speed
		attack = new AttackComponent[eAttackModeNames.Length];
		attEquip = new AttackComponent[eAttackModeNames.Length];
		for (int i = 0; i < attack.Length; i++) {
			attack[i] = new AttackComponent();
			attEquip[i] = new AttackComponent();
			attEquip[i].range = init.attackRangeFist;
			attEquip[i].speed = init.attackSpeedFist;
		}
		cast = new CastComponent();
		castEquip = new CastComponent();
		defense = new DefenseComponent();
		defEquip = new DefenseComponent();
		userAttackList = new List<UserAttack>();

		//potion: an empty flask until a potion is equipped
		potion = new Potion();
		potion.lifeMax = 1;
		potion.pullSize = 1;

		//over time lists, reactions (0: on hit, 1: on strike)
		DoT = new List<DoTClass>();
		CoT = new List<structComponentOverTime>();
		reactions = new List<Reaction>[2];
		for (int i = 0; i < reactions.Length; i++) {
			reactions[i] = new List<Reaction>();
		}
		powerUp.components = new List<PowerUpClass.structComponent>();
		powerUp.active = false;
		powerUp.ending = false;
		wildblow.init = false;
		wildblow.active = false;
		wildblow.target = new List<Enemy_Control>();
		wildblow.damage = new List<DamageClass>();
		dotInterval = init.dotInterval;
		lastDotTime = Time.time;
		lifeRegInterval = 0.5f;
		lifeRegIntervalLastTime = Time.time;

		//auto targeting weights: min 0 ... max 1
		targetWeightDirection = new float[eTargetingWeightNames.Length];
		targetWeightDistance = new float[eTargetingWeightNames.Length];
		for (int i = 0; i < eTargetingWeightNames.Length; i++) {
			targetWeightDirection[i] = (float)i / (float)(eTargetingWeightNames.Length - 1);
			targetWeightDistance[i] = (float)i / (float)(eTargetingWeightNames.Length - 1);
		}

		//behaviour
		AI.state = ePlayerState.observe;
		AI.attackMode = eAttackMode.auto;
		AI.dead = false;
		AI.sleep = false;
		AI.spawnAfterDeath = false;
		AI.targetEnemy = null;
		AI.nextTargetEnemy = null;
		AI.haveNextTargetEnemy = false;
		AI.hasQueuedTarget = false;
		AI.attackStarted = false;
		AI.attackEnding = false;
		AI.autoFight = false;
		AI.currentAttackButtonID = -1;
		AI.currentAttackIsAutoAttack = true;
		AI.meleeRange = init.attackRangeFist;
		AI.attackRange = init.attackRangeFist;
		AI.hasShield = false;

		//speakers, one per ePlayerSpeakerType; the loop speaker repeats its clip
		soundPlayer = new SoundPlayer[ePlayerSpeakerTypeNames.Length];
		for (int i = 0; i < soundPlayer.Length; i++) {
			soundPlayer[i] = new SoundPlayer();
			soundPlayer[i].speaker = gameObject.AddComponent<AudioSource>();
			soundPlayer[i].speaker.outputAudioMixerGroup = remote.gameControl.mixerGame;
			soundPlayer[i].speaker.playOnAwake = false;
			soundPlayer[i].speaker.spatialBlend = 0f;
			soundPlayer[i].speaker.loop = ((ePlayerSpeakerType)i == ePlayerSpeakerType.loop);
		}
		powerUpAudioSource = gameObject.AddComponent<AudioSource>();
		powerUpAudioSource.outputAudioMixerGroup = remote.gameControl.mixerGame;
		powerUpAudioSource.playOnAwake = false;
		//weapon sounds: every attack mode starts with the hero's own (fist) clips
		sfxAttackSlot = new AudioClip[eAttackModeNames.Length][];
		sfxImpactSlot = new AudioClip[eAttackModeNames.Length][];
		sfxBlockSlot = new AudioClip[eAttackModeNames.Length][];
		for (int i = 0; i < eAttackModeNames.Length; i++) {
			sfxAttackSlot[i] = soundClip[(int)ePlayerSoundType.weapon].clip;
			sfxImpactSlot[i] = soundClip[(int)ePlayerSoundType.impact].clip;
			sfxBlockSlot[i] = soundClip[(int)ePlayerSoundType.block].clip;
		}

		//force shield: off
		forceShield.audioSource = gameObject.AddComponent<AudioSource>();
		forceShield.audioSource.outputAudioMixerGroup = remote.gameControl.mixerGame;
		forceShield.audioSource.playOnAwake = false;
		forceShield.startClip = forceShieldStartClip;
		forceShield.endClip = forceShieldEndClip;
		forceShield.matFX = forceShield.bubble.GetComponent<Renderer>().material;
		forceShield.life = 0;
		forceShield.lifeMax = 0;
		forceShield.bubble.SetActive(false);

		//HUD bars of the scene
		lifeMat = GameObject.Find("lifeBar").GetComponent<Renderer>().material;
		xpBarMaterial = GameObject.Find("xpBar").GetComponent<Renderer>().material;
		deathScreen = GameObject.Find("deathScreen").GetComponent<Renderer>();
		goFlaskFx = GameObject.Find("flaskFx");
		goFlaskBg = GameObject.Find("flaskBg");
		flaskFxMaterial = goFlaskFx.GetComponent<Renderer>().material;
		goFlaskFx.SetActive(false);
		goFlaskBg.SetActive(false);

		//body: no weapon drawn, no effects
		meshWildBlow.SetActive(false);
		moveFX.SetActive(false);
		lifebarColor = new Color(1, 0, 0, 1);
		animator.SetFloat("attackMode", 0);
		animator.SetFloat("idleWalkFactor", 0);

		//grid position and sector
		movement = new Movement();
		movement.path = new List<Vector2Int>();
		movement.tile = Dungeon_Control.Pos2Tile(transform.position);
		movement.sectorNow = remote.dungeonControl.activeTileMap[movement.tile.x, movement.tile.y].sector;
		movement.sectorLast = movement.sectorNow;
		transform.parent = remote.dungeonControl.activeSectors[movement.sectorNow].LOGIC.transform;

		UpdateStats();
		life = lifeMax;
		UpdateXPBar();
		updatePotionBar();
		UpdateLifeBar();
		UpdateDeathScreen();
	}
	#endregion

	#region Components
	/// <summary>
	/// Returns value (x) and value2 (y) of the component of that type, or zero when the table has
	/// none.
	/// </summary>
	public Vector2 getComp(ComponentClass[] component, eCompType type) {
		for (int i = 0; i < component.Length; i++) {
			if (component[i].type == type) {
				return new Vector2(component[i].value, component[i].value2);
			}
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Overwrites value and value2 of the component of that type.
	/// </summary>
	public void setComp(ComponentClass[] component, eCompType type, int value, int value2) {
		for (int i = 0; i < component.Length; i++) {
			if (component[i].type == type) {
				component[i].value = value;
				component[i].value2 = value2;
				return;
			}
		}
	}

	/// <summary>
	/// Returns value (x) and value2 (y) of an item component, or zero when the item has none.
	/// </summary>
	public Vector2Int getItemComp(List<ItemComponent> component, eItemCompType type) {
		for (int i = 0; i < component.Count; i++) {
			if (component[i].type == type) {
				return new Vector2Int(component[i].value, component[i].value2);
			}
		}
		return new Vector2Int(0, 0);
	}

	/// <summary>
	/// Undoes every running component-over-time change.
	/// </summary>
	public void ClearCoT() {
		for (int i = CoT.Count - 1; i >= 0; i--) {
			RemoveComponentOverTime(i);
		}
	}
	#endregion

	#region Power-ups
	/// <summary>
	/// Starts a power-up for duration seconds. values are added to the components that
	/// PowerUpComponents lists for the type, in that order, and taken off again by EndPowerUp. A
	/// force shield is not timed: its values are life, poison, fire, ice, lightning and magic
	/// absorption of the shield. A running power-up is ended first.
	/// </summary>
	public void StartPowerUp(ePowerUp type, float duration, float[] values) {
		if (type == ePowerUp.forceShield) {
			InitForceShield(values[0], values[1], values[2], values[3], values[4], values[5], 0f);
			return;
		}
		EndPowerUp();
		eCompType[] types = PowerUpComponents(type);
		powerUp.components.Clear();
		for (int i = 0; i < types.Length; i++) {
			int value = (int)values[i];
			powerUp.components.Add(new PowerUpClass.structComponent(types[i], value));
			setComp(component, types[i], (int)getComp(component, types[i]).x + value, (int)getComp(component, types[i]).y + value);
		}
		powerUp.type = type;
		powerUp.startTime = Time.time;
		powerUp.duration = duration;
		powerUp.active = true;
		powerUp.ending = false;
		UpdateStats();
	}

	/// <summary>
	/// Ends the running power-up and takes its component values off again.
	/// </summary>
	public void EndPowerUp() {
		if (!powerUp.active) {
			return;
		}
		powerUp.active = false;
		powerUp.ending = false;
		foreach (PowerUpClass.structComponent c in powerUp.components) {
			setComp(component, c.type, (int)(getComp(component, c.type).x - c.value), (int)(getComp(component, c.type).y - c.value));
		}
		powerUp.components.Clear();
		UpdateStats();
		if (powerUp.type == ePowerUp.stats) {
			remote.inventoryControl.CheckEquipRequirements();
		}
	}

	/// <summary>
	/// The components a timed power-up raises, in the order of CheckReaction's values.
	/// </summary>
	private static eCompType[] PowerUpComponents(ePowerUp type) {
		switch (type) {
			case ePowerUp.resist:
				return new eCompType[] {eCompType.resistFire, eCompType.resistIce, eCompType.poisonCure, eCompType.resistLightning};
			case ePowerUp.attack:
				return new eCompType[] {eCompType.damageTotal, eCompType.critChTotal, eCompType.attackTotal, eCompType.critDmTotal, eCompType.attackRatingAdd};
			case ePowerUp.defend:
				return new eCompType[] {eCompType.defense, eCompType.blockChance, eCompType.tarDamDecTotal, eCompType.hitRecovery, eCompType.tarDamRefTotal};
			case ePowerUp.stats:
				return new eCompType[] {eCompType.statStrength, eCompType.statDexterity, eCompType.statVitality, eCompType.statSpirituality};
			case ePowerUp.speed:
				return new eCompType[] {eCompType.walkSpeed};
			case ePowerUp.heal:
				return new eCompType[] {eCompType.lifeReg, eCompType.lDrainTotal, eCompType.potionRegPerHit};
		}
		return new eCompType[0];
	}

	private void CheckPowerUp() {
		if (powerUp.active && Time.time - powerUp.startTime > powerUp.duration) {
			EndPowerUp();
			remote.gameControl.SfxPlay(eUIsoundType.buffUncast, eUIspeakerType.ambient);
		}
	}
	#endregion

	#region Targets
	/// <summary>
	/// Drops the target, the next target, the queued order and the user attacks, and stops
	/// attacking.
	/// </summary>
	public void ClearTarget() {
		if (AI.targetEnemy != null) {
			AI.targetEnemy.Select(false);
		}
		if (AI.nextTargetEnemy != null) {
			AI.nextTargetEnemy.Select(false);
		}
		AI.targetEnemy = null;
		AI.nextTargetEnemy = null;
		AI.haveNextTargetEnemy = false;
		AI.hasQueuedTarget = false;
		AI.autoFight = false;
		AI.attackStarted = false;
		AI.attackEnding = false;
		attackTarget = null;
		RemoveUserAttack(true);
		remote.targetControl.InitEnemyInfo(null);
		if (AI.state != ePlayerState.skill) {
			InitObserveState();
		}
	}

	/// <summary>
	/// Sorts by life, lowest first.
	/// </summary>
	public void sortAiLowLife(List<Enemy_Control> meleeRangeTargets) {
		meleeRangeTargets.Sort(aiLowLifeSortType);
	}

	/// <summary>
	/// Sorts by sortWeight, smallest first.
	/// </summary>
	public void sortAiWeight(List<Enemy_Control> meleeRangeTargets) {
		meleeRangeTargets.Sort(aiWeightSortType);
	}

	private static int CompareAILowLife(Enemy_Control a, Enemy_Control b) {
		return a.life.CompareTo(b.life);
	}

	private static int CompareAIWeight(Enemy_Control a, Enemy_Control b) {
		return a.sortWeight.CompareTo(b.sortWeight);
	}
	#endregion

	#region Sounds
	/// <summary>
	/// Puts the weapon, impact and block clips of the given attack mode into the sound slots.
	/// </summary>
	public void updateAttackSound(int attackMode) {
		soundClip[(int)ePlayerSoundType.weapon].clip = sfxAttackSlot[attackMode];
		soundClip[(int)ePlayerSoundType.impact].clip = sfxImpactSlot[attackMode];
		soundClip[(int)ePlayerSoundType.block].clip = sfxBlockSlot[attackMode];
	}

	/// <summary>
	/// Keeps the clips of a newly equipped weapon for its attack mode (1 melee, 2 ranged).
	/// </summary>
	public void updateItemSound(ItemClass newItem, int slot) {
		sfxAttackSlot[slot] = newItem.sfxAttack;
		sfxImpactSlot[slot] = newItem.sfxImpact;
		sfxBlockSlot[slot] = newItem.sfxBlock;
	}
	#endregion

	#region Movement
	/// <summary>
	/// Walks to an empty tile.
	/// </summary>
	public void initWalk(Vector2Int pos) {
		walkGoal = pos;
		if (StartPath(pos)) {
			AI.state = ePlayerState.walk;
		}
		else {
			InitObserveState();
		}
	}

	/// <summary>
	/// Chases the target enemy until it is in reach of the attack mode.
	/// </summary>
	public void initFollow() {
		if (AI.targetEnemy == null || !AI.targetEnemy.AI.isAlive) {
			InitObserveState();
			return;
		}
		if (StartPath(Dungeon_Control.Pos2Tile(AI.targetEnemy.transform.position))) {
			AI.state = ePlayerState.following;
		}
		else {
			// no way to the enemy: wait a moment before auto-fight tries again
			autoFightRetryTime = Time.time + 1f;
			InitObserveState();
		}
	}

	/// <summary>
	/// Walks to the best tile of the target trigger and uses it on arrival.
	/// </summary>
	public void initGotoTrigger() {
		if (StartPath(AI.targetTrigger.bestPos)) {
			AI.state = ePlayerState.gotoTrigger;
		}
		else {
			InitObserveState();
		}
	}

	/// <summary>
	/// Walks to an empty tile next to the target NPC.
	/// </summary>
	public void initGotoNPC() {
		Vector2Int talkPos = getNpcTalkPos(AI.targetNPC.transform.position);
		if (talkPos != new Vector2Int(0, 0) && StartPath(talkPos)) {
			walkGoal = talkPos;
			AI.state = ePlayerState.gotoNPC;
		}
		else {
			InitObserveState();
		}
	}

	/// <summary>
	/// A* on the tile grid from the hero's tile to goal: the tiles to walk, next one first, goal
	/// last. Steps go to the eight neighbours; a diagonal step needs both tiles beside it free.
	/// Every tile but the goal must be empty (the goal may hold an enemy, trigger or NPC). Empty
	/// when there is no way or the hero stands on goal.
	/// </summary>
	public List<Vector2Int> GetNewPath(Vector2Int goal) {
		List<Vector2Int> path = new List<Vector2Int>();
		TileClass[,] map = remote.dungeonControl.activeTileMap;
		int width = map.GetLength(0);
		int height = map.GetLength(1);
		Vector2Int start = movement.tile;
		if (goal.x < 0 || goal.y < 0 || goal.x >= width || goal.y >= height || goal == start) {
			return path;
		}
		NodeClass[,] nodes = new NodeClass[width, height];
		bool[,] closed = new bool[width, height];
		List<NodeClass> open = new List<NodeClass>();
		NodeClass first = new NodeClass();
		first.pos = start;
		first.posPar = start;
		first.G = 0;
		first.H = PathHeuristic(start, goal);
		first.F = first.G + first.H;
		nodes[start.x, start.y] = first;
		open.Add(first);
		while (open.Count > 0) {
			//cheapest open node
			int best = 0;
			for (int i = 1; i < open.Count; i++) {
				if (NodeClass.CompareNodeF(open[i], open[best]) < 0) {
					best = i;
				}
			}
			NodeClass cur = open[best];
			open.RemoveAt(best);
			if (cur.pos == goal) {
				Vector2Int p = cur.pos;
				while (p != start) {
					path.Insert(0, p);
					p = nodes[p.x, p.y].posPar;
				}
				return path;
			}
			closed[cur.pos.x, cur.pos.y] = true;
			for (int x = -1; x < 2; x++) {
				for (int y = -1; y < 2; y++) {
					if (x == 0 && y == 0) {
						continue;
					}
					Vector2Int n = new Vector2Int(cur.pos.x + x, cur.pos.y + y);
					if (n.x < 0 || n.y < 0 || n.x >= width || n.y >= height || closed[n.x, n.y]) {
						continue;
					}
					if (n != goal && !remote.dungeonControl.TileIsEmpty(n)) {
						continue;
					}
					bool diagonal = (x != 0 && y != 0);
					if (diagonal) {
						if (!TileIsFree(new Vector2Int(cur.pos.x + x, cur.pos.y)) || !TileIsFree(new Vector2Int(cur.pos.x, cur.pos.y + y))) {
							continue;
						}
					}
					float g = cur.G + (diagonal ? 1.4142f : 1f);
					NodeClass node = nodes[n.x, n.y];
					if (node == null) {
						node = new NodeClass();
						node.pos = n;
						node.posPar = cur.pos;
						node.G = g;
						node.H = PathHeuristic(n, goal);
						node.F = node.G + node.H;
						nodes[n.x, n.y] = node;
						open.Add(node);
					}
					else if (g < node.G) {
						node.G = g;
						node.F = node.G + node.H;
						node.posPar = cur.pos;
					}
				}
			}
		}
		return path;
	}

	/// <summary>
	/// Octile distance: diagonal steps cost 1.4142, straight steps 1.
	/// </summary>
	private static float PathHeuristic(Vector2Int a, Vector2Int b) {
		int dx = Math.Abs(a.x - b.x);
		int dy = Math.Abs(a.y - b.y);
		return (dx + dy) + (1.4142f - 2f) * Math.Min(dx, dy);
	}

	/// <summary>
	/// A tile the hero may cut a corner past: empty, or the hero's own tile.
	/// </summary>
	private bool TileIsFree(Vector2Int tile) {
		TileClass[,] map = remote.dungeonControl.activeTileMap;
		if (tile.x < 0 || tile.y < 0 || tile.x >= map.GetLength(0) || tile.y >= map.GetLength(1)) {
			return false;
		}
		return tile == movement.tile || remote.dungeonControl.TileIsEmpty(tile);
	}

	/// <summary>
	/// Finds a path to goal and starts the first step of it. False when there is none.
	/// </summary>
	private bool StartPath(Vector2Int goal) {
		movement.path = GetNewPath(goal);
		if (movement.path.Count == 0) {
			return false;
		}
		movement.step = GetStep(transform.position, Dungeon_Control.Tile2Pos(movement.path[0]));
		FaceStep();
		animator.SetFloat("idleWalkFactor", 1);
		return true;
	}

	/// <summary>
	/// The tile the current walking state goes to.
	/// </summary>
	private Vector2Int MoveGoal() {
		switch (AI.state) {
			case ePlayerState.following:
				return Dungeon_Control.Pos2Tile(AI.targetEnemy.transform.position);
			case ePlayerState.gotoTrigger:
				return AI.targetTrigger.bestPos;
			case ePlayerState.gotoPortal:
				return AI.portalPos;
		}
		return walkGoal;
	}

	/// <summary>
	/// Moves along the path by speed per second. A next tile that got taken ends the way when it
	/// is the goal, else a new way is found. On each tile reached: marks it, checks the state's
	/// goal and steps on; a chase aims again at where the enemy stands now.
	/// </summary>
	private void UpdateMove() {
		if (AI.state == ePlayerState.following) {
			if (AI.targetEnemy == null || !AI.targetEnemy.AI.isAlive) {
				InitObserveState();
				return;
			}
			if (TargetInReach()) {
				movement.path.Clear();
				InitAttackState(AI.attackMode);
				return;
			}
		}
		if (movement.path.Count == 0) {
			ArriveAtGoal();
			return;
		}
		if (!remote.dungeonControl.TileIsEmpty(movement.path[0])) {
			if (movement.path.Count == 1) {
				//the goal itself is taken (enemy, trigger, NPC)
				ArriveAtGoal();
				return;
			}
			if (!StartPath(MoveGoal())) {
				InitObserveState();
				return;
			}
		}
		Vector3 goalPos = Dungeon_Control.Tile2Pos(movement.path[0]);
		Vector3 pos = transform.position;
		float dist = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(goalPos.x, goalPos.z));
		float stepLength = movement.speed * Time.deltaTime;
		if (stepLength < dist) {
			transform.position = pos + new Vector3(movement.step.x, 0f, movement.step.y) * stepLength;
			return;
		}
		//tile reached
		transform.position = goalPos;
		EnterTile(movement.path[0]);
		movement.path.RemoveAt(0);
		footStep();
		if (movement.path.Count == 0 || (AI.state == ePlayerState.gotoTrigger && Vector2Int.Distance(movement.tile, AI.targetTrigger.bestPos) < 2)) {
			ArriveAtGoal();
			return;
		}
		if (AI.state == ePlayerState.following) {
			if (!StartPath(MoveGoal())) {
				InitObserveState();
			}
			return;
		}
		movement.step = GetStep(transform.position, Dungeon_Control.Tile2Pos(movement.path[0]));
		FaceStep();
	}

	/// <summary>
	/// What the walking states do at the end of their way.
	/// </summary>
	private void ArriveAtGoal() {
		movement.path.Clear();
		switch (AI.state) {
			case ePlayerState.following:
				if (AI.targetEnemy != null && AI.targetEnemy.AI.isAlive && TargetInReach()) {
					InitAttackState(AI.attackMode);
				}
				else {
					InitObserveState();
				}
				break;
			case ePlayerState.gotoTrigger:
				InitObserveState();
				LookAtPosition(AI.targetTrigger.transform.position);
				if (!AI.targetTrigger.activated) {
					remote.triggerControl.ExecTrigger(AI.targetTrigger);
				}
				break;
			case ePlayerState.gotoNPC:
				InitObserveState();
				LookAtPosition(AI.targetNPC.transform.position);
				// talking to the crafter opens the crafting window
				if (AI.targetNPC.function == eNPCFunction.crafter) {
					FindObjectOfType<GUI_crafting>().EnableGUI();
				}
				// and talking to the merchant his window, as his stall does
				if (AI.targetNPC.function == eNPCFunction.merchant) {
					remote.gameControl.setGUI(eGuiMode.merchant, true);
				}
				break;
			default:
				InitObserveState();
				break;
		}
	}

	/// <summary>
	/// True when the target enemy can be attacked from here: casts and ranged attacks need it on
	/// screen, melee and fist within melee range.
	/// </summary>
	private bool TargetInReach() {
		if (userAttackList.Count > 0 && userAttackList[0].isCast) {
			return AI.targetEnemy.AI.isOnScreen;
		}
		if (AI.attackMode == eAttackMode.ranged) {
			return AI.targetEnemy.AI.isOnScreen;
		}
		return AI.targetEnemy.distanceToPlayer <= AI.meleeRange;
	}

	/// <summary>
	/// Moves the hero's mark in the tile map to tile and follows it into a new sector. A shown
	/// minimap follows the hero and clears its fog around him.
	/// </summary>
	private void EnterTile(Vector2Int tile) {
		TileClass[,] map = remote.dungeonControl.activeTileMap;
		if (map[movement.tile.x, movement.tile.y].entity == eTileEntity.player) {
			map[movement.tile.x, movement.tile.y].entity = eTileEntity.none;
		}
		movement.tile = tile;
		if (map[tile.x, tile.y].entity == eTileEntity.none) {
			map[tile.x, tile.y].entity = eTileEntity.player;
		}
		int sector = map[tile.x, tile.y].sector;
		if (sector != movement.sectorNow) {
			movement.sectorLast = movement.sectorNow;
			movement.sectorNow = sector;
			transform.parent = remote.dungeonControl.activeSectors[sector].LOGIC.transform;
			UpdateSectorVisibility();
		}
		if (remote.gameControl.gameSettings.showMinimap) {
			// the minimap takes world x and z doubled
			FindObjectOfType<MinimapControl>().UpdateMinimap(new Vector2(transform.position.x * 2, transform.position.z * 2), true);
		}
	}

	/// <summary>
	/// Shows the sectors in the PVS of the hero's sector and hides the others, taking the enemies
	/// of hidden sectors out of the active list (as the level set-up does).
	/// </summary>
	private void UpdateSectorVisibility() {
		SectorTile[] sectors = remote.dungeonControl.activeSectors;
		for (int i = 0; i < sectors.Length; i++) {
			if (sectors[i] != null) {
				bool visible = sectors[movement.sectorNow].PVS.Contains(i);
				sectors[i].ROOT.SetActive(visible);
				if (!visible) {
					foreach (Enemy_Control enemy in sectors[i].enemy) {
						remote.spawnControl.RemoveFromEnemyList(eEnemyList.active, enemy);
					}
				}
			}
		}
	}

	private void FaceStep() {
		if (movement.step.x != 0f || movement.step.y != 0f) {
			transform.rotation = Quaternion.LookRotation(new Vector3(movement.step.x, 0f, movement.step.y));
		}
	}

	private void LookAtPosition(Vector3 target) {
		Vector3 dir = target - transform.position;
		if (dir.x != 0f || dir.z != 0f) {
			transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
		}
	}
	#endregion

	#region Update
	/// <summary>
	/// Runs while the level is ready and the hero is awake and alive: damage over time,
	/// regeneration, timed components and power-ups, the wild blow, then the current state.
	/// </summary>
	void Update() {
		UpdateLifeBar();
		if (AI.sleep || AI.dead || !remote.gameControl.LevelLoadingEvent.dungeonIsReadyToPlay) {
			return;
		}
		TileClass tile = remote.dungeonControl.activeTileMap[movement.tile.x, movement.tile.y];
		if (tile.entity == eTileEntity.none) {
			tile.entity = eTileEntity.player;
		}
		GetDamageOverTime();
		if (AI.dead) {
			return;
		}
		LifeRegeneration();
		CheckComponentsOverTime();
		CheckPowerUp();
		UpdateWildBlowState();
		switch (AI.state) {
			case ePlayerState.observe:
				UpdateObserve();
				break;
			case ePlayerState.walk:
			case ePlayerState.following:
			case ePlayerState.gotoTrigger:
			case ePlayerState.gotoNPC:
			case ePlayerState.gotoPortal:
				UpdateMove();
				break;
			case ePlayerState.meleeAttack:
			case ePlayerState.rangedAttack:
			case ePlayerState.castAttack:
				UpdateAttack();
				break;
			case ePlayerState.skill:
				LookAtPosition(AI.skillLookAtPos);
				if (Time.time - AI.skillStartTime > AI.skillDuration) {
					InitObserveState();
				}
				break;
			default:
				InitObserveState();
				break;
		}
	}

	/// <summary>
	/// Idle: carries out a queued order, or with auto-fight attacks the best target; auto-fight
	/// mode switches auto-fight on when a visible enemy comes within agroRange.
	/// </summary>
	private void UpdateObserve() {
		if (AI.hasQueuedTarget) {
			AI.hasQueuedTarget = false;
			userGotoTarget(queuedTarget);
			return;
		}
		if (Time.time < autoFightRetryTime) {
			return;
		}
		if (AI.autoFightModeOn && !AI.autoFight) {
			foreach (Enemy_Control enemy in remote.spawnControl.enemies[(int)eTargetAreaCat.visible]) {
				if (enemy != null && enemy.AI.isAlive && enemy.distanceToPlayer < AI.agroRange) {
					AI.autoFight = true;
					break;
				}
			}
		}
		if (AI.autoFight) {
			if (AI.targetEnemy == null || !AI.targetEnemy.AI.isAlive) {
				AI.targetEnemy = ChooseAttacker();
			}
			if (AI.targetEnemy != null) {
				InitAttackState();
			}
			else {
				AI.autoFight = false;
			}
		}
	}

	/// <summary>
	/// An attack takes the attack mode's (or the cast's) speed in seconds: the blow lands half
	/// way, then the attack ends.
	/// </summary>
	private void UpdateAttack() {
		if (AI.targetEnemy != null && AI.targetEnemy.AI.isAlive) {
			LookAtPosition(AI.targetEnemy.transform.position);
		}
		float startTime = attack[(int)AI.attackMode].startTime;
		float speed = attack[(int)AI.attackMode].speed;
		if (AI.state == ePlayerState.castAttack) {
			startTime = cast.startTime;
			speed = cast.speed;
		}
		if (AI.waitForSound) {
			AI.waitForSound = false;
			if (AI.state == ePlayerState.meleeAttack) {
				SfxPlay(ePlayerSoundType.weapon);
			}
		}
		if (AI.attackStarted) {
			if (Time.time - startTime >= speed * 0.5f) {
				AI.attackStarted = false;
				AI.attackEnding = true;
				AttackImpact();
			}
		}
		else if (AI.attackEnding) {
			if (Time.time - startTime >= speed) {
				FinishAttack();
			}
		}
		else {
			FinishAttack();
		}
	}

	/// <summary>
	/// The moment the blow lands: melee and fist hit the target, ranged attacks launch their
	/// missile, casts throw a grenade (magic grenade, blizzard), launch a missile or hit the target.
	/// </summary>
	private void AttackImpact() {
		attackTarget = AI.targetEnemy;
		UserAttack curUA = null;
		if (userAttackList.Count > 0) {
			curUA = userAttackList[0];
		}
		switch (AI.state) {
			case ePlayerState.castAttack:
				if (curUA != null && (curUA.activeSkill == ePlayerSkillType.magicGrenade || curUA.activeSkill == ePlayerSkillType.blizzard)) {
					LaunchGrenade();
				}
				else if (curUA != null && curUA.missileFX != eMissFX.physic) {
					LaunchMissile();
				}
				else {
					HitEnemy(AI.targetEnemy, curUA);
					if (userAttackList.Count > 0 && userAttackList[0] == curUA) {
						RemoveUserAttack();
					}
				}
				break;
			case ePlayerState.rangedAttack:
				LaunchMissile();
				break;
			default:
				HitEnemy(AI.targetEnemy);
				break;
		}
	}

	/// <summary>
	/// After an attack: a pending wild blow starts, then a queued order, a next target, a queued
	/// user attack, or more blows at the same (or, with auto-fight, the current) living target.
	/// </summary>
	private void FinishAttack() {
		AI.attackStarted = false;
		AI.attackEnding = false;
		InitObserveState();
		if (wildblow.init) {
			StartWildBlow();
		}
		if (AI.dead) {
			return;
		}
		if (AI.hasQueuedTarget) {
			AI.hasQueuedTarget = false;
			userGotoTarget(queuedTarget);
			return;
		}
		if (AI.haveNextTargetEnemy) {
			if (AI.targetEnemy != null && AI.targetEnemy != AI.nextTargetEnemy) {
				AI.targetEnemy.Select(false);
			}
			AI.targetEnemy = ChooseAttacker();
			AI.haveNextTargetEnemy = false;
			AI.nextTargetEnemy = null;
			if (AI.targetEnemy != null) {
				InitAttackState();
				return;
			}
		}
		if (userAttackList.Count > 0) {
			InitAttackState(userAttackList[0].attackMode);
			return;
		}
		if (AI.targetEnemy != null && AI.targetEnemy.AI.isAlive && (AI.autoFight || AI.targetEnemy == attackTarget)) {
			InitAttackState();
		}
	}

	/// <summary>
	/// Starts a pending wild blow once no attack runs, spins while it lasts (one round per melee
	/// attack time) and stops it after its duration.
	/// </summary>
	private void UpdateWildBlowState() {
		if (wildblow.init && !wildblow.active && !AI.attackStarted && AI.state != ePlayerState.meleeAttack && AI.state != ePlayerState.rangedAttack && AI.state != ePlayerState.castAttack && AI.state != ePlayerState.skill) {
			StartWildBlow();
		}
		if (wildblow.active) {
			if (Time.time - wildblow.startTime > wildblow.duration) {
				StopWildBlow();
			}
			else if (Time.time - wildblow.lastAttack >= attack[(int)eAttackMode.melee].speed) {
				UpdateWildBlow();
			}
		}
	}
	#endregion
}
