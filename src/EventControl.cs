using System;
using UnityEngine;

/// <summary>
/// Action events of the arena: for a while the fight follows a special rule, such as double fire
/// damage to the player or halved enemy life. Game_Control starts and stops them during a wave;
/// the player and the spawn control ask for the rule in force.
/// </summary>
public class EventControl : MonoBehaviour {
	/// <summary>
	/// The event in force; its type is none while no event runs.
	/// </summary>
	public class ActionEvent {
		public eActionEventType type = eActionEventType.none;
		public float startTime;
	}

	public ActionEvent activeEvent = new ActionEvent();
	public bool isActive;
	/// <summary>
	/// Factor on the damage the player takes, one per eDamageType.
	/// </summary>
	public float[] damageScale;
	public Player_Control playerControl;

	static readonly string[] eDamageTypeNames = Enum.GetNames(typeof(eDamageType));

	public void Initialize() {
		damageScale = new float[eDamageTypeNames.Length];
		StopEvent();
	}

	/// <summary>
	/// Starts an event; strength is added to the factor of the damage types it raises, so 1
	/// doubles them.
	/// </summary>
	public void StartEvent(eActionEventType eventType, float strength) {
		StopEvent();
		activeEvent.type = eventType;
		activeEvent.startTime = Time.time;
		isActive = true;
		switch (eventType) {
			case eActionEventType.damFire:
				damageScale[(int)eDamageType.fire] += strength;
				break;
			case eActionEventType.damIce:
				damageScale[(int)eDamageType.ice] += strength;
				break;
			case eActionEventType.damLightning:
				damageScale[(int)eDamageType.lightning] += strength;
				break;
			case eActionEventType.damPoison:
				damageScale[(int)eDamageType.poison] += strength;
				break;
			case eActionEventType.damDouble:
				for (int i = 0; i < damageScale.Length; i++) {
					damageScale[i] += strength;
				}
				break;
		}
		Debug.Log("Action event started: " + eventType);
	}

	public void StopEvent() {
		activeEvent.type = eActionEventType.none;
		isActive = false;
		for (int i = 0; i < damageScale.Length; i++) {
			damageScale[i] = 1f;
		}
	}

	/// <summary>
	/// Gives a monster spawned during an event the event's life rule.
	/// </summary>
	public void ApplyEventStats(Enemy_Control newEnemy) {
		if (!isActive) {
			return;
		}
		switch (activeEvent.type) {
			case eActionEventType.halfLife:
				newEnemy.lifeMax = newEnemy.lifeMax / 2;
				newEnemy.life = newEnemy.lifeMax;
				break;
			case eActionEventType.doubleLife:
				newEnemy.lifeMax = newEnemy.lifeMax * 2;
				newEnemy.life = newEnemy.lifeMax;
				break;
		}
	}
}
