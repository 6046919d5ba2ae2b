/*
 * Resolves the player's attacks and keeps the player's life, potion, sound and targeting state up
 * to date. Queued special attacks sit in userAttackList. AddUserAttack pushes them and decides
 * whether to start the attack state. LaunchGrenade and HitEnemy consume the head entry, and
 * RemoveUserAttack undoes its side effects. HitEnemy rolls hit and block, builds a damage value
 * per damage type, gathers area targets and hands each target its damage through AttackFromPlayer,
 * then applies leech, potion refill and sounds. The remaining methods regenerate or spend life and
 * potion, play sounds on per-type speakers, and pick the enemy to attack from the spawn
 * controller's visible and ranged lists.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Player_Control : MonoBehaviour
{
    // ---- Attack Effects ---- //

    // ---- Launch Grenade
    void LaunchGrenade()
    {
        // Reads the queued attack before removing it, because RemoveUserAttack drops index 0; the
        // list must hold at least one entry or this indexing throws.
        UserAttack ua = userAttackList[0];
        RemoveUserAttack();

        // With no target enemy the throw aims six units straight ahead of the player.
        Vector3 posGoal = transform.position + transform.forward * 6f;
        if (AI.targetEnemy != null)
            posGoal = AI.targetEnemy.transform.position;

        // The straight-line distance from player to goal is passed as the maximum distance, so
        // GetGrenadeTarget resolves a tile no farther than the chosen goal.
        Vector2Int gGoal = GetGrenadeTarget(posGoal, Vector3.Distance(posGoal, transform.position));
        // The resolved tile is turned back into a world position, so the grenade lands on the tile
        // rather than on the exact enemy position.
        posGoal = Dungeon_Control.Tile2Pos(gGoal, false);

        // Every grenade parameter comes from the consumed attack, including the child-grenade
        // values used when it splits into new grenades.
        remote.grenadeControl.launchGrenade(transform.position, posGoal, transform.rotation, ua.castGrenadeType, ua.castGrenadeDamage, ua.castGrenadeDuration, ua.castGrenadeRange, false, ua.castGrenadeLife, ua.castGrenadeExplosion, ua.castGrenadeNewGrenades, ua.castGrenadeNewGrenadesRange, ua.castGrenadeNewGrenadesDamage, ua.castGrenadeNewGrenadesDuration, ua.castGrenadeNewGrenadesExplosion, ua.castGrenadeExplosionStunChance);
    }


    // ---- Splinter Damage ---- //
    public void SplinterDamage(Enemy_Control enemy, float newSplinterDamage = 0, float newSplinterCount = 0)
    {
        // With at most one visible enemy there is nothing else to splinter to, so the loop is
        // skipped.
        if (remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Count <= 1)
            return;

        int counter = 0;

        // Splinter damage is a percentage of the ranged maximum damage plus the extra passed in;
        // e.g. splinterDamage 20 with damMax 50 gives 10, plus newSplinterDamage 5 gives 15.
        float splinterDamage = (AI.splinterDamage * attack[(int)eAttackMode.ranged].damMax / 100) + newSplinterDamage;
        float splinterRange = AI.splinterRange;
        // The extra count raises the cap on how many enemies receive a splinter.
        float splinterCount = AI.splinterCount + newSplinterCount;

        for (int c = 0; c < remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Count; c++)
        {
            // Skips null entries, dead enemies and the struck enemy itself, so a splinter never
            // returns to its source.
            if (remote.spawnControl.enemies[(int)eTargetAreaCat.visible][c] != null && remote.spawnControl.enemies[(int)eTargetAreaCat.visible][c].AI.isAlive == true && remote.spawnControl.enemies[(int)eTargetAreaCat.visible][c] != enemy)
            {
                // Range is measured from the struck enemy, not from the player.
                float distanceSplinter = Vector3.Distance(remote.spawnControl.enemies[(int)eTargetAreaCat.visible][c].transform.position, enemy.transform.position);
                if (distanceSplinter <= splinterRange)
                {
                    counter++;

                    missileControl.strSplinter newSplinter = new missileControl.strSplinter();
                    newSplinter.damage = splinterDamage;
                    newSplinter.enemy = remote.spawnControl.enemies[(int)eTargetAreaCat.visible][c];
                    // Each splinter is delayed by 0.07 seconds per unit of distance, e.g. 5 units
                    // away starts 0.35 s later; the missile controller applies queued splinters
                    // from its list.
                    newSplinter.startTime = Time.time + distanceSplinter * 0.07f;
                    remote.missControl.splinterList.Add(newSplinter);
                }

                // The cap is checked only for valid candidates, so null or dead entries never end
                // the loop early.
                if (counter >= splinterCount)
                    break;

            }
        }
    }
    // ---- END ---- //


    public void AddUserAttack(UserAttack newUserAttack)
    {
        // With two or more entries slot 1 is replaced; otherwise the attack is appended, so a new
        // attack normally waits behind the one at the head.
        if (userAttackList.Count > 1) userAttackList[1] = newUserAttack;
        else userAttackList.Add(newUserAttack);


        // --- Overwrite UserAttack List and Display new FX --- //
        if (newUserAttack.primeAttack)
        {
            // A prime attack clears the queue (running the head's stat and FX cleanup) and becomes
            // the only entry.
            RemoveUserAttack(true);
            userAttackList.Add(newUserAttack);
        }
        // --- END ---- //

        // --- check if same mode today --- //
        if (newUserAttack.attackMode == eAttackMode.ranged || newUserAttack.isCast)
            if (userAttackList[0].attackMode != eAttackMode.ranged && newUserAttack.isCast == false)
            {
                RemoveUserAttack(true);
                userAttackList.Add(newUserAttack);
            }

        // --- Attack: only start attack if not currently attacking --- //
        bool refreshAttack = true;
        // An attack already in progress keeps running unless it is an auto attack or the new
        // attack is prime.
        if (AI.state == ePlayerState.meleeAttack || AI.state == ePlayerState.rangedAttack || AI.state == ePlayerState.castAttack || AI.attackStarted == true || AI.attackEnding == true)
            if (AI.currentAttackIsAutoAttack == false && newUserAttack.primeAttack == false)
                refreshAttack = false;

        // While a skill is running, the attack state is never restarted.
        if (AI.state == ePlayerState.skill)
            refreshAttack = false;

        // Starts the attack state in the new attack's mode; the attack itself stays queued for
        // HitEnemy or LaunchGrenade to consume.
        if (refreshAttack == true)
            InitAttackState(newUserAttack.attackMode);
    }



    /// <summary>
    /// Undoes the head entry's effects before removing it. With all set, only the head's flags are
    /// checked, even though every entry is cleared.
    /// </summary>
    void RemoveUserAttack(bool all = false)
    {
        if (userAttackList.Count > 0)
        {
            if (userAttackList[0].updatePlayerStats == true)
                UpdateStats();
            if (userAttackList[0].enableMoveFX == true)
                moveFX.SetActive(false);


            // The all flag empties the whole queue; otherwise only the head is dropped.
            if (all == true)
                userAttackList.Clear();
            else if (userAttackList.Count > 0)
                userAttackList.RemoveAt(0);

        }
    }



    // ---- Hit Enemy ---- //
    public void HitEnemy(Enemy_Control enemyToAttack, UserAttack newUserAttack = null, float forceDamage = 0, eDamageType forceDamageType = eDamageType.bleeding)
    {
        


        // --- check range --- //
        float maxDistance = AI.meleeRange;
        // Casts reach 20 units and count as ranged in stage stats; arena mode never records stats.
        if (newUserAttack != null && newUserAttack.isCast == true)
        {
            maxDistance = 20;
            if (remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
                remote.gameControl.stats[remote.gameControl.arcade.stageIndex].attackRanged += 1;
        }
        else
        if (AI.attackMode == eAttackMode.melee)
        {
            // Melee keeps AI.meleeRange as the reach and only bumps the melee counter.
            if (remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
                remote.gameControl.stats[remote.gameControl.arcade.stageIndex].attackMelee++;
        }
        else if (AI.attackMode == eAttackMode.ranged)
        {
            // Ranged attacks share the 20-unit reach used for casts.
            maxDistance = 20;

            if (remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena)
                remote.gameControl.stats[remote.gameControl.arcade.stageIndex].attackRanged += 1;
        }





        // --- breakup checker --- //
        string breakupReason = string.Empty;

        // Later checks overwrite the reason, so only whether the string is empty matters for
        // aborting.
        if (AI.dead) breakupReason = "AI.dead";



        if (enemyToAttack == null) breakupReason = "Enemy NULL";
        else
        {
            if(enemyToAttack.AI.isAlive == false) breakupReason = "enemyToAttack.AI.isAlive FALSE";

            
            // Compares against the reach chosen above, so a cast hits an enemy up to 20 units away
            // even while the player is in melee mode.
            if(enemyToAttack.distanceToPlayer > maxDistance) breakupReason = "enemyToAttack.distanceToPlayer > newAttackRange";

        }



        // The reason text is extended but not read anywhere in this method; only the abort
        // matters.
        if (string.IsNullOrEmpty(breakupReason) == false)
        {
            if (newUserAttack != null) breakupReason += ", is UserAttack";



            // A failed non-auto attack consumes the queued head so it does not linger; auto
            // attacks keep the queue untouched.
            if (AI.currentAttackIsAutoAttack == false)
            {
                RemoveUserAttack();
            }
            else
                breakupReason += ", is AutoAttack";

            // Aborts before any roll, damage or sound, so a failed hit has no side effects beyond
            // the stats counter and queue removal.
            return;
        }
        // --- END --- //



        // --- enemy reaction --- //
        if (enemyToAttack.AI.state == eEnemyState.observe)
        {
            // Being hit wakes an observing enemy; doInit makes it reinitialise for the aggressive
            // state.
            enemyToAttack.AI.state = eEnemyState.goAgressive;
            enemyToAttack.AI.doInit = true;
        }
        // --- END --- //

        float knockBackChance = attack[(int)AI.attackMode].knockBack;
        // Base stun and knockback chances come from the current mode's attack entry; a user attack
        // adds its own chances later.
        float stunChance = attack[(int)AI.attackMode].stunChance;

        // --- check second melee attack as main attack ---- //
        if (AI.attackMode == eAttackMode.melee && userAttackList.Count > 0 && userAttackList[0].attackMode == eAttackMode.melee)
        {
            // In melee mode a queued melee attack at the head replaces the passed attack and is
            // consumed here, so it applies on this hit.
            newUserAttack = userAttackList[0];
            RemoveUserAttack();
        }
        // --- END


        // --- Get Player attack rating --- //
        float attackRatio = 0f;

        // --- Enemy defense rating values
        float defDecrease = defense.targetDefenseDecTotal + defense.targetDefenseDecMelee;
        // Ranged enemies are weakened by the ranged reduction, all others by the melee one; both
        // add the total reduction.
        if (enemyToAttack.attack.mode == eEnemyAttackMode.ranged)
            defDecrease = defense.targetDefenseDecTotal + defense.targetDefenseDecRanged;
        // Clamping keeps the reduction between 0 and init.maxTarDefDecrease percent.
        defDecrease = Mathf.Clamp(defDecrease, 0, init.maxTarDefDecrease);

        float enemyDefenseValue = enemyToAttack.defense.rating;
        // Reduces defense by a percentage, e.g. rating 200 with a 25 reduction leaves 150.
        enemyDefenseValue -= enemyDefenseValue * defDecrease / 100;

        // --- ready to get charged
        float attackRating = 0;
        // Casts use the cast rating; melee and ranged use the rating of the current mode.
        if (newUserAttack != null && newUserAttack.isCast)
            attackRating = cast.attackRating; // player cast rating
        else
            attackRating = attack[(int)AI.attackMode].rating; // player melee & ranged rating

        // --- Final Attack Ratio
        attackRatio = 2 * attackRating / (attackRating + enemyDefenseValue) * lvl / (lvl + enemyToAttack.lvl);
        // The ratio is 2·A/(A+D) times L/(L+Le), e.g. A=150, D=150 and equal levels give 1 × 0.5 =
        // 0.5; the clamp keeps every hit between 5% and 95%.
        attackRatio = Mathf.Clamp(attackRatio, 0.05f, 0.95f);
        bool missHappened;
        // A miss happens when the roll exceeds the ratio, so a 0.5 ratio misses half the time.
        missHappened = Random.value > attackRatio;
        // --- END

        // --- Enemy Block & Counter Value
        float blockValue = enemyToAttack.defense.toBlock;

        // Pierce is a percentage that cuts the block chance, e.g. toBlock 0.3 with pierceChance 50
        // becomes 0.15.
        if (AI.attackMode == eAttackMode.ranged && AI.pierceChance > 0)
        {
            blockValue *= 1 - AI.pierceChance / 100;
        }

        // toBlock is used directly as a 0..1 probability.
        bool blockHappened = Random.value < blockValue;
        // --- END

        // --- prepare base damage --- //
        float physicDamageModifier = 1;
        // Stays empty without a user attack, so every lookup in it returns whatever
        // GetDamageByType gives for an empty list.
        List<DamageClass> enemyFinalDamageList = new List<DamageClass>();


        // --- Modify on user attack
        if (newUserAttack != null)
        {
            // prepare for modify flat damage
            for (int d = 0; d < eDamageTypeNames.Length; d++)
            {
                // Builds one entry per damage type index from the attack's own damage list,
                // copying its x, y and z values.
                enemyFinalDamageList.Add(new DamageClass((eDamageType)d, GetDamageByType(newUserAttack.damageList, (eDamageType)d).x, GetDamageByType(newUserAttack.damageList, (eDamageType)d).y, GetDamageByType(newUserAttack.damageList, (eDamageType)d).z));
            }



            // --- Modify on physical attack
            // ---- Damage Modifier
            physicDamageModifier = newUserAttack.damageModifierPhysic;
            // Zero is treated as the neutral multiplier so unset attacks do not wipe physical
            // damage.
            if (physicDamageModifier == 0) physicDamageModifier = 1;


            // ---- Check user attack effects which depends on other factors
            if (newUserAttack.ignoreDefenseRating == true)
                missHappened = false;

            // ignoreCtB cancels a rolled block; ignoreDefenseRating above cancels a rolled miss.
            if (newUserAttack.ignoreCtB == true)
                blockHappened = false;

            // The attack's chances add to the mode's base chances rather than replace them.
            knockBackChance += newUserAttack.knockBackChance;
            stunChance += newUserAttack.stunChance;
        }
        // --- END




        // ---- Check for special player and enemy conditions
        if (enemyToAttack.AI.state == eEnemyState.blinded || enemyToAttack.AI.state == eEnemyState.stunned || enemyToAttack.AI.state == eEnemyState.flee || enemyToAttack.AI.state == eEnemyState.frozen)
        {
            // Blinded, stunned, fleeing or frozen enemies are always hit and never block.
            missHappened = false;
            blockHappened = false;
        }

        if (AI.attackMode == eAttackMode.melee && attEquip[(int)eAttackMode.melee].twoHand == true)
        {
            // Two-handed melee weapons also bypass both miss and block.
            missHappened = false;
            blockHappened = false;
        }
        // --- END





        // --- Get Player Damage --- //
        float physicalDamageValue = 0;
        float fireDamageValue = 0;
        float magicDamageValue = 0;
        // Vector values hold damage in x and duration in y; for poison z carries the infectOther
        // value.
        Vector3 iceDamageValue = Vector3.zero;
        Vector3 lightningDamageValue = Vector3.zero;
        Vector3 poisonDamageValue = Vector3.zero;
        Vector2 bleedingDamageValue = Vector2.zero;

        // ---- Force Damage
        if (forceDamage > 0)
        {

            // Forced damage replaces the whole calculation below. Poison gets 6, ice 3 and
            // lightning 1 as duration. The default type, bleeding, has no case, so forcing it
            // yields no damage.
            switch (forceDamageType)
            {
                case eDamageType.physic: physicalDamageValue = forceDamage; break;
                case eDamageType.fire: fireDamageValue = forceDamage; break;
                case eDamageType.poison: poisonDamageValue = new Vector3(forceDamage, 6, 0); break;
                case eDamageType.magic: magicDamageValue = forceDamage; break;
                case eDamageType.ice: iceDamageValue = new Vector3(forceDamage, 3, 0); break;
                case eDamageType.lightning: lightningDamageValue = new Vector3(forceDamage, 1, 0); break;
            }
        }
        // ---- Normal Damage
        else
        {
            // ----- Final Damage Value (Physical) 
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Non-cast physical damage rolls between the current mode's minimum and maximum.
                physicalDamageValue = Random.Range(attack[(int)AI.attackMode].damMin, attack[(int)AI.attackMode].damMax);

                // ------- add special damage value
                physicalDamageValue += GetDamageByType(enemyFinalDamageList, eDamageType.physic).x;

                // ------- Damage Modifier
                if (physicDamageModifier != 0) physicalDamageValue *= physicDamageModifier;

                // ----- Calculate Critical Damage
                critHappened = false;
                // critChance is a percentage, so 25 means a 0.25 chance.
                if (Random.value < attack[(int)AI.attackMode].critChance / 100)
                {
                    critHappened = true;
                    // A crit multiplies by a random factor from 1.5 up to (critDamage+100)/100,
                    // e.g. critDamage 150 allows up to 2.5×.
                    physicalDamageValue = physicalDamageValue * Random.Range(1.5f, (attack[(int)AI.attackMode].critDamage + 100) / 100);
                }
                if (newUserAttack != null && newUserAttack.isCast == false)
                {
                    float multiShotReduce = 1;
                    // Durability loss is split across multishot arrows, e.g. 4 arrows cost 0.25
                    // each.
                    if (newUserAttack.multiShotArrowCount > 0) multiShotReduce /= newUserAttack.multiShotArrowCount;

                    remote.inventoryControl.UpdateDurability(AI.attackMode, 0, multiShotReduce);
                }

            } // cast attack add normal physical damage
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {


                // ------ damage type 
                if (newUserAttack.damageModifierPhysic > 0)
                {
                    // Cast physical damage exists only when the attack sets a positive physical
                    // modifier; it scales cast.force.
                    physicalDamageValue += cast.force * physicDamageModifier;
                }

                if (newUserAttack.addPhysDam > 0)
                {
                    physicalDamageValue += newUserAttack.addPhysDam;
                }

                // ------ add player cast damage 
                if (physicalDamageValue > 0)
                {
                    // The damage component is a percentage bonus, e.g. 30 multiplies by 1.3.
                    physicalDamageValue *= (getComp(component, eCompType.damageTotal).x + 100) / 100;

                    critHappened = false;
                    // Cast crits roll from the component's crit chance but use the current mode's
                    // fixed crit multiplier, not a random range.
                    if (Random.value < getComp(component, eCompType.critChTotal).x / 100)
                    {
                        critHappened = true;
                        physicalDamageValue *= (attack[(int)AI.attackMode].critDamage + 100) / 100;
                    }
                }
            }



            // ----- Final Damage Value (Fire)
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Physical is computed first because fire, ice, poison, lightning and bleeding can
                // derive from it, crit included.
                fireDamageValue = Random.Range(attack[(int)AI.attackMode].damFire, attack[(int)AI.attackMode].damFireMax);

                // ------- add special damage value
                fireDamageValue += GetDamageByType(enemyFinalDamageList, eDamageType.fire).x;

                // ------- damage type from physical damage
                if (newUserAttack != null && newUserAttack.damageFireFromPhys > 0)
                {
                    // Converts a share of the final physical damage into fire, e.g. 200 physical
                    // with factor 0.25 adds 50.
                    fireDamageValue += physicalDamageValue * newUserAttack.damageFireFromPhys;
                }

                // ------- damage type from added damage
                if (newUserAttack != null && newUserAttack.addFireDam > 0)
                {
                    fireDamageValue += newUserAttack.addFireDam;
                }
            }
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {


                // ------ damage type added damage
                if (newUserAttack.addFireDam > 0)
                {
                    fireDamageValue += newUserAttack.addFireDam;
                }


                // ------ damage type from force
                if (newUserAttack.damageFireFromPhys > 0)
                {
                    // Casts derive elemental damage from cast.force; the fire component bonus is
                    // added only when some fire damage is already present.
                    fireDamageValue += cast.force * newUserAttack.damageFireFromPhys;
                }


                // ------ add player cast damage
                if (fireDamageValue > 0)
                    fireDamageValue += Random.Range(getComp(component, eCompType.fireTotal).x, getComp(component, eCompType.fireTotal).y);
            }



            // ----- Final Damage Value (Magic)
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Magic is a flat value, not a rolled range.
                magicDamageValue = attack[(int)AI.attackMode].damMagic;

                // ------- add special damage value
                magicDamageValue += GetDamageByType(enemyFinalDamageList, eDamageType.magic).x;

                // ------- damage type from force
                if (newUserAttack != null && newUserAttack.damageMagicFromPhys > 0)
                {
                    // In the non-cast branch, magic from physical still scales cast.force rather
                    // than the physical damage computed above.
                    magicDamageValue += cast.force * newUserAttack.damageMagicFromPhys;
                }

                // ------- damage type from added damage
                if (newUserAttack != null && newUserAttack.addMagicDam > 0)
                {
                    magicDamageValue += newUserAttack.addMagicDam;
                }
            }
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {
                // ------ add directly damage type 
                if (newUserAttack.addMagicDam > 0)
                {
                    magicDamageValue += newUserAttack.addMagicDam;
                }


                // ------ damage type from force
                if (newUserAttack.damageMagicFromPhys > 0)
                {
                    magicDamageValue += cast.force * newUserAttack.damageMagicFromPhys;
                }

                // ------ add player cast damage 
                if (magicDamageValue > 0)
                {
                    // The magic component adds its x value only when the attack already deals
                    // magic damage.
                    magicDamageValue += getComp(component, eCompType.magicTotal).x;
                }
            }



            // ----- Final Damage Value (ICE) 
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Non-cast ice starts with a 3-second duration before the rolled damage is set.
                iceDamageValue = new Vector3(0, 3, 0);
                iceDamageValue.x = Random.Range(attack[(int)AI.attackMode].damIce, attack[(int)AI.attackMode].damIceMax);

                // ------- add special damage value
                iceDamageValue.x += GetDamageByType(enemyFinalDamageList, eDamageType.ice).x;

                // ------- damage type from physical damage
                if (newUserAttack != null && newUserAttack.damageIceFromPhys > 0)
                {
                    // The attack's ice duration only raises the freeze time, never shortens it.
                    iceDamageValue.x += physicalDamageValue * newUserAttack.damageIceFromPhys;

                    // set freeze time
                    if (newUserAttack.damageIceDuration > iceDamageValue.y) iceDamageValue.y = newUserAttack.damageIceDuration; // freeze time
                }

                // ------- damage type from added damage
                if (newUserAttack != null && newUserAttack.addIceDam > 0)
                {
                    iceDamageValue.x += newUserAttack.addIceDam;
                }
            }
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {
                // ------- damage type from dmage
                if (newUserAttack.addIceDam > 0)
                {
                    // Cast ice starts at zero duration, so the freeze time stays 0 unless the
                    // attack's duration raises it below.
                    iceDamageValue.x += newUserAttack.addIceDam;
                }


                // ------- damage type from force
                if (newUserAttack.damageIceFromPhys > 0)
                {
                    iceDamageValue.x += cast.force * newUserAttack.damageIceFromPhys;
                }


                // ------- add player cast damage
                if (iceDamageValue.x > 0)
                {
                    // The ice component adds a roll between its x and y only when some ice damage
                    // is present.
                    iceDamageValue.x += Random.Range(getComp(component, eCompType.iceTotal).x, getComp(component, eCompType.iceTotal).y);

                    if (newUserAttack.damageIceDuration > iceDamageValue.y) iceDamageValue.y = newUserAttack.damageIceDuration; // freeze time
                }
            }



            // ----- Final Damage Value (POISON) 
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Copies damage, duration and infect values from the user attack list; the mode's
                // poison is then added to the damage only.
                poisonDamageValue = GetDamageByType(enemyFinalDamageList, eDamageType.poison); // copy damage, duration and infectOther values
                poisonDamageValue.x += attack[(int)AI.attackMode].damPoison; // just set damage here

                // ------- damage type from physical damage
                if (newUserAttack != null && newUserAttack.damagePoisonFromPhys > 0)
                {
                    poisonDamageValue.x += physicalDamageValue * newUserAttack.damagePoisonFromPhys; // only multiplier * player phys damage
                    if (newUserAttack.damagePoisonDuration > poisonDamageValue.y) poisonDamageValue.y = newUserAttack.damagePoisonDuration;
                    // Both duration and infect value keep the larger of the list value and the
                    // attack value.
                    if (newUserAttack.infectOther > poisonDamageValue.z) poisonDamageValue.z = newUserAttack.infectOther; // spread damage to others if dead
                }

                // ------- damage type from added damage
                if (newUserAttack != null && newUserAttack.addPoisonDam > 0)
                {
                    poisonDamageValue.x += newUserAttack.addPoisonDam;
                }
            }
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {
                // ------- directly added damage
                if (newUserAttack.addPoisonDam > 0)
                {
                    poisonDamageValue.x += newUserAttack.addPoisonDam;
                }


                // ------- damage type from force
                if (newUserAttack.damagePoisonFromPhys > 0)
                {
                    poisonDamageValue.x += cast.force * newUserAttack.damagePoisonFromPhys;
                }


                // ------ player cast damage 
                if (poisonDamageValue.x > 0)
                {
                    // Casts take their poison duration from addPoisonDamDuration rather than
                    // damagePoisonDuration.
                    poisonDamageValue.x += getComp(component, eCompType.poisonTotal).x;
                    if (newUserAttack.addPoisonDamDuration > poisonDamageValue.y) poisonDamageValue.y = newUserAttack.addPoisonDamDuration;
                }
            }



            // ----- Final Damage Value (LIGHTNING) 
            if (newUserAttack == null || newUserAttack.isCast == false)
            {
                // Non-cast lightning starts with a 3-second duration.
                lightningDamageValue = new Vector3(0, 3, 0);
                lightningDamageValue.x = Random.Range(attack[(int)AI.attackMode].damLightning, attack[(int)AI.attackMode].damLightningMax);

                // ------- add special damage value
                lightningDamageValue.x += GetDamageByType(enemyFinalDamageList, eDamageType.lightning).x;

                // ------- damage type from physic
                if (newUserAttack != null && newUserAttack.damageLightningFromPhys > 0)
                {
                    lightningDamageValue.x += physicalDamageValue * newUserAttack.damageLightningFromPhys;
                    if (newUserAttack.damageLightningDuration > lightningDamageValue.y)
                        lightningDamageValue.y = newUserAttack.damageLightningDuration;
                }

                // ------- damage type from added damage
                if (newUserAttack != null && newUserAttack.addLightningDam > 0)
                {
                    lightningDamageValue.x += newUserAttack.addLightningDam;
                }
            }
            else if (newUserAttack != null && newUserAttack.isCast == true)
            {
                // ------- damage type directly added damage
                if (newUserAttack.addLightningDam > 0)
                {
                    lightningDamageValue.x += newUserAttack.addLightningDam;
                }


                // ------- damage type from force
                if (newUserAttack.damageLightningFromPhys > 0)
                {
                    lightningDamageValue.x += cast.force * newUserAttack.damageLightningFromPhys;
                }


                // ------- player cast damage
                if (lightningDamageValue.x > 0)
                {
                    // Cast lightning adds the component's y, then re-rolls uniformly from 1 to
                    // that total, e.g. 40 becomes 1..40.
                    lightningDamageValue.x += getComp(component, eCompType.lightningTotal).y;
                    lightningDamageValue.x = Random.Range(1, lightningDamageValue.x);

                    if (newUserAttack.damageLightningDuration > lightningDamageValue.y)
                        lightningDamageValue.y = newUserAttack.damageLightningDuration;
                }
            }



            // ----- Final Damage Value (BLEEDING)
            bleedingDamageValue.x = GetDamageByType(enemyFinalDamageList, eDamageType.bleeding).x; // add only damage
            // Runs for casts too. The chance is a percentage, and a successful roll adds
            // bleedingStrength percent of physical, e.g. 100 physical with strength 20 adds 20.
            if (Random.value < attack[(int)AI.attackMode].chanceBleeding / 100)
            {
                bleedingDamageValue.x += physicalDamageValue * init.bleedingStrength / 100;
            }

            // The duration comes from the user attack list, and a positive attack duration below
            // overrides it.
            bleedingDamageValue.y = GetDamageByType(enemyFinalDamageList, eDamageType.bleeding).y;

            // ------ damage type from physical damage
            if (newUserAttack != null && newUserAttack.damageBleedingFromPhys > 0)
            {
                bleedingDamageValue.x += physicalDamageValue * newUserAttack.damageBleedingFromPhys;
                if (newUserAttack.damageBleedingDuration > 0)
                    bleedingDamageValue.y = newUserAttack.damageBleedingDuration;
                // spendLife also puts a life mod over time on the enemy, using the final bleed
                // damage and duration.
                if (newUserAttack.spendLife == true)
                    enemyToAttack.AddModOverTime(eEnemyMod.spendLife, bleedingDamageValue.x, bleedingDamageValue.y);
            }




            // ----- remove physical damage
            if (newUserAttack != null && newUserAttack.removePhysDamage == true)
            {
                // Zeroed only after every derived type has taken its share, so conversions still
                // count.
                physicalDamageValue = 0;
            }
        }
        // --- END --- //



        List<DamageClass> damageToEnemyList = new List<DamageClass>();


        // --- Check Miss & Block ---

        if (blockHappened == false) // HIT
        {
            // --- Add Burning

            if (fireDamageValue > 0)
            {
                // Fire is applied when the hit is not blocked, even on a miss.
                damageToEnemyList.Add(new DamageClass(eDamageType.fire, fireDamageValue, 0));
            }


            // --- Physical Damage

            if (missHappened == false)
            {
                if (physicalDamageValue > 0)
                {
                    // Physical damage and bleeding need both no block and no miss.
                    damageToEnemyList.Add(new DamageClass(eDamageType.physic, physicalDamageValue, 0));
                }

                if (bleedingDamageValue.x > 0)
                {
                    damageToEnemyList.Add(new DamageClass(eDamageType.bleeding, bleedingDamageValue.x, bleedingDamageValue.y));
                }
            }
            else
            {
                // A miss removes stun and knockback chances, so only the effects below can still
                // land.
                stunChance = 0;
                knockBackChance = 0;
            }
        }

        // --- Poison Effect

        if (poisonDamageValue.x > 0)
        {
            // Poison, ice, lightning and magic land even when the hit was blocked or missed.
            damageToEnemyList.Add(new DamageClass(eDamageType.poison, poisonDamageValue.x, poisonDamageValue.y, poisonDamageValue.z));
        }


        // --- Ice Effect

        if (iceDamageValue.x > 0)
        {
            damageToEnemyList.Add(new DamageClass(eDamageType.ice, iceDamageValue.x, iceDamageValue.y));
        }


        // --- Lightning Effect

        if (lightningDamageValue.x > 0)
        {
            damageToEnemyList.Add(new DamageClass(eDamageType.lightning, lightningDamageValue.x, lightningDamageValue.y));
            // Any lightning damage adds a flat 5 to the stun chance.
            stunChance += 5;
        }

        if (magicDamageValue > 0)
        {
            damageToEnemyList.Add(new DamageClass(eDamageType.magic, magicDamageValue, 0));
        }

        // --- Apply Damage to the Enemy

        if (damageToEnemyList.Count > 0)
        {
            // prepare second damage from special user attack
            List<DamageClass> secondDamageList = new List<DamageClass>();
            // Area targets take scaled damage only for modifiers below 1; larger values are
            // ignored and give full damage.
            float secondDamageMod = 1;
            if (newUserAttack != null && newUserAttack.secondDamageMod < 1)
            {
                secondDamageMod = newUserAttack.secondDamageMod;
            }

            foreach (DamageClass dmg in damageToEnemyList)
            {
                // Copies each entry with its scale multiplied, e.g. 0.5 halves every damage type
                // for secondary targets.
                secondDamageList.Add(new DamageClass(dmg.type, dmg.scale * secondDamageMod, dmg.duration, dmg.infectOther));
            }



            // --- launch attack --- //

            // --- attack targets ---
            List<Enemy_Control> enemiesToAttack = new List<Enemy_Control>();
            // The primary target is always index 0, which the loop below treats as the full-damage
            // hit.
            enemiesToAttack.Add(enemyToAttack);

            // --- select possible aoe targets &  --- //
            float frozenChance = 0f;
            if (newUserAttack != null)
            {
                // --- set frozen chance
                frozenChance = newUserAttack.frozenChance;

                // --- impact particle on target enemy --- //
                if (newUserAttack.particleImpactAttack != null)
                {
                    // Impact particles spawn at the player or at the target's collider centre and
                    // are destroyed after one second.
                    if (newUserAttack.particleImpactOnPlayer == true)
                        Destroy(Instantiate(newUserAttack.particleImpactAttack, transform.position, transform.rotation), 1);
                    else
                        Destroy(Instantiate(newUserAttack.particleImpactAttack, enemyToAttack.transform.position + enemyToAttack.GetComponent<CapsuleCollider>().center, Quaternion.identity), 1);
                }

                if (newUserAttack.soundFXImpactAttack != null)
                {
                    // Writes the impact sound into the first clip of the skill slot; SfxPlay picks
                    // a random clip from that array.
                    soundClip[(int)ePlayerSoundType.skill].clip[0] = newUserAttack.soundFXImpactAttack;
                    SfxPlay(ePlayerSoundType.skill);
                }




                // --- check Radius (bossArea or Arena (2nd enemy list as target list) )
                if (newUserAttack.range > 0)
                {

                    // Target-centred areas collect visible enemies within range of the struck
                    // enemy; an ice bolt slows them (attack speed -50, speed -0.5, 3 seconds)
                    // instead of damaging them.
                    if (newUserAttack.posType == eAttackEffectPosType.onTargetPos)
                    {
                        for (int i = 0; i < remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Count; i++)
                        {
                            if (remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i] != enemyToAttack && Vector3.Distance(enemyToAttack.transform.position, remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i].transform.position) <= newUserAttack.range)
                            {
                                // check ice bolt
                                if (newUserAttack.activeSkill == ePlayerSkillType.iceBolt)
                                {
                                    remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i].AddModOverTime(eEnemyMod.attackSpeed, -50, 3);
                                    remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i].AddModOverTime(eEnemyMod.speed, -0.5f, 3);
                                }
                                else
                                    enemiesToAttack.Add(remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i]);
                            }
                        }

                    }
                    else if (newUserAttack.posType == eAttackEffectPosType.onPlayerPos)
                    {
                        for (int i = 0; i < remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Count; i++)
                        {
                            // Player-centred areas use the enemy's stored distance to the player;
                            // frustum 0 means no angle limit, otherwise the enemy's angle to the
                            // player must fall within it.
                            if (remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i] != enemyToAttack && remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i].distanceToPlayer <= newUserAttack.range)
                            {
                                if (newUserAttack.frustum == 0 || remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i].angleToPlayer <= newUserAttack.frustum)
                                {
                                    enemiesToAttack.Add(remote.spawnControl.enemies[(int)eTargetAreaCat.visible][i]);
                                }
                            }
                        }
                    }
                }


            }
            // --- END --- //

            // launch attack on all targets --- //

            Vector2 CritNDam = new Vector2(0, 0); // x == isCrit, y == damage
            for (int i = 0; i < enemiesToAttack.Count; i++)
            {
                
                
                // --- damage from melee and ranged
                if (i == 0)
                {
                    // Only the primary target gets the full damage list and the frozen chance;
                    // every target shares the same crit flag and stun and knockback chances.
                    CritNDam = enemiesToAttack[i].AttackFromPlayer(this, damageToEnemyList, stunChance, knockBackChance, critHappened, frozenChance);
                }
                // --- aoe attack has reduced Damage
                else
                    CritNDam = enemiesToAttack[i].AttackFromPlayer(this, secondDamageList, stunChance, knockBackChance, critHappened);



                // --- check for special user attack properties
                if (newUserAttack != null)
                {
                    // --- bool charge attack
                    if (newUserAttack.chargeAttackBooster == true)
                    {
                        // Each target hit pushes a skill boost by that enemy's quality.
                        remote.gameControl.PushSkillBoost(enemiesToAttack[i].quality);
                    }


                    // --- damage from player life
                    if (newUserAttack.getDamage > 0)
                    {
                        // getDamage is a fraction of maximum life paid per target, e.g. 0.05 with
                        // lifeMax 400 costs 20 for each enemy hit.
                        ApplyDamage2Life(new DamageClass(eDamageType.physic, lifeMax * newUserAttack.getDamage, 0));
                    }

                }




                // --- refill potion if player attack --- //
                if (potionRefillPerHit > 0 && potion.lifeMax > 0 && potion.life < potion.lifeMax)
                {
                    // The potion refills once per target hit, capped at its maximum.
                    potion.life += potionRefillPerHit;
                    if (potion.life > potion.lifeMax) potion.life = potion.lifeMax;

                    updatePotionBar();
                }
                // --- END --- //




                // --- player life effects
                if (CritNDam.y > 0)
                {


                    // This return leaves HitEnemy entirely, so later targets, their sounds and
                    // CheckReaction are skipped.
                    if (remote.eventControl.isActive == true && remote.eventControl.activeEvent.type == eActionEventType.noLifeLeech)
                        return;


                    // --- special attack life leech
                    if (newUserAttack != null && newUserAttack.lifeDrain > 0)
                    {
                        // lifeDrain is a fraction of the damage dealt, which AttackFromPlayer
                        // returns in y.
                        life += CritNDam.y * newUserAttack.lifeDrain;
                        if (life > lifeMax) life = lifeMax;

                        UpdateDeathScreen();
                    }



                    // --- crit damage player life leech
                    if (attack[(int)AI.attackMode].lifeLeech > 0) DrainLife(CritNDam.y);
                }


                // --- play Sound for attack
                if (newUserAttack == null || newUserAttack.isCast == false)
                {
                    // Only the first target plays a hit or crit sound, and the second plays a
                    // single multi-hit sound; further targets are silent.
                    if (i == 0)
                    {
                        if (critHappened)
                            SfxPlay(ePlayerSoundType.crit);
                        else
                            SfxPlay(ePlayerSoundType.impact);
                    }
                    else if (i == 1)
                    {
                        if (AI.attackMode == eAttackMode.ranged)
                            SfxPlay(ePlayerSoundType.multiArrow);
                        else
                        {
                            // Staff, sword and axe share the blade sound; other weapon types play
                            // nothing.
                            switch (attEquip[(int)eAttackMode.melee].weaponType)
                            {
                                case eWeaponType.staff:
                                case eWeaponType.sword:
                                case eWeaponType.axe: SfxPlay(ePlayerSoundType.multiBlade); break;
                                case eWeaponType.mace: SfxPlay(ePlayerSoundType.multiBlunt); break;
                                case eWeaponType.spear: SfxPlay(ePlayerSoundType.multiStab); break;
                            }
                        }
                    }
                }

            }


            // check for reaction melee & ranged & stuff (reflect, revive, thorns)
            CheckReaction(1);

        }
        // --- block happened --- //
        else
        {
            // Reached only when no damage entry was produced, so a blocked hit that still carries
            // poison, ice, lightning or magic shows no block message.
            if (blockHappened)
            {
                // Shows the block at the enemy using a zero bleeding entry as carrier.
                SfxPlay(ePlayerSoundType.block);

                // --- show block
                DamageClass dmgClass = new DamageClass(eDamageType.bleeding, 0, 0);
                remote.gameControl.InitDamageMessage(enemyToAttack.transform.position, dmgClass, false, false, true);
            }

            if (missHappened)
            {
                // --- show miss
                DamageClass dmgClass = new DamageClass(eDamageType.fire, 0, 0);
                // The miss message appears at the player rather than at the enemy, with flags
                // different from the block call.
                remote.gameControl.InitDamageMessage(transform.position, dmgClass, false, true, false);
            }
        }
    }

    // ---- END ---- //



    // ---- GENERAL METHODS ---- //
    // --- Life --- 
    public void UpdateLifeBar()
    {
        // The offset runs from 0 at full life to 0.5 at zero, e.g. half life gives 0.25.
        lifeMat.SetFloat("_vOffset", 0.5f - life / lifeMax / 2);
        lifeMat.SetColor("_Color", lifebarColor);
    }

    void potionRegeneration(float amount)
    {
        if (potion.lifeMax > 0)
        {
            // Regeneration scales maximum potion size, e.g. lifeMax 100, lifeReg 2 and amount 1
            // add 20.
            potion.life += potion.lifeMax * potion.lifeReg / 10 * amount;
            if (potion.life > potion.lifeMax) potion.life = potion.lifeMax;

            updatePotionBar();
        }


    }


    public void UpdateDeathScreen()
    {
        // death screen on life < 25%
        if (life / lifeMax < 0.25f)
        {
            deathScreen.enabled = true;
            // _life rises as life falls, e.g. 20% life gives 0.8, so under the 25% threshold it
            // ranges from 0.75 to 1.
            deathScreen.material.SetFloat("_life", 1 - (life / lifeMax));
        }
        else
            deathScreen.enabled = false;
    }




    public void DrinkPotion(bool fullPotion = false)
    {
        // Drinking needs at least one pull's worth, lifeMax divided by pullSize.
        if (potion.life >= potion.lifeMax / potion.pullSize)
        {
            remote.gameControl.SfxPlay(eUIsoundType.potionDrink, eUIspeakerType.ambient);

            if (fullPotion == false)
            {
                life += potion.lifeMax / potion.pullSize;
                // The small extra divisor removes slightly less than is healed, e.g. lifeMax 100
                // with pullSize 4 heals 25 but removes about 24.994.
                potion.life -= potion.lifeMax / (potion.pullSize + 0.001f);
            }
            else
            {
                // A full drink empties the whole potion into life.
                life += potion.life;
                potion.life = 0;
            }



            if (life > lifeMax) life = lifeMax;
            // Both clamps run after either kind of drink.
            if (potion.life < 0) potion.life = 0;

            updatePotionBar();
            UpdateDeathScreen();
        }
    }


    void LifeRegeneration()
    {
        // Everything below runs at most once per lifeRegInterval seconds.
        if (Time.time - lifeRegIntervalLastTime > lifeRegInterval)
        {
            lifeRegIntervalLastTime = Time.time;

            // --- autoRefill with potions --- //
            if (potion.autoRefill > 0 && potion.lifeMax > 1 && potion.life < potion.lifeMax)
            {
                // Automatic potion refill is scaled by the interval length.
                potion.life += potion.autoRefill * lifeRegInterval;
                if (potion.life > potion.lifeMax) potion.life = potion.lifeMax;

                updatePotionBar();
            }
            // --- END


            // --- player life & drains      
            if (lifeReg != 0)
            {
                // Negative regeneration stops draining below 20% life; this and the event check
                // also skip the auto-heal drink below.
                if (lifeReg < 0 && life < lifeMax * 0.2f) return;


                if (lifeReg > 0 && remote.eventControl.isActive == true && remote.eventControl.activeEvent.type == eActionEventType.noLifereg) return;

                // Adds one interval's worth of regeneration, capped at maximum life.
                life += lifeReg * (lifeRegInterval);
                if (life > lifeMax) life = lifeMax;

                UpdateDeathScreen();

                // --- heal autoDrink --- //
                if (AI.autoHealActive && life < lifeMax * AI.autoHealPercent)
                    DrinkPotion(true);

            }
        }
    }

    void DrainLife(float dam)
    {
        // lifeLeech is a percentage of the damage dealt, e.g. 10 on 200 damage heals 20.
        life += dam * attack[(int)AI.attackMode].lifeLeech / 100;
        if (life > lifeMax) life = lifeMax;

        UpdateDeathScreen();
    }







    // --- FX
    void EnableBodyFX(eDamageType type)
    {

    }

    void DisableBodyFX(eDamageType type)
    {


    }
    // --- END ---- //




    // ---- Audio Controll ---- //
    public void SfxPlay(ePlayerSoundType soundType, bool checkReady = false)
    {
        // Each sound type names the speaker that plays it.
        int index = (int)soundClip[(int)soundType].speakerType;

        // With checkReady a busy speaker is left alone instead of being interrupted.
        if (checkReady == false || soundPlayer[index].speaker.isPlaying == false)
        {
            // A random clip from the type's list is picked on each play.
            soundPlayer[index].speaker.clip = soundClip[(int)soundType].clip[Random.Range(0, soundClip[(int)soundType].clip.Length)];
            soundPlayer[index].speaker.Play();
        }
    }


    public void SfxStop(ePlayerSoundType soundType)
    {
        // Stops whatever the speaker for this type is playing, even if it is a different sound
        // type sharing that speaker.
        int index = (int)soundClip[(int)soundType].speakerType;

        if (soundPlayer[index].speaker.isPlaying == true)
            soundPlayer[index].speaker.Stop();
    }

    // ---- END -------//




    // --- Auto targeting weight
    public void AdjustAutoTargeting(eTargetingWeight newDirection, eTargetingWeight newDistance = eTargetingWeight.min)
    {
        // Both weights are looked up in tables indexed by the enum values.
        weightDirection = targetWeightDirection[(int)newDirection];
        weightDistance = targetWeightDistance[(int)newDistance];
    }



    // --- find target enemy to attack
    public Enemy_Control ChooseAttacker()
    {
        // Stays null when no enemy is visible, and InitEnemyInfo is still called with null.
        Enemy_Control targetEnemy = null;


        if (remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Count > 0)
        {
            // check for next target
            if (AI.haveNextTargetEnemy == true && remote.spawnControl.enemies[(int)eTargetAreaCat.visible].Contains(AI.nextTargetEnemy))
            {
                // A stored next target wins only while it is still in the visible list.
                targetEnemy = AI.nextTargetEnemy;
            }
            else
            {
                // --- select target by presorted lowlife

                // --- check melee enemies first
                List<Enemy_Control> meleeRangeTargets = new List<Enemy_Control>();
                foreach (Enemy_Control ec in remote.spawnControl.enemies[(int)eTargetAreaCat.visible])
                {
                    // Visible enemies in melee reach come first; sortAiLowLife puts the preferred
                    // one at index 0.
                    if (ec.distanceToPlayer <= AI.meleeRange)
                        meleeRangeTargets.Add(ec);
                }

                // --- select from melee range
                if (meleeRangeTargets.Count > 0)
                {
                    sortAiLowLife(meleeRangeTargets);
                    targetEnemy = meleeRangeTargets[0];
                }



                // --- not in melee range
                if (targetEnemy == null)
                {

                    meleeRangeTargets.Clear();

                    // Ranged candidates also need line of sight and must be on screen.
                    if (remote.spawnControl.enemies[(int)eTargetAreaCat.ranged].Count > 0)
                    {
                        foreach (Enemy_Control ec in remote.spawnControl.enemies[(int)eTargetAreaCat.ranged])
                        {
                            if (ec.AI.lineOfSightToPlayer == true && ec.AI.isOnScreen == true)
                                meleeRangeTargets.Add(ec);
                        }

                        // --- select from ranged range
                        if (meleeRangeTargets.Count > 0)
                        {
                            // --- sort by weight
                            sortAiWeight(meleeRangeTargets);
                            // Sorts the shared visible list in place, so its order changes for
                            // every other user of that list.
                            sortAiWeight(remote.spawnControl.enemies[(int)eTargetAreaCat.visible]);


                            // --- accept candidat, smaller is better (not by distance)
                            if (meleeRangeTargets[0].sortWeight < remote.spawnControl.enemies[(int)eTargetAreaCat.visible][0].sortWeight)
                                targetEnemy = meleeRangeTargets[0];
                            else
                                targetEnemy = remote.spawnControl.enemies[(int)eTargetAreaCat.visible][0];
                        }


                    }
                }


                // --- no good candidat will be selected by weight, choose first --- //
                if (targetEnemy == null)
                    targetEnemy = remote.spawnControl.enemies[(int)eTargetAreaCat.visible][0];
            }
        }

        // The visible head is the final fallback; the target info is then refreshed for the chosen
        // enemy.
        remote.targetControl.InitEnemyInfo(targetEnemy);

        if (targetEnemy != null)
            targetEnemy.Select();

        return targetEnemy;
    }

    public Vector2Int GetGrenadeTarget(Vector3 posGoal, float maxDistance = 6)
    {
        // Resolves the grenade tile from the player's current position.
        return GetGrenadeTarget(posGoal, transform.position, maxDistance);
    }
}
