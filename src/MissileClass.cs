/*
 * Runtime state of one missile in flight: the attack it carries, its body and audio, speed and
 * distance traveled, tile and position history, hit radius, and lists of enemies already affected
 * by static chaining or grenade hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileClass {
	public UserAttack userAttack;
	public GameObject body;
	public float speed;
	public float staticStartTime;
	public float staticDuration;
	public int staticTargets;
	public bool nextChecked;
	public List<Enemy_Control> staticEnemies;
	public eMissFX fx;
	public Enemy_Control startPosEnemy;
	public Enemy_Control goalPosEnemy;
	public float pierceChance;
	public Vector2Int pos;
	public Vector2Int oldTilePos;
	public Vector2 oldPos;
	public float hitRadius;
	public float impactDistance;
	public float traveled;
	public AudioSource audioSource;
	public float randomRotation;

	// Grenade
	public float forceDamage;
	public eDamageType forceDamageType;
	public List<Enemy_Control> alreadyHitEnemy;
}
