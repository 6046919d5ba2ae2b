// Unity dependencies
using UnityEngine;
using UnityEngine.Purchasing;


public partial class Player_Control : MonoBehaviour
{
    /// <summary>
    /// Reverses everything equipping removedItem applied to the player. It first undoes the
    /// slot-specific effects chosen by item type. It then handles set bonuses, the item's own
    /// properties and its socket properties, recalculates stats with UpdateStats, and optionally
    /// rechecks the requirements of the remaining worn items. When statsCheck is false the
    /// requirement recheck is skipped even if a stat or set change flagged it, so a caller that
    /// removes several items can defer that check.
    /// </summary>
    public void RemoveItem(ItemClass removedItem, bool statsCheck = true)
    {
        // Set whenever strength, dexterity or vitality drop, or when RemoveSetProperties or
        // AddSetProperties return true; it decides whether CheckEquipRequirements runs at the end.
        bool needsRequirementCheck = false;
        switch (removedItem.type)
        {
            case eItemType.melee:
            case eItemType.ranged:
                // Melee and ranged weapons share this reset code and differ only in which attEquip
                // entry they clear; the slot index comes from the eAttackMode value, so a bow
                // clears attEquip[ranged] and a sword clears attEquip[melee].
                int slot = (int)eAttackMode.melee;
                if (removedItem.type == eItemType.ranged) { slot = (int)eAttackMode.ranged; }
                // Every damage, crit, elemental and on-hit field is zeroed, and range and speed
                // fall back to the fist values from init, so an empty slot still works as an
                // unarmed attack rather than a zero-range one.
                attEquip[slot].weapon = false;
                attEquip[slot].damMax = 0;
                attEquip[slot].damMin = 0;
                attEquip[slot].range = init.attackRangeFist;
                attEquip[slot].speed = init.attackSpeedFist;
                attEquip[slot].rating = 0;
                attEquip[slot].strDamBonus = 0.0f;
                attEquip[slot].dexDamBonus = 0.0f;
                attEquip[slot].damFire = 0;
                attEquip[slot].damIce = 0;
                attEquip[slot].damPoison = 0;
                attEquip[slot].chanceBleeding = 0;
                attEquip[slot].critChance = 0;
                attEquip[slot].critDamage = 0;
                attEquip[slot].stunChance = 0;
                attEquip[slot].knockBack = 0;
                attEquip[slot].lifeLeech = 0;
                if (removedItem.type == eItemType.melee)    //melee weapon
                {
                    // Wild blow is stopped as soon as the melee weapon leaves, before its stats or
                    // model are gone.
                    if (wildblow.active == true)
                    {
                        StopWildBlow();
                    }
                    // Scepters and staves also supplied the spellcasting stats in castEquip, so
                    // removing one clears casting force, psi bonus, rating, crit, stun and
                    // knockback as well.
                    if (removedItem.wType == eWeaponType.scepter || removedItem.wType == eWeaponType.staff)
                    {
                        castEquip.equiped = false;
                        castEquip.force = 0;
                        castEquip.psiForceBonus = 0.0f;
                        castEquip.attackRating = 0;
                        castEquip.critChance = 0;
                        castEquip.critDamage = 0;
                        castEquip.stunChance = 0;
                        castEquip.knockBack = 0;
                    }
                    // meleeRange is reset to fist range before the attack mode is chosen below;
                    // the ranged-removal branch copies meleeRange into attackRange, so it must
                    // always reflect the current melee weapon.
                    AI.meleeRange = init.attackRangeFist;
                    // The model to destroy depends on how the weapon was worn: two-handed spears
                    // use their own spear mount, other two-handers the twoHand mount, and all
                    // one-handers the oneHand mount.
                    if (removedItem.twoHand)
                    {
                        if (removedItem.wType == eWeaponType.spear)
                        {
                            KillEquip(eEquipType.spear);
                        }
                        else
                        {
                            KillEquip(eEquipType.twoHand);
                        }
                    }
                    else
                    {
                        KillEquip(eEquipType.oneHand);
                    }

                    // After the melee weapon is gone, the player switches to the bow if one is
                    // still equipped; otherwise attack range drops to fist range and the
                    // animator's attackMode is set to 0.
                    if (attEquip[(int)eAttackMode.ranged].weapon) //ranged equiped
                    {
                        activateHandRanged();
                    }
                    else
                    {
                        AI.attackRange = init.attackRangeFist;
                        animator.SetFloat("attackMode", 0);
                    }
                }
                else if (removedItem.type == eItemType.ranged)    //ranged weapon
                {
                    // Removing the bow destroys its model first, then falls back to the melee
                    // weapon if one is worn, or to bare fists otherwise.
                    KillEquip(eEquipType.bow);
                    if (attEquip[(int)eAttackMode.melee].weapon) //melee equiped
                    {
                        // meleeRange still holds the equipped melee weapon's range here, so the AI
                        // attack range returns to that weapon's reach.
                        AI.attackRange = AI.meleeRange;
                        if (attEquip[(int)eAttackMode.melee].twoHand)
                        {
                            activateHandMelee();
                        }
                        else
                        {
                            activateHandMelee();
                        }
                    }
                    else
                    {
                        AI.attackRange = init.attackRangeFist;
                        animator.SetFloat("attackMode", 0);
                    }
                }
                break;
            case eItemType.armor:
                // Armor lowers the defense rating by exactly what the item added and hides every
                // model in armorSlot rather than destroying a mounted equip object.
                defEquip.rating -= removedItem.defense;
                foreach (var armorModel in armorSlot)
                {
                    armorModel.SetActive(false);
                }
                break;
            case eItemType.helm:
                // Helmets lower the defense rating and, unlike gloves and boots, also destroy
                // their visible model.
                defEquip.rating -= removedItem.defense;
                KillEquip(eEquipType.helmet);
                break;
            case eItemType.gloves:
                // Gloves and boots only change the defense rating; nothing visual is removed for
                // them.
                defEquip.rating -= removedItem.defense;
                break;
            case eItemType.boots:
                defEquip.rating -= removedItem.defense;
                break;
            case eItemType.shield:

                // The shield's model is destroyed and its defense, block chance and block delay
                // contributions are subtracted; the item's blockRate is taken off blockDelay.
                KillEquip(eEquipType.shield);

                defEquip.rating -= removedItem.defense;
                defEquip.blockChance -= removedItem.blockChance;
                defEquip.blockDelay -= removedItem.blockRate;

                // Tells the AI side that no shield is carried any more.
                AI.hasShield = false;
                break;
            case eItemType.potion:
                // The flask slot is emptied, with lifeMax set to 1 rather than 0 and regeneration
                // stopped.
                potion.equiped = false;
                potion.lifeMax = 1;
                potion.lifeReg = 0;
                // The flask's remaining charge is written back onto the item before being cleared,
                // so the potion keeps its leftover life when it returns to the inventory; for
                // example a flask at 40 stores 40 on the item and the slot drops to 0.
                removedItem.potionLife = potion.life;
                potion.life = 0;
                // Both flask UI objects are hidden together with the data reset.
                goFlaskFx.SetActive(false);
                goFlaskBg.SetActive(false);
                break;
        }
        // Set bonuses are removed while this item still counts toward its set, the item is then
        // taken out of the inventory's set tracking, and the bonuses are reapplied from what
        // remains. Either step returning true flags a requirement recheck.
        if (removedItem.setData != null)
        {
            if (RemoveSetProperties())
            {
                needsRequirementCheck = true;
            }
            remote.inventoryControl.RemoveSetItem(removedItem);
            if (AddSetProperties())
            {
                needsRequirementCheck = true;
            }
        }
        // The item's own properties are undone one by one; a null or empty list skips this block
        // entirely.
        if (removedItem.property != null && removedItem.property.Count > 0)
        {
            foreach (PropertyClassNew property in removedItem.property)
            {
                // Properties carrying a power-up are triggered reactions rather than stat changes.
                // They are removed with the same chance and value that were used when adding them.
                // A chanceOnHit above zero removes an on-hit reaction (true); otherwise a positive
                // chanceOnStrike removes an on-strike one (false). A property with neither chance
                // removes nothing.
                if (property.powerUpEffect != ePowerUp.none)
                {
                    if (property.chanceOnHit > 0)
                    {
                        RemoveReaction(true, property.powerUpEffect, property.chanceOnHit, property.value);
                    }
                    else if (property.chanceOnStrike > 0)
                    {
                        RemoveReaction(false, property.powerUpEffect, property.chanceOnStrike, property.value);
                    }
                }
                else
                {

                    // Only passive properties changed the component array, so only they are
                    // reversed here.
                    if (property.execMode == eExecMode.passive)
                    {
                        // Additive properties subtract their value and value2 from each component
                        // they list. For example, a +5 strength property lowers the strength
                        // component's value by 5.
                        if (property.modType == ePropModType.add)
                        {
                            //plus
                            for (int i = 0; i < property.totalComponent.Count; i++)
                            {
                                // The inner loop finds the component entry whose type matches; the
                                // break at its end stops after the first match, so each listed
                                // component type is reduced exactly once per property.
                                for (int e = 0; e < component.Length; e++)
                                {
                                    if (property.totalComponent[i] == component[e].type)
                                    {
                                        // Changes to strength, dexterity or vitality can make
                                        // other worn items fail their requirements, so they flag a
                                        // recheck.
                                        if (property.totalComponent[i] == eCompType.statStrength || property.totalComponent[i] == eCompType.statDexterity || property.totalComponent[i] == eCompType.statVitality)
                                        {
                                            needsRequirementCheck = true;
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                        }
                                        else if (property.totalComponent[i] == eCompType.skillTree1 || property.totalComponent[i] == eCompType.skillTree2 || property.totalComponent[i] == eCompType.skillTree3 || property.totalComponent[i] == eCompType.skillTree4)
                                        {
                                            // Before the skill tree bonus shrinks, a player with
                                            // any level in the skill keyed "Portare" has the bag
                                            // in slot 2 dropped to the floor.
                                            if (remote.skillTreeControl.GetSkillLevelByKeyName("Portare") > 0)
                                            {
                                                remote.inventoryControl.DropBagToFloor(2);
                                            }
                                            // Passive skill effects are removed while the old
                                            // bonus is still in the component array. The array is
                                            // then lowered, the four tree bonuses are copied into
                                            // allSkillsAdd, and the passive effects are applied
                                            // again. Reordering these steps would remove or apply
                                            // effects with the wrong bonus levels.
                                            remote.skillTreeControl.ResetPassiveSkillEffects(new SkillClass(), true);
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                            // getComp returns the component as a vector; its x
                                            // part is the tree bonus, truncated to int for
                                            // allSkillsAdd.
                                            remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
                                            remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
                                            remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
                                            remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;
                                            remote.skillTreeControl.SetPassiveSkillEffects(new SkillClass(), true);
                                        }
                                        else if (property.totalComponent[i] == eCompType.s_assault || property.totalComponent[i] == eCompType.s_bash || property.totalComponent[i] == eCompType.s_elementStrike || property.totalComponent[i] == eCompType.s_firearrow || property.totalComponent[i] == eCompType.s_iceBolt || property.totalComponent[i] == eCompType.s_multishot || property.totalComponent[i] == eCompType.s_poisonarrow || property.totalComponent[i] == eCompType.s_poisonCast || property.totalComponent[i] == eCompType.s_phlebotomy || property.totalComponent[i] == eCompType.s_sparks || property.totalComponent[i] == eCompType.s_chainL || property.totalComponent[i] == eCompType.s_fireBall || property.totalComponent[i] == eCompType.s_frostOrb || property.totalComponent[i] == eCompType.s_sweep || property.totalComponent[i] == eCompType.s_wildblow)
                                        {
                                            // Maps the component to the skill it boosts. The outer
                                            // condition only admits the fifteen listed types and
                                            // each has a case below, so the defaultRanged starting
                                            // value is always replaced.
                                            ePlayerSkillType skillType = ePlayerSkillType.defaultRanged;
                                            switch (property.totalComponent[i])
                                            {
                                                case eCompType.s_assault:
                                                    skillType = ePlayerSkillType.assault;
                                                    break;
                                                case eCompType.s_bash:
                                                    skillType = ePlayerSkillType.bash;
                                                    break;
                                                case eCompType.s_elementStrike:
                                                    skillType = ePlayerSkillType.elementalStrike;
                                                    break;
                                                case eCompType.s_firearrow:
                                                    skillType = ePlayerSkillType.fireArrow;
                                                    break;
                                                case eCompType.s_iceBolt:
                                                    skillType = ePlayerSkillType.iceBolt;
                                                    break;
                                                case eCompType.s_multishot:
                                                    skillType = ePlayerSkillType.multishot;
                                                    break;
                                                case eCompType.s_poisonarrow:
                                                    skillType = ePlayerSkillType.poisonArrow;
                                                    break;
                                                case eCompType.s_poisonCast:
                                                    skillType = ePlayerSkillType.poisonCast;
                                                    break;
                                                case eCompType.s_phlebotomy:
                                                    skillType = ePlayerSkillType.teeth;
                                                    break;
                                                case eCompType.s_sparks:
                                                    skillType = ePlayerSkillType.lightningBolt;
                                                    break;
                                                case eCompType.s_chainL:
                                                    skillType = ePlayerSkillType.chainLightning;
                                                    break;
                                                case eCompType.s_fireBall:
                                                    skillType = ePlayerSkillType.fireBall;
                                                    break;
                                                case eCompType.s_frostOrb:
                                                    skillType = ePlayerSkillType.frostsphere;
                                                    break;
                                                case eCompType.s_sweep:
                                                    skillType = ePlayerSkillType.sweep;
                                                    break;
                                                case eCompType.s_wildblow:
                                                    skillType = ePlayerSkillType.wildBlow;
                                                    break;
                                            }
                                            // The skill is unequipped only when its current level
                                            // equals this property's bonus, meaning the bonus
                                            // accounts for the whole level; for example, level 3
                                            // with a +3 property removes it, while level 5 with a
                                            // +3 property keeps it equipped. The check runs before
                                            // the component is lowered, so it sees the level
                                            // including this item.
                                            if (remote.skillTreeControl.GetSkillLevelByAttackType(skillType, false) == property.value)
                                            {
                                                remote.skillTreeControl.RemoveEquipedSkill(skillType);
                                            }
                                            component[e].value2 -= property.value2;
                                            component[e].value -= property.value;
                                        }
                                        else
                                        {
                                            // All other component types are reduced directly with
                                            // no side effects.
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (property.modType == ePropModType.assign)
                        {
                            //assign
                            for (int i = 0; i < property.totalComponent.Count; i++)
                            {
                                setComp(component, property.totalComponent[i], 0, 0);
                            }
                        }
                    }
                }
            }
        }
        // sockets
        if (removedItem.propertyFromSocket != null && removedItem.propertyFromSocket.Count > 0)
        {
            foreach (PropertyClassNew property in removedItem.propertyFromSocket)
            {
                if (property.powerUpEffect != ePowerUp.none)
                {
                    if (property.chanceOnHit > 0)
                    {
                        RemoveReaction(true, property.powerUpEffect, property.chanceOnHit, property.value);
                    }
                    else if (property.chanceOnStrike > 0)
                    {
                        RemoveReaction(false, property.powerUpEffect, property.chanceOnStrike, property.value);
                    }
                }
                else
                {

                    if (property.execMode == eExecMode.passive)
                    {
                        if (property.modType == ePropModType.add)
                        {
                            //plus
                            for (int i = 0; i < property.totalComponent.Count; i++)
                            {
                                for (int e = 0; e < component.Length; e++)
                                {
                                    if (property.totalComponent[i] == component[e].type)
                                    {
                                        // Lowering a core stat through a socket can also leave
                                        // other worn items unusable, so it sets the same recheck
                                        // flag.
                                        if (property.totalComponent[i] == eCompType.statStrength || property.totalComponent[i] == eCompType.statDexterity || property.totalComponent[i] == eCompType.statVitality)
                                        {
                                            needsRequirementCheck = true;
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                        }
                                        else if (property.totalComponent[i] == eCompType.skillTree1 || property.totalComponent[i] == eCompType.skillTree2 || property.totalComponent[i] == eCompType.skillTree3 || property.totalComponent[i] == eCompType.skillTree4)
                                        {
                                            // Same bag drop, reset, lower and reapply order as for
                                            // the item's own skill tree bonuses above.
                                            if (remote.skillTreeControl.GetSkillLevelByKeyName("Portare") > 0)
                                            {
                                                remote.inventoryControl.DropBagToFloor(2);
                                            }
                                            remote.skillTreeControl.ResetPassiveSkillEffects(new SkillClass(), true);
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                            remote.skillTreeControl.allSkillsAdd[0] = (int)getComp(component, eCompType.skillTree1).x;
                                            remote.skillTreeControl.allSkillsAdd[1] = (int)getComp(component, eCompType.skillTree2).x;
                                            remote.skillTreeControl.allSkillsAdd[2] = (int)getComp(component, eCompType.skillTree3).x;
                                            remote.skillTreeControl.allSkillsAdd[3] = (int)getComp(component, eCompType.skillTree4).x;
                                            remote.skillTreeControl.SetPassiveSkillEffects(new SkillClass(), true);
                                        }
                                        else if (property.totalComponent[i] == eCompType.s_assault || property.totalComponent[i] == eCompType.s_bash || property.totalComponent[i] == eCompType.s_elementStrike || property.totalComponent[i] == eCompType.s_firearrow || property.totalComponent[i] == eCompType.s_iceBolt || property.totalComponent[i] == eCompType.s_multishot || property.totalComponent[i] == eCompType.s_poisonarrow || property.totalComponent[i] == eCompType.s_poisonCast || property.totalComponent[i] == eCompType.s_phlebotomy || property.totalComponent[i] == eCompType.s_sparks || property.totalComponent[i] == eCompType.s_chainL || property.totalComponent[i] == eCompType.s_fireBall || property.totalComponent[i] == eCompType.s_frostOrb || property.totalComponent[i] == eCompType.s_sweep || property.totalComponent[i] == eCompType.s_wildblow)
                                        {
                                            ePlayerSkillType skillType = ePlayerSkillType.defaultRanged;
                                            switch (property.totalComponent[i])
                                            {
                                                case eCompType.s_assault:
                                                    skillType = ePlayerSkillType.assault;
                                                    break;
                                                case eCompType.s_bash:
                                                    skillType = ePlayerSkillType.bash;
                                                    break;
                                                case eCompType.s_elementStrike:
                                                    skillType = ePlayerSkillType.elementalStrike;
                                                    break;
                                                case eCompType.s_firearrow:
                                                    skillType = ePlayerSkillType.fireArrow;
                                                    break;
                                                case eCompType.s_iceBolt:
                                                    skillType = ePlayerSkillType.iceBolt;
                                                    break;
                                                case eCompType.s_multishot:
                                                    skillType = ePlayerSkillType.multishot;
                                                    break;
                                                case eCompType.s_poisonarrow:
                                                    skillType = ePlayerSkillType.poisonArrow;
                                                    break;
                                                case eCompType.s_poisonCast:
                                                    skillType = ePlayerSkillType.poisonCast;
                                                    break;
                                                case eCompType.s_phlebotomy:
                                                    skillType = ePlayerSkillType.teeth;
                                                    break;
                                                case eCompType.s_sparks:
                                                    skillType = ePlayerSkillType.lightningBolt;
                                                    break;
                                                case eCompType.s_chainL:
                                                    skillType = ePlayerSkillType.chainLightning;
                                                    break;
                                                case eCompType.s_fireBall:
                                                    skillType = ePlayerSkillType.fireBall;
                                                    break;
                                                case eCompType.s_frostOrb:
                                                    skillType = ePlayerSkillType.frostsphere;
                                                    break;
                                                case eCompType.s_sweep:
                                                    skillType = ePlayerSkillType.sweep;
                                                    break;
                                                case eCompType.s_wildblow:
                                                    skillType = ePlayerSkillType.wildBlow;
                                                    break;
                                            }
                                            // Same rule as above: the skill is unequipped only
                                            // when this socket bonus makes up its whole current
                                            // level.
                                            if (remote.skillTreeControl.GetSkillLevelByAttackType(skillType, false) == property.value)
                                            {
                                                remote.skillTreeControl.RemoveEquipedSkill(skillType);
                                            }
                                            component[e].value2 -= property.value2;
                                            component[e].value -= property.value;
                                        }
                                        else
                                        {
                                            component[e].value -= property.value;
                                            component[e].value2 -= property.value2;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else if (property.modType == ePropModType.assign)
                        {
                            //assign
                            for (int i = 0; i < property.totalComponent.Count; i++)
                            {
                                // Socket assign properties are likewise cleared to 0 rather than
                                // restored.
                                setComp(component, property.totalComponent[i], 0, 0);
                            }
                        }

                    }
                }
            }
        }
        // In a hub level, attack mode 5 is set and all equipment is holstered after any removal,
        // so no weapon is shown drawn there.
        if (remote.gameControl.dungeon.type == eLevelType.hub)
        {
            animator.SetFloat("attackMode", 5);
            HolsterAllEquip();
        }
        // Recalculates the derived stats from the attEquip, defEquip, castEquip and component
        // values changed above; it must run before the requirement check so that check sees the
        // lowered stats.
        UpdateStats();
        // Requirement checks run only when a core stat or a set bonus changed and the caller
        // allowed it, so removing an item that gave no strength, dexterity or vitality never
        // forces other items off.
        if (needsRequirementCheck && statsCheck)
        {
            remote.inventoryControl.CheckEquipRequirements();
        }
    }
}
