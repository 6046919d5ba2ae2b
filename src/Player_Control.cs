/*
 * Runs the player's chance-based reactions and two buffs: a damage-absorbing force shield and a
 * spinning melee attack called wild blow. CheckReaction draws entries from one of two reaction
 * lists in random order and rolls each entry's percent chance. Timed power-ups start only while no
 * power-up is active, but the shield, crowd-control, nova and cooldown-reset effects fire either
 * way. InitForceShield stacks shield life and keeps the strongest absorption, and
 * UpdateForceShield turns the remaining fraction into a material offset. Wild blow moves from
 * InitWildBlow to StartWildBlow, which locks the skill buttons. UpdateWildBlow then hits every
 * valid enemy in melee range, and StopWildBlow unlocks the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Player_Control : MonoBehaviour
{
	private float[] targetWeightDirection;
	private float[] targetWeightDistance;
	[Header("TargetWeight")]
	public float weightDistance;
	public float weightDirection;
	[Header("Basic Stats")]
	public int lvl;
	public float exp = 0f;
	public int str = 0;
	public int dex = 0;
	public int vit = 0;
	public int spi = 0;
	[Header("Life")]
	public float life;
	public float lifeMax;
	public float lifeReg;
	private float lifeRegInterval;
	private float lifeRegIntervalLastTime;
	[Header("Misc")]
	public float findGoldProc = 0f;
	public float findMagicProc = 0f;
	public BasePlayerStats init;
	private float dotInterval;
	private float lastDotTime;
	public float durabilityFactor;
	public int skillReset = 0;
	[Header("Health Potion")]
	public Potion potion;
	private float potionRefillPerHit;
	[Header("Player Stats")]
	public Stats statPoints;
	[Header("Player Skills")]
	public int skillPointsAvaliable = 0;
	public int skillPointsUsed = 0;
	[Header("Player Components")]
	public ComponentClass[] component;
	[Header("Remote Scripts")]
	private RemoteScript remote;
	[Header("Behaviour")]
	public AIComponent AI;
	private strQueuedTarget queuedTarget;
	[Header("Offensive Stats")]
	public AttackComponent[] attack;
	public AttackComponent[] attEquip;
	[Header("Attack Effect")]
	private List<UserAttack> userAttackList;
	[Header("Cast Stats")]
	public CastComponent cast;
	public CastComponent castEquip;
	[Header("Damage over Time")]
	public List<DoTClass> DoT;
	[Header("Mod over Time")]
	public List<structComponentOverTime> CoT;
	public PowerUpClass powerUp;
	[Header("Defensive Stats")]
	public DefenseComponent defense;
	private DefenseComponent defEquip;
	[Header("Resistances")]
	public int resistFire = 0;
	public int resistFireMax;
	public int resistIce = 0;
	public int resistIceMax;
	public int poisonCure = 0;
	public int poisonCureMax;
	public int resistLightning = 0;
	public int resistLightningMax;
	[Header("Enemy Resistance Decrease")]
	public float[] pierceEnemyRes = new float[eDamageTypeNames.Length];
	[Header("Audio")]
	private SoundPlayer[] soundPlayer;
	public SoundClip[] soundClip;
	[Header("Grid Movement")]
	public Movement movement;
	[Header("Animator Control")]
	public Animator animator;
	private Material xpBarMaterial;
	private Material flaskFxMaterial;
	public GameObject goFlaskFx;
	public GameObject goFlaskBg;
	private Renderer deathScreen;
	private Material lifeMat;
	[Header("used FX")]
	public ParticleSystem[] bodyHitFX;
	public GameObject meshWildBlow;
	public GameObject moveFX;
	[Header("Item Pivots")]
	public GameObject[] handWeapon;
	public GameObject[] holsterWeapon;
	public GameObject handShield;
	public GameObject holsterShield;
	public GameObject faceCam;
	public GameObject helmet;
	[Header("Armor Slots")]
	public GameObject[] armorSlot;
	/// <summary>
	/// Set by UpdateWildBlow for each damage roll and passed to every target hit in that round, so
	/// all targets share one crit result.
	/// </summary>
	private bool critHappened;
	private float physDamage;
	private Vector3 addHeight = new Vector3(0f, 0.7f, 0f);
	public Color lifebarColor;
	public float barter;
	public float cooldownIdentify;
	public float cooldownPortal;
	public ForceShield forceShield;
	public AudioClip forceShieldStartClip;
	public AudioClip forceShieldEndClip;
	public float cooldownSkill;
	/// <summary>
	/// Index 0 holds the reactions added with onHit true, and index 1 holds the others, as
	/// AddReaction shows.
	/// </summary>
	public List<Reaction>[] reactions;
	public AudioClip[] powerUpClip;
	public AudioSource powerUpAudioSource;
	/// <summary>
	/// Holds the spin's state: whether it is pending (init) or running (active), its damage
	/// multiplier, its targets and its damage list.
	/// </summary>
	public strWildBlow wildblow;

	public void CheckReaction(int reactionIndex)
	{
		// This early return matters because the do-while below always runs once, and indexing an
		// empty list would throw.
		if (this.reactions[reactionIndex].Count <= 0)
		{
			return;
		}
		// Draws from a working list, so removing entries while drawing leaves the stored reactions
		// untouched.
		List<Reaction> candidates = new List<Reaction>();
		foreach (Player_Control.Reaction source in this.reactions[reactionIndex])
		{
			Player_Control.Reaction copy = new Player_Control.Reaction();
			copy.powerup = source.powerup;
			copy.chance = source.chance;
			copy.value = source.value;
			candidates.Add(copy);
		}
		// Stops a power-up type from firing twice in one call when several entries share it. Only
		// the first drawn entry of that type that passes its roll takes effect.
		List<ePowerUp> triggered = new List<ePowerUp>();
		List<DamageClass> novaDamage = new List<DamageClass>();
		do
		{
			// The integer overload of Random.Range excludes its maximum, so each remaining entry
			// is equally likely to be drawn.
			int index = UnityEngine.Random.Range(0, candidates.Count);
			Player_Control.Reaction reaction = candidates[index];
			candidates.Remove(reaction);
			// chance is a percentage. For example, chance 25 passes when Random.value is 0.25 or
			// less, and chance 100 always passes.
			if (!triggered.Contains(reaction.powerup) && UnityEngine.Random.value * 100f <= reaction.chance)
			{
				triggered.Add(reaction.powerup);
				float value = 0f;
				// A timed reaction that fails here is still recorded in triggered, so a later
				// entry of the same type cannot try again in this call.
				if (!this.powerUp.active)
				{
					switch (reaction.powerup)
					{
					case ePowerUp.resist:
						this.PlayPowerUpSFX(reaction.powerup);
						value = (float)reaction.value;
						this.StartPowerUp(ePowerUp.resist, 10f, new float[]
						{
							value,
							value,
							value,
							value
						});
						break;
					case ePowerUp.attack:
						this.PlayPowerUpSFX(reaction.powerup);
						// For example, a reaction value of 10 gives a factor of 1, so the array is
						// 30, 30, 100, 100 and 300.
						value = (float)reaction.value / 10f;
						this.StartPowerUp(ePowerUp.attack, 10f, new float[]
						{
							30f * value,
							30f * value,
							100f * value,
							100f * value,
							300f * value
						});
						break;
					case ePowerUp.defend:
						this.PlayPowerUpSFX(reaction.powerup);
						// For example, a value of 20 gives a factor of 2, so the array is 400,
						// 100, 100, 200 and 100, over 15 seconds.
						value = (float)reaction.value / 10f;
						this.StartPowerUp(ePowerUp.defend, 15f, new float[]
						{
							200f * value,
							50f * value,
							50f * value,
							100f * value,
							50f * value
						});
						break;
					case ePowerUp.stats:
						this.PlayPowerUpSFX(reaction.powerup);
						value = (float)reaction.value;
						this.StartPowerUp(ePowerUp.stats, 15f, new float[]
						{
							value,
							value,
							value,
							value
						});
						break;
					case ePowerUp.speed:
						this.PlayPowerUpSFX(reaction.powerup);
						value = (float)reaction.value;
						this.StartPowerUp(ePowerUp.speed, 5f, new float[]
						{
							value
						});
						break;
					case ePowerUp.heal:
						this.PlayPowerUpSFX(reaction.powerup);
						value = (float)reaction.value;
						this.StartPowerUp(ePowerUp.heal, 5f, new float[]
						{
							value,
							value,
							value
						});
						break;
					}
				}
				// These effects skip the powerUp.active check, so they fire even while a timed
				// power-up is running.
				switch (reaction.powerup)
				{
				case ePowerUp.forceShield:
					this.PlayPowerUpSFX(reaction.powerup);
					value = (float)reaction.value;
					// Passes a duration of 0, with the reaction value first and the other five
					// entries zero.
					this.StartPowerUp(ePowerUp.forceShield, 0f, new float[]
					{
						value,
						0f,
						0f,
						0f,
						0f,
						0f
					});
					break;
				case ePowerUp.fear:
				{
					this.PlayPowerUpSFX(reaction.powerup);
					value = (float)reaction.value;
					// Here value is the search radius. Up to 50 enemies are forced to flee for 5
					// seconds.
					List<Enemy_Control> fearedEnemies = this.GetEnemiesInRange(value, 50);
					foreach (Enemy_Control enemy in fearedEnemies)
					{
						enemy.ForceState(eEnemyState.flee, 5f);
					}
					break;
				}
				case ePowerUp.knockBack:
				{
					this.PlayPowerUpSFX(reaction.powerup);
					value = (float)reaction.value;
					List<Enemy_Control> knockedEnemies = this.GetEnemiesInRange(value, 50);
					foreach (Enemy_Control enemy in knockedEnemies)
					{
						enemy.ForceState(eEnemyState.knockBack, 3f);
					}
					break;
				}
				case ePowerUp.corpsExplosion:
				{
					this.PlayPowerUpSFX(reaction.powerup);
					value = (float)reaction.value;
					// Unlike fear and knockBack, the radius is fixed at 15 and value caps how many
					// enemies get marked.
					List<Enemy_Control> markedEnemies = this.GetEnemiesInRange(15f, (int)value);
					foreach (Enemy_Control enemy in markedEnemies)
					{
						enemy.AddModOverTime(eEnemyMod.explodeOnDeath, 1f, 10f, eAuraType.none);
					}
					break;
				}
				case ePowerUp.poisonNova:
					// The novas show a particle effect 0.4 units above the player instead of
					// calling PlayPowerUpSFX.
					this.remote.gameControl.StartParticleFX(base.transform.position + new Vector3(0f, 0.4f, 0f), eParticleFX.poisonNova, 0f);
					value = (float)reaction.value;
					// One damage list is shared by both novas, so it is cleared here and holds
					// only this nova's poison entry.
					novaDamage.Clear();
					novaDamage.Add(new DamageClass(eDamageType.poison, value, 6f, 0f, 0f));
					foreach (Enemy_Control enemy in this.GetEnemiesInRange(3f, 50))
					{
						enemy.GetDamage(novaDamage, false, false);
					}
					break;
				case ePowerUp.iceNova:
					this.remote.gameControl.StartParticleFX(base.transform.position + new Vector3(0f, 0.4f, 0f), eParticleFX.iceNova, 0f);
					value = (float)reaction.value;
					novaDamage.Clear();
					novaDamage.Add(new DamageClass(eDamageType.ice, value, 6f, 0f, 0f));
					foreach (Enemy_Control enemy in this.GetEnemiesInRange(3f, 50))
					{
						enemy.GetDamage(novaDamage, false, false);
					}
					break;
				case ePowerUp.resetCooldowns:
					this.PlayPowerUpSFX(reaction.powerup);
					// Passes -1, where the other calls in this class pass nothing at all.
					this.remote.skillButtonControl.ResetCooldowns(-1);
					break;
				}
			}
		}
		while (candidates.Count > 0);
	}

	private void PlayPowerUpSFX(ePowerUp powerUp)
	{
		this.powerUpAudioSource.clip = this.powerUpClip[(int)powerUp];
		this.powerUpAudioSource.Play();
	}

	/// <summary>
	/// This only scans the targetable enemies. The count is checked after each add, so a maxTarget of 0 or 1
	/// still returns up to one enemy.
	/// </summary>
	private List<Enemy_Control> GetEnemiesInRange(float range = 0f, int maxTarget = 0)
	{
		int count = 0;
		List<Enemy_Control> result = new List<Enemy_Control>();
		// Only enemies that are alive, have life left and lie within range are counted. The list
		// order decides which ones are kept when the cap is reached.
		foreach (Enemy_Control enemy in this.remote.spawnControl.enemies[(int)eEnemyList.targetable])
		{
			if (enemy.AI.isAlive && enemy.life > 0f && Vector3.Distance(enemy.transform.position, base.transform.position) <= range)
			{
				result.Add(enemy);
				count++;
				if (count >= maxTarget)
				{
					break;
				}
			}
		}
		return result;
	}

	public void AddReaction(bool onHit, ePowerUp newPowerup, int newChance, int newValue)
	{
		Player_Control.Reaction item = new Player_Control.Reaction();
		item.powerup = newPowerup;
		item.chance = newChance;
		item.value = newValue;
		// onHit selects list 0, and false selects list 1, the same mapping RemoveReaction uses.
		int listIndex = 0;
		if (!onHit)
		{
			listIndex = 1;
		}
		this.reactions[listIndex].Add(item);
	}

	public void RemoveReaction(bool onHit, ePowerUp newPowerup, int newChance, int newValue)
	{
		int listIndex = 0;
		if (!onHit)
		{
			listIndex = 1;
		}
		// Removes only the first entry that matches all three fields. Adding an identical reaction
		// twice needs two removals, and a call with no match changes nothing.
		for (int i = 0; i < this.reactions[listIndex].Count; i++)
		{
			if (this.reactions[listIndex][i].powerup == newPowerup && this.reactions[listIndex][i].chance == newChance && this.reactions[listIndex][i].value == newValue)
			{
				this.reactions[listIndex].RemoveAt(i);
				break;
			}
		}
	}

	public void InitForceShield(float life, float poison, float fire, float ice, float lightning, float magic, float reflection)
	{
		// A shield grant of zero or less is ignored completely: no sound, no bubble and no change
		// to any values.
		if (life <= 0f)
		{
			return;
		}
		this.forceShield.audioSource.clip = this.forceShield.startClip;
		this.forceShield.audioSource.Play();
		this.forceShield.bubble.SetActive(true);
		// lifeMax only ever grows to the largest single grant, while life adds up and is clamped.
		// For example, at 30/50, a grant of 40 keeps max 50, and 70 is clamped to 50.
		this.forceShield.lifeMax = Mathf.Max(life, this.forceShield.lifeMax);
		this.forceShield.life = Mathf.Clamp(this.forceShield.life + life, 0f, this.forceShield.lifeMax);
		// Percent inputs become fractions, and the higher value wins. A fire grant of 25 gives
		// 0.25, so an existing 0.4 stays.
		this.forceShield.absorbPoison = Mathf.Max(poison / 100f, this.forceShield.absorbPoison);
		this.forceShield.absorbFire = Mathf.Max(fire / 100f, this.forceShield.absorbFire);
		this.forceShield.absorbIce = Mathf.Max(ice / 100f, this.forceShield.absorbIce);
		this.forceShield.absorbLightning = Mathf.Max(lightning / 100f, this.forceShield.absorbLightning);
		this.forceShield.absorbMagic = Mathf.Max(magic / 100f, this.forceShield.absorbMagic);
		this.forceShield.reflect = Mathf.Max(reflection / 100f, this.forceShield.reflect);
		// Refreshes the bubble's fill after life has changed.
		this.UpdateForceShield();
	}

	public void DisableForceShield(bool playAudio = false)
	{
		// lifeMax is left alone, so a later InitForceShield compares against the earlier maximum.
		this.forceShield.life = 0f;
		this.forceShield.absorbPoison = 0f;
		this.forceShield.absorbFire = 0f;
		this.forceShield.absorbIce = 0f;
		this.forceShield.absorbLightning = 0f;
		this.forceShield.absorbMagic = 0f;
		this.forceShield.reflect = 0f;
		// The offset is updated before the bubble is hidden, so the material shows an empty shield
		// the next time it appears.
		this.UpdateForceShield();
		this.forceShield.bubble.SetActive(false);
		if (playAudio)
		{
			this.forceShield.audioSource.clip = this.forceShield.endClip;
			this.forceShield.audioSource.Play();
		}
	}

	public void UpdateForceShield()
	{
		// A full shield gives an offset of 0, half a shield gives 0.25, and an empty one gives
		// 0.5.
		this.forceShield.matFX.SetFloat("_vOffset", 0.5f - this.forceShield.life / this.forceShield.lifeMax / 2f);
	}

	public void InitWildBlow(float damage = 0f, float duration = 0f)
	{
		this.wildblow.init = true;
		this.wildblow.duration = duration;
		// A percent becomes a multiplier, so 150 gives 1.5. With the defaults, damage is
		// multiplied by 0.
		this.wildblow.damMultiplier = damage / 100f;
		// While an attack or a skill is under way, only the pending flag is set and the spin is
		// left to start later.
		if (this.AI.state != ePlayerState.meleeAttack && this.AI.state != ePlayerState.rangedAttack && !this.AI.attackStarted && this.AI.state != ePlayerState.skill)
		{
			this.StartWildBlow();
		}
	}

	private void StartWildBlow()
	{
		this.wildblow.init = false;
		this.wildblow.active = true;
		this.wildblow.startTime = Time.time;
		// Clears the attack flags so the interrupted attack's state does not carry into the spin.
		this.AI.attackStarted = false;
		this.AI.attackEnding = false;
		this.activateHandMelee();
		this.animator.SetFloat("attackMode", 6f);
		this.meshWildBlow.SetActive(true);
		this.SfxPlay(ePlayerSoundType.wildBlow, false);
		// This stays locked until StopWildBlow unlocks it.
		this.remote.skillButtonControl.LockSkillButtons();
	}

	private void UpdateWildBlow()
	{
		// Records when this damage round happened.
		this.wildblow.lastAttack = Time.time;
		// Targets are rebuilt on every call, so enemies that enter or leave melee range are picked
		// up on the next round.
		this.wildblow.target.Clear();
		foreach (Enemy_Control enemy in this.remote.spawnControl.enemies[(int)eEnemyList.targetable])
		{
			// Enemies already being knocked back are skipped and take no hit this round.
			if (enemy != null && enemy.AI.isAlive && enemy.distanceToPlayer <= this.AI.meleeRange && enemy.AI.state != eEnemyState.knockBack)
			{
				this.wildblow.target.Add(enemy);
			}
		}
		// With no targets, the method returns before rolling damage or wearing down durability.
		if (this.wildblow.target.Count <= 0)
		{
			return;
		}
		this.wildblow.damage.Clear();
		// The spin always uses the melee attack slot, whatever the current attack mode.
		this.physDamage = UnityEngine.Random.Range(this.attack[(int)eAttackMode.melee].damMin, this.attack[(int)eAttackMode.melee].damMax);
		this.physDamage *= this.wildblow.damMultiplier;
		// Durability is reduced once per round, however many enemies are hit.
		this.remote.inventoryControl.UpdateDurability(eAttackMode.melee, 0f, 1f);
		this.critHappened = false;
		// critChance is a percentage, so 20 means 0.2. critDamage 50 multiplies the damage by 1.5.
		// Only the physical part is scaled, because the elemental parts are rolled afterwards.
		if (UnityEngine.Random.value < this.attack[(int)eAttackMode.melee].critChance / 100f)
		{
			this.critHappened = true;
			this.physDamage *= (this.attack[(int)eAttackMode.melee].critDamage + 100f) / 100f;
		}
		if (this.physDamage > 0f)
		{
			this.wildblow.damage.Add(new DamageClass(eDamageType.physic, this.physDamage, 0f, 0f, 0f));
		}
		// This vector is reused as a min/max pair: y is the maximum, and x is the minimum where
		// one is used.
		Vector3 range = Vector3.zero;
		range.y = this.attack[(int)eAttackMode.melee].damFireMax;
		if (range.y > 0f)
		{
			range.x = this.attack[(int)eAttackMode.melee].damFire;
			this.wildblow.damage.Add(new DamageClass(eDamageType.fire, UnityEngine.Random.Range(range.x, range.y) * this.wildblow.damMultiplier, 0f, 0f, 0f));
		}
		range.y = this.attack[(int)eAttackMode.melee].damIceMax;
		if (range.y > 0f)
		{
			range.x = this.attack[(int)eAttackMode.melee].damIce;
			this.wildblow.damage.Add(new DamageClass(eDamageType.ice, UnityEngine.Random.Range(range.x, range.y) * this.wildblow.damMultiplier, 3f, 0f, 0f));
		}
		range.y = this.attack[(int)eAttackMode.melee].damLightningMax;
		if (range.y > 0f)
		{
			// Lightning rolls from a fixed minimum of 1 up to the maximum.
			this.wildblow.damage.Add(new DamageClass(eDamageType.lightning, UnityEngine.Random.Range(1f, range.y) * this.wildblow.damMultiplier, 0f, 0f, 0f));
		}
		range.x = this.attack[(int)eAttackMode.melee].damPoison;
		if (range.x > 0f)
		{
			// Poison uses its flat value times the multiplier, without a random roll.
			this.wildblow.damage.Add(new DamageClass(eDamageType.poison, range.x * this.wildblow.damMultiplier, 6f, 0f, 0f));
		}
		this.wildblow.stunChance = this.attack[(int)eAttackMode.melee].stunChance;
		this.wildblow.knockBackChance = this.attack[(int)eAttackMode.melee].knockBack;
		Vector2 hitResult = new Vector2(0f, 0f);
		// Every target receives the same damage list and crit flag.
		for (int i = 0; i < this.wildblow.target.Count; i++)
		{
			hitResult = this.wildblow.target[i].AttackFromPlayer(this, this.wildblow.damage, this.wildblow.stunChance, this.wildblow.knockBackChance, this.critHappened, 0f);
			// Hits with an x result of 0 or less get no sound and no life leech.
			if (hitResult.x <= 0f)
			{
				continue;
			}
			// Sounds go by list position: index 0 plays the impact or crit sound, and index 1
			// plays the multi-hit sound for the weapon type. If the target at index 0 returns no
			// hit, no impact sound plays that round.
			if (i == 0)
			{
				if (this.critHappened)
				{
					this.SfxPlay(ePlayerSoundType.crit, false);
				}
				else
				{
					this.SfxPlay(ePlayerSoundType.impact, false);
				}
			}
			else if (i == 1)
			{
				switch (this.attEquip[(int)eAttackMode.melee].weaponType)
				{
				case eWeaponType.sword:
				case eWeaponType.axe:
					this.SfxPlay(ePlayerSoundType.multiBlade, false);
					break;
				case eWeaponType.mace:
				case eWeaponType.staff:
					this.SfxPlay(ePlayerSoundType.multiBlunt, false);
					break;
				case eWeaponType.spear:
					this.SfxPlay(ePlayerSoundType.multiStab, false);
					break;
				}
			}
			// Leech is checked on the slot for the current attack mode, not on the melee slot that
			// supplied the damage. It drains using the hit's y result.
			if (this.attack[(int)this.AI.attackMode].lifeLeech > 0f)
			{
				this.DrainLife(hitResult.y);
			}
		}
	}

	private void StopWildBlow()
	{
		this.wildblow.active = false;
		// Calls activateHandMelee again, as StartWildBlow did, when the spin ends.
		this.activateHandMelee();
		this.remote.gameControl.SfxPlay(eUIsoundType.buffUncast, eUIspeakerType.ambient, null);
		this.meshWildBlow.SetActive(false);
		this.SfxStop(ePlayerSoundType.wildBlow);
		// Releases the lock taken in StartWildBlow.
		this.remote.skillButtonControl.UnlockSkillButtons();
	}
}
