using UnityEngine;

/// <summary>
/// Design-time entity placed in a level: a special enemy or a trigger object that quests can
/// refer to by its unique id. Game_Control.ImportEntities copies it into an EntityClass; the
/// asset's own name becomes the entity's nameID.
/// </summary>
public class EntityEditor : ScriptableObject {
	public string uniqueID;
	public eEntityType type;
	public MonsterClass monClass;
	public int lvl;
	public GameObject triggerPrefab;
	public string triggerUniqueID;
	public GameObject triggerUniquePrefab;
	public bool questLinked;
}
