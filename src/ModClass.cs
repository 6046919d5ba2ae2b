/*
 * Timed enemy modifier; the copy constructor copies all four fields into a new, separate instance.
 */
using UnityEngine;

[System.Serializable]
public class ModClass {
	public eEnemyMod type;
	public float value;
	public float duration;
	public float startTime;

	public ModClass() {}
	public ModClass(ModClass newModClass) {
		type = newModClass.type;
		value = newModClass.value;
		duration = newModClass.duration;
		startTime = newModClass.startTime;
	}
}
