using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One attack the user asked for (a skill button): Player_Control queues it in userAttackList and
/// runs it as its next melee, ranged or cast attack. It carries the skill's damage, the
/// conversions of physical damage to other types, area, special effects, sounds and particles,
/// and the grenade a cast throws. Missiles keep it (MissileClass.userAttack) until they hit.
/// </summary>
public class UserAttack
{
	public ePlayerSkillType	activeSkill;
	public int				skillButtonIndex;
	public eAttackMode		attackMode;
	public bool				isCast;
	public bool				primeAttack;
	public bool				updatePlayerStats;
	public bool				enableMoveFX;
	public float			attackClip;

	// damage
	public List<DamageClass>	damageList = new List<DamageClass>();
	public float			damageModifierPhysic;
	public float			secondDamageMod;
	public bool				removePhysDamage;
	public float			addPhysDam;
	public float			addFireDam;
	public float			addIceDam;
	public float			addLightningDam;
	public float			addMagicDam;
	public float			addPoisonDam;
	public float			addPoisonDamDuration;
	public float			damageFireFromPhys;
	public float			damageIceFromPhys;
	public float			damageIceDuration;
	public float			damageLightningFromPhys;
	public float			damageLightningDuration;
	public float			damageMagicFromPhys;
	public float			damagePoisonFromPhys;
	public float			damagePoisonDuration;
	public float			damageBleedingFromPhys;
	public float			damageBleedingDuration;
	public float			infectOther;
	public bool				spendLife;
	public float			lifeDrain;
	public float			getDamage;			// part of lifeMax the player pays per target

	// hit rules
	public bool				ignoreDefenseRating;
	public bool				ignoreCtB;
	public float			stunChance;
	public float			knockBackChance;
	public float			frozenChance;
	public bool				chargeAttackBooster;

	// area
	public float			range;
	public eAttackEffectPosType	posType;
	public float			frustum;			// 0 = no angle limit

	// missiles
	public eMissFX			missileFX;
	public float			multiShotArrowCount;
	public int				staticTargetCount;

	// grenade thrown by a cast
	public eGrenadeType		castGrenadeType;
	public float			castGrenadeDamage;
	public float			castGrenadeDuration;
	public float			castGrenadeRange;
	public float			castGrenadeLife;
	public float			castGrenadeExplosion;
	public float			castGrenadeExplosionStunChance;
	public int				castGrenadeNewGrenades;
	public float			castGrenadeNewGrenadesRange;
	public float			castGrenadeNewGrenadesDamage;
	public float			castGrenadeNewGrenadesDuration;
	public float			castGrenadeNewGrenadesExplosion;

	// fx
	public GameObject		particleStartSkill;
	public GameObject		particleImpactAttack;
	public bool				particleImpactOnPlayer;
	public AudioClip		soundFXStartSkill;
	public AudioClip		soundFXStartAttack;
	public AudioClip		soundFXImpactAttack;
}
