/*
 * Equips the player: copies an item's stats into the attack, cast, defence and potion slots,
 * applies its passive properties and power-up reactions to the shared component array, and swaps
 * the 3D models shown in the hand and holster sockets. It also handles enemy deaths, awarding
 * experience and levels, and choosing an attack mode. AddItem does most of the work: the per-type
 * switch comes first, then the gathered set, item and socket properties, then UpdateStats and a
 * requirement recheck. Set bonuses are taken off with RemoveSetProperties before AddSetItem
 * changes the set, so the new bonus list replaces the old one instead of adding to it. Models are
 * always cleared with KillEquip before AddEquip places the new copies.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main class for player behavior
/// </summary>
public partial class Player_Control : MonoBehaviour
{
    /// <summary>
    /// Returns the tile a grenade lands on. The goal is first pulled within maxDistance of the
    /// start. If the straight path is blocked or the goal's height is below -50, the point walks
    /// back toward the start until it reaches a usable tile. A final height check falls back to the
    /// start position.
    /// </summary>
    public Vector2Int GetGrenadeTarget(Vector3 posGoal, Vector3 posStart, float maxDistance = 6)
    {
        // Clamp example: start (0,0,0), goal (10,0,0), maxDistance 6 gives a distance of 10 > 6,
        // so the goal becomes (6,0,0) on the same line.
        if (Vector3.Distance(posStart, posGoal) > maxDistance) {
            posGoal = posStart + (posGoal - posStart).normalized * maxDistance;
        }

        RaycastHit hit;
        // The bit shift makes a mask holding only physics layer 9, so Linecast reports hits on
        // colliders in that layer and ignores all others.
        int layerMask = 1 << 9;// which layers could be hit

        // Pulling back is needed in either case: when the goal has a height reading below -50, or
        // when something on layer 9 lies between start and goal.
        if (Dungeon_Control.GetHeightCheck(posGoal) < -50 || Physics.Linecast(posStart, posGoal, out hit, layerMask))
        {
            // The direction is flattened to the XZ plane, so each step back moves one world unit
            // horizontally and leaves the goal's height as it was.
            Vector3 dir = new Vector3(posGoal.x, 0, posGoal.z) - new Vector3(posStart.x, 0, posStart.z);
            dir = dir.normalized;
            // The step count is the tile distance, so the walk can go back at most as far as the
            // start. If both points are on the same tile the count is 0 and the loop does not run.
            float distance = Vector2Int.Distance(Dungeon_Control.Pos2Tile(posStart), Dungeon_Control.Pos2Tile(posGoal));
            for (int i = 0; i < distance; i++)
            {
                posGoal -= dir;

                // Stops at the first tile that TileIsEmpty accepts and whose height is above -50.
                // If no tile passes, the goal ends where the last step left it.
                if (remote.dungeonControl.TileIsEmpty(Dungeon_Control.Pos2Tile(posGoal)) && Dungeon_Control.GetHeightCheck(posGoal) > -50)
                {
                    break;
                }
            }
        }

        // This final check uses GetHeight, not GetHeightCheck. If the chosen point still reads
        // below -50, the grenade falls back to the thrower's own position.
        if(Dungeon_Control.GetHeight(posGoal)< -50)
        {
            posGoal = posStart;
        }

        return Dungeon_Control.Pos2Tile(posGoal);
    }

    /// <summary>
    /// Picks melee, ranged or fist from what is equipped. Ranged wins when a ranged weapon exists,
    /// unless an enemy is given and autofightStyle says the enemy is close enough for melee. A
    /// missing melee weapon then falls back to fist.
    /// </summary>
    eAttackMode GetAttackMode(Enemy_Control enemy = null)
    {
        eAttackMode _attackMode = eAttackMode.melee;

        // With no enemy to measure against, equipped weapons are preferred in this order: ranged,
        // then melee, then fist.
        if (enemy == null) {
            if (attEquip[(int)eAttackMode.ranged].weapon) {
                _attackMode = eAttackMode.ranged;
            }
            else if (attEquip[(int)eAttackMode.melee].weapon) {
                _attackMode = eAttackMode.melee;
            } else {
                _attackMode = eAttackMode.fist;
            }
        }
        else {
            if (attEquip[(int)eAttackMode.ranged].weapon)
            {
                // The test is distance > meleeRange + distance*autofightStyle, which equals
                // distance*(1-style) > meleeRange. With meleeRange 2 and style 0.5, an enemy at 5
                // gives 5 > 4.5, so ranged; at 4 it gives 4 > 4, which is false, so melee. A style
                // of 0 always picks ranged.
                if (AI.autofightStyle == 0 || enemy.distanceToPlayer > (AI.meleeRange+ (enemy.distanceToPlayer * AI.autofightStyle)))
                {
                    _attackMode = eAttackMode.ranged;
                } else if (attEquip[(int)eAttackMode.melee].weapon)
                {
                    _attackMode = eAttackMode.melee;
                } else
                {
                    _attackMode = eAttackMode.fist;
                }
            } else if (attEquip[(int)eAttackMode.melee].weapon)
            {
                _attackMode = eAttackMode.melee;
            } else
            {
                _attackMode = eAttackMode.fist;
            }
        }

        return _attackMode;
    }

    /// <summary>
    /// Called for each enemy that dies. It retargets if the dead enemy was the current target, lets
    /// an equipped potion regenerate, and grants experience when level and game-mode rules allow.
    /// </summary>
    public void EnemyDied(Enemy_Control deadAi)
    {
        // A dead player gets no retargeting, no potion regeneration and no experience.
        if (AI.dead) return;
        
        // Only the current target's death forces a new choice. Auto-fight resumes when the new
        // attacker is inside agroRange and auto-fight mode is on. With no attacker left,
        // auto-fight stops and the pending user attack is cleared.
        if (AI.targetEnemy == deadAi) {
            AI.targetEnemy = ChooseAttacker();
            if (AI.targetEnemy != null && AI.autoFightModeOn && AI.targetEnemy.distanceToPlayer < AI.agroRange)
            {
                AI.autoFight = true;
            } else if (AI.targetEnemy == null)
            {
                AI.autoFight = false;
                RemoveUserAttack(true);
            }
        }

        // Potion regeneration grows with enemy quality: an enemy whose quality casts to 2 gives
        // potionRegeneration(3).
        if (potion.equiped) { potionRegeneration((int)deadAi.quality + 1); }
        // Experience is granted only outside arena mode, below the player level cap, and when the
        // enemy is at most three levels under the player. Example: a level 10 player gains from a
        // level 7 enemy (7+3 >= 10) but not from a level 6 one.
        if (remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena && (deadAi.lvl + 3) >= lvl && lvl < remote.gameControl.basePlayerStats.PlayerMaxLevel)
        {
            // Outside hell dungeons, experience stops once the player reaches level 45.
            if (remote.gameControl.dungeon.type == eLevelType.hell || lvl < 45)
            {
                // Player experience is scaled by the dungeon's experienceScale, but the arcade
                // score adds the raw enemy xp.
                exp += deadAi.xp * remote.gameControl.dungeon.experienceScale;
                remote.gameControl.arcade.score += deadAi.xp;
                CheckLvlUp();
                UpdateXPBar();
            }
        }
    }



    // check lvl up based on player exp
    public void CheckLvlUp()
    {
        // init.experience[lvl] is the total needed to leave the current level, and the test is
        // strict. Because this is an if and not a loop, one call raises at most one level even if
        // exp already passes several thresholds.
        if (exp > init.experience[lvl])
        {
            // On a level-up, stat and skill points are granted, their UI buttons and tutorial
            // hints are shown, stats are recomputed, and both life and the potion are refilled
            // before the bars are redrawn.
            remote.gameControl.SfxPlay(eUIsoundType.levelUp);

            lvl++;
            statPoints.avaliable += init.statPointPerLevel;
            remote.gameControl.goStatsButton.SetActive(true);
            remote.gameControl.InitTutorialHint(9);
            skillPointsAvaliable += init.skillPointPerLevel;
            remote.gameControl.goSkillButton.SetActive(true);
            remote.gameControl.InitTutorialHint(10);
            // UpdateStats runs before life = lifeMax so the refill uses the maximum recomputed for
            // the new level.
            UpdateStats();

            life = lifeMax;
            potion.life = potion.lifeMax;
            UpdateDeathScreen();
            UpdateXPBar();
            updatePotionBar();

            remote.gameControl.InitOnScreenMessage(eMessageType.lvlUp, null);
        }
    }

    /// <summary>
    /// Add to the character lvl.
    /// </summary>
    /// <param name="levelAdd">Levels to add to the character.</param>
    public void LvlUp(int levelAdd)
    {
        // Keeps progress within the current level across a multi-level jump. Example: lvl 5,
        // experience[4] = 1000, exp = 1200 gives oldXP 200; after adding 2 levels, exp becomes
        // experience[6] + 200.
        float oldXP = exp - init.experience[lvl - 1];

        lvl += levelAdd;
        exp = init.experience[lvl - 1] + oldXP;
        // Points are granted per level added, so levelAdd 2 gives twice statPointPerLevel and
        // twice skillPointPerLevel.
        statPoints.avaliable += init.statPointPerLevel * levelAdd;
        skillPointsAvaliable += init.skillPointPerLevel * levelAdd;

        UpdateStats();

        // Life is refilled after UpdateStats so lifeMax already reflects the new level. The potion
        // is not refilled here, unlike in CheckLvlUp.
        life = lifeMax;
        UpdateDeathScreen();
        UpdateXPBar();

        remote.gameControl.SfxPlay(eUIsoundType.levelUp);
    }

    /// <summary>
    /// Update the player's XP bar.
    /// </summary>
    public void UpdateXPBar()
    {
        // Both values are measured from the start of the current level, so they need lvl >= 1 for
        // the [lvl - 1] index.
        float gained = exp - init.experience[lvl - 1];
        float needed = init.experience[lvl] - init.experience[lvl - 1];
        // The shader offset runs from 0.5 for an empty bar to 0 for a full one. Example: 150 of
        // 300 needed gives 0.5 - 0.25 = 0.25.
        xpBarMaterial.SetFloat("_uOffset", 0.5f - (gained / needed / 2));
    }

    /// <summary>
    /// Update the life bar of the potion.
    /// </summary>
    public void updatePotionBar()
    {
        // Uses the same 0.5-to-0 mapping as the XP bar: a potion at 30 of 60 life gives an offset
        // of 0.25.
        flaskFxMaterial.SetFloat("_vOffset", 0.5f - (potion.life / potion.lifeMax / 2));
    }

    /// <summary>
    /// Check if the object has requirements to equip
    /// </summary>
    /// <param name="newItem">Item to be tested by the player</param>
    /// <returns>Can the player equip the Item or not</returns>
    public bool checkItem(ItemClass newItem)
    {
        // The item passes only if it is identified, is not a socket item, and every strength,
        // dexterity, vitality, spirituality and level requirement is met. Any single failure
        // returns false.
        if (!(newItem.identified == false || newItem.type == eItemType.socket || newItem.reqStrength > str || newItem.reqDexterity > dex || newItem.reqVitality > vit ||
               newItem.reqSpirituality > spi || newItem.reqLevel > lvl))
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Check if it is possible to use a certain Item by addind points on statistics, if configure on GameSettings.
    /// </summary>
    /// <param name="newItem">Item to be tested</param>
    /// <returns>If it was possible to adjust the stats for the Item</returns>
    public bool TryFitItem(ItemClass newItem)
    {
        // Refuses at once when stat adjustment is off in the game settings, when the level
        // requirement is not met (points cannot fix that), or when the item is unidentified or a
        // socket item.
        if (remote.gameControl.gameSettings.adjustStatsForItems == false || newItem.reqLevel > lvl || !newItem.identified || newItem.type == eItemType.socket) {
            return false;
        }

        // Sums the shortfall on each stat, counting only stats below their requirement. Example:
        // str 20 with reqStrength 25 and dex 30 with reqDexterity 28 needs 5 points, since surplus
        // dexterity does not offset missing strength.
        int totalNewPoints = 0;
        if (newItem.reqStrength > str)
        {
            totalNewPoints += newItem.reqStrength - str;
        }
        if (newItem.reqDexterity > dex)
        {
            totalNewPoints += newItem.reqDexterity - dex;
        }
        if (newItem.reqVitality > vit)
        {
            totalNewPoints += newItem.reqVitality - vit;
        }
        if (newItem.reqSpirituality > spi)
        {
            totalNewPoints += newItem.reqSpirituality - spi;
        }

        // The spendable budget is the smaller of the unspent points and what the shop's level cap
        // allows.
        int maxAvailable = statPoints.avaliable;

        if(remote.shopControl.shopInfo.levelCap > 0)
        {
            // Under a level cap the player may hold (levelCap - 1) * statPointPerLevel spent
            // points in total. Example: cap 10, 5 per level and 40 already spent leaves 5. This
            // value can be negative, which makes the fit fail for any shortfall.
            int allowedPlusPoints = ((remote.shopControl.shopInfo.levelCap-1) * init.statPointPerLevel) - statPoints.dex - statPoints.str - statPoints.vit - statPoints.spi;
            if (allowedPlusPoints < maxAvailable) maxAvailable = allowedPlusPoints;
        }

        // Points are spent only when the whole shortfall fits, so a failed attempt changes no
        // stats. Each gap is taken from the available pool and added to the matching spent stat.
        if (maxAvailable >= totalNewPoints)
        {
            if (newItem.reqStrength > str)
            {
                statPoints.avaliable -= (newItem.reqStrength - str);
                statPoints.str += newItem.reqStrength - str;
            }
            if (newItem.reqDexterity > dex)
            {
                statPoints.avaliable -= (newItem.reqDexterity - dex);
                statPoints.dex += newItem.reqDexterity - dex;
            }
            if (newItem.reqVitality > vit)
            {
                statPoints.avaliable -= (newItem.reqVitality - vit);
                statPoints.vit += newItem.reqVitality - vit;
            }
            if (newItem.reqSpirituality > spi)
            {
                statPoints.avaliable -= (newItem.reqSpirituality - spi);
                statPoints.spi += newItem.reqSpirituality - spi;
            }

            // UpdateStats recomputes the derived stats from the new point allocation so later
            // requirement checks see the raised values.
            UpdateStats();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Add base item functions
    /// </summary>
    /// <param name="newItem">Item to be added</param>
    public void AddItem(ItemClass newItem, bool statsCheck = true)
	{
        // Becomes true when a strength, dexterity or vitality component changes, either from the
        // item's properties or from withdrawing old set bonuses. Only then are the equipment
        // requirements rechecked at the end.
        bool changeComponents = false;
        switch (newItem.type)
        {
            case eItemType.melee:
            case eItemType.ranged:
                // The weapon's slot in attEquip is the integer value of the matching attack mode,
                // which is also the index GetAttackMode reads.
                int slot = (int)eAttackMode.melee;
                if (newItem.type == eItemType.ranged) {
                    slot = (int)eAttackMode.ranged;
                }

                //Player therefore uses an attack component
                attEquip[slot].weapon = true;

                //Apply the necessary variables
                attEquip[slot].twoHand = newItem.twoHand;
                attEquip[slot].weaponType = newItem.wType;
                attEquip[slot].damMax = newItem.damMax;
                attEquip[slot].damMin = newItem.damMin;
                attEquip[slot].strDamBonus = newItem.strDamBonus;
                attEquip[slot].dexDamBonus = newItem.dexDamBonus;
                attEquip[slot].range = newItem.attackRange;
                attEquip[slot].speed = newItem.attSpeed;
                attEquip[slot].damFire = newItem.fireDamage;
                attEquip[slot].damFireMax = newItem.fireDamageMax;
                attEquip[slot].damIce = newItem.iceDamage;
                attEquip[slot].damIceMax = newItem.iceDamageMax;
                attEquip[slot].damPoison = newItem.poisonDamage;
                attEquip[slot].damLightning = newItem.lightningDamage;
                attEquip[slot].damLightningMax = newItem.lightningDamageMax;
                attEquip[slot].damMagic = newItem.magicDamage;
                // Bleed chance adds the item's base bleedChance to its bleed-chance component. The
                // other combat extras below come only from components, through the .x of
                // getItemComp.
                attEquip[slot].chanceBleeding = newItem.bleedChance + getItemComp(newItem.component, eItemCompType.Item_bleedChance).x;
                attEquip[slot].rating = newItem.attackRating;

                attEquip[slot].critChance = getItemComp(newItem.component, eItemCompType.Item_critChance).x;
                attEquip[slot].critDamage = getItemComp(newItem.component, eItemCompType.Item_critDamage).x;
                attEquip[slot].stunChance = getItemComp(newItem.component, eItemCompType.Item_stunChance).x;
                attEquip[slot].knockBack = getItemComp(newItem.component, eItemCompType.Item_knockBackChance).x;
                attEquip[slot].lifeLeech = getItemComp(newItem.component, eItemCompType.Item_lifeLeech).x;

                // The slot's attack sound follows the new weapon.
                updateItemSound(newItem, slot);                

                if (newItem.type == eItemType.melee)
                {
                    // Scepters and staves also fill castEquip, so the same weapon supplies force,
                    // rating and crit, stun and knock-back values for spell casting.
                    if (newItem.wType == eWeaponType.scepter || newItem.wType == eWeaponType.staff)
                    {
                        castEquip.equiped = true;
                        castEquip.force = newItem.force;
                        castEquip.psiForceBonus = newItem.psiForceBonus;
                        castEquip.attackRating = newItem.attackRating;

                        castEquip.critChance = getItemComp(newItem.component, eItemCompType.Item_critChance).x;
                        castEquip.critDamage = getItemComp(newItem.component, eItemCompType.Item_critDamage).x;
                        castEquip.stunChance = getItemComp(newItem.component, eItemCompType.Item_stunChance).x;
                        castEquip.knockBack = getItemComp(newItem.component, eItemCompType.Item_knockBackChance).x;
                    }

                    //Melee: the weapon's reach becomes the player's melee range
                    AI.meleeRange = newItem.attackRange;
                    // attackRange only grows here: a longer melee reach raises it, but a shorter
                    // one leaves the existing value in place.
                    if (AI.meleeRange > AI.attackRange)
                    {
                        AI.attackRange = AI.meleeRange;
                    }

                    // Two-handed spears and other two-handed weapons each get their own model
                    // socket. KillEquip clears all three melee sockets for any of these types, so
                    // the old model is removed whatever it was.
                    if (newItem.twoHand) {
                        if(newItem.wType == eWeaponType.spear) {
                            KillEquip(eEquipType.spear);
                            AddEquip(eEquipType.spear, newItem.modelBody);
                        }
                        else
                        {
                            KillEquip(eEquipType.twoHand);
                            AddEquip(eEquipType.twoHand, newItem.modelBody);
                        }
                    } else {
                        KillEquip(eEquipType.oneHand);
                        AddEquip(eEquipType.oneHand, newItem.modelBody);
                    }

                    // Places the melee weapon in hand, sends the bow to its holster, and sets the
                    // animator mode from the one-hand, two-hand or spear choice.
                    activateHandMelee();
                }
                else if (newItem.type == eItemType.ranged)
                {
                    // A ranged weapon sets attackRange outright, unlike melee, which only raises
                    // it.
                    AI.attackRange = newItem.attackRange;

                    KillEquip(eEquipType.bow);
                    AddEquip(eEquipType.bow, newItem.modelBody);
                    activateHandRanged();
                }

                break;
            case eItemType.armor:

                // Defence accumulates: each armor, helm, glove, boot or shield equip adds its
                // defence to the running total.
                defEquip.rating += newItem.defense;

                // Exactly one armor body is shown: every armor slot object is hidden, then the one
                // indexed by the item's armorSlot is shown.
                foreach(GameObject go in armorSlot) { go.SetActive(false); }
                armorSlot[(int)newItem.armorSlot].SetActive(true);                
                break;
            case eItemType.helm:

                defEquip.rating += newItem.defense;
                KillEquip(eEquipType.helmet);
                AddEquip(eEquipType.helmet, newItem.modelBody);
                break;
            case eItemType.gloves:
            case eItemType.boots:
                defEquip.rating += newItem.defense;
                break;
            case eItemType.shield:

                defEquip.rating += newItem.defense;
                // Block chance and block delay also accumulate across equips, and hasShield tells
                // the AI that a shield is worn.
                defEquip.blockChance += newItem.blockChance;
                defEquip.blockDelay += newItem.blockRate;
                AI.hasShield = true;

                KillEquip(eEquipType.shield);
                AddEquip(eEquipType.shield, newItem.modelBody);
                break;
            case eItemType.potion:

                // The potion's stored life is clamped to its maximum, so an item carrying more
                // life than lifeMax starts full.
                potion.equiped = true;
                potion.lifeMax = newItem.potionLifeMax;
                potion.lifeReg = newItem.potionLifeReg;
                potion.pullSize = newItem.potionPullSize;
                potion.life = newItem.potionLife;
                if (potion.life > potion.lifeMax) { potion.life = potion.lifeMax; }

                // The flask effect and background are turned on before the bar is drawn so the
                // refreshed offset is visible.
                goFlaskFx.SetActive(true);
                goFlaskBg.SetActive(true);
                updatePotionBar();
                break;
        }


        //Grab all properties
        List<PropertyClassNew> allProperty = new List<PropertyClassNew>();

        //Is it part of a defined set?
        if(newItem.setData != null)
        {
             // Withdraws the bonuses of the set as it was before this item joined. The new full
             // list from GetSetProperties is then applied below, so set bonuses are replaced
             // rather than counted twice. A withdrawn stat bonus also flags a requirement recheck.
             if(RemoveSetProperties() == true) { changeComponents = true; }

            // The set list must be updated before GetSetProperties, so the returned bonuses
            // reflect the set with the new item included.
            remote.inventoryControl.AddSetItem(newItem);
            List<PropertyClassNew> tempProperty = remote.inventoryControl.GetSetProperties();
            if (tempProperty != null && tempProperty.Count > 0)
            {
                foreach (PropertyClassNew _propertyEffects in tempProperty)
                {
                    allProperty.Add(_propertyEffects);
                }
            }

        }

        //Grab property list from the item
        List<PropertyClassNew> itemProperty = newItem.property;
        // Property order is set bonuses, then the item's own properties, then socket properties.
        // Order matters for assign-type properties, where a later assign overwrites an earlier
        // one.
        if (itemProperty != null && itemProperty.Count > 0)
        {
            foreach (PropertyClassNew _propertyEffects in itemProperty)
            {
                allProperty.Add(_propertyEffects);
            }
        }

        //Grab property list from the item's socket
        List<PropertyClassNew> itemSocketProperty = newItem.propertyFromSocket;
        if (itemSocketProperty != null && itemSocketProperty.Count > 0)
        {
            foreach (PropertyClassNew _propertyEffects in itemSocketProperty)
            {
                allProperty.Add(_propertyEffects);
            }
        }

        //Equipment properties
        if (allProperty != null && allProperty.Count > 0)
        {
            // Each property either adds a power-up reaction or, when it is passive, changes the
            // shared component array. Non-passive properties without a power-up are not applied
            // here.
            foreach (PropertyClassNew _propertyEffects in allProperty)
            {
                //If there's a power up
                if (_propertyEffects.powerUpEffect != ePowerUp.none)
                {
                    //Chance on hit / strike
                    if (_propertyEffects.chanceOnHit > 0)
                    {
                        // The first argument tells on-hit from on-strike reactions. A property
                        // with chanceOnHit set is registered only as on-hit, even if it also
                        // carries a strike chance; a property with neither chance set adds
                        // nothing.
                        AddReaction(true, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnHit, _propertyEffects.value);
                    }
                    else if (_propertyEffects.chanceOnStrike > 0)
                    {
                        AddReaction(false, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnStrike, _propertyEffects.value);
                    }
                }
                else
                {
                    //No powerup
                    //If the execution is always on passive
                    if (_propertyEffects.execMode == eExecMode.passive)
                    {
                        if (_propertyEffects.modType == ePropModType.add) {
                            // For each targeted component type, only the first entry in component
                            // with that type is changed, because of the break below. A type
                            // missing from the array is skipped without notice.
                            foreach (eCompType _type in _propertyEffects.totalComponent)
                            {
                                for (int _i = 0; _i < component.Length; _i++)
                                {
                                    if (_type == component[_i].type)
                                    {
                                        // Strength, dexterity and vitality changes flag a
                                        // requirement recheck, since they can make other worn
                                        // items equippable or not.
                                        if (_type == eCompType.statStrength || _type == eCompType.statDexterity || _type == eCompType.statVitality)
                                        {
                                            component[_i].value += _propertyEffects.value;
                                            component[_i].value2 += _propertyEffects.value2;
                                            changeComponents = true;
                                        }
                                        else if (_type == eCompType.skillTree1 || _type == eCompType.skillTree2 || _type == eCompType.skillTree3 || _type == eCompType.skillTree4)
                                        {
                                            // Skill-tree bonuses are handled in three steps: the
                                            // old passive effects are cleared, the component is
                                            // changed, and the passive effects are reapplied from
                                            // the recomputed allSkillsAdd entries. This keeps
                                            // passive skills from being applied twice.
                                            remote.skillTreeControl.ResetPassiveSkillEffects(new SkillClass(), true);
                                            component[_i].value += _propertyEffects.value;
                                            component[_i].value2 += _propertyEffects.value2;

                                            //Update Player Skills: Passive Skills Only
                                            remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
                                            remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
                                            remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
                                            remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;
                                            remote.skillTreeControl.SetPassiveSkillEffects(new SkillClass(), true);
                                        }
                                        else
                                        {
                                            component[_i].value += _propertyEffects.value;
                                            component[_i].value2 += _propertyEffects.value2;
                                        }
                                        break;
                                    }
                                }
                            }
                        } else if (_propertyEffects.modType == ePropModType.assign)
                        {
                            foreach(eCompType _type in _propertyEffects.totalComponent)
                            {
                                // Assign properties overwrite the component's value and value2
                                // instead of adding to them.
                                setComp(component, _type, _propertyEffects.value, _propertyEffects.value2);
                            }
                        }
                    }
                }
            }
        }

        //In the hub the weapon and shield are holstered
         if(remote.gameControl.dungeon.type == eLevelType.hub)
        {
            // In the hub every weapon and shield goes to its holster and the animator is set to
            // mode 5, overriding the mode set by activateHandMelee or activateHandRanged above.
            animator.SetFloat("attackMode", 5);
            HolsterAllEquip();
        }

        // Derived stats are recomputed once, after all components have changed.
        UpdateStats();

        //Recheck the equipment requirements after stat changes
        if (changeComponents && statsCheck) remote.inventoryControl.CheckEquipRequirements();       
    }

    /// <summary>
    /// Remove set Properties from everything.
    /// </summary>
    private bool RemoveSetProperties()
    {
        // True only when a strength, dexterity or vitality component was reduced. Skill-tree and
        // other components do not set it.
        bool retval = false;

        // Reads the bonuses of the set as it stands now, so this must run before the set list
        // changes.
        List<PropertyClassNew> tempPropertyRemove = remote.inventoryControl.GetSetProperties();
        if (tempPropertyRemove != null && tempPropertyRemove.Count > 0)
        {
            foreach (PropertyClassNew _propertyEffects in tempPropertyRemove)
            {
                //If there's a power up
                if (_propertyEffects.powerUpEffect != ePowerUp.none)
                {
                    //Chance on hit / strike
                    if (_propertyEffects.chanceOnHit > 0)
                    {
                        // Mirrors AddItem: the reaction removed is chosen by the same
                        // chanceOnHit-then-chanceOnStrike rule, so the same reaction that was
                        // added is taken off.
                        RemoveReaction(true, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnHit, _propertyEffects.value);
                    }
                    else if (_propertyEffects.chanceOnStrike > 0)
                    {
                        RemoveReaction(false, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnStrike, _propertyEffects.value);
                    }
                }
                else
                {
                    //No power up
                    //If the execution is always on passive
                    if (_propertyEffects.execMode == eExecMode.passive)
                    {
                        if (_propertyEffects.modType == ePropModType.add)
                        {
                            foreach (eCompType _type in _propertyEffects.totalComponent)
                            {
                                for (int _i = 0; _i < component.Length; _i++)
                                {
                                    if (_type == component[_i].type)
                                    {
                                        if (_type == eCompType.statStrength || _type == eCompType.statDexterity || _type == eCompType.statVitality)
                                        {
                                            // Subtracts exactly what AddItem added to the first
                                            // component of this type, so values return to their
                                            // earlier state when the same property list is passed.
                                            component[_i].value -= _propertyEffects.value;
                                            component[_i].value2 -= _propertyEffects.value2;
                                            retval = true;
                                        }
                                        else if (_type == eCompType.skillTree1 || _type == eCompType.skillTree2 || _type == eCompType.skillTree3 || _type == eCompType.skillTree4)
                                        {
                                            // Before skill-tree bonuses are withdrawn, having any
                                            // level in the skill named "Portare" calls
                                            // DropBagToFloor(2).
                                            if (remote.skillTreeControl.GetSkillLevelByKeyName("Portare") > 0) { remote.inventoryControl.DropBagToFloor(2); }
                                            remote.skillTreeControl.ResetPassiveSkillEffects(new SkillClass(), true);
                                            component[_i].value -= _propertyEffects.value;
                                            component[_i].value2 -= _propertyEffects.value2;

                                            //Update Player Skills: Passive Skills Only
                                            remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
                                            remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
                                            remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
                                            remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;
                                            remote.skillTreeControl.SetPassiveSkillEffects(new SkillClass(), true);
                                        }
                                        else
                                        {
                                            //Skill components: unequip the skill when its level came only from this property
                                            if (_type == eCompType.s_assault || _type == eCompType.s_bash || _type == eCompType.s_elementStrike ||
                                                _type == eCompType.s_firearrow || _type == eCompType.s_iceBolt || _type == eCompType.s_multishot ||
                                                _type == eCompType.s_poisonarrow || _type == eCompType.s_poisonCast || _type == eCompType.s_sweep ||
                                                _type == eCompType.s_phlebotomy || _type == eCompType.s_sparks || _type == eCompType.s_chainL ||
                                                _type == eCompType.s_fireBall || _type == eCompType.s_frostOrb || _type == eCompType.s_wildblow)
                                            {
                                                // Each of the fifteen component types in the test
                                                // above has a case below, so the default initial
                                                // value is always replaced.
                                                ePlayerSkillType _skillTypeCheck = ePlayerSkillType.defaultRanged;
                                                switch (_type)
                                                {
                                                    case eCompType.s_assault:
                                                        _skillTypeCheck = ePlayerSkillType.assault;
                                                        break;
                                                    case eCompType.s_bash:
                                                        _skillTypeCheck = ePlayerSkillType.bash;
                                                        break;
                                                    case eCompType.s_elementStrike:
                                                        _skillTypeCheck = ePlayerSkillType.elementalStrike;
                                                        break;
                                                    case eCompType.s_firearrow:
                                                        _skillTypeCheck = ePlayerSkillType.fireArrow;
                                                        break;
                                                    case eCompType.s_iceBolt:
                                                        _skillTypeCheck = ePlayerSkillType.iceBolt;
                                                        break;
                                                    case eCompType.s_multishot:
                                                        _skillTypeCheck = ePlayerSkillType.multishot;
                                                        break;
                                                    case eCompType.s_poisonarrow:
                                                        _skillTypeCheck = ePlayerSkillType.poisonArrow;
                                                        break;
                                                    case eCompType.s_poisonCast:
                                                        _skillTypeCheck = ePlayerSkillType.poisonCast;
                                                        break;
                                                    case eCompType.s_phlebotomy:
                                                        _skillTypeCheck = ePlayerSkillType.teeth;
                                                        break;
                                                    case eCompType.s_sparks:
                                                        _skillTypeCheck = ePlayerSkillType.lightningBolt;
                                                        break;
                                                    case eCompType.s_chainL:
                                                        _skillTypeCheck = ePlayerSkillType.chainLightning;
                                                        break;
                                                    case eCompType.s_fireBall:
                                                        _skillTypeCheck = ePlayerSkillType.fireBall;
                                                        break;
                                                    case eCompType.s_frostOrb:
                                                        _skillTypeCheck = ePlayerSkillType.frostsphere;
                                                        break;
                                                    case eCompType.s_sweep:
                                                        _skillTypeCheck = ePlayerSkillType.sweep;
                                                        break;
                                                    case eCompType.s_wildblow:
                                                        _skillTypeCheck = ePlayerSkillType.wildBlow;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                // Example: a property granting +2 to fire-ball where
                                                // the player's fire-ball level is 2 unequips the
                                                // skill; a level of 3 keeps it, since points were
                                                // also invested.
                                                if (remote.skillTreeControl.GetSkillLevelByAttackType(_skillTypeCheck, false) == _propertyEffects.value)
                                                {
                                                    remote.skillTreeControl.RemoveEquipedSkill(_skillTypeCheck);  
                                                }
                                                component[_i].value -= _propertyEffects.value;
                                                component[_i].value2 -= _propertyEffects.value2;
                                            }
                                            else
                                            {
                                                component[_i].value -= _propertyEffects.value;
                                                component[_i].value2 -= _propertyEffects.value2;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (_propertyEffects.modType == ePropModType.assign)
                        {
                            foreach (eCompType _type in _propertyEffects.totalComponent)
                            {
                                // Assign properties are withdrawn by setting both values of the
                                // component to 0, not by restoring an earlier value.
                                setComp(component, _type, 0, 0);
                            }
                        }
                    }
                }
            }
        }

        return retval;
    }

    /// <summary>
    /// Add set ppropertis to the calculations
    /// </summary>
    /// <returns>Boolean return if any stat is changed.</returns>
    private bool AddSetProperties()
    {
        // Applies the current set's bonuses using the same rules as AddItem. Unlike AddItem, only
        // value is added to components here, not value2. Returns true when a strength, dexterity
        // or vitality component changed.
        bool retval = false;
        List<PropertyClassNew> tempPropertyAdd = remote.inventoryControl.GetSetProperties();
        if (tempPropertyAdd != null && tempPropertyAdd.Count > 0)
        {
            foreach (PropertyClassNew _propertyEffects in tempPropertyAdd)
            {
                //If there's a power up
                if (_propertyEffects.powerUpEffect != ePowerUp.none)
                {
                    //Chance on hit / strike
                    if (_propertyEffects.chanceOnHit > 0)
                    {
                        AddReaction(true, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnHit, _propertyEffects.value);
                    }
                    else if (_propertyEffects.chanceOnStrike > 0)
                    {
                        AddReaction(false, _propertyEffects.powerUpEffect, _propertyEffects.chanceOnStrike, _propertyEffects.value);
                    }
                }
                else
                {
                    //No power up
                    //If the execution is always on passive
                    if (_propertyEffects.execMode == eExecMode.passive)
                    {
                        if (_propertyEffects.modType == ePropModType.add)
                        {
                            foreach (eCompType _type in _propertyEffects.totalComponent)
                            {
                                for (int _i = 0; _i < component.Length; _i++)
                                {
                                    if (_type == component[_i].type)
                                    {
                                        if (_type == eCompType.statStrength || _type == eCompType.statDexterity || _type == eCompType.statVitality)
                                        {
                                            component[_i].value += _propertyEffects.value;
                                            retval = true;
                                        }
                                        else if (_type == eCompType.skillTree1 || _type == eCompType.skillTree2 || _type == eCompType.skillTree3 || _type == eCompType.skillTree4)
                                        {
                                            remote.skillTreeControl.ResetPassiveSkillEffects(new SkillClass(), true);
                                            component[_i].value += _propertyEffects.value;

                                            //Update Player Skills: Passive Skills Only
                                            remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
                                            remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
                                            remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
                                            remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;
                                            remote.skillTreeControl.SetPassiveSkillEffects(new SkillClass(), true);
                                        }
                                        else
                                        {
                                            component[_i].value += _propertyEffects.value;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (_propertyEffects.modType == ePropModType.assign)
                        {
                            foreach (eCompType _type in _propertyEffects.totalComponent)
                            {
                                setComp(component, _type, _propertyEffects.value, _propertyEffects.value2);
                            }
                        }
                    }
                }
            }
        }

        return retval;
    }

    /// <summary>
    /// Structure a character's hand based on the character's equipment
    /// </summary>
    void activateHandMelee()
	{
        // Hand sockets 0 to 2 hold the melee models and socket 3 holds the bow. Showing all three
        // melee sockets is harmless, because KillEquip leaves only one of them with a model.
        for (int _i = 0; _i < 3; _i++)
        {
            handWeapon[_i].SetActive(true);
            holsterWeapon[_i].SetActive(false);
        }
        handWeapon[3].SetActive(false);
        holsterWeapon[3].SetActive(true);

        // A one-handed weapon shows the shield in hand and uses animator mode 1. Two-handed
        // weapons holster the shield and use mode 3 for spears or mode 2 otherwise.
        if (!attEquip[(int)eAttackMode.melee].twoHand)
        {
            handShield.SetActive(true);
            holsterShield.SetActive(false);
            animator.SetFloat("attackMode", 1);
        }
        else
        {
            if(attEquip[(int)eAttackMode.melee].weaponType == eWeaponType.spear)
            {
                animator.SetFloat("attackMode", 3);
            }
            else
            {
                animator.SetFloat("attackMode", 2);
            }            
            handShield.SetActive(false);
            holsterShield.SetActive(true);
        }
    }

    /// <summary>
    /// Moves all four weapon models and the shield to their holsters. AddItem calls it in the hub
    /// so nothing is drawn in hand.
    /// </summary>
    public void HolsterAllEquip()
    {
        for (int _i = 0; _i < 4; _i++)
        {
            handWeapon[_i].SetActive(false);
            holsterWeapon[_i].SetActive(true);
        }
        handShield.SetActive(false);
        holsterShield.SetActive(true);
    }

    /// <summary>
    /// Set the character's hand structure based on the character's equipment
    /// </summary>
    void activateHandRanged() {
        // The reverse of activateHandMelee: melee sockets 0 to 2 are holstered, bow socket 3 is
        // shown in hand, the shield is holstered, and the animator uses mode 4.
        for (int _i = 0; _i < 3; _i++) {
            handWeapon[_i].SetActive(false);
            holsterWeapon[_i].SetActive(true);
        }
        handWeapon[3].SetActive(true);
        holsterWeapon[3].SetActive(false);

        handShield.SetActive(false);
        holsterShield.SetActive(true);
        animator.SetFloat("attackMode", 4);
    }

    /// <summary>
    /// Create a copy of the item's body model
    /// </summary>
    /// <param name="type"> Equipment type (weapon, shield, armor, helmet) </param>
    /// <param name="newItem"> Item to be equipped (object holding its body model) </param>
    void AddEquip(eEquipType type, GameObject newItem)
	{
		// A missing body model only logs and returns, so the item's stats still apply without a
		// visible model.
		if(newItem == null){
			Debug.Log("Item: no GameObject found for " + type);
			return;
		}
		GameObject newObj = null;
		GameObject holsterObj = null;
		switch(type){

			case eEquipType.oneHand:
			case eEquipType.twoHand:
            case eEquipType.spear:
                // Two copies are made: one parented to the hand socket, one to the matching
                // holster. The hand and holster helpers then choose which copy is shown. The
                // socket index is the integer value of the equip type.
                newObj = Instantiate (newItem, handWeapon[(int)type].transform.position, handWeapon[(int)type].transform.rotation);
				newObj.transform.parent = handWeapon[(int)type].transform;

                holsterObj = Instantiate(newItem, holsterWeapon[(int)type].transform.position, holsterWeapon[(int)type].transform.rotation);
                holsterObj.transform.parent = holsterWeapon[(int)type].transform;
                break;

            case eEquipType.bow:
                // The bow uses handWeapon[(int)type] here, while KillEquip clears the fixed index
                // 3 for bows. The two agree only while the bow's enum value is 3.
                newObj = Instantiate(newItem, handWeapon[(int)type].transform.position, handWeapon[(int)type].transform.rotation);
                newObj.transform.parent = handWeapon[(int)type].transform;

                holsterObj = Instantiate(newItem, holsterWeapon[(int)type].transform.position, holsterWeapon[(int)type].transform.rotation);
                holsterObj.transform.parent = holsterWeapon[(int)type].transform;
                break;

            case eEquipType.shield:
				newObj = Instantiate (newItem, handShield.transform.position, handShield.transform.rotation);
				newObj.transform.parent = handShield.transform;

                holsterObj = Instantiate (newItem, holsterShield.transform.position, holsterShield.transform.rotation);
                holsterObj.transform.parent = holsterShield.transform;
                break;

            case eEquipType.helmet:
				// Helmets get a single copy on the head socket with no holster copy.
				newObj = Instantiate (newItem, helmet.transform.position, helmet.transform.rotation);
				newObj.transform.parent = helmet.transform;
				break;
		}
		if(newObj != null)
		{
			// The 1.2 factor is applied to the local scale left after parenting. Each copy is
			// named with an "equip." or "holster." prefix so the two can be told apart in the
			// hierarchy.
			newObj.transform.localScale *= 1.2f;
			newObj.name = "equip." + newItem.name;
		}
        if (holsterObj != null)
        {
            holsterObj.transform.localScale *= 1.2f;
            holsterObj.name = "holster." + newItem.name;
        }
    }

    /// <summary>
    /// Remove the equipped object currently on the body
    /// </summary>
    /// <param name="type"> Equipment type </param>
    void KillEquip(eEquipType type){
		switch(type){
			
			case eEquipType.oneHand:
			case eEquipType.twoHand:
            case eEquipType.spear:
                // Any melee type clears all three melee sockets, both in hand and in the holster.
                // Switching between one-hand, two-hand and spear therefore never leaves the
                // previous model behind.
                for (int _i = 0; _i < 3; _i++) {
                    foreach (Transform child in handWeapon[_i].transform)
                    {
                        // Unity's Destroy is deferred to the end of the frame, so removing
                        // children while iterating the transform is fine, but the old models still
                        // exist until that frame ends.
                        Destroy(child.gameObject);
                    }
                    foreach (Transform child in holsterWeapon[_i].transform)
                    {
                        Destroy(child.gameObject);
                    }
                }
                break;

            case eEquipType.bow:
                // Bows clear only socket 3, so a melee model already placed in sockets 0 to 2
                // stays and is simply holstered by activateHandRanged.
                foreach (Transform child in handWeapon[3].transform)
                {
                    Destroy(child.gameObject);
                }
                foreach (Transform child in holsterWeapon[3].transform)
                {
                    Destroy(child.gameObject);
                }
                break;

            case eEquipType.shield:
				foreach(Transform child in handShield.transform){
					Destroy (child.gameObject);
				}			
                foreach (Transform child in holsterShield.transform)
                {
                    Destroy(child.gameObject);
                }
                break;

            case eEquipType.helmet:
				// Only the head socket is cleared for helmets, matching the single copy AddEquip
				// creates for them.
				foreach(Transform child in helmet.transform){
					Destroy (child.gameObject);
				}			
				break;
		}
	}   

}
