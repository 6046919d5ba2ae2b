using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flies the missiles: the player's arrows and casts (InitLaunchMissilePlayer) and the shots of
/// ranged enemies (InitLaunchMissileEnemy). A player missile hits the first enemy it passes through
/// Player_Control.HitEnemy, may pierce on with its pierce chance, and a guided one (staticTargetCount)
/// jumps on to the next enemy. Arrows throw splinters (Player_Control.SplinterDamage), which land
/// here after their delay. Walls and the flight range end a missile.
/// </summary>
public class missileControl : MonoBehaviour
{
	/// <summary>
	/// A splinter of an arrow: it hits enemy with damage once Time.time reaches startTime.
	/// </summary>
	public struct strSplinter
	{
		public Enemy_Control	enemy;
		public float			damage;
		public float			startTime;
	}
	public List<strSplinter>	splinterList = new List<strSplinter>();

	public Player_Control		playerControl;
	/// <summary>
	/// Missile bodies and impact effects, indexed by eMissFX; an impact effect may be left empty.
	/// </summary>
	public GameObject[]			missileBody;
	public GameObject[]			impactFX;
	public float				missileSpeed = 18f;
	public float				hitRadius = 0.5f;
	public float				maxDistance = 25f;
	public float				staticJumpRange = 5f;

	/// <summary>
	/// An enemy shot: the missile, who shot it and what it deals.
	/// </summary>
	private class EnemyMissile
	{
		public MissileClass			missile;
		public Enemy_Control		enemy;
		public List<DamageClass>	damage;
	}

	private List<MissileClass>		missileList = new List<MissileClass>();
	private List<EnemyMissile>		enemyMissileList = new List<EnemyMissile>();
	private GameObject				missilesGO;
	private Spawn_Control			spawnControl;
	private Dungeon_Control			dungeonControl;
	private Vector3					addHeight = new Vector3(0f, 0.7f, 0f);

	public void Initialize()
	{
		spawnControl = FindObjectOfType<Spawn_Control>();
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		missilesGO = new GameObject("Missiles");
	}

	/// <summary>
	/// Removes every missile and pending splinter (a new level is loaded).
	/// </summary>
	public void CleanUp()
	{
		missileList.Clear();
		enemyMissileList.Clear();
		splinterList.Clear();
		DestroyImmediate(missilesGO);
		missilesGO = new GameObject("Missiles");
	}

	/// <summary>
	/// Launches a missile of the player. curUA is the user attack it carries (null for an auto
	/// attack); with a targetEnemy and a staticTargetCount the missile is guided and jumps on to
	/// staticTargetCount further enemies.
	/// </summary>
	public void InitLaunchMissilePlayer(Vector3 startPos, Quaternion rotation, float pierceChance, UserAttack curUA, eMissFX missFX, Enemy_Control targetEnemy = null, int staticTargetCount = 0)
	{
		MissileClass newMissile = CreateMissile(startPos, rotation, missFX);
		newMissile.userAttack = curUA;
		newMissile.pierceChance = pierceChance;
		newMissile.goalPosEnemy = targetEnemy;
		newMissile.staticTargets = staticTargetCount;
		newMissile.staticEnemies = new List<Enemy_Control>();
		newMissile.alreadyHitEnemy = new List<Enemy_Control>();
		missileList.Add(newMissile);
	}

	/// <summary>
	/// Launches the shot of a ranged enemy; it deals damage to the player when it reaches him.
	/// </summary>
	public void InitLaunchMissileEnemy(Enemy_Control enemy, Vector3 startPos, Quaternion rotation, List<DamageClass> damage, eMissFX missFX)
	{
		EnemyMissile newMissile = new EnemyMissile();
		newMissile.missile = CreateMissile(startPos, rotation, missFX);
		newMissile.missile.startPosEnemy = enemy;
		newMissile.enemy = enemy;
		newMissile.damage = damage;
		enemyMissileList.Add(newMissile);
	}

	private MissileClass CreateMissile(Vector3 startPos, Quaternion rotation, eMissFX missFX)
	{
		MissileClass newMissile = new MissileClass();
		newMissile.fx = missFX;
		newMissile.speed = missileSpeed;
		newMissile.hitRadius = hitRadius;
		newMissile.body = Instantiate(missileBody[(int)missFX], startPos, rotation);
		newMissile.body.transform.parent = missilesGO.transform;
		newMissile.audioSource = newMissile.body.GetComponent<AudioSource>();
		if (newMissile.audioSource != null)
		{
			newMissile.audioSource.Play();
		}
		newMissile.pos = Dungeon_Control.Pos2Tile(startPos);
		newMissile.oldTilePos = newMissile.pos;
		newMissile.oldPos = new Vector2(startPos.x, startPos.z);
		newMissile.traveled = 0f;
		return newMissile;
	}

	void Update()
	{
		if (playerControl == null)
			return;
		UpdatePlayerMissiles();
		UpdateEnemyMissiles();
		UpdateSplinters();
	}

	/// <summary>
	/// Moves a missile along its forward direction. It returns false when the missile ran into a
	/// wall or out of its range.
	/// </summary>
	private bool MoveMissile(MissileClass missile)
	{
		Vector3 pos = missile.body.transform.position;
		Vector3 newPos = pos + missile.body.transform.forward * missile.speed * Time.deltaTime;
		missile.body.transform.position = newPos;
		missile.traveled += Vector3.Distance(pos, newPos);
		missile.oldPos = new Vector2(pos.x, pos.z);
		missile.oldTilePos = missile.pos;
		missile.pos = Dungeon_Control.Pos2Tile(newPos);
		if (missile.traveled > maxDistance)
			return false;
		if (missile.pos.x < 0 || missile.pos.y < 0 || missile.pos.x >= dungeonControl.activeTileMap.GetLength(0) || missile.pos.y >= dungeonControl.activeTileMap.GetLength(1))
			return false;
		if (dungeonControl.activeTileMap[missile.pos.x, missile.pos.y].type == eTileType.wall)
		{
			Impact(missile);
			return false;
		}
		return true;
	}

	private float DistanceXZ(Vector3 a, Vector3 b)
	{
		return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
	}

	private void UpdatePlayerMissiles()
	{
		for (int i = missileList.Count - 1; i >= 0; i--)
		{
			MissileClass missile = missileList[i];
			// a guided missile turns towards its goal
			if (missile.goalPosEnemy != null && missile.goalPosEnemy.AI.isAlive)
			{
				Vector3 dir = missile.goalPosEnemy.transform.position + addHeight - missile.body.transform.position;
				if (Vector3.Distance(dir, Vector3.zero) > 0.01f)
				{
					missile.body.transform.rotation = Quaternion.LookRotation(dir);
				}
			}
			bool flying = MoveMissile(missile);
			if (flying)
			{
				Enemy_Control hit = null;
				// enemies near the player, and those on screen that he may shoot at from farther away
				List<Enemy_Control> candidates = new List<Enemy_Control>(spawnControl.enemies[(int)eEnemyList.fullDetection]);
				candidates.AddRange(spawnControl.enemies[(int)eEnemyList.targetable]);
				foreach (Enemy_Control enemy in candidates)
				{
					if (enemy != null && enemy.AI.isAlive && !missile.alreadyHitEnemy.Contains(enemy) && DistanceXZ(enemy.transform.position, missile.body.transform.position) <= missile.hitRadius)
					{
						hit = enemy;
						break;
					}
				}
				if (hit != null)
				{
					flying = HitEnemy(missile, hit);
				}
			}
			if (!flying)
			{
				Destroy(missile.body);
				missileList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The missile hits an enemy. A guided missile looks for its next goal near the hit enemy; any
	/// other flies on only when it pierces.
	/// </summary>
	private bool HitEnemy(MissileClass missile, Enemy_Control enemy)
	{
		missile.alreadyHitEnemy.Add(enemy);
		Impact(missile);
		playerControl.HitEnemy(enemy, missile.userAttack, missile.forceDamage, missile.forceDamageType);
		if (playerControl.AI.splinterCount > 0 && (missile.userAttack == null || !missile.userAttack.isCast))
		{
			playerControl.SplinterDamage(enemy);
		}
		if (missile.staticTargets > 0)
		{
			missile.staticTargets--;
			missile.staticEnemies.Add(enemy);
			Enemy_Control next = null;
			float nextDist = staticJumpRange;
			foreach (Enemy_Control other in spawnControl.enemies[(int)eEnemyList.fullDetection])
			{
				if (other != null && other.AI.isAlive && !missile.staticEnemies.Contains(other) && !missile.alreadyHitEnemy.Contains(other))
				{
					float dist = Vector3.Distance(other.transform.position, enemy.transform.position);
					if (dist < nextDist)
					{
						nextDist = dist;
						next = other;
					}
				}
			}
			missile.goalPosEnemy = next;
			missile.traveled = 0f;
			return next != null;
		}
		return Random.value < missile.pierceChance;
	}

	private void UpdateEnemyMissiles()
	{
		for (int i = enemyMissileList.Count - 1; i >= 0; i--)
		{
			EnemyMissile enemyMissile = enemyMissileList[i];
			bool flying = MoveMissile(enemyMissile.missile);
			if (flying && !playerControl.AI.dead && DistanceXZ(playerControl.transform.position, enemyMissile.missile.body.transform.position) <= enemyMissile.missile.hitRadius)
			{
				Impact(enemyMissile.missile);
				if (enemyMissile.enemy != null)
				{
					enemyMissile.enemy.HitPlayer(enemyMissile.damage);
				}
				else
				{
					playerControl.GetDamage(enemyMissile.damage, eEnemyAttackMode.ranged);
				}
				flying = false;
			}
			if (!flying)
			{
				Destroy(enemyMissile.missile.body);
				enemyMissileList.RemoveAt(i);
			}
		}
	}

	private void UpdateSplinters()
	{
		for (int i = splinterList.Count - 1; i >= 0; i--)
		{
			if (Time.time >= splinterList[i].startTime)
			{
				strSplinter splinter = splinterList[i];
				splinterList.RemoveAt(i);
				if (splinter.enemy != null && splinter.enemy.AI.isAlive)
				{
					List<DamageClass> damage = new List<DamageClass>();
					damage.Add(new DamageClass(eDamageType.physic, splinter.damage, 0));
					splinter.enemy.GetDamage(damage, false, false);
				}
			}
		}
	}

	private void Impact(MissileClass missile)
	{
		if (impactFX != null && (int)missile.fx < impactFX.Length && impactFX[(int)missile.fx] != null)
		{
			Destroy(Instantiate(impactFX[(int)missile.fx], missile.body.transform.position, Quaternion.identity), 1f);
		}
	}
}
