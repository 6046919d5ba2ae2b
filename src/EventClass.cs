/// <summary>
/// A game event sent to the quest manager, for example a killed enemy or a cleared dungeon.
/// Only the fields that fit the event are filled.
/// </summary>
[System.Serializable]
public class EventClass {
	public eEventID eventID;
	public LevelClass dungeon;
	public string entityID;
	public MonsterClass monClass;
}
