/*
 * Damage effect placed on one grid tile with chance, damage, duration, start time and an effects
 * object. The copy constructor copies every field, with particleAndSoundFX by reference, so copies
 * share that GameObject.
 */
using UnityEngine;

[System.Serializable]
public class TileEffectClass {
	public Vector2Int tile;
	public eDamageType type;
	public float spawnRange;
	public float chance;
	public float damage;
	public float duration;
	public float startTime;
	public GameObject particleAndSoundFX;
	public bool fromEnemy;
	public bool updated;

	public TileEffectClass() {}
	public TileEffectClass(TileEffectClass original) {
		tile = original.tile;
		type = original.type;
		spawnRange = original.spawnRange;
		chance = original.chance;
		damage = original.damage;
		duration = original.duration;
		startTime = original.startTime;
		particleAndSoundFX = original.particleAndSoundFX;
		fromEnemy = original.fromEnemy;
		updated = original.updated;
	}
}
