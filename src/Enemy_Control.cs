using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "body" AI of one enemy. Spawn_Control adds it to an instantiated MonsterClass.body, fills
/// monClass, quality, lvl, xp and init, and calls Initialize. The enemy sleeps while
/// Game_Control.allEnemiesSleep is set (the whole level load) and wakes with the finishing step.
/// Awake, it keeps itself in Spawn_Control's lists (fullDetection while the player is within its
/// visible range, active while Spawn_Control lets it fight, inFight while it chases or attacks,
/// targetable while it is on screen), spots the player, follows him over the tile map and attacks
/// as its MonsterClass says. Hits of the player arrive through AttackFromPlayer, other damage
/// through GetDamage; resistances, auras, damage over time and mods over time are applied here.
/// At 0 life it dies: Spawn_Control.EnemyDied, Player_Control.EnemyDied and floorLoot.DropLoot.
/// </summary>
public class Enemy_Control : MonoBehaviour
{
	//---------------------------------------------------
	// nested components
	//---------------------------------------------------
	/// <summary>
	/// Behaviour state. isAlive goes false on death; readyToFight is set by Spawn_Control while the
	/// enemy is in the active list; doInit asks the state machine to (re)enter the current state.
	/// </summary>
	public class AIComponent
	{
		public bool			isAlive;
		public bool			readyToFight;
		public bool			doInit;
		public eEnemyState	state = eEnemyState.observe;
		public bool			blind;
		public bool			isOnScreen;
		public bool			lineOfSightToPlayer;
		public bool			selected;
		// forced states (stunned, frozen, flee, knockBack, blinded, taunt, enrage, skill ...)
		public float		stateEndTime;
		public float		lastSpotTime;
		public float		agroStartTime;
		public float		lastSkillTime;
		public bool			wasAgressive;
	}

	public class AttackComponent
	{
		public eEnemyAttackMode	mode;
		public float		damMin;
		public float		damMax;
		public float		rating;
		public float		range;
		public float		speed;			// duration of one attack
		public float		frequency;		// extra random pause between attacks
		public float		critChance;		// percent
		public float		lastTime;
		public float		impactTime;
		public bool			impactPending;
	}

	public class DefenseComponent
	{
		public float		rating;
		public float		toBlock;
		public float		baseRating;
		public float		baseToBlock;
	}

	/// <summary>
	/// The level-table stats Spawn_Control writes before Initialize; Initialize scales them by the
	/// enemy quality.
	/// </summary>
	public class InitStats
	{
		public float		lifeMax;
		public float		damMin;
		public float		damMax;
		public int			attackRating;
		public int			defense;
	}

	public class Movement
	{
		public Vector2Int		tile;
		public int				sectorNow;
		public float			speed;
		public List<Vector2Int>	path = new List<Vector2Int>();
		public bool				moving;
		public Vector3			nextPos;
		public Vector2Int		pathGoal;
		public float			lastPathTime;
	}

	/// <summary>
	/// A timed change of one enemy stat. Auras refresh their own entry instead of stacking.
	/// </summary>
	private class ModOverTime
	{
		public eEnemyMod	mod;
		public float		value;
		public float		duration;
		public float		startTime;
		public eAuraType	aura;
	}

	private class DoTClass
	{
		public eDamageType	type;
		public float		damage;		// total over the duration
		public float		duration;
		public float		startTime;
		public float		infectOther;
	}

	//---------------------------------------------------
	// public values (set by Spawn_Control, read by the player, GUI_target, missiles ...)
	//---------------------------------------------------
	public AIComponent			AI = new AIComponent();
	public AttackComponent		attack = new AttackComponent();
	public DefenseComponent		defense = new DefenseComponent();
	public InitStats			init = new InitStats();
	public Movement				movement = new Movement();

	public MonsterClass			monClass;
	public string				nameID;
	public eEnemyQualityType	quality;
	public eLootType			TCtype;
	public eAuraType			auraType;
	public int					lvl;
	public int					xp;
	public float				life;
	public float				lifeMax;
	/// <summary>
	/// Indexed by eDamageType; 0.99 and above is immunity.
	/// </summary>
	public float[]				resistance = new float[eDamageTypeNames.Length];
	/// <summary>
	/// Indexed by eSelf (poison, freeze, burn), shown by GUI_target.
	/// </summary>
	public bool[]				dotActive = new bool[eSelfNames.Length];
	public float				distanceToPlayer = 1000f;
	public float				angleToPlayer;
	public float				sortWeight;
	public bool					resurrected;
	public bool					hasMultiplier;
	public bool					isEntity;
	public string				entityID;

	//---------------------------------------------------
	// private
	//---------------------------------------------------
	private static readonly string[] eDamageTypeNames = System.Enum.GetNames(typeof(eDamageType));
	private static readonly string[] eSelfNames = System.Enum.GetNames(typeof(eSelf));
	private static readonly string[] eEnemySpeakerTypeNames = System.Enum.GetNames(typeof(eEnemySpeakerType));
	/// <summary>
	/// Dead enemies stay in the level as corpses that a resurrecting enemy can raise again.
	/// </summary>
	private static List<Enemy_Control> corpses = new List<Enemy_Control>();

	private Player_Control		playerControl;
	private missileControl		missControl;
	private Game_Control		gameControl;
	private Spawn_Control		spawnControl;
	private Dungeon_Control		dungeonControl;
	private floorLoot			lootControl;
	private Grenade_Control		grenadeControl;
	private Camera				gameCamera;
	private Animator			animator;
	private AudioSource[]		speaker;

	private List<ModOverTime>	modOverTime = new List<ModOverTime>();
	private List<DoTClass>		DoT = new List<DoTClass>();
	private float				dotInterval = 0.5f;
	private float				lastDotTime;
	private float				lastRegTime;
	private float				lastListTime;
	private float				iceEndTime;
	private float				burnEndTime;
	private bool				inDetection;
	private bool				initialized;

	private float				auraValue;
	private float				auraRange;
	private float				lastAuraTime;
	private float				immortalChance;
	private float				immortalEndTime;

	private List<MonsterClass.StateMachine>	pendingStates = new List<MonsterClass.StateMachine>();
	private List<float>			pendingStateTimes = new List<float>();

	private eEnemyList			debugList;
	private bool				debugSphere;
	private Vector3				addHeight = new Vector3(0f, 1.2f, 0f);

	//---------------------------------------------------
	// setup
	//---------------------------------------------------

	/// <summary>
	/// Called by Spawn_Control after it has set monClass, quality, lvl, xp and init. The quality
	/// scales life, damage, attack rating, defense and experience; resistances come from the
	/// monster class for the difficulty plus the difficulty bonus of Spawn_Control.
	/// </summary>
	public void Initialize(Player_Control playerControl, missileControl missControl, EnemyQualityClass enemyQuality)
	{
		this.playerControl = playerControl;
		this.missControl = missControl;
		gameControl = FindObjectOfType<Game_Control>();
		spawnControl = FindObjectOfType<Spawn_Control>();
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		lootControl = FindObjectOfType<floorLoot>();
		grenadeControl = FindObjectOfType<Grenade_Control>();
		gameCamera = gameControl.gameCam.GetComponent<Camera>();
		animator = GetComponentInChildren<Animator>();

		int diff = (int)gameControl.arcade.difficulty;

		if (string.IsNullOrEmpty(nameID))
		{
			nameID = monClass.NameID;
		}

		// stats
		lifeMax = init.lifeMax * enemyQuality.lifeMulti;
		life = lifeMax;
		attack.mode = monClass.attackMode;
		attack.damMin = init.damMin * enemyQuality.damageMulti;
		attack.damMax = init.damMax * enemyQuality.damageMulti;
		attack.rating = init.attackRating * enemyQuality.attackRatingMulti;
		attack.range = monClass.attRange;
		attack.speed = monClass.attSpeed;
		attack.frequency = monClass.attFrequency;
		attack.critChance = monClass.CtC;
		defense.baseRating = init.defense * enemyQuality.defenseMulti;
		defense.baseToBlock = monClass.toBlock;
		defense.rating = defense.baseRating;
		defense.toBlock = defense.baseToBlock;
		xp = (int)(xp * enemyQuality.experienceMulti);
		movement.speed = monClass.rushSpeed;

		// resistances: monClass.resist[damageType].strength[difficulty] plus the difficulty bonus
		for (int i = 0; i < resistance.Length; i++)
		{
			resistance[i] = 0f;
			if (monClass.resist != null && i < monClass.resist.Length && monClass.resist[i].strength != null && monClass.resist[i].strength.Length > 0)
			{
				resistance[i] = monClass.resist[i].strength[Mathf.Min(diff, monClass.resist[i].strength.Length - 1)];
			}
		}
		resistance[(int)eDamageType.physic] += spawnControl.enemyPhysResOnDiff[diff];
		resistance[(int)eDamageType.fire] += spawnControl.enemyFireResOnDiff[diff];
		resistance[(int)eDamageType.ice] += spawnControl.enemyIceResOnDiff[diff];
		resistance[(int)eDamageType.poison] += spawnControl.enemyPoisonResOnDiff[diff];

		// position on the tile map
		movement.tile = Dungeon_Control.Pos2Tile(transform.position);
		movement.sectorNow = dungeonControl.activeTileMap[movement.tile.x, movement.tile.y].sector;
		movement.path.Clear();
		movement.moving = false;

		// speakers, one per eEnemySpeakerType
		speaker = new AudioSource[eEnemySpeakerTypeNames.Length];
		for (int i = 0; i < speaker.Length; i++)
		{
			speaker[i] = gameObject.AddComponent<AudioSource>();
			gameControl.SetupAudioSource(speaker[i], eAudioMixerType.Action, true);
		}

		// arena: champions and rares carry the score multiplier
		hasMultiplier = gameControl.gameSettings.arcadeMode == eArcadeMode.arena && (quality == eEnemyQualityType.champion || quality == eEnemyQualityType.rare);

		AI.isAlive = true;
		AI.readyToFight = false;
		AI.state = eEnemyState.observe;
		AI.doInit = true;
		AI.lastSpotTime = Time.time;
		attack.lastTime = Time.time;
		lastDotTime = Time.time;
		lastRegTime = Time.time;
		lastAuraTime = Time.time;
		initialized = true;
	}

	/// <summary>
	/// Gives the enemy an aura. Every second it buffs the enemies within auraRange (itself too,
	/// except immortality) for a little longer than the tick.
	/// </summary>
	public void InitAura(eAuraType aura, float auraValue, float auraRange)
	{
		auraType = aura;
		this.auraValue = auraValue;
		this.auraRange = auraRange;
		lastAuraTime = Time.time;
	}

	/// <summary>
	/// Sorts by distance to the player, nearest first.
	/// </summary>
	public static int CompareAIDist(Enemy_Control a, Enemy_Control b)
	{
		return a.distanceToPlayer.CompareTo(b.distanceToPlayer);
	}

	/// <summary>
	/// Spawn_Control wakes an enemy of the active list (true) or puts it to sleep (false). A
	/// sleeping enemy stops where it is and goes back to observing.
	/// </summary>
	public void GetReadyToFight(bool ready)
	{
		AI.readyToFight = ready;
		if (!ready && AI.isAlive)
		{
			StopMoving();
			SetState(eEnemyState.observe);
			LeaveFight();
		}
	}

	/// <summary>
	/// Marks this enemy as the player's (next) target; Select() selects.
	/// </summary>
	public void Select(bool selected = true)
	{
		AI.selected = selected;
	}

	/// <summary>
	/// Records which of Spawn_Control's lists last touched this enemy, for the collider debug view.
	/// </summary>
	public void SetDebugSphere(eEnemyList type, bool on)
	{
		debugList = type;
		debugSphere = on;
	}

	//---------------------------------------------------
	// update
	//---------------------------------------------------

	void Update()
	{
		if (!initialized || !AI.isAlive)
			return;
		if (playerControl == null || gameControl.allEnemiesSleep || gameControl.sleepCheat)
			return;

		UpdatePlayerRelation();
		UpdateLists();
		UpdateModsOverTime();
		UpdateDamageOverTime();
		if (!AI.isAlive)
			return;
		UpdateAura();
		UpdateLifeRegeneration();

		if (hasMultiplier && AI.isOnScreen)
		{
			gameControl.AddArenaMultiplierPos(transform.position + addHeight * 1.5f);
		}

		if (!AI.readyToFight || playerControl.AI.dead)
		{
			UpdateMovement();
			return;
		}
		UpdateState();
		UpdateMovement();
	}

	/// <summary>
	/// A hidden sector (PVS) switches its enemies off; they cannot be targeted meanwhile.
	/// </summary>
	void OnDisable()
	{
		if (initialized && spawnControl != null && spawnControl.enemies != null)
		{
			spawnControl.enemies[(int)eEnemyList.targetable].Remove(this);
		}
	}

	/// <summary>
	/// Distance and angle to the player, whether the enemy is on screen (Game_Control.rectOnScreen
	/// in viewport units) and whether no wall tile stands between it and the player.
	/// </summary>
	private void UpdatePlayerRelation()
	{
		Vector3 playerPos = playerControl.transform.position;
		distanceToPlayer = Vector3.Distance(transform.position, playerPos);

		Vector3 toEnemy = transform.position - playerPos;
		toEnemy.y = 0f;
		if (distanceToPlayer > 0.001f)
		{
			angleToPlayer = Vector3.Angle(playerControl.transform.forward, toEnemy);
		}
		else
		{
			angleToPlayer = 0f;
		}
		sortWeight = distanceToPlayer * playerControl.weightDistance + angleToPlayer / 180f * playerControl.weightDirection;

		AI.isOnScreen = InViewport(gameControl.rectOnScreen);
		AI.lineOfSightToPlayer = LineOfSight(movement.tile, playerControl.movement.tile);
	}

	private bool InViewport(Rect viewRect)
	{
		Vector3 screenPos = gameCamera.WorldToScreenPoint(transform.position);
		if (screenPos.z < 0f)
			return false;
		Vector2 viewPos = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);
		return viewRect.Contains(viewPos);
	}

	/// <summary>
	/// Walks the tiles from a to b; a wall tile on the way blocks the sight.
	/// </summary>
	private bool LineOfSight(Vector2Int a, Vector2Int b)
	{
		int dx = b.x - a.x;
		int dy = b.y - a.y;
		int steps = Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy));
		for (int i = 1; i < steps; i++)
		{
			int x = a.x + Mathf.FloorToInt((float)dx * i / steps + 0.5f);
			int y = a.y + Mathf.FloorToInt((float)dy * i / steps + 0.5f);
			if (!TileInMap(new Vector2Int(x, y)) || dungeonControl.activeTileMap[x, y].type == eTileType.wall)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps the enemy in Spawn_Control's lists, five times a second: fullDetection while the
	/// player is within the visible range, active through Spawn_Control (which caps it), and the
	/// targetable list while it is on screen (Game_Control.rectTargetable in the arena).
	/// </summary>
	private void UpdateLists()
	{
		if (Time.time - lastListTime < 0.2f)
			return;
		lastListTime = Time.time;

		// arena enemies hunt the player wherever he is
		bool detect = distanceToPlayer <= monClass.AI.visibleRange || gameControl.gameSettings.arcadeMode == eArcadeMode.arena;
		if (detect)
		{
			if (!inDetection)
			{
				inDetection = true;
				spawnControl.AddToEnemyList(eEnemyList.fullDetection, this);
			}
			if (!spawnControl.enemies[(int)eEnemyList.active].Contains(this))
			{
				spawnControl.AddToEnemyList(eEnemyList.active, this);
			}
		}
		else if (inDetection)
		{
			inDetection = false;
			spawnControl.RemoveFromEnemyList(eEnemyList.fullDetection, this);
		}

		bool targetable = AI.isOnScreen;
		if (gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
		{
			targetable = InViewport(gameControl.rectTargetable);
		}
		List<Enemy_Control> targetList = spawnControl.enemies[(int)eEnemyList.targetable];
		if (targetable)
		{
			if (!targetList.Contains(this))
				targetList.Add(this);
		}
		else
		{
			targetList.Remove(this);
		}
	}

	private void EnterFight()
	{
		if (!spawnControl.enemies[(int)eEnemyList.inFight].Contains(this) && spawnControl.enemies[(int)eEnemyList.active].Contains(this))
		{
			spawnControl.AddToEnemyList(eEnemyList.inFight, this);
		}
	}

	private void LeaveFight()
	{
		spawnControl.RemoveFromEnemyList(eEnemyList.inFight, this);
	}

	//---------------------------------------------------
	// state machine
	//---------------------------------------------------

	/// <summary>
	/// Leaves a state the code or another script set (ForceState, HitEnemy, Spawn_Control) and
	/// starts the new one on the next update.
	/// </summary>
	private void SetState(eEnemyState newState, float duration = 0f)
	{
		AI.state = newState;
		AI.stateEndTime = Time.time + duration;
		AI.doInit = true;
	}

	/// <summary>
	/// Forces a state for a while (fear, knock back, stun, freeze ...). Afterwards the enemy
	/// attacks again.
	/// </summary>
	public void ForceState(eEnemyState newState, float duration)
	{
		if (!AI.isAlive)
			return;
		StopAttack();
		SetState(newState, duration);
		switch (newState)
		{
			case eEnemyState.stunned:
				ShowBuffFX(eEnemyBuffFX.stunned, duration);
				SfxPlay(eEnemySoundType.stunned);
				break;
			case eEnemyState.flee:
				ShowBuffFX(eEnemyBuffFX.flee, duration);
				break;
			case eEnemyState.blinded:
				ShowBuffFX(eEnemyBuffFX.blinded, duration);
				break;
			case eEnemyState.enrage:
				ShowBuffFX(eEnemyBuffFX.enraged, duration);
				break;
			case eEnemyState.frozen:
			case eEnemyState.freeze:
				iceEndTime = Mathf.Max(iceEndTime, Time.time + duration);
				break;
		}
	}

	private void UpdateState()
	{
		// queued states of the monster's state machine
		for (int i = pendingStates.Count - 1; i >= 0; i--)
		{
			if (Time.time >= pendingStateTimes[i])
			{
				MonsterClass.StateMachine sm = pendingStates[i];
				pendingStates.RemoveAt(i);
				pendingStateTimes.RemoveAt(i);
				if (sm.stateType == eEnemyState.enrage)
				{
					AddModOverTime(eEnemyMod.damage, 0.5f, sm.duration);
					AddModOverTime(eEnemyMod.attackSpeed, 30f, sm.duration);
				}
				ForceState(sm.stateType, sm.duration);
			}
		}

		bool doInit = AI.doInit;
		AI.doInit = false;
		switch (AI.state)
		{
			case eEnemyState.observe:
				if (doInit)
				{
					StopMoving();
					LeaveFight();
					SetAnimSpeed(0f);
				}
				if (CanSpotPlayer())
				{
					SetState(eEnemyState.goAgressive);
				}
				break;

			case eEnemyState.goAgressive:
				GoAgressive();
				break;

			case eEnemyState.rush:
			case eEnemyState.rammer:
				EnterFight();
				if (LostPlayer())
				{
					SetState(eEnemyState.observe);
					break;
				}
				if (InAttackRange())
				{
					StopMoving();
					SetState(eEnemyState.attack);
					break;
				}
				if (TryResurrect())
					break;
				FollowPlayer(AI.state == eEnemyState.rammer ? 2f : 1f);
				break;

			case eEnemyState.attack:
				EnterFight();
				if (LostPlayer())
				{
					StopAttack();
					SetState(eEnemyState.observe);
					break;
				}
				UpdateAttack();
				break;

			case eEnemyState.hit:
				if (Time.time > AI.stateEndTime)
					SetState(eEnemyState.goAgressive);
				break;

			case eEnemyState.taunt:
				if (doInit)
				{
					StopMoving();
					SfxPlay(eEnemySoundType.taunt);
				}
				LookAt(playerControl.transform.position);
				if (Time.time > AI.stateEndTime)
					SetState(eEnemyState.goAgressive);
				break;

			case eEnemyState.rushDelay:
			case eEnemyState.enrage:
			case eEnemyState.skill:
				if (doInit)
					StopMoving();
				LookAt(playerControl.transform.position);
				if (Time.time > AI.stateEndTime)
					SetState(eEnemyState.goAgressive);
				break;

			case eEnemyState.stunned:
			case eEnemyState.frozen:
			case eEnemyState.freeze:
			case eEnemyState.blinded:
				if (doInit)
				{
					StopMoving();
					SetAnimSpeed(0f);
				}
				if (Time.time > AI.stateEndTime)
					SetState(eEnemyState.goAgressive);
				break;

			case eEnemyState.flee:
				if (Time.time > AI.stateEndTime)
				{
					SetState(eEnemyState.goAgressive);
					break;
				}
				MoveAwayFromPlayer(1f);
				break;

			case eEnemyState.knockBack:
				if (doInit)
				{
					StopMoving();
					MoveAwayFromPlayer(3f);
				}
				if (Time.time > AI.stateEndTime)
					SetState(eEnemyState.goAgressive);
				break;
		}
	}

	/// <summary>
	/// The player is spotted inside the agro range at once, inside the spot range with
	/// chanceToSpot every spotInterval seconds. A blind enemy (ghost cheat) never spots him.
	/// </summary>
	private bool CanSpotPlayer()
	{
		if (AI.blind)
			return false;
		if (distanceToPlayer <= monClass.AI.agroRange + GetMod(eEnemyMod.agroRange))
			return true;
		if (Time.time - AI.lastSpotTime > monClass.AI.spotInterval)
		{
			AI.lastSpotTime = Time.time;
			if (distanceToPlayer <= monClass.AI.spotRange && AI.lineOfSightToPlayer && Random.value < monClass.AI.chanceToSpot)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The enemy gives up when the player has left its visible range and the agro duration is over
	/// (never in the arena).
	/// </summary>
	private bool LostPlayer()
	{
		if (AI.blind)
			return true;
		if (gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
			return false;
		return distanceToPlayer > monClass.AI.visibleRange && Time.time - AI.agroStartTime > monClass.AI.agroDuration;
	}

	private bool InAttackRange()
	{
		if (attack.mode == eEnemyAttackMode.none)
			return false;
		float range = attack.range + GetMod(eEnemyMod.attackRange);
		if (attack.mode == eEnemyAttackMode.melee || attack.mode == eEnemyAttackMode.rammer)
			return distanceToPlayer <= range;
		return distanceToPlayer <= range && AI.lineOfSightToPlayer;
	}

	/// <summary>
	/// First aggression alerts nearby enemies and rolls the monster's extra states; then the enemy
	/// attacks if it can reach the player, otherwise it rushes towards him.
	/// </summary>
	private void GoAgressive()
	{
		AI.agroStartTime = Time.time;
		if (!AI.wasAgressive)
		{
			AI.wasAgressive = true;
			AlertOthers(monClass.AI.alertRange, monClass.AI.alertChance);
			if (monClass.state != null)
			{
				foreach (MonsterClass.StateMachine sm in monClass.state)
				{
					if (Random.value < sm.chance)
					{
						pendingStates.Add(sm);
						pendingStateTimes.Add(Time.time + sm.delay);
					}
				}
			}
		}
		if (InAttackRange())
		{
			SetState(eEnemyState.attack);
		}
		else if (attack.mode == eEnemyAttackMode.rammer)
		{
			SetState(eEnemyState.rammer);
		}
		else
		{
			SetState(eEnemyState.rush);
		}
	}

	private void AlertOthers(float range, float chance)
	{
		foreach (Enemy_Control other in spawnControl.enemies[(int)eEnemyList.fullDetection])
		{
			if (other != null && other != this && other.AI.isAlive && other.AI.state == eEnemyState.observe)
			{
				if (Vector3.Distance(other.transform.position, transform.position) <= range && Random.value < chance)
				{
					other.SetState(eEnemyState.goAgressive);
				}
			}
		}
	}

	//---------------------------------------------------
	// attack
	//---------------------------------------------------

	private void UpdateAttack()
	{
		LookAt(playerControl.transform.position);
		if (attack.impactPending)
		{
			if (Time.time >= attack.impactTime)
			{
				attack.impactPending = false;
				AttackImpact();
			}
			return;
		}
		if (!InAttackRange())
		{
			SetState(eEnemyState.goAgressive);
			return;
		}
		// attackSpeed mods are percents: -50 makes the pause one and a half times as long
		float interval = Mathf.Max(Mathf.Max(attack.speed, 0.2f) * (1f - GetMod(eEnemyMod.attackSpeed) / 100f), 0.2f);
		if (Time.time - attack.lastTime >= interval)
		{
			attack.lastTime = Time.time + Random.Range(0f, attack.frequency);
			attack.impactTime = Time.time + Mathf.Max(attack.speed, 0.2f) * 0.5f;
			attack.impactPending = true;
			SetAnimTrigger("attack");
			SfxPlay(eEnemySoundType.attack);
		}
	}

	private void StopAttack()
	{
		attack.impactPending = false;
	}

	/// <summary>
	/// The hit lands half way through the attack. Melee needs the player still in range; ranged
	/// and spray launch missiles, grenade throws a grenade.
	/// </summary>
	private void AttackImpact()
	{
		if (playerControl.AI.dead)
			return;
		switch (attack.mode)
		{
			case eEnemyAttackMode.melee:
			case eEnemyAttackMode.rammer:
				if (distanceToPlayer <= attack.range + GetMod(eEnemyMod.attackRange) + 0.5f)
				{
					HitPlayer(GetAttackDamage());
				}
				break;
			case eEnemyAttackMode.ranged:
				LaunchMissile(0f);
				break;
			case eEnemyAttackMode.spray:
				LaunchMissile(-12f);
				LaunchMissile(0f);
				LaunchMissile(12f);
				break;
			case eEnemyAttackMode.grenade:
				float damage = (attack.damMin + attack.damMax) / 2f * (1f + GetMod(eEnemyMod.damage));
				int radius = Random.Range(monClass.grenadeEffectRadiusMin, monClass.grenadeEffectRadiusMax + 1);
				grenadeControl.launchGrenade(transform.position, playerControl.transform.position, transform.rotation, monClass.grenadeType, damage, 3f, radius, true);
				break;
		}
	}

	private void LaunchMissile(float angle)
	{
		Vector3 startPos = transform.position + addHeight;
		Vector3 dir = (playerControl.transform.position + addHeight - startPos).normalized;
		dir = Quaternion.AngleAxis(angle, Vector3.up) * dir;
		missControl.InitLaunchMissileEnemy(this, startPos, Quaternion.LookRotation(dir), GetAttackDamage(), monClass.missileFX);
	}

	/// <summary>
	/// Physical damage between damMin and damMax (damage mods add percent, a crit adds half),
	/// plus the monster's elemental damage and the elemental shares its mods give.
	/// </summary>
	public List<DamageClass> GetAttackDamage()
	{
		List<DamageClass> damageList = new List<DamageClass>();
		float phys = Random.Range(attack.damMin, attack.damMax) * (1f + GetMod(eEnemyMod.damage));
		if (Random.value * 100f < attack.critChance + GetMod(eEnemyMod.chanceToCrit))
		{
			phys *= 1.5f;
		}
		damageList.Add(new DamageClass(eDamageType.physic, phys, 0));
		AddDamage(damageList, eDamageType.fire, monClass.damFire + phys * GetMod(eEnemyMod.damFire), monClass.durFire);
		AddDamage(damageList, eDamageType.ice, monClass.damIce + phys * GetMod(eEnemyMod.damIce), monClass.durIce);
		AddDamage(damageList, eDamageType.poison, monClass.damPoison + phys * GetMod(eEnemyMod.damPoison), monClass.durPoison);
		AddDamage(damageList, eDamageType.bleeding, monClass.damBleeding + phys * GetMod(eEnemyMod.damBleeding), monClass.durBleeding);
		AddDamage(damageList, eDamageType.lightning, monClass.damLightning + phys * GetMod(eEnemyMod.damLightning), 0f);
		AddDamage(damageList, eDamageType.magic, monClass.damMagic + phys * GetMod(eEnemyMod.damMagic), monClass.durMagic);
		return damageList;
	}

	private void AddDamage(List<DamageClass> damageList, eDamageType type, float damage, float duration)
	{
		if (damage > 0f)
		{
			damageList.Add(new DamageClass(type, damage, duration));
		}
	}

	/// <summary>
	/// Rolls hit (attack rating against the player's defense and level, like the player's own
	/// roll) and block (the player's shield), then hands the damage to the player. The monster's
	/// life drain heals it by a percent of the physical damage.
	/// </summary>
	public void HitPlayer(List<DamageClass> damageList)
	{
		if (playerControl.AI.dead)
			return;
		float attackRating = attack.rating * (1f + GetMod(eEnemyMod.attackRating) / 100f);
		float rateDec = playerControl.defense.attackRateDecTotal;
		if (attack.mode == eEnemyAttackMode.melee || attack.mode == eEnemyAttackMode.rammer)
			rateDec += playerControl.defense.attackRateDecMelee;
		else
			rateDec += playerControl.defense.attackRateDecRanged;
		attackRating -= attackRating * Mathf.Clamp(rateDec, 0f, 100f) / 100f;

		float ratio = 2f * attackRating / (attackRating + playerControl.defense.rating) * lvl / (float)(lvl + playerControl.lvl);
		ratio = Mathf.Clamp(ratio, 0.05f, 0.95f);
		if (Random.value > ratio)
		{
			gameControl.InitDamageMessage(playerControl.transform.position + addHeight, new DamageClass(eDamageType.physic, 0, 0), false, true, false);
			return;
		}
		if (playerControl.AI.hasShield && Random.value * 100f < playerControl.defense.blockChance)
		{
			playerControl.SfxPlay(ePlayerSoundType.block);
			gameControl.InitDamageMessage(playerControl.transform.position + addHeight, new DamageClass(eDamageType.physic, 0, 0), false, false, true);
			return;
		}
		SfxPlay(eEnemySoundType.impact);
		float physicDam = playerControl.GetHitByEnemy(this, damageList);
		if (monClass.lifeDrain > 0f && AI.isAlive)
		{
			life = Mathf.Min(lifeMax, life + physicDam * monClass.lifeDrain / 100f);
		}
	}

	//---------------------------------------------------
	// damage taken
	//---------------------------------------------------

	/// <summary>
	/// A hit of the player (melee, missile, skill area or reflected damage). Returns x = 1 for a
	/// critical hit and y = the damage dealt after resistances. Stun, knock back and freeze chances
	/// are percents. Thorns give melee attackers part of the physical damage back.
	/// </summary>
	public Vector2 AttackFromPlayer(Player_Control player, List<DamageClass> reflectDamage, float stunChance, float knockBackChance, bool critHappened, float frozenChance = 0)
	{
		if (!AI.isAlive)
			return Vector2.zero;
		WakeUp();
		float dealt = 0f;
		float physical = 0f;
		foreach (DamageClass d in reflectDamage)
		{
			float dam = ApplyDamage(d, critHappened, false);
			dealt += dam;
			if (d.type == eDamageType.physic)
				physical += dam;
			if (!AI.isAlive)
				break;
		}

		// statistics: damage dealt by attack mode
		if (gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
		{
			if (player.AI.attackMode == eAttackMode.ranged)
			{
				gameControl.stats[gameControl.arcade.stageIndex].damageOutRanged += dealt;
				gameControl.arcade.damTotalRanged += dealt;
			}
			else
			{
				gameControl.stats[gameControl.arcade.stageIndex].damageOutMelee += dealt;
				gameControl.arcade.damTotalMelee += dealt;
			}
		}

		float thorns = GetMod(eEnemyMod.thorns);
		if (thorns > 0f && physical > 0f && player.AI.attackMode != eAttackMode.ranged && !player.AI.dead)
		{
			List<DamageClass> thornDamage = new List<DamageClass>();
			thornDamage.Add(new DamageClass(eDamageType.physic, physical * thorns / 100f, 0));
			player.GetDamage(thornDamage, eEnemyAttackMode.melee);
		}

		if (AI.isAlive)
		{
			if (Random.value * 100f < frozenChance)
			{
				ForceState(eEnemyState.frozen, 3f);
			}
			else if (Random.value * 100f < stunChance)
			{
				ForceState(eEnemyState.stunned, 1.5f);
			}
			else if (Random.value * 100f < knockBackChance)
			{
				ForceState(eEnemyState.knockBack, 0.5f);
			}
			else if (dealt > lifeMax * 0.15f && (AI.state == eEnemyState.attack || AI.state == eEnemyState.rush))
			{
				// a heavy hit makes the enemy flinch
				StopAttack();
				StopMoving();
				SetState(eEnemyState.hit, 0.3f);
				SetAnimTrigger("hit");
				SfxPlay(eEnemySoundType.hit);
			}
		}
		return new Vector2(critHappened ? 1f : 0f, dealt);
	}

	/// <summary>
	/// A hurt enemy fights back: it asks Spawn_Control for a place in the active list if it has
	/// none and turns aggressive.
	/// </summary>
	private void WakeUp()
	{
		if (!AI.readyToFight)
		{
			spawnControl.AddToEnemyList(eEnemyList.active, this);
		}
		if (AI.state == eEnemyState.observe)
		{
			SetState(eEnemyState.goAgressive);
		}
	}

	/// <summary>
	/// Damage that is not a hit of the player: novas, grenade explosions, tile effects, splinters
	/// and corpse explosions. Resistances apply unless ignoreResistance is set.
	/// </summary>
	public void GetDamage(List<DamageClass> novaDamage, bool critHappened, bool ignoreResistance)
	{
		if (!AI.isAlive)
			return;
		WakeUp();
		foreach (DamageClass d in novaDamage)
		{
			ApplyDamage(d, critHappened, ignoreResistance);
			if (!AI.isAlive)
				break;
		}
	}

	/// <summary>
	/// Resistance (plus resist mods, less the player's pierce unless immune) scales the damage.
	/// Poison and bleeding with a duration become damage over time; ice slows for its duration;
	/// fire burns. Returns the damage taken now.
	/// </summary>
	private float ApplyDamage(DamageClass d, bool critHappened, bool ignoreResistance)
	{
		if (d.scale <= 0f)
			return 0f;
		float res = 0f;
		if (!ignoreResistance)
		{
			res = resistance[(int)d.type];
			switch (d.type)
			{
				case eDamageType.fire: res += GetMod(eEnemyMod.resistFire); break;
				case eDamageType.ice: res += GetMod(eEnemyMod.resistIce); break;
				case eDamageType.lightning: res += GetMod(eEnemyMod.resistLightning); break;
				case eDamageType.poison: res += GetMod(eEnemyMod.resistPoison); break;
			}
			if (res < 0.99f)
			{
				res -= playerControl.pierceEnemyRes[(int)d.type];
			}
			res = Mathf.Min(res, 1f);
		}
		float dam = d.scale * (1f - res);
		if (d.type == eDamageType.physic)
		{
			dam -= dam * Mathf.Clamp(monClass.damDecrease, 0f, 100f) / 100f;
		}
		if (dam <= 0f)
			return 0f;

		switch (d.type)
		{
			case eDamageType.poison:
			case eDamageType.bleeding:
				if (d.duration > 0f)
				{
					AddDoT(d.type, dam, d.duration, d.infectOther);
					return 0f;
				}
				break;
			case eDamageType.ice:
				if (d.duration > 0f)
				{
					AddModOverTime(eEnemyMod.speed, -0.5f, d.duration);
					AddModOverTime(eEnemyMod.attackSpeed, -50f, d.duration);
					iceEndTime = Mathf.Max(iceEndTime, Time.time + d.duration);
				}
				break;
			case eDamageType.fire:
				burnEndTime = Mathf.Max(burnEndTime, Time.time + Mathf.Max(d.duration, 1f));
				break;
		}
		TakeLife(dam, d.type, critHappened && d.type == eDamageType.physic);
		return dam;
	}

	private void AddDoT(eDamageType type, float damage, float duration, float infectOther)
	{
		foreach (DoTClass dot in DoT)
		{
			if (dot.type == type)
			{
				if (damage > dot.damage)
					dot.damage = damage;
				if (duration > dot.duration)
					dot.duration = duration;
				if (infectOther > dot.infectOther)
					dot.infectOther = infectOther;
				dot.startTime = Time.time;
				return;
			}
		}
		DoTClass newDot = new DoTClass();
		newDot.type = type;
		newDot.damage = damage;
		newDot.duration = duration;
		newDot.startTime = Time.time;
		newDot.infectOther = infectOther;
		DoT.Add(newDot);
	}

	/// <summary>
	/// Twice a second every damage over time deals its share; poison may spread to an unpoisoned
	/// enemy close by with its infect chance per second.
	/// </summary>
	private void UpdateDamageOverTime()
	{
		dotActive[(int)eSelf.freeze] = Time.time < iceEndTime;
		dotActive[(int)eSelf.burn] = Time.time < burnEndTime;
		bool poisoned = false;
		if (DoT.Count > 0 && Time.time - lastDotTime >= dotInterval)
		{
			lastDotTime = Time.time;
			for (int i = DoT.Count - 1; i >= 0 && AI.isAlive; i--)
			{
				DoTClass dot = DoT[i];
				if (Time.time - dot.startTime > dot.duration)
				{
					DoT.RemoveAt(i);
					continue;
				}
				if (dot.type == eDamageType.poison && dot.infectOther > 0f && Random.value < dot.infectOther * dotInterval)
				{
					Infect(dot);
				}
				TakeLife(dot.damage / dot.duration * dotInterval, dot.type, false);
			}
		}
		foreach (DoTClass dot in DoT)
		{
			if (dot.type == eDamageType.poison)
				poisoned = true;
		}
		dotActive[(int)eSelf.poison] = poisoned;
	}

	private void Infect(DoTClass dot)
	{
		foreach (Enemy_Control other in spawnControl.enemies[(int)eEnemyList.fullDetection])
		{
			if (other != null && other != this && other.AI.isAlive && !other.dotActive[(int)eSelf.poison])
			{
				if (Vector3.Distance(other.transform.position, transform.position) < 2f)
				{
					float rest = dot.duration - (Time.time - dot.startTime);
					other.AddDoT(eDamageType.poison, dot.damage * rest / dot.duration, rest, dot.infectOther);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Takes life and shows the number. Immortality (an aura of a nearby enemy) may keep the enemy
	/// at 1 life instead of dying.
	/// </summary>
	private void TakeLife(float dam, eDamageType type, bool crit)
	{
		life -= dam;
		gameControl.InitDamageMessage(transform.position + addHeight, new DamageClass(type, dam, 0), crit, false, false);
		if (life <= 0f)
		{
			if (Time.time < immortalEndTime && Random.value * 100f < immortalChance)
			{
				life = 1f;
				return;
			}
			Die();
		}
	}

	private void UpdateLifeRegeneration()
	{
		if (Time.time - lastRegTime >= 1f)
		{
			float reg = (monClass.lifeReg + GetMod(eEnemyMod.lifeReg)) * (Time.time - lastRegTime);
			lastRegTime = Time.time;
			if (reg != 0f && life < lifeMax)
			{
				life = Mathf.Clamp(life + reg, 1f, lifeMax);
			}
		}
	}

	//---------------------------------------------------
	// mods over time and auras
	//---------------------------------------------------

	/// <summary>
	/// Adds a timed change: x is the value, y the duration. An aura refreshes its own entry of the
	/// same mod instead of stacking.
	/// </summary>
	public void AddModOverTime(eEnemyMod mod, float x, float y, eAuraType aura = eAuraType.none)
	{
		if (!AI.isAlive)
			return;
		if (aura != eAuraType.none)
		{
			foreach (ModOverTime m in modOverTime)
			{
				if (m.mod == mod && m.aura == aura)
				{
					m.value = x;
					m.duration = y;
					m.startTime = Time.time;
					return;
				}
			}
		}
		ModOverTime newMod = new ModOverTime();
		newMod.mod = mod;
		newMod.value = x;
		newMod.duration = y;
		newMod.startTime = Time.time;
		newMod.aura = aura;
		modOverTime.Add(newMod);
		if (mod == eEnemyMod.explodeOnDeath)
		{
			ShowBuffFX(eEnemyBuffFX.explodeOnDeath, y);
		}
	}

	private float GetMod(eEnemyMod mod)
	{
		float value = 0f;
		foreach (ModOverTime m in modOverTime)
		{
			if (m.mod == mod)
				value += m.value;
		}
		return value;
	}

	/// <summary>
	/// Drops the mods whose time is over and applies the lasting ones: defense and block, and the
	/// life a spendLife mod hands over to the player.
	/// </summary>
	private void UpdateModsOverTime()
	{
		for (int i = modOverTime.Count - 1; i >= 0; i--)
		{
			ModOverTime m = modOverTime[i];
			if (Time.time - m.startTime > m.duration)
			{
				modOverTime.RemoveAt(i);
				continue;
			}
			if (m.mod == eEnemyMod.spendLife && m.duration > 0f)
			{
				playerControl.GetLife(m.value / m.duration * Time.deltaTime);
			}
		}
		defense.rating = defense.baseRating * (1f + GetMod(eEnemyMod.defense));
		defense.toBlock = Mathf.Clamp01(defense.baseToBlock + GetMod(eEnemyMod.ctB));
	}

	/// <summary>
	/// Once a second the aura reaches the enemies within its range near the player: heal gives a
	/// fifth of its value in life, the other auras set a mod for a little more than a second
	/// (speed, damage and defense add a share; fire, ice and poison add that share of physical
	/// damage as elemental damage; thorns a percent of melee damage back; immortal a percent
	/// chance to survive a killing blow, for the others only).
	/// </summary>
	private void UpdateAura()
	{
		if (auraType == eAuraType.none || Time.time - lastAuraTime < 1f)
			return;
		lastAuraTime = Time.time;
		List<Enemy_Control> allies = new List<Enemy_Control>();
		allies.Add(this);
		foreach (Enemy_Control other in spawnControl.enemies[(int)eEnemyList.fullDetection])
		{
			if (other != null && other != this && other.AI.isAlive && Vector3.Distance(other.transform.position, transform.position) <= auraRange)
			{
				allies.Add(other);
			}
		}
		foreach (Enemy_Control ally in allies)
		{
			switch (auraType)
			{
				case eAuraType.heal:
					ally.life = Mathf.Min(ally.lifeMax, ally.life + auraValue / 5f);
					break;
				case eAuraType.speed:
					ally.AddModOverTime(eEnemyMod.speed, auraValue, 1.5f, auraType);
					ally.AddModOverTime(eEnemyMod.attackSpeed, auraValue * 100f, 1.5f, auraType);
					break;
				case eAuraType.damage:
					ally.AddModOverTime(eEnemyMod.damage, auraValue, 1.5f, auraType);
					break;
				case eAuraType.defense:
					ally.AddModOverTime(eEnemyMod.defense, auraValue, 1.5f, auraType);
					break;
				case eAuraType.fire:
					ally.AddModOverTime(eEnemyMod.damFire, auraValue, 1.5f, auraType);
					break;
				case eAuraType.ice:
					ally.AddModOverTime(eEnemyMod.damIce, auraValue, 1.5f, auraType);
					break;
				case eAuraType.poison:
					ally.AddModOverTime(eEnemyMod.damPoison, auraValue, 1.5f, auraType);
					break;
				case eAuraType.thorns:
					ally.AddModOverTime(eEnemyMod.thorns, auraValue, 1.5f, auraType);
					break;
				case eAuraType.immortal:
					if (ally != this)
					{
						ally.immortalChance = auraValue;
						ally.immortalEndTime = Time.time + 1.5f;
					}
					break;
			}
		}
	}

	private void ShowBuffFX(eEnemyBuffFX fx, float duration)
	{
		if (spawnControl.buffFX != null && (int)fx < spawnControl.buffFX.Length && spawnControl.buffFX[(int)fx] != null)
		{
			GameObject go = Instantiate(spawnControl.buffFX[(int)fx], transform.position, transform.rotation);
			go.transform.parent = transform;
			Destroy(go, duration);
		}
		if (spawnControl.buffSFX != null && (int)fx < spawnControl.buffSFX.Length && spawnControl.buffSFX[(int)fx] != null)
		{
			speaker[(int)eEnemySpeakerType.fx].clip = spawnControl.buffSFX[(int)fx];
			speaker[(int)eEnemySpeakerType.fx].Play();
		}
	}

	//---------------------------------------------------
	// death and resurrection
	//---------------------------------------------------

	/// <summary>
	/// Kills the enemy at once (cheat "kill all"); it always leaves the targetable list.
	/// </summary>
	public void Kill()
	{
		spawnControl.enemies[(int)eEnemyList.targetable].Remove(this);
		if (AI.isAlive)
		{
			life = 0f;
			Die();
		}
	}

	/// <summary>
	/// Leaves the tile, the lists and the fight, books the kill with Spawn_Control and the player,
	/// pushes the skill boost and drops the loot of its treasure class. A marked enemy explodes and
	/// hurts the enemies around it. The body stays as a corpse.
	/// </summary>
	private void Die()
	{
		if (!AI.isAlive)
			return;
		AI.isAlive = false;
		life = 0f;
		AI.selected = false;
		bool explode = GetMod(eEnemyMod.explodeOnDeath) > 0f;
		bool frozen = AI.state == eEnemyState.frozen || AI.state == eEnemyState.freeze;
		StopMoving();
		StopAttack();
		DoT.Clear();
		modOverTime.Clear();
		for (int i = 0; i < dotActive.Length; i++)
		{
			dotActive[i] = false;
		}
		iceEndTime = 0f;
		burnEndTime = 0f;
		if (TileInMap(movement.tile) && dungeonControl.activeTileMap[movement.tile.x, movement.tile.y].enemy == this)
		{
			dungeonControl.activeTileMap[movement.tile.x, movement.tile.y].enemy = null;
			dungeonControl.activeTileMap[movement.tile.x, movement.tile.y].entity = eTileEntity.none;
		}

		// lists: the targetable list first, so the player cannot choose this enemy again
		spawnControl.enemies[(int)eEnemyList.targetable].Remove(this);
		spawnControl.EnemyDied(this);
		spawnControl.RemoveFromEnemyList(eEnemyList.fullDetection, this);
		inDetection = false;
		playerControl.EnemyDied(this);
		gameControl.PushSkillBoost(quality);

		SetAnimTrigger("die");
		SfxPlay(eEnemySoundType.die);
		if (frozen && spawnControl.frozenDeadFX != null)
		{
			Destroy(Instantiate(spawnControl.frozenDeadFX, transform.position, transform.rotation), 2f);
			if (spawnControl.frozenDeadSFX != null && spawnControl.frozenDeadSFX.Length > 0)
			{
				speaker[(int)eEnemySpeakerType.fx].clip = spawnControl.frozenDeadSFX[Random.Range(0, spawnControl.frozenDeadSFX.Length)];
				speaker[(int)eEnemySpeakerType.fx].Play();
			}
		}

		lootControl.DropLoot(TCtype, lvl, transform.position);

		if (explode)
		{
			gameControl.StartParticleFX(transform.position, eParticleFX.corpseExplosion, 2f);
			List<DamageClass> blast = new List<DamageClass>();
			blast.Add(new DamageClass(eDamageType.fire, lifeMax * 0.25f, 0));
			foreach (Enemy_Control other in new List<Enemy_Control>(spawnControl.enemies[(int)eEnemyList.fullDetection]))
			{
				if (other != null && other != this && other.AI.isAlive && Vector3.Distance(other.transform.position, transform.position) < 3f)
				{
					other.GetDamage(blast, false, false);
				}
			}
		}

		if (monClass.AI.listenToOtherDied)
		{
			AlertOthers(monClass.AI.alertRange, 1f);
		}
		corpses.Add(this);
	}

	/// <summary>
	/// A resurrecting monster raises a corpse within its alert range every resurrectInterval seconds
	/// with resurrectChance.
	/// </summary>
	private bool TryResurrect()
	{
		if (monClass.skill.type != eEnemySkillType.resurrect)
			return false;
		if (Time.time - AI.lastSkillTime < monClass.skill.resurrectInterval)
			return false;
		AI.lastSkillTime = Time.time;
		if (Random.value >= monClass.skill.resurrectChance)
			return false;
		for (int i = corpses.Count - 1; i >= 0; i--)
		{
			Enemy_Control corpse = corpses[i];
			if (corpse == null)
			{
				corpses.RemoveAt(i);
				continue;
			}
			if (!corpse.AI.isAlive && corpse != this && Vector3.Distance(corpse.transform.position, transform.position) <= Mathf.Max(monClass.AI.alertRange, 3f))
			{
				if (corpse.Resurrect())
				{
					corpses.RemoveAt(i);
					SfxPlay(eEnemySoundType.skill);
					SetState(eEnemyState.skill, 1f);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Back to full life on its tile (when that tile is free) and into the fight. It counts as a
	/// new enemy of the stage again, so the stage stays clearable.
	/// </summary>
	private bool Resurrect()
	{
		TileClass tc = dungeonControl.activeTileMap[movement.tile.x, movement.tile.y];
		if (tc.entity != eTileEntity.none)
			return false;
		tc.enemy = this;
		tc.entity = eTileEntity.enemy;
		AI.isAlive = true;
		life = lifeMax;
		resurrected = true;
		AI.wasAgressive = true;
		SetAnimTrigger("resurrect");
		spawnControl.totalEnemies++;
		if (dungeonControl.activeSectors[movement.sectorNow] != null)
		{
			dungeonControl.activeSectors[movement.sectorNow].enemy.Add(this);
		}
		if (gameControl.gameSettings.arcadeMode == eArcadeMode.rush)
		{
			gameControl.stats[gameControl.arcade.stageIndex].totalEnemies[(int)quality] += 1;
		}
		SetState(eEnemyState.goAgressive);
		return true;
	}

	//---------------------------------------------------
	// movement on the tile map
	//---------------------------------------------------

	private bool TileInMap(Vector2Int t)
	{
		return t.x >= 0 && t.y >= 0 && t.x < dungeonControl.activeTileMap.GetLength(0) && t.y < dungeonControl.activeTileMap.GetLength(1);
	}

	private bool TileWalkable(Vector2Int t)
	{
		if (!TileInMap(t))
			return false;
		TileClass tc = dungeonControl.activeTileMap[t.x, t.y];
		return tc != null && tc.type == eTileType.empty && tc.entity == eTileEntity.none;
	}

	private void FollowPlayer(float speedFactor)
	{
		Vector2Int goal = playerControl.movement.tile;
		if (!movement.moving)
		{
			if (movement.path.Count == 0 || movement.pathGoal != goal || Time.time - movement.lastPathTime > 1f)
			{
				movement.path = FindPath(movement.tile, goal);
				movement.pathGoal = goal;
				movement.lastPathTime = Time.time;
			}
			if (movement.path.Count > 0)
			{
				if (!StepTo(movement.path[0], speedFactor))
				{
					// blocked by someone: find another way next time
					movement.path.Clear();
				}
				else
				{
					movement.path.RemoveAt(0);
				}
			}
		}
	}

	/// <summary>
	/// Moves one tile away from the player, the free neighbour that lies farthest from him.
	/// </summary>
	private void MoveAwayFromPlayer(float speedFactor)
	{
		if (movement.moving)
			return;
		Vector2Int best = movement.tile;
		float bestDist = Vector2Int.Distance(movement.tile, playerControl.movement.tile);
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				Vector2Int n = new Vector2Int(movement.tile.x + x, movement.tile.y + y);
				if (n != movement.tile && TileWalkable(n))
				{
					float d = Vector2Int.Distance(n, playerControl.movement.tile);
					if (d > bestDist)
					{
						bestDist = d;
						best = n;
					}
				}
			}
		}
		if (best != movement.tile)
		{
			StepTo(best, speedFactor);
		}
	}

	/// <summary>
	/// Takes the next tile at once (so no one else can) and walks there.
	/// </summary>
	private bool StepTo(Vector2Int next, float speedFactor)
	{
		if (!TileWalkable(next))
			return false;
		TileClass oldTile = dungeonControl.activeTileMap[movement.tile.x, movement.tile.y];
		if (oldTile.enemy == this)
		{
			oldTile.enemy = null;
			oldTile.entity = eTileEntity.none;
		}
		TileClass newTile = dungeonControl.activeTileMap[next.x, next.y];
		newTile.enemy = this;
		newTile.entity = eTileEntity.enemy;
		movement.tile = next;
		movement.nextPos = Dungeon_Control.Tile2Pos(next, true);
		movement.moving = true;
		moveSpeedFactor = speedFactor;
		LookAt(movement.nextPos);

		// a new sector: move to its enemy list and its LOGIC object
		int sector = newTile.sector;
		if (sector != movement.sectorNow)
		{
			SectorTile oldSector = dungeonControl.activeSectors[movement.sectorNow];
			SectorTile newSector = dungeonControl.activeSectors[sector];
			if (oldSector != null && newSector != null && oldSector.enemy.Remove(this))
			{
				newSector.enemy.Add(this);
				transform.parent = newSector.LOGIC.transform;
			}
			movement.sectorNow = sector;
		}
		return true;
	}

	private float moveSpeedFactor = 1f;

	private void UpdateMovement()
	{
		if (!movement.moving)
			return;
		float speed = movement.speed * moveSpeedFactor * Mathf.Max(0.1f, 1f + GetMod(eEnemyMod.speed));
		SetAnimSpeed(speed);
		Vector3 pos = transform.position;
		float dist = Vector3.Distance(pos, movement.nextPos);
		float step = speed * Time.deltaTime;
		if (dist <= step)
		{
			transform.position = movement.nextPos;
			movement.moving = false;
			SetAnimSpeed(0f);
		}
		else
		{
			transform.position = pos + (movement.nextPos - pos).normalized * step;
		}
	}

	private void StopMoving()
	{
		movement.path.Clear();
		if (movement.moving)
		{
			// it already holds the next tile: finish the step there
			transform.position = movement.nextPos;
			movement.moving = false;
		}
		SetAnimSpeed(0f);
	}

	private void LookAt(Vector3 target)
	{
		Vector3 dir = target - transform.position;
		dir.y = 0f;
		if (Vector3.Distance(dir, Vector3.zero) > 0.001f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
	}

	/// <summary>
	/// A* over the tile map from start towards goal (the player's tile, which itself is taken).
	/// It looks at no more than monClass.AStarDepth tiles; if the goal is not reached it returns the
	/// way to the tile that came closest.
	/// </summary>
	private List<Vector2Int> FindPath(Vector2Int start, Vector2Int goal)
	{
		List<Vector2Int> result = new List<Vector2Int>();
		if (start == goal)
			return result;
		Dictionary<Vector2Int, Vector2Int> cameFrom = new Dictionary<Vector2Int, Vector2Int>();
		Dictionary<Vector2Int, float> cost = new Dictionary<Vector2Int, float>();
		List<Vector2Int> open = new List<Vector2Int>();
		open.Add(start);
		cost[start] = 0f;
		Vector2Int best = start;
		float bestH = Vector2Int.Distance(start, goal);
		int depth = 0;
		int maxDepth = Mathf.Max(monClass.AStarDepth, 1);
		while (open.Count > 0 && depth < maxDepth)
		{
			depth++;
			int currentIndex = 0;
			float currentF = float.MaxValue;
			for (int i = 0; i < open.Count; i++)
			{
				float f = cost[open[i]] + Vector2Int.Distance(open[i], goal);
				if (f < currentF)
				{
					currentF = f;
					currentIndex = i;
				}
			}
			Vector2Int current = open[currentIndex];
			open.RemoveAt(currentIndex);
			float h = Vector2Int.Distance(current, goal);
			if (h < bestH)
			{
				bestH = h;
				best = current;
			}
			if (Mathf.Abs(current.x - goal.x) <= 1 && Mathf.Abs(current.y - goal.y) <= 1)
			{
				best = current;
				break;
			}
			for (int x = -1; x <= 1; x++)
			{
				for (int y = -1; y <= 1; y++)
				{
					if (x == 0 && y == 0)
						continue;
					Vector2Int n = new Vector2Int(current.x + x, current.y + y);
					if (!TileWalkable(n))
						continue;
					// no corner cutting past walls
					if (x != 0 && y != 0 && (!TileInMap(new Vector2Int(current.x + x, current.y)) || !TileInMap(new Vector2Int(current.x, current.y + y)) ||
						dungeonControl.activeTileMap[current.x + x, current.y].type == eTileType.wall || dungeonControl.activeTileMap[current.x, current.y + y].type == eTileType.wall))
						continue;
					float newCost = cost[current] + ((x != 0 && y != 0) ? 1.414f : 1f);
					if (!cost.ContainsKey(n) || newCost < cost[n])
					{
						cost[n] = newCost;
						cameFrom[n] = current;
						if (!open.Contains(n))
							open.Add(n);
					}
				}
			}
		}
		Vector2Int step = best;
		while (step != start)
		{
			result.Insert(0, step);
			step = cameFrom[step];
		}
		return result;
	}

	//---------------------------------------------------
	// animation and sound
	//---------------------------------------------------

	private void SetAnimTrigger(string trigger)
	{
		if (animator != null)
			animator.SetTrigger(trigger);
	}

	private void SetAnimSpeed(float speed)
	{
		if (animator != null)
			animator.SetFloat("speed", speed);
	}

	/// <summary>
	/// Plays a random clip of the monster's sound entry of that type on the entry's speaker.
	/// </summary>
	private void SfxPlay(eEnemySoundType soundType)
	{
		if (monClass.soundClip == null || speaker == null)
			return;
		foreach (MonsterClass.SoundClip sc in monClass.soundClip)
		{
			if (sc.soundType == soundType && sc.clip != null && sc.clip.Length > 0)
			{
				AudioSource source = speaker[(int)sc.speakerType];
				source.clip = sc.clip[Random.Range(0, sc.clip.Length)];
				source.Play();
				return;
			}
		}
	}
}
