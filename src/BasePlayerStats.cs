using System;

/// <summary>
/// The hero's base values, level table and caps, set in the inspector (the scene data) and read by
/// the start menu, the shop and Player_Control. Plain data.
/// </summary>
[Serializable]
public class BasePlayerStats {
	// attributes at level 1
	public int str;
	public int dex;
	public int vit;
	public int spi;

	// level and experience
	public int PlayerMaxLevel;
	/// <summary>
	/// Experience needed for each level, indexed by level - 1: experience[0] belongs to level 1.
	/// </summary>
	public float[] experience;
	public int statPointPerLevel;
	public int skillPointPerLevel;
	// level cap bought with soulpoints: startCap to startCap + maxCap
	public int startCap;
	public int maxCap;
	public int maxGold;

	// life
	public int life;
	public int lifePerLevel;
	public int lifePerVit;
	public float lifeReg;
	public float lifeRegMax;
	public float lifeDrainMax;

	// movement
	public float walkSpeed;
	public float walkSpeedMin;
	public float walkSpeedMax;
	public float rushSpeed;

	// attack
	public int attackRating;
	public int dexBonAttRating;
	public float attackRangeFist;
	public float attackSpeedFist;
	public float attackSpeedMeleeMax;
	public float attackSpeedRangedMax;
	public float chanceToCritMelee;
	public float chanceToCritMeleeMax;
	public float chanceToCritRanged;
	public float chanceToCritRangedMax;
	public float critDamageMelee;
	public float critDamageRanged;
	public float knockBackChanceMax;
	public float stunChanceMax;
	public float bleedingStrength;
	public float splinterChanceMax;
	public int splinterCount;
	public int splinterDamage;
	public float dotInterval;

	// cast
	public float initialForce;
	public float initialCastSpeed;
	public float limitCastSpeed;

	// defense
	public int dexBonDefRating;
	public int blockChanceMax;
	public float hitRecoveryDelay;
	public float hitRecoveryDuration;

	// resistances; resistMalusOnDiff is indexed by eGameDifficulty
	public int resistFire;
	public int resistFireMax;
	public int resistIce;
	public int resistIceMax;
	public int resistLightning;
	public int resistLightningMax;
	public int resistPoison;
	public int resistPoisonMax;
	public int resistMaxAddCap;
	public int[] resistMalusOnDiff;

	// bonuses per skill tree tier
	public int lifePerWarriorTier;
	public int lifePerHunterTier;
	public int lifePerExorcistTier;
	public int lifePerMagusTier;
	public int lifeRegPerWarriorTier;
	public int damMeleePerWarriorTier;
	public int damRangedPerHunterTier;
	public int defenseRatingPerWarriorTier;
	public int attackSpeed2handPerWarriorTier;
	public int attackSpeedSpearPerHunterTier;
	public int walkspeedPerHunterTier;
	public int walkspeedPerExorcistTier;
	public int forcePerExorcistTier;
	public int forcePerMagusTier;
	public int castSpeedPerExorcistTier;
	public int castSpeedPerMagusTier;
	public int cooldownsPerMagusTier;

	// cooldowns, trade and find limits
	public float cooldownSkillMax;
	public float cooldownIdentify;
	public float cooldownIdentifyMin;
	public float cooldownPortal;
	public float cooldownPortalMin;
	/// <summary>
	/// Percent: the best price multiplier is maxBarter / 100.
	/// </summary>
	public float maxBarter;
	public float maxGoldFind;
	public float maxMagicFind;

	// limits of what the hero does to a target
	public float maxTarDamDecrease;
	public float maxTarDefDecrease;
	public float maxTarAttDecrease;
}
