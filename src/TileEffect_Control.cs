using UnityEngine;
using System.Collections.Generic;

public class TileEffect_Control : MonoBehaviour
{
	/// <summary>
	/// Every hazard currently ticking; Update walks it from the end and removes expired entries in
	/// place.
	/// </summary>
	public List<TileEffectClass> tileEffectList;
	public GameObject[] tileEffectFX;
	/// <summary>
	/// Time of the last processing tick; Update compares it against tileEffectInterval and resets
	/// it whenever a tick runs.
	/// </summary>
	public float lastTileEffectInterval;
	public float tileEffectInterval;
	/// <summary>
	/// Per-tick cap on how many hazards may deal damage, so long lists are spread over several
	/// ticks.
	/// </summary>
	public int maxTileEffects;
	
	public Player_Control playerControl;
	
	Dungeon_Control dungeonControl;
	Game_Control gameControl;
	
	GameObject tileEffectsGO;
	/// <summary>
	/// Shared working slot: Update keeps the entry being processed here and AddTileEffect builds
	/// the new entry in it.
	/// </summary>
	TileEffectClass effect;
	
	/// <summary>
	/// Sets up the list, the lookups and the parent object that Update, CleanUp and AddTileEffect
	/// all rely on.
	/// </summary>
	public void Initialize()
	{
		dungeonControl = FindObjectOfType<Dungeon_Control>();
		gameControl = FindObjectOfType<Game_Control>();
		tileEffectList = new List<TileEffectClass>();
		tileEffectsGO = new GameObject("TileEffects");
	}
	
	public void CleanUp()
	{
		// Destroying the parent also removes every FX object that AddTileEffect parented under it.
		DestroyImmediate(tileEffectsGO);
		tileEffectList.Clear();
		tileEffectsGO = new GameObject("TileEffects");
	}

	void Update()
	{
		// Elapsed time since the previous tick; it scales damage, e.g. damage 10 with delta 0.25
		// gives 2.5 per tick.
		float delta = Time.time - lastTileEffectInterval;
		if (delta > tileEffectInterval)
		{
			lastTileEffectInterval = Time.time;
			if (tileEffectList.Count > 0)
			{
				int effectsUpdated = maxTileEffects;
				// Iterating backwards lets RemoveAt(i) drop expired entries without skipping the
				// ones not yet visited.
				for (int i = tileEffectList.Count-1; i >= 0; i--)
				{
					effect = tileEffectList[i];
					if (Time.time - effect.startTime > effect.duration)
					{
						if (effect.particleAndSoundFX != null)
						{
							Destroy(effect.particleAndSoundFX);
						}
						// Expired hazards clear their square so a new hazard can be placed there,
						// unless the square already points to a newer hazard.
						if (dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].tileEffect == effect)
						{
							dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].tileEffect = null;
						}
						tileEffectList.RemoveAt(i);
					}
					else if (effectsUpdated > 0 && !effect.updated)
					{
						effectsUpdated--;
						effect.updated = true;
						eTileEntity entity = dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].entity;
						if (entity == eTileEntity.player)
						{
							if (!playerControl.AI.dead)
							{
								float realDamage = effect.damage;
								// Poison and bleeding keep their full value, since they carry
								// their own duration instead of scaling with tick length.
								if (effect.type != eDamageType.poison && effect.type != eDamageType.bleeding)
								{
									realDamage *= delta;
								}
								// Player-made hazards hurt the player at half strength, e.g. 2.5
								// becomes 1.25.
								if (!effect.fromEnemy)
								{
									realDamage *= 0.5f;
								}
								List<DamageClass> dcList = new List<DamageClass>();
								dcList.Add(new DamageClass(
									effect.type,
									realDamage,
									effect.duration,
									0,
									0
								));
								playerControl.GetDamage(dcList, eEnemyAttackMode.none);
								// Arena mode skips the per-stage hit counter.
								if (gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
								{
									gameControl.stats[gameControl.arcade.stageIndex].gotHitTileEffect++;
								}
							}
						}
						else
						{
							
							Enemy_Control enemy = dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].enemy;
							if (enemy != null && enemy.AI.isAlive)
							{
								float realDamage = effect.damage * delta;
								if (effect.fromEnemy)
								{
									if (gameControl.gameSettings.arcadeMode == eArcadeMode.arena)
									{
										// In arena, enemy hazards spare monsters; the loop goes on
										// with the next hazard.
										continue;
									}
									// Enemy hazards deal a fifth of their damage to other monsters
									// outside arena mode.
									realDamage *= 0.2f;
								}
								
								List<DamageClass> dcList = new List<DamageClass>();
								dcList.Add(new DamageClass(
									effect.type,
									realDamage,
									effect.duration,
									0,
									0
								));
								
								enemy.GetDamage(dcList, false, false);
							}
						}
					}
					else if (i == 0 && effect.updated)
					{
						foreach (var entry in tileEffectList)
						{
							entry.updated = false;
						}
					}
				}
			}
		}
	}
	
	public void AddTileEffect(Vector2Int tilePos, eDamageType damageType, float damage, float duration, bool invisible, bool fromEnemy)
	{
		effect = new TileEffectClass();
		
		effect.tile = tilePos;
		effect.type = damageType;
		effect.damage = damage;
		effect.duration = duration;
		effect.startTime = Time.time;
		effect.particleAndSoundFX = null;
		effect.fromEnemy = fromEnemy;
				
		bool createNew = true;
		if (dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].tileEffect != null)
		{
			TileEffectClass existingEffect = dungeonControl.activeTileMap[effect.tile.x, effect.tile.y].tileEffect;
			// A hazard of the same type on the same square refreshes the existing entry's damage
			// and timer instead of adding a second one.
			if (existingEffect.type == damageType)
			{
				if (effect.particleAndSoundFX != null && existingEffect.particleAndSoundFX == null)
				{
					existingEffect.particleAndSoundFX = effect.particleAndSoundFX;
				}
				else
				{
					Destroy(effect.particleAndSoundFX);
				}
				existingEffect.damage = damage;
				existingEffect.duration = duration;
				existingEffect.startTime = Time.time;
				createNew = false;
			}
			else
			{
				// For a different type, the old entry is dropped half the time; either way the new
				// hazard is still added and the square points to it.
				if (UnityEngine.Random.value > 0.5f)
				{
					if (existingEffect.particleAndSoundFX != null)
					{
						Destroy(existingEffect.particleAndSoundFX);
					}
					tileEffectList.Remove(existingEffect);						
				}
			}
		}
		if (createNew)
		{
			tileEffectList.Add(effect);
			dungeonControl.activeTileMap[effect.tile.x,effect.tile.y].tileEffect = effect;

			if (!invisible)
			{
				// tileEffectFX is indexed by the damage type value, so it needs an entry for each
				// type used.
				effect.particleAndSoundFX = Instantiate(tileEffectFX[(int)damageType]);
				
				Vector3 position = Dungeon_Control.Tile2Pos(tilePos, true);
				// A small random height offset and a random rotation make effects on neighbouring
				// squares look less uniform.
				position.y += UnityEngine.Random.Range(0.01f,0.05f);
				effect.particleAndSoundFX.transform.position = position;
				Vector3 angles = effect.particleAndSoundFX.transform.eulerAngles;
				angles.y = UnityEngine.Random.Range(0,360f);
				effect.particleAndSoundFX.transform.eulerAngles = angles;
				// The FX prefab is expected to carry an AudioSource, which is started as soon as
				// it is placed.
				effect.particleAndSoundFX.GetComponent<AudioSource>().Play();
				effect.particleAndSoundFX.transform.parent = tileEffectsGO.transform;
			}
		}
	}
}
