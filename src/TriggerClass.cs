/*
 * A Unity component that only holds a trigger's settings and run-time state in public fields, such
 * as type, touch counts, chest treasure classes, lock flags and covered tiles. It has no methods
 * of its own.
 */
using UnityEngine;
using System.Collections.Generic;


public class TriggerClass : MonoBehaviour {




	public string nameID;
	public eTriggerType type;
	public int spawnLvl;
	public int triggerID; // only for multifunctional trigger used
	public eShrineType shrineType;
	public int maxTouch;
	public int countTouch;

	public eChestTC TCChestQuality;		
	public TreasureClass[] TC;

	public bool activated;
	public bool open;
	public bool locked;

	public Vector2Int bestPos;
	public List<Vector2Int> tiles;

	public bool isEntity;
	public string entityID;

	public AudioClip clip;

	public string questLinked;

	public float lastTimeTriggered;
}
