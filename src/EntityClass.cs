using UnityEngine;

/// <summary>
/// Runtime copy of an EntityEditor. enemy and trigger start as null and are assigned when the
/// entity is spawned in the level.
/// </summary>
[System.Serializable]
public class EntityClass {
	public string uniqueID;
	public string nameID;
	public eEntityType type;
	public MonsterClass monClass;
	public Enemy_Control enemy;
	public GameObject triggerPrefab;
	public TriggerClass trigger;
	public int spawnLvl;
	public string triggerUniqueID;
	public GameObject triggerUniquePrefab;
	public bool questLinked;
}
