/*
 * Serializable record of one placed logic object: kind, prefab, transform, spawn level, trigger
 * tiles and optional entity and quest links.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LogicObject {
	public eLogicObject type;
	public string name;
	public GameObject prefab;
	public Vector3 position;
	public Quaternion rotation;

	public bool used;
	public int spawnLvl;

	public TriggerClass trigger;
	public List<Vector2Int> triggerTiles;
	public bool isEntity;
	public string entityID;
	public string questLinked;
}
