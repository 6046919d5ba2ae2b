/*
 * UpdateStats rebuilds the player's derived combat and utility values from the init settings,
 * spent stat points, the four skill tree tier levels and the component values read through
 * getComp. It first settles strength, dexterity, vitality and spirituality, because most later
 * formulas read them. It then fills life, movement, the fist, melee and ranged entries of attack,
 * cast, defense, resistances and cooldowns. It also pushes some results outward: item find rates
 * and skill bonuses go to remote controllers, walk speed to the animator, splinter values to AI.
 * Its fields are assigned fresh rather than accumulated, so rerunning it after a change gives new
 * totals instead of stacking. Percent bonuses mostly become (p + 100) / 100 multipliers, and flat
 * tier bonuses are usually added after them.
 */
using UnityEngine;

public partial class Player_Control : MonoBehaviour 
{
	/// <summary>
	/// Returns nothing and takes no arguments; the fields it fills only reflect components, points,
	/// level and tiers as they stood at the last call.
	/// </summary>
	public void UpdateStats()
	{
		// One tier per eSkillTreeType, read by its value, so the tree needs all four tiers.
		int warriorTier = remote.skillTreeControl.tier[(int)eSkillTreeType.Warrior].lvl;
		int hunterTier = remote.skillTreeControl.tier[(int)eSkillTreeType.Hunter].lvl;
		int exorcistTier = remote.skillTreeControl.tier[(int)eSkillTreeType.Exorcist].lvl;
		int magusTier = remote.skillTreeControl.tier[(int)eSkillTreeType.Magus].lvl;
		
		
		//bare combat bonuses
		str = init.str + statPoints.str + (int)(getComp(component, eCompType.statStrength).x);
		dex = init.dex + statPoints.dex + (int)(getComp(component, eCompType.statDexterity).x);
		vit = init.vit + statPoints.vit + (int)(getComp(component, eCompType.statVitality).x);
		spi = init.spi + statPoints.spi + (int)(getComp(component, eCompType.statSpirituality).x);

		// Only vitality above the base value earns lifePerVit. Example: life 50, level 3,
		// lifePerLevel 5, vit 4 above base, lifePerVit 2 gives 50 + 10 + 8 = 68. A lifeProc of 50
		// then makes it 102, and lifeAdd 10 plus one warrior tier at 5 gives 117. Flat and tier
		// bonuses come after the percent step, so they are never scaled by it.
		lifeMax = init.life + ( (lvl - 1) * init.lifePerLevel + (vit - init.vit) * init.lifePerVit);
		lifeMax *= (getComp(component, eCompType.lifeProc).x + 100f) / 100f;
		lifeMax += getComp( component, eCompType.lifeAdd).x + warriorTier * init.lifePerWarriorTier + hunterTier * init.lifePerHunterTier +
			exorcistTier * init.lifePerExorcistTier + magusTier * init.lifePerMagusTier;

		// Negative components can push the total below zero, so life is floored at 10.
		if (lifeMax < 10)
		{
			lifeMax = 10;
		}

		// Regeneration is capped at init.lifeRegMax but has no lower bound, so negative components
		// can make it negative.
		lifeReg = init.lifeReg + getComp(component, eCompType.lifeReg).x + warriorTier * init.lifeRegPerWarriorTier;

		if (lifeReg > init.lifeRegMax)
		{
			lifeReg = init.lifeRegMax;
		}

		//extract intervals
		dotInterval = init.dotInterval;
		// Copied from the component as is, without limits.
		potionRefillPerHit = getComp(component, eCompType.potionRegPerHit).x;

		//durability factor
		durabilityFactor = getComp(component, eCompType.durabilityFactor).x;

		// Component percent and tier percents are summed, then applied to the base speed. Example:
		// walkSpeed 4 with a component of 10 and one hunter tier at 5 gives 4 + 4 * 15 / 100 =
		// 4.6, then clamped to the min and max.
		movement.speed = init.walkSpeed + init.walkSpeed *
			(getComp(component, eCompType.walkSpeed).x + hunterTier * init.walkspeedPerHunterTier + exorcistTier * init.walkspeedPerExorcistTier) / 100;
		movement.speed = Mathf.Clamp(movement.speed, init.walkSpeedMin, init.walkSpeedMax);
		// The animator gets the speed divided by 4, so 4.6 becomes 1.15.
		animator.SetFloat("walkSpeed", movement.speed / 4f);
		

		//find gold and magic
		findGoldProc = Mathf.Clamp( getComp(component, eCompType.findGold).x, (-init.maxGoldFind), init.maxGoldFind);
		// The percent is limited to plus or minus maxGoldFind, then the item controller gets it as
		// a fraction clamped to 0..1: -20 gives 0, 35 gives 0.35, 150 gives 1.
		remote.itemControl.findGold = Mathf.Clamp(findGoldProc / 100f, 0f, 1f);

		// Difficulty adds its own bonus, looked up by the difficulty value, before the clamp.
		// Unlike gold, the item controller receives this as a percent, not a fraction.
		findMagicProc = Mathf.Clamp( getComp(component, eCompType.findMagic).x + remote.gameControl.arcade.findMagicBonusOnDifficulty[(int)remote.gameControl.arcade.difficulty], (-init.maxMagicFind), init.maxMagicFind);

		remote.itemControl.findMagic = findMagicProc;

		//AI component
		AI.pierceChance = getComp(component, eCompType.pierceChance).x;
		// Splinter count and damage are init base plus component; pierce chance is taken from the
		// component alone.
		AI.splinterCount = init.splinterCount + getComp(component, eCompType.splinterCount).x;
		AI.splinterDamage = init.splinterDamage + getComp(component, eCompType.splinterDamage).x;

		//attack[0]
		attack[(int)eAttackMode.fist].damMin = 1 * (((getComp(component, eCompType.damageTotal).x + str) + getComp(component, eCompType.damageMelee).x + 100) / 100);
		attack[(int)eAttackMode.fist].damMax = 2 * (((getComp(component, eCompType.damageTotal).x + str) + getComp(component, eCompType.damageMelee).x + 100) / 100);
		// Rating is base plus dexterity times its factor, plus flat adds, then scaled by
		// attackTotal as a percent; melee and ranged build their ratings the same way.
		attack[(int)eAttackMode.fist].rating = init.attackRating + dex * init.dexBonAttRating;
		attack[(int)eAttackMode.fist].rating += getComp(component, eCompType.attackRatingAdd).x;
		attack[(int)eAttackMode.fist].rating *= (getComp(component, eCompType.attackTotal).x + 100) / 100;
		
		//hand to hand speed
		attack[(int)eAttackMode.fist].range = attEquip[(int)eAttackMode.fist].range;

		// An equipped fist range of exactly zero falls back to 1.
		if (attEquip[(int)eAttackMode.fist].range == 0)
		{
			attack[(int)eAttackMode.fist].range = 1f;
		}

		// Bonuses shrink this value, so it works as a delay. Example: attackSpeedFist 1.0 with
		// aSpeedTotal 20 gives 0.8; the result is then floored at attackSpeedMeleeMax.
		attack[(int)eAttackMode.fist].speed = init.attackSpeedFist - (init.attackSpeedFist * (getComp(component, eCompType.aSpeedTotal).x) / 100);

		if (attack[(int)eAttackMode.fist].speed < init.attackSpeedMeleeMax)
        {
			attack[(int)eAttackMode.fist].speed = init.attackSpeedMeleeMax;
        }

		// Leech, knockback and stun for the fist are capped above only, so negative totals stay
		// negative.
		attack[(int)eAttackMode.fist].lifeLeech = getComp(component, eCompType.lDrainTotal).x;

		if (attack[(int)eAttackMode.fist].lifeLeech > init.lifeDrainMax)
		{
			attack[(int)eAttackMode.fist].lifeLeech = init.lifeDrainMax;
		}

		// Fist attacks always start with no fire, bleeding or poison, whatever the components
		// hold.
		attack[(int)eAttackMode.fist].damFire = 0;
		attack[(int)eAttackMode.fist].chanceBleeding = 0;
		attack[(int)eAttackMode.fist].damPoison = 0;
	
		//towards target
		attack[(int)eAttackMode.fist].knockBack = getComp(component, eCompType.knBackTotal).x;

		if (attack[(int)eAttackMode.fist].knockBack > init.knockBackChanceMax)
		{
			attack[(int)eAttackMode.fist].knockBack = init.knockBackChanceMax;
		}

		attack[(int)eAttackMode.fist].stunChance = getComp(component, eCompType.stunChTotal).x;

		if (attack[(int)eAttackMode.fist].stunChance > init.stunChanceMax)
		{
			attack[(int)eAttackMode.fist].stunChance = init.stunChanceMax;
		}

		// Crit chance is half of dexterity kept within 5..25: dex 14 gives 7, dex 60 gives 25.
		// Crit damage is strength kept within 100..200, so str 40 gives 100.
		attack[(int)eAttackMode.fist].critChance = Mathf.Clamp(dex  * 0.5f, 5f, 25f);
		attack[(int)eAttackMode.fist].critDamage = Mathf.Clamp(str, 100, 200);
		
		//melee weapon bonuses
		float attDamage = (getComp(component, eCompType.damageTotal).x + getComp(component, eCompType.damageMelee).x + warriorTier * init.damMeleePerWarriorTier);
		float attRating = (getComp(component, eCompType.attackTotal).x + getComp(component, eCompType.attackMelee).x);
		float attSpeed = (getComp(component, eCompType.aSpeedTotal).x + getComp(component, eCompType.aSpeedMelee).x);
		float attBleeding = (getComp(component, eCompType.bleedTotal).x + getComp(component, eCompType.bleedMelee).x);
		float attStun = (getComp(component, eCompType.stunChTotal).x + getComp(component, eCompType.stunChMelee).x);
		float attKBack = (getComp(component, eCompType.knBackTotal).x + getComp(component, eCompType.knBackMelee).x);
		float attCritChance = (getComp(component, eCompType.critChTotal).x + getComp(component, eCompType.critChMelee).x);
		float attCritDam = (getComp(component, eCompType.critDmTotal).x + getComp(component, eCompType.critDmMelee).x);
		float attLDrain = (getComp(component, eCompType.lDrainTotal).x + getComp(component, eCompType.lDrainMelee).x);

		// Only the equipped melee weapon's own group is added. Mace, staff and scepter share the
		// mace values, and other weapon types add nothing. No group adds knockback or leech, and
		// only the spear adds a tier bonus, to speed.
		switch (attEquip[(int)eAttackMode.melee].weaponType)
		{
			case eWeaponType.axe:
				attDamage += getComp(component, eCompType.damageAxe).x;
				attRating += getComp(component, eCompType.attackAxe).x;
				attSpeed += getComp(component, eCompType.aSpeedAxe).x;
				attBleeding += getComp(component, eCompType.bleedAxe).x;
				attStun += getComp(component, eCompType.stunChAxe).x;
				attCritChance += getComp(component, eCompType.critChAxe).x;
				attCritDam += getComp(component, eCompType.critDmAxe).x;
				break;
			case eWeaponType.mace:
			case eWeaponType.staff:
			case eWeaponType.scepter:
				attDamage += getComp(component, eCompType.damageMace).x;
				attRating += getComp(component, eCompType.attackMace).x;
				attSpeed += getComp(component, eCompType.aSpeedMace).x;
				attBleeding += getComp(component, eCompType.bleedMace).x;
				attStun += getComp(component, eCompType.stunChMace).x;
				attCritChance += getComp(component, eCompType.critChMace).x;
				attCritDam += getComp(component, eCompType.critDmMace).x;
				break;
			case eWeaponType.sword:
				attDamage += getComp(component, eCompType.damageSword).x;
				attRating += getComp(component, eCompType.attackSword).x;
				attSpeed += getComp(component, eCompType.aSpeedSword).x;
				attBleeding += getComp(component, eCompType.bleedSword).x;
				attStun += getComp(component, eCompType.stunChSword).x;
				attCritChance += getComp(component, eCompType.critChSword).x;
				attCritDam += getComp(component, eCompType.critDmSword).x;
				break;
			case eWeaponType.spear:
				attDamage += getComp(component, eCompType.damageSpear).x;
				attRating += getComp(component, eCompType.attackSpear).x;
				attSpeed += getComp(component, eCompType.aSpeedSpear).x + hunterTier * init.attackSpeedSpearPerHunterTier;
				attBleeding += getComp(component, eCompType.bleedSpear).x;
				attStun += getComp(component, eCompType.stunChSpear).x;
				attCritChance += getComp(component, eCompType.critChSpear).x;
				attCritDam += getComp(component, eCompType.critDmSpear).x;
				break;
		}

		// Two-handed weapons stack their bonus on top of the weapon group, with warrior tiers
		// adding to speed.
		if (attEquip[(int)eAttackMode.melee].twoHand)
		{
			attDamage += getComp(component, eCompType.damage2Hand).x;
			attRating += getComp(component, eCompType.attack2Hand).x;
			attSpeed += getComp(component, eCompType.aSpeed2Hand).x + warriorTier * init.attackSpeed2handPerWarriorTier;
			attBleeding += getComp(component, eCompType.bleed2Hand).x;
			attStun += getComp(component, eCompType.stunCh2Hand).x;
			attCritChance += getComp(component, eCompType.critCh2Hand).x;
			attCritDam += getComp(component, eCompType.critDm2Hand).x;
		}

		// The weapon's stat scaling turns attributes into damage percent points. Example:
		// strDamBonus 0.5 with str 20 adds 10.
		attDamage += attEquip[(int)eAttackMode.melee].strDamBonus * str + attEquip[(int)eAttackMode.melee].dexDamBonus * dex;

		// Weapon damage is scaled by the summed percent. Example: damMin 4 and attDamage 50 give 4
		// * 150 / 100 = 6.
		attack[(int)eAttackMode.melee].damMin = attEquip[(int)eAttackMode.melee].damMin;
		attack[(int)eAttackMode.melee].damMin *= (attDamage + 100) / 100;

		attack[(int)eAttackMode.melee].damMax = attEquip[(int)eAttackMode.melee].damMax;
		attack[(int)eAttackMode.melee].damMax *= (attDamage + 100) / 100;

		attack[(int)eAttackMode.melee].rating = init.attackRating  + dex * init.dexBonAttRating;
		attack[(int)eAttackMode.melee].rating += (attEquip[(int)eAttackMode.melee].rating + getComp(component, eCompType.attackRatingAdd).x);
		attack[(int)eAttackMode.melee].rating *= (attRating + 100) / 100;

		// Same delay math as the fist, from the weapon's speed. Example: 1.2 with attSpeed 25
		// gives 0.9. Clamp with the value itself as the upper limit acts only as a floor at
		// attackSpeedMeleeMax.
		attack[(int)eAttackMode.melee].speed = attEquip[(int)eAttackMode.melee].speed;
		attack[(int)eAttackMode.melee].speed -= attack[(int)eAttackMode.melee].speed * attSpeed / 100;
		attack[(int)eAttackMode.melee].speed = Mathf.Clamp(attack[(int)eAttackMode.melee].speed, init.attackSpeedMeleeMax, attack[(int)eAttackMode.melee].speed);

		// Bleeding chance is weapon plus bonuses, with no clamp here.
		attack[(int)eAttackMode.melee].chanceBleeding = attEquip[(int)eAttackMode.melee].chanceBleeding;
		attack[(int)eAttackMode.melee].chanceBleeding += attBleeding;

		attack[(int)eAttackMode.melee].stunChance = attEquip[(int)eAttackMode.melee].stunChance + attStun;
		attack[(int)eAttackMode.melee].stunChance = Mathf.Clamp(attack[(int)eAttackMode.melee].stunChance, 0, init.stunChanceMax);

		attack[(int)eAttackMode.melee].knockBack = attEquip[(int)eAttackMode.melee].knockBack + attKBack;
		attack[(int)eAttackMode.melee].knockBack = Mathf.Clamp(attack[(int)eAttackMode.melee].knockBack, 0f, init.knockBackChanceMax);

		// Crit chance is clamped to 0..chanceToCritMeleeMax; crit damage below has no clamp.
		attack[(int)eAttackMode.melee].critChance = init.chanceToCritMelee + attEquip[(int)eAttackMode.melee].critChance + attCritChance;
		attack[(int)eAttackMode.melee].critChance = Mathf.Clamp(attack[(int)eAttackMode.melee].critChance, 0f, init.chanceToCritMeleeMax);

		attack[(int)eAttackMode.melee].critDamage = init.critDamageMelee + attEquip[(int)eAttackMode.melee].critDamage + attCritDam;

		attack[(int)eAttackMode.melee].range = attEquip[(int)eAttackMode.melee].range;

		attack[(int)eAttackMode.melee].lifeLeech = attEquip[(int)eAttackMode.melee].lifeLeech + attLDrain;
		attack[(int)eAttackMode.melee].lifeLeech = Mathf.Clamp(attack[(int)eAttackMode.melee].lifeLeech, 0f, init.lifeDrainMax);

		// Component x feeds the minimum elemental damage and y the maximum, each added to the
		// weapon's own value.
		attack[(int)eAttackMode.melee].damFire = attEquip[(int)eAttackMode.melee].damFire + getComp(component, eCompType.fireTotal).x + getComp(component, eCompType.fireMelee).x;
		attack[(int)eAttackMode.melee].damFireMax = attEquip[(int)eAttackMode.melee].damFireMax + getComp(component, eCompType.fireTotal).y + getComp(component, eCompType.fireMelee).y;

		attack[(int)eAttackMode.melee].damIce = attEquip[(int)eAttackMode.melee].damIce + getComp(component, eCompType.iceTotal).x + getComp(component, eCompType.iceMelee).x;
		attack[(int)eAttackMode.melee].damIceMax = attEquip[(int)eAttackMode.melee].damIceMax + getComp(component, eCompType.iceTotal).y + getComp(component, eCompType.iceMelee).y;
		
		attack[(int)eAttackMode.melee].damPoison = attEquip[(int)eAttackMode.melee].damPoison + getComp(component, eCompType.poisonTotal).x + getComp(component, eCompType.poisonMelee).x;
		attack[(int)eAttackMode.melee].damLightning = attEquip[(int)eAttackMode.melee].damLightning + getComp(component, eCompType.lightningTotal).x + getComp(component, eCompType.lightningMelee).x;

		// Any positive lightning minimum is reduced to 1, so 3 becomes 1 and only the maximum
		// carries the strength; zero or negative values are kept.
		if (attack[(int)eAttackMode.melee].damLightning > 0)
		{
			attack[(int)eAttackMode.melee].damLightning = 1;
		}

		attack[(int)eAttackMode.melee].damLightningMax = attEquip[(int)eAttackMode.melee].damLightningMax + getComp(component, eCompType.lightningTotal).y + getComp(component, eCompType.lightningMelee).y;

		attack[(int)eAttackMode.melee].damMagic = attEquip[(int)eAttackMode.melee].damMagic + getComp(component, eCompType.magicTotal).x + getComp(component, eCompType.magicMelee).x;

		// Logs melee magic damage whenever it is above zero.
		if (attack[(int)eAttackMode.melee].damMagic > 0)
		{
			Debug.Log("stats magic damage: " + attack[(int)eAttackMode.melee].damMagic);
		}

		// Melee splinter chance uses only the melee component, clamped to 0..splinterChanceMax.
		attack[(int)eAttackMode.melee].splinterChance = getComp(component, eCompType.splinterChanceMelee).x;
		attack[(int)eAttackMode.melee].splinterChance = Mathf.Clamp(attack[(int)eAttackMode.melee].splinterChance, 0f, init.splinterChanceMax);

		//attack[2] ranged
		attDamage = (getComp(component, eCompType.damageTotal).x) + getComp(component, eCompType.damageRanged).x + hunterTier * init.damRangedPerHunterTier;
		attRating = (getComp(component, eCompType.attackTotal).x) + getComp(component, eCompType.attackRanged).x;
		attSpeed = (getComp(component, eCompType.aSpeedTotal).x) + getComp(component, eCompType.aSpeedRanged).x;
		attBleeding = (getComp(component, eCompType.bleedTotal).x) + getComp(component, eCompType.bleedRanged).x;
		attStun = (getComp(component, eCompType.stunChTotal).x) + getComp(component, eCompType.stunChRanged).x;
		attKBack = (getComp(component, eCompType.knBackTotal).x) + getComp(component, eCompType.knBackRanged).x;
		attCritChance = (getComp(component, eCompType.critChTotal).x) + getComp(component, eCompType.critChRanged).x;
		attCritDam = (getComp(component, eCompType.critDmTotal).x) + getComp(component, eCompType.critDmRanged).x;
		attLDrain = (getComp(component, eCompType.lDrainTotal).x) + getComp(component, eCompType.lDrainRanged).x;
		
		// bow attack bonus
		if (attEquip[(int)eAttackMode.ranged].weaponType == eWeaponType.bow)
		{
			attDamage += getComp(component, eCompType.damageBow).x;
			attRating += getComp(component, eCompType.attackBow).x;
			attSpeed += getComp(component, eCompType.aSpeedBow).x;
			attBleeding += getComp(component, eCompType.bleedBow).x;
			attStun += getComp(component, eCompType.stunChBow).x;
			attCritChance += getComp(component, eCompType.critChBow).x;
			attCritDam += getComp(component, eCompType.critDmBow).x;
		}
		else
		{
			attDamage += getComp(component, eCompType.damageXbow).x;
			attRating += getComp(component, eCompType.attackXbow).x;
			attSpeed += getComp(component, eCompType.aSpeedXbow).x;
			attBleeding += getComp(component, eCompType.bleedXbow).x;
			attStun += getComp(component, eCompType.stunChXbow).x;
			attCritChance += getComp(component, eCompType.critChXbow).x;
			attCritDam += getComp(component, eCompType.critDmXbow).x;
		}

		attDamage += attEquip[(int)eAttackMode.ranged].strDamBonus * str + attEquip[(int)eAttackMode.ranged].dexDamBonus * dex;

		attack[(int)eAttackMode.ranged].damMin = attEquip[(int)eAttackMode.ranged].damMin;
		attack[(int)eAttackMode.ranged].damMin *= (attDamage + 100) / 100;

		attack[(int)eAttackMode.ranged].damMax = attEquip[(int)eAttackMode.ranged].damMax;
		attack[(int)eAttackMode.ranged].damMax *= (attDamage + 100) / 100;

		attack[(int)eAttackMode.ranged].rating = init.attackRating + dex * init.dexBonAttRating;
		attack[(int)eAttackMode.ranged].rating += (attEquip[(int)eAttackMode.ranged].rating + getComp(component, eCompType.attackRatingAdd).x);
		attack[(int)eAttackMode.ranged].rating *= (attRating + 100) / 100;

		// Ranged range is copied as is, with no fallback for zero like the fist's.
		attack[(int)eAttackMode.ranged].range = attEquip[(int)eAttackMode.ranged].range;

		attack[(int)eAttackMode.ranged].speed = attEquip[(int)eAttackMode.ranged].speed;
		attack[(int)eAttackMode.ranged].speed -= attack[(int)eAttackMode.ranged].speed * attSpeed / 100;
		// Floored at attackSpeedRangedMax, in the same way as melee speed.
		attack[(int)eAttackMode.ranged].speed = Mathf.Clamp(attack[(int)eAttackMode.ranged].speed, init.attackSpeedRangedMax, attack[(int)eAttackMode.ranged].speed);

		attack[(int)eAttackMode.ranged].chanceBleeding = attEquip[(int)eAttackMode.ranged].chanceBleeding;
		attack[(int)eAttackMode.ranged].chanceBleeding += attBleeding;

		attack[(int)eAttackMode.ranged].lifeLeech = attEquip[(int)eAttackMode.ranged].lifeLeech + attLDrain;
		attack[(int)eAttackMode.ranged].lifeLeech = Mathf.Clamp(attack[(int)eAttackMode.ranged].lifeLeech, 0f, init.lifeDrainMax);

		attack[(int)eAttackMode.ranged].damFire = attEquip[(int)eAttackMode.ranged].damFire + getComp(component, eCompType.fireTotal).x + getComp(component, eCompType.fireRanged).x;
		attack[(int)eAttackMode.ranged].damFireMax = attEquip[(int)eAttackMode.ranged].damFireMax + getComp(component, eCompType.fireTotal).y + getComp(component, eCompType.fireRanged).y;

		attack[(int)eAttackMode.ranged].damIce = attEquip[(int)eAttackMode.ranged].damIce + getComp(component, eCompType.iceTotal).x + getComp(component, eCompType.iceRanged).x;
		attack[(int)eAttackMode.ranged].damIceMax = attEquip[(int)eAttackMode.ranged].damIceMax + getComp(component, eCompType.iceTotal).y + getComp(component, eCompType.iceRanged).y;

		attack[(int)eAttackMode.ranged].damPoison = attEquip[(int)eAttackMode.ranged].damPoison + getComp(component, eCompType.poisonTotal).x + getComp(component, eCompType.poisonRanged).x;

		attack[(int)eAttackMode.ranged].damLightning = attEquip[(int)eAttackMode.ranged].damLightning + getComp(component, eCompType.lightningTotal).x + getComp(component, eCompType.lightningRanged).x;

		if (attack[(int)eAttackMode.ranged].damLightning > 0)
		{
			attack[(int)eAttackMode.ranged].damLightning = 1;
		}

		attack[(int)eAttackMode.ranged].damLightningMax = attEquip[(int)eAttackMode.ranged].damLightningMax + getComp(component, eCompType.lightningTotal).y + getComp(component, eCompType.lightningRanged).y;

		attack[(int)eAttackMode.ranged].damMagic = attEquip[(int)eAttackMode.ranged].damMagic + getComp(component, eCompType.magicTotal).x + getComp(component, eCompType.magicRanged).x;

		attack[(int)eAttackMode.ranged].knockBack = attEquip[(int)eAttackMode.ranged].knockBack + attKBack;
		attack[(int)eAttackMode.ranged].knockBack = Mathf.Clamp(attack[(int)eAttackMode.ranged].knockBack, 0f, init.knockBackChanceMax);

		attack[(int)eAttackMode.ranged].stunChance = attEquip[(int)eAttackMode.ranged].stunChance + attStun;
		attack[(int)eAttackMode.ranged].stunChance = Mathf.Clamp(attack[(int)eAttackMode.ranged].stunChance, 0f, init.stunChanceMax);

		attack[(int)eAttackMode.ranged].critChance = init.chanceToCritRanged + attEquip[(int)eAttackMode.ranged].critChance + attCritChance;
		attack[(int)eAttackMode.ranged].critChance = Mathf.Clamp(attack[(int)eAttackMode.ranged].critChance, 0f, init.chanceToCritRangedMax);

		attack[(int)eAttackMode.ranged].critDamage = init.critDamageRanged + attEquip[(int)eAttackMode.ranged].critDamage + attCritDam;

		// Ranged splinter chance is the ranged and melee components together, so melee splinter
		// items also help ranged attacks.
		attack[(int)eAttackMode.ranged].splinterChance = getComp(component, eCompType.splinterChanceRanged).x + getComp(component, eCompType.splinterChanceMelee).x;
		attack[(int)eAttackMode.ranged].splinterChance = Mathf.Clamp(attack[(int)eAttackMode.ranged].splinterChance, 0f, init.splinterChanceMax);


		//cast
		cast.attackRating = init.attackRating + dex * init.dexBonAttRating;
		cast.attackRating += castEquip.attackRating + getComp(component, eCompType.attackRatingAdd).x;
		cast.attackRating *= (getComp(component, eCompType.attackTotal).x + getComp(component, eCompType.attackRatingForce).x + 100) / 100;

		// Spirituality scales into force percent through the cast equipment. Example: forceMod 20,
		// psiForceBonus 0.5 and spi 20 give 30, so the multiplier is 1.3.
		float forceMod = getComp(component, eCompType.forceMod).x;
		forceMod += castEquip.psiForceBonus * spi;
		forceMod = (forceMod + 100) / 100;

		// Equipment force replaces the initial force only when above zero; the multiplier then
		// applies, and flat and tier bonuses are added after it. Example: force 10 becomes 13
		// before the adds.
		cast.force = init.initialForce;
		if (castEquip.force > 0)
		{
			cast.force = castEquip.force;
		}

		cast.force *= forceMod;
		cast.force += getComp(component, eCompType.forceAdd).x + exorcistTier * init.forcePerExorcistTier + magusTier * init.forcePerMagusTier;
		
		// Cast speed drops by the component and tier percents, like attack speed, then is floored
		// at limitCastSpeed.
		cast.speed = init.initialCastSpeed;
		cast.speed -= cast.speed * (getComp(component, eCompType.castSpeedMod).x + exorcistTier * init.castSpeedPerExorcistTier 
			+ magusTier * init.castSpeedPerMagusTier) / 100;

		//limit cast speed attribute
		cast.speed = Mathf.Clamp(cast.speed, init.limitCastSpeed, cast.speed);
		
		// Casts borrow the ranged crit base, crit cap and crit damage base.
		cast.critChance = init.chanceToCritRanged + getComp(component, eCompType.critChTotal).x + castEquip.critChance;
		cast.critChance = Mathf.Clamp(cast.critChance, 0, init.chanceToCritRangedMax);
		cast.critDamage = init.critDamageRanged + getComp(component, eCompType.critDmTotal).x + castEquip.critDamage;

		cast.stunChance = castEquip.stunChance + getComp(component, eCompType.stunChTotal).x;
		cast.stunChance = Mathf.Clamp(cast.stunChance, 0, init.stunChanceMax);

		cast.knockBack = castEquip.knockBack + getComp(component, eCompType.knBackTotal).x;
		cast.knockBack = Mathf.Clamp(cast.knockBack, 0, init.knockBackChanceMax);

		//defense
		//amor def proportion increase with dex, add block change and block speed
		defense.rating = dex * init.dexBonDefRating + defEquip.rating;

		defense.rating *= (getComp(component, eCompType.defense).x + 100) / 100;

		defense.rating += warriorTier * init.defenseRatingPerWarriorTier;

		defense.blockChance = defEquip.blockChance + getComp(component, eCompType.blockChance).x;

		// Block chance is capped above only.
		if (defense.blockChance > init.blockChanceMax)
		{
			defense.blockChance = init.blockChanceMax;
		}

		// Block rate shortens the delay by a percent of the equipment value: 0.5 with 30 gives
		// 0.35. It is floored at 0.1.
		defense.blockDelay = defEquip.blockDelay;
		defense.blockDelay -= defEquip.blockDelay * getComp(component, eCompType.blockRate).x / 100;

		if (defense.blockDelay < 0.1f)
		{
			defense.blockDelay = 0.1f;
		}

		// Recovery time divides by the percent multiplier: 0.6 with hitRecovery 50 gives 0.6 / 1.5
		// = 0.4. The delay grows with the same bonus, and is 0 when the bonus is 0.
		defense.hitRecoveryDuration =  init.hitRecoveryDuration / ((getComp(component, eCompType.hitRecovery).x + 100) / 100);
		defense.hitRecoveryDelay = init.hitRecoveryDelay * getComp(component, eCompType.hitRecovery).x / 100;

		defense.damReflectTotal = getComp(component, eCompType.tarDamRefTotal).x;
		defense.damReflectMelee = getComp(component, eCompType.tarDamRefMelee).x;
		defense.damReflectRanged = getComp(component, eCompType.tarDamRefRanged).x;

		defense.damDecTotal = getComp(component, eCompType.tarDamDecTotal).x;
		defense.damDecMelee = getComp(component, eCompType.tarDamDecMelee).x;
		defense.damDecRanged = getComp(component, eCompType.tarDamDecRanged).x;

		// A spear in the melee slot adds its own decrease to the melee attack rate reduction.
		float additionalMeleeAttDecrease = 0;

		if (attEquip[(int)eAttackMode.melee].weaponType == eWeaponType.spear)
		{
			additionalMeleeAttDecrease += getComp(component, eCompType.spearAttDecMelee).x;
		}

		defense.attackRateDecMelee = getComp(component, eCompType.tarAttDecTotal).x + getComp(component, eCompType.tarAttDecMelee).x + additionalMeleeAttDecrease;
		defense.attackRateDecRanged = getComp(component, eCompType.tarAttDecTotal).x + getComp(component, eCompType.tarAttDecRanged).x;

		defense.targetDefenseDecTotal = getComp(component, eCompType.tarDefDecTotal).x;
		defense.targetDefenseDecMelee = getComp(component, eCompType.tarDefDecMelee).x;
		defense.targetDefenseDecRanged = getComp(component, eCompType.tarDefDecRanged).x;

		//elemental
		//fire
		resistFire = (int)(init.resistFire + getComp(component, eCompType.resistFire).x + init.resistMalusOnDiff[(int)remote.gameControl.arcade.difficulty] + spi);
		resistFireMax = (int)(init.resistFireMax + getComp(component, eCompType.resistFireMaxAdd).x);

		// The max is capped first, so the resistance can never go above the capped max. Nothing
		// stops a resistance from going negative.
		if (resistFireMax > init.resistMaxAddCap)
		{
			resistFireMax = (int)init.resistMaxAddCap;
		}

		if (resistFire > resistFireMax)
		{
			resistFire = resistFireMax;
		}
		
		//ice
		resistIce = (int)(init.resistIce + getComp(component, eCompType.resistIce).x + init.resistMalusOnDiff[(int)remote.gameControl.arcade.difficulty] + str);
		resistIceMax = (int)(init.resistIceMax + getComp(component, eCompType.resistIceMaxAdd).x);

		if (resistIceMax > init.resistMaxAddCap)
		{
			resistIceMax = (int)init.resistMaxAddCap;
		}

		if (resistIce > resistIceMax)
		{
			resistIce = resistIceMax;
		}

		//lightning
		resistLightning = (int)(init.resistLightning + getComp(component, eCompType.resistLightning).x + init.resistMalusOnDiff[(int)remote.gameControl.arcade.difficulty] + (dex + str) / 2);
		resistLightningMax = (int)(init.resistLightningMax + getComp(component, eCompType.resistLightningMaxAdd).x);

		if (resistLightningMax > init.resistMaxAddCap)
		{
			resistLightningMax = (int)init.resistMaxAddCap;
		}

		if (resistLightning > resistLightningMax)
		{
			resistLightning = resistLightningMax;
		}

		//poison
		poisonCure = (int)(init.resistPoison + getComp(component, eCompType.poisonCure).x + init.resistMalusOnDiff[(int)remote.gameControl.arcade.difficulty] + vit);
		poisonCureMax = (int)(init.resistPoisonMax + getComp(component, eCompType.resistPoisonMaxAdd).x);

		if (poisonCureMax > init.resistMaxAddCap)
		{
			poisonCureMax = (int)init.resistMaxAddCap;
		}

		if (poisonCure > poisonCureMax)
		{
			poisonCure = poisonCureMax;
		}

		// Pierce percents are stored as fractions: 25 becomes 0.25.
		pierceEnemyRes[(int)eDamageType.fire] = getComp(component, eCompType.pierceFire).x / 100;
		pierceEnemyRes[(int)eDamageType.ice] = getComp(component, eCompType.pierceIce).x / 100;
		pierceEnemyRes[(int)eDamageType.lightning] = getComp(component, eCompType.pierceLightning).x / 100;

		//skills from skilltree
		remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
		remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
		remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
		remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;

		//skills from stats
		remote.skillTreeControl.skillAddMultishot = (int)getComp(component, eCompType.s_multishot).x;
		remote.skillTreeControl.skillAddPoisonArrow = (int)getComp(component, eCompType.s_poisonarrow).x;
		remote.skillTreeControl.skillAddPoisonCast = (int)getComp(component, eCompType.s_poisonCast).x;
		remote.skillTreeControl.skillAddPhlebotomy = (int)getComp(component, eCompType.s_phlebotomy).x;
		remote.skillTreeControl.skillAddSparks = (int)getComp(component, eCompType.s_sparks).x;
		remote.skillTreeControl.skillAddChainL = (int)getComp(component, eCompType.s_chainL).x;
		remote.skillTreeControl.skillAddFireBall = (int)getComp(component, eCompType.s_fireBall).x;
		remote.skillTreeControl.skillAddFrostOrb = (int)getComp(component, eCompType.s_frostOrb).x;
		remote.skillTreeControl.skillAddFireArrow = (int)getComp(component, eCompType.s_firearrow).x;
		remote.skillTreeControl.skillAddIceBolt = (int)getComp(component, eCompType.s_iceBolt).x;
		remote.skillTreeControl.skillAddAssault = (int)getComp(component, eCompType.s_assault).x;
		remote.skillTreeControl.skillAddBash = (int)getComp(component, eCompType.s_bash).x;
		remote.skillTreeControl.skillAddElementalStrike = (int)getComp(component, eCompType.s_elementStrike).x;
		remote.skillTreeControl.skillAddSweep = (int)getComp(component, eCompType.s_sweep).x;
		remote.skillTreeControl.skillAddWildblow = (int)getComp(component, eCompType.s_wildblow).x;

		//skill cooldown reduction
		cooldownSkill = getComp(component, eCompType.cooldownMultiplier).x + magusTier * init.cooldownsPerMagusTier;

		if (cooldownSkill > init.cooldownSkillMax)
		{
			cooldownSkill = init.cooldownSkillMax;
		}

		// Only a positive reduction changes the skill multiplier: 20 gives 0.8, while zero or
		// negative gives 1.
		if (cooldownSkill > 0f)
		{
			remote.skillTreeControl.cooldownMulti = 1 - (cooldownSkill / 100);
		}
		else
			remote.skillTreeControl.cooldownMulti = 1;

		// Identify and portal use the reduction even when it is negative: -10 makes them 1.1 times
		// longer. Example: 60 minus 10 identify gives 50, times 0.8 is 40, then floored at the
		// minimum.
		cooldownIdentify = init.cooldownIdentify - getComp(component, eCompType.identify).x;
		cooldownIdentify *= (1 - (cooldownSkill / 100));

		if (cooldownIdentify < init.cooldownIdentifyMin)
		{
			cooldownIdentify = init.cooldownIdentifyMin;
		}

		cooldownPortal = init.cooldownPortal - getComp(component, eCompType.townPortal).x;
		cooldownPortal *= (1 - (cooldownSkill / 100));

		if (cooldownPortal < init.cooldownPortalMin)
		{
			cooldownPortal = init.cooldownPortalMin;
		}

		// Barter percent becomes a price factor: 15 gives 0.85. It is kept between maxBarter / 100
		// and 1, so a negative barter cannot raise the factor above 1.
		barter = 1f - (getComp(component, eCompType.barter).x / 100f);	

		if (barter < init.maxBarter / 100)
		{
			barter = init.maxBarter / 100;
		}
		else if (barter > 1f)
		{
			barter = 1f;
		}
    }
}
