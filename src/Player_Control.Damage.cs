using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public partial class Player_Control : MonoBehaviour {
	private Vector2Int getNpcTalkPos(Vector3 goalPos) {
		Vector2Int result = Dungeon_Control.Pos2Tile(goalPos);
		List<Vector2Int> candidates = new List<Vector2Int>();
		for(int x = -1; x < 2; x++) {
			for(int y = -1; y < 2; y++) {
				Vector2Int neighbour = new Vector2Int(result.x + x, result.y + y);
				if(neighbour != result) {
					if(remote.dungeonControl.TileIsEmpty(neighbour) == true) {
						candidates.Add(neighbour);
					}
				}
			}
		}
		if(candidates.Count > 0) {
			result = candidates[0];
			//check for shortest path to npc
			foreach(Vector2Int c in candidates) {
				if(Vector2Int.Distance(movement.tile, c) < Vector2Int.Distance(movement.tile, result)) {
					result = c;
				}
			}
			return result;
		}
		else {
			return new Vector2Int(0, 0);
		}
	}
	
	private void initGotoPortal() {
		if(AI.portalPos != movement.tile) {
			movement.path = GetNewPath(AI.portalPos);
			if(movement.path != null) {
				if(movement.path.Count > 0) {
					movement.step = GetStep(transform.position, Dungeon_Control.Tile2Pos(movement.path[0]));
					animator.SetFloat("idleWalkFactor", 1);
					AI.state = ePlayerState.gotoPortal;
				}
			}
		}
	}
	
	private Vector2 GetStep(Vector3 a,Vector3 b) {
		Vector2 c = new Vector2(a.x,a.z);
		Vector2 d = new Vector2(b.x,b.z);
		return (d-c).normalized;
	}
	
	public void InitSkill(float skillClip, float duration, eAttackMode attackMode, Vector3 lookAt) {
		AI.attackMode = attackMode;
		animator.SetFloat("idleWalkFactor", 0);
		if(attackMode == eAttackMode.melee) {
			activateHandMelee();
		}
		else {
			activateHandRanged();
		}
		animator.SetFloat("SkillClip", skillClip);
		animator.SetTrigger("Skill");
		AI.state = ePlayerState.skill;
		AI.skillDuration = duration;
		AI.skillStartTime = Time.time;
		AI.skillLookAtPos = lookAt;
		AI.attackStarted = false;
		AI.attackEnding = false;
	}
	
	private void InitObserveState() {
		animator.SetFloat("idleWalkFactor", 0);
		AI.state = ePlayerState.observe;
	}
	
	private void InitAttackState(eAttackMode attackMode = eAttackMode.auto) {
		if(AI.dead == true || wildblow.active) {
			InitObserveState();
			return;
		}
		UserAttack curUA = null;
		if(userAttackList.Count > 0) {
			AI.currentAttackIsAutoAttack = false;
			AI.currentAttackButtonID = userAttackList[0].skillButtonIndex;
			curUA = userAttackList[0];
		}
		else {
			if(AI.currentAttackButtonID >= 0) {
				if(remote.inputControl.skillButtonPressed[AI.currentAttackButtonID] == true) {
					InitObserveState();
					return;
				}
			}
			AI.currentAttackButtonID = -1;
			AI.currentAttackIsAutoAttack = true;
		}
		//check if target is still alive
		if(AI.targetEnemy != null && AI.targetEnemy.AI.isAlive == true) {
			if(curUA != null) {
				if(curUA.isCast == false) {
					AI.attackMode = curUA.attackMode;
				}
				//play soundFX
				if(curUA.soundFXStartSkill != null) {
					soundClip[(int)ePlayerSoundType.skill].clip[0] = curUA.soundFXStartSkill;
					SfxPlay(ePlayerSoundType.skill);
				}
				//play particleFX
				if(curUA.particleStartSkill != null) {
					GameObject.Destroy(GameObject.Instantiate(curUA.particleStartSkill, transform.position, transform.rotation), 1);
				}
				if(curUA.enableMoveFX) {
					moveFX.SetActive(true);
					movement.speed = init.rushSpeed;
					attack[(int)eAttackMode.melee].speed = 0.2f;
				}
			}
			else {
				AI.attackMode = attackMode;
				//check for best att mode
				if(attackMode == eAttackMode.auto) {
					AI.attackMode = GetAttackMode(AI.targetEnemy);
				}
			}
			//check for enemy dist
			if(curUA != null && curUA.isCast == true) {
				if(AI.targetEnemy.AI.isOnScreen == false) {
					initFollow();
					return;
				}
			}
			else {
				if(AI.attackMode == eAttackMode.melee && AI.targetEnemy.distanceToPlayer > AI.meleeRange) {
					initFollow();
					return;
				}
				else if(AI.attackMode == eAttackMode.fist && AI.targetEnemy.distanceToPlayer > AI.meleeRange) {
					initFollow();
					return;
				}
				else if(AI.attackMode == eAttackMode.ranged && AI.targetEnemy.AI.isOnScreen == false) {
					initFollow();
					return;
				}
				//check for auto fight mode
				if(AI.autoFightModeOn == true) {
					AI.autoFight = true;
				}
			}
		}
		else {
			//no enemy to attack -> hold player in place with attackStarted modifier
			if(curUA != null) {
				if(curUA.isCast == false) {
					AI.attackMode = curUA.attackMode;
				}
			}
			else {
				InitObserveState();
				return;
			}
		}
		SetAnimStats();
		updateAttackSound((int)AI.attackMode);
		AI.waitForSound = true; //fix bug: attack seldom does not do attack anim, but attacks instead
		AI.attackStarted = true;
		animator.SetFloat("idleWalkFactor", 0);
		if(curUA != null && curUA.isCast == true) {
			AI.state = ePlayerState.castAttack;
		}
		else {
			switch(AI.attackMode) {
				case eAttackMode.fist:
				case eAttackMode.melee:
					AI.state = ePlayerState.meleeAttack;
					break;
				case eAttackMode.ranged:
					AI.state = ePlayerState.rangedAttack;
					break;
			}
		}
		if(curUA != null && curUA.isCast == true) {
			cast.startTime = Time.time;
			animator.SetFloat("attSpeed", 1f / cast.speed);
		}
		else {
			attack[(int)AI.attackMode].startTime = Time.time;
			animator.SetFloat("attSpeed", 1f / attack[(int)AI.attackMode].speed);
		}
		if(curUA != null && curUA.attackClip > 1) {
			animator.SetFloat("attackClip", curUA.attackClip);
		}
		else {
			if(UnityEngine.Random.value > 0.5f) {
				animator.SetFloat("attackClip", 0);
			}
			else {
				animator.SetFloat("attackClip", 1);
			}
		}
		animator.SetTrigger("attack");
	}
	
	public void SetAnimStats() {
		switch(AI.attackMode) {
			case eAttackMode.fist:
				animator.SetFloat("attackMode", 0);
				break;
			case eAttackMode.melee:
				activateHandMelee();
				break;
			case eAttackMode.ranged:
				activateHandRanged();
				break;
		}
	}
	
	private Vector3 GetDamageByType(List<DamageClass> damageList, eDamageType type) {
		float dam = 0;
		float duration = 0;
		float infectOther = 0;
		foreach(DamageClass d in damageList) {
			if(d.type == type) {
				dam += d.scale;
				if(d.duration > duration) {
					duration = d.duration;
				}
				if(d.infectOther > infectOther) {
					infectOther = d.infectOther;
				}
			}
		}
		return new Vector3(dam, duration, infectOther);
	}
	
	public float GetHitByEnemy(Enemy_Control enemy, List<DamageClass> incomingDamage) {
		CheckReaction(0);
		if(remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena) {
			if(enemy.attack.mode == eEnemyAttackMode.melee) {
				remote.gameControl.stats[remote.gameControl.arcade.stageIndex].gotHitMelee++;
			}
			else if(enemy.attack.mode == eEnemyAttackMode.ranged) {
				remote.gameControl.stats[remote.gameControl.arcade.stageIndex].gotHitRanged++;
			}
		}
		if(AI.autoFightModeOn == true) {
			AI.autoFight = true;
		}
		//check for damage reflect of force shield
		if(forceShield.life > 0 && forceShield.reflect > 0) {
			List<DamageClass> reflectDamage = new List<DamageClass>();
			foreach(DamageClass d in incomingDamage) {
				reflectDamage.Add(new DamageClass(d.type, d.scale * forceShield.reflect, d.duration, 0, 0));
			}
            enemy.AttackFromPlayer(this,reflectDamage,0,0,false,0);
		}
		//check for reflect from buff
		float physicDam = GetDamageByType(incomingDamage, eDamageType.physic).x;
		if(physicDam > 0) {	//forceshild does not block when hitted by enemy, but absorb damage before -> incomingDamage != 0 -> still can be reflected
			float reflectSum = defense.damReflectTotal;	//damReflect
			if(enemy.attack.mode == eEnemyAttackMode.melee) {
				reflectSum += defense.damReflectMelee;
			}
			else if(enemy.attack.mode == eEnemyAttackMode.ranged) {
				reflectSum += defense.damReflectRanged;
			}
			if(reflectSum > 0) {
				if(enemy != null) {
					if(enemy.life > 0) {
						List<DamageClass> reflectDamage = new List<DamageClass>();
						reflectDamage.Add(new DamageClass(eDamageType.physic, (reflectSum / 100f) * physicDam, 0, 0,0));
                        enemy.AttackFromPlayer(this,reflectDamage,0,0, false,0);
					}
				}
			}
		}
		//end reflect
		GetDamage(incomingDamage, enemy.attack.mode);
		//check for low life -> tutorial hint
		if(life < lifeMax / 2f) {
			remote.gameControl.InitTutorialHint(5);
		}
		return physicDam;
	}

	public void GetDamage(List<DamageClass> incomingDamage, eEnemyAttackMode attackMode = eEnemyAttackMode.none) {
		for(int i = 0; i < incomingDamage.Count; i++) {
			//check for events
			if(remote.eventControl.isActive == true) {
				float curScale = remote.eventControl.damageScale[(int)incomingDamage[i].type];
				if(curScale != 1) {
					incomingDamage[i] = new DamageClass(incomingDamage[i].type, incomingDamage[i].scale * curScale, incomingDamage[i].duration, incomingDamage[i].infectOther, incomingDamage[i].stunChance);
				}
			}
			if((int)(incomingDamage[i].type) == (int)eDamageType.physic) {
				//decrease damage by stats & buffs
				float totalDamDec = defense.damDecTotal;
				if(attackMode == eEnemyAttackMode.melee) {
					totalDamDec += defense.damDecMelee;
				}
				else if(attackMode == eEnemyAttackMode.ranged) {
					totalDamDec += defense.damDecRanged;
				}
				totalDamDec = Mathf.Clamp(totalDamDec, 0f, init.maxTarDamDecrease);
                incomingDamage[i] = new DamageClass(eDamageType.physic, incomingDamage[i].scale - ((incomingDamage[i].scale * totalDamDec) / 100f), 0, 0f,0);
				if(AI.state != ePlayerState.hit && incomingDamage[i].scale > lifeMax * 0.25f && Time.time - defense.hitRecoveryLastTime > defense.hitRecoveryDelay) {
					if(forceShield.life > 0) {
						//no painsfx 
					}
					else {
						SfxPlay(ePlayerSoundType.getSeriousHit);
					}
					defense.hitRecoveryLastTime = Time.time;
				}
				else {
					if(forceShield.life > 0) {
						//no painsfx 
					}
					else {
						SfxPlay(ePlayerSoundType.getHit);
					}
				}
			}
		}
		DoTClass dot;
		foreach(DamageClass d in incomingDamage) {
			if(d.scale > 0) {
				dot = new DoTClass();
				dot.type = d.type;
				dot.startTime = Time.time;
				dot.damage = d.scale;
				switch(d.type) {
					case eDamageType.poison:
					case eDamageType.bleeding:
						if(d.type == eDamageType.poison && forceShield.life > 0 && forceShield.absorbPoison > 0) {
							float reducPoison = dot.damage * forceShield.absorbPoison;
							forceShield.life -= reducPoison;
							UpdateForceShield();
							if(forceShield.life <= 0) {
								DisableForceShield(true);
							}
							dot.damage -= reducPoison;
						}
						dot.duration = d.duration;
						if(dot.type == eDamageType.poison) {
							SfxPlay(ePlayerSoundType.poisoned, true);
						}
						bool added = false;
						for(int j = 0; j < DoT.Count; j++) {
							if(DoT[j].type == dot.type) {
								added = true;
								if(dot.damage > DoT[j].damage) {
									DoT[j].damage = dot.damage;
								}
								if(dot.duration > DoT[j].duration) {
									DoT[j].duration = dot.duration;
								}
								DoT[j].startTime = Time.time;
							}
						}
						if(!added) {
							DoT.Add(dot);
						}
						break;
					case eDamageType.physic:
					case eDamageType.fire:
					case eDamageType.magic:
					case eDamageType.ice:
					case eDamageType.lightning:
						if(forceShield.life <= 0) {
							//can loose item durability only if no forceShield was active -> no dura loss for forceShield absorption
							remote.inventoryControl.UpdateDurability(eAttackMode.ranged, Mathf.Clamp01(d.scale / defense.rating), 1);
						}
						dot.duration = 0.5f;
						DoT.Add(dot);
						if(d.type == eDamageType.ice && d.scale > 0 && resistIce < init.resistIceMax && forceShield.life > 0 && forceShield.absorbIce == 0) {
							// absorbIce == 0 -> only for cold level
							AddComponentOverTime(eCompType.walkSpeed, -20, 3);
						}
						break;
				}
			}
		}
	}
	
	private void ApplyDamage2Life(DamageClass damage) {
		float iDam = damage.scale;
		//check for force shield first
		if(forceShield.life > 0) {
			float absorbDam = 0;
			switch(damage.type) {
				case eDamageType.physic:
					absorbDam = iDam; //physic is always 100%
					break;
				case eDamageType.fire:
					absorbDam = iDam * forceShield.absorbFire;
					break;
				case eDamageType.magic:
					absorbDam = iDam * forceShield.absorbMagic;
					break;
				case eDamageType.ice:
					absorbDam = iDam * forceShield.absorbIce;
					break;
				case eDamageType.lightning:
					absorbDam = iDam * forceShield.absorbLightning;
					break;
			}
			absorbDam = Mathf.Clamp(absorbDam, 0f, forceShield.life);
			iDam -= absorbDam;
			forceShield.life -= absorbDam;
			UpdateForceShield();
			if(forceShield.life <= 0) {
				DisableForceShield(true);
			}
		}
		//add target damage taken mods
		if(damage.type == eDamageType.fire) {
			iDam *= (float)(100 - resistFire) / 100f;
		}
		else if(damage.type == eDamageType.ice) {
			iDam *= (float)(100 - resistIce) / 100f;
		}
		else if(damage.type == eDamageType.lightning) {
			iDam *= (float)(100 - resistLightning) / 100f;
		}
		life -= iDam;
		if(remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena) {
			remote.gameControl.stats[remote.gameControl.arcade.stageIndex].gotDamage += iDam;
		}
		//check for auto heal
		if(AI.autoHealActive == true && life < lifeMax * AI.autoHealPercent) {
			DrinkPotion(true);
		}
		if(life <= 0) {
			PlayerDead();
		}
		UpdateDeathScreen();
	}
	
	public void GetLife(float spentLife) {
		life += spentLife;
		if(life > lifeMax) {
			life = lifeMax;
		}
		UpdateDeathScreen();
	}
	
	private void PlayerDead() {
		if(AI.dead) { //guard to block OnApplicationPause bug on IPhone
			return;
		}
		if(wildblow.active) {
			wildblow.active = false;
			activateHandMelee();
			meshWildBlow.SetActive(false);
			SfxStop(ePlayerSoundType.wildBlow);
			remote.skillButtonControl.UnlockSkillButtons();
		}
		AI.dead = true;
		forceShield.life = 0;
		forceShield.bubble.SetActive(false);
		if(remote.gameControl.gameSettings.arcadeMode != eArcadeMode.arena) {
			Debug.Log("Player died, playtime + " + (Time.time - remote.gameControl.stats[remote.gameControl.arcade.stageIndex].startTime));
			remote.gameControl.stats[remote.gameControl.arcade.stageIndex].playtime += Time.time - remote.gameControl.stats[remote.gameControl.arcade.stageIndex].startTime;
		}
		else {
			Debug.Log("Player died in arena(" + remote.gameControl.arcade.difficulty.ToString() + ") stage: " + (remote.gameControl.arenaControl.stageIndex + 1) + ", wave: " + (remote.gameControl.arenaControl.waveIndex + 1));
		}
		lifebarColor = new Color(1, 0, 0, 1);
		remote.gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, remote.gameControl.sfxDungeonEvent[3]);
		//to avoid bug that ic could be that the enemy is still in ai.state.attack -> set back to observe mode (after one enemy is back in attack state - stuttering stops see Player_Control.setGotoState())
		for(int i = 0; i < remote.spawnControl.enemies[(int)eEnemyList.inFight].Count; i++) {
			remote.spawnControl.enemies[(int)eEnemyList.inFight][i].AI.state = eEnemyState.observe;
			remote.spawnControl.enemies[(int)eEnemyList.inFight][i].AI.doInit = true;
		}
		//disable reinforcement without driking blood
		remote.gameControl.allEnemiesSleep = true;
		remote.spawnControl.SetEnemiesSleep();
		animator.SetFloat("idleWalkFactor", 0);
		AI.state = ePlayerState.observe;
		AI.attackStarted = false;
		AI.attackEnding = false;
		AI.autoFight = false;
		AI.spawnAfterDeath = true;
		AI.targetEnemy = null;
		remote.targetControl.InitEnemyInfo(null);
		EndPowerUp();
		for(int i = CoT.Count - 1; i >= 0; i--) {
			setComp(component, CoT[i].type, (int)(getComp(component, CoT[i].type).x - CoT[i].value), (int)(getComp(component, CoT[i].type).y - CoT[i].value));
			UpdateStats();
			if(CoT[i].type == eCompType.walkSpeed) {
				lifebarColor = new Color(1, 0, 0, 1);
			}
			if(CoT[i].type == eCompType.statStrength || CoT[i].type == eCompType.statDexterity || CoT[i].type == eCompType.statVitality) {
				remote.inventoryControl.CheckEquipRequirements();
			}
		}
		CoT.Clear();
		SfxPlay(ePlayerSoundType.die);
		animator.SetTrigger("dead");
        remote.gameControl.HideInterfaces();
        int goldLost = 0;
        int xPLoss = 0;
        if (remote.gameControl.arcade.difficulty == eGameDifficulty.Inferno && lvl > 44 && remote.gameControl.dungeon.type == eLevelType.hell)
        {
            int ginit = remote.inventoryControl.gold;
            if (lvl == init.PlayerMaxLevel)
            {
                goldLost = (int)(lvl * ginit / 200f);
            }
            else if (lvl == init.PlayerMaxLevel - 1)
            {
                goldLost = (int)(lvl * ginit / 250f);
            }
            else if (lvl == init.PlayerMaxLevel - 2)
            {
                goldLost = (int)(lvl * ginit / 300f);
            }
            else if (lvl == init.PlayerMaxLevel - 3)
            {
                goldLost = (int)(lvl * ginit / 350f);
            }
            else if (lvl == init.PlayerMaxLevel - 4)
            {
                goldLost = (int)(lvl * ginit / 400f);
            }
            else if (lvl == init.PlayerMaxLevel - 5)
            {
                goldLost = (int)(lvl * ginit / 450f);
            }
            int gMin;
            gMin = (int)(1000f * lvl);
            if (ginit > gMin)
            {
                ginit -= goldLost;
                if (ginit < gMin)
                {
                    ginit = gMin;
                }
            }
            goldLost = remote.inventoryControl.gold - ginit;
            remote.inventoryControl.gold = ginit;
            if (lvl < init.PlayerMaxLevel)
            {
                float curExp, expIntoLevel, expGap;
                float pc;
                float xPLossP;

                curExp = exp;
                expGap = init.experience[lvl] - init.experience[lvl - 1];
                expIntoLevel = exp - init.experience[lvl - 1];
                pc = expIntoLevel / expGap;
                xPLossP = 0;
                if (lvl == init.PlayerMaxLevel - 1)
                {
                    xPLossP = 0.1f;
                }
                else if (lvl == init.PlayerMaxLevel - 2)
                {
                    xPLossP = 0.08f;
                }
                else if (lvl == init.PlayerMaxLevel - 3)
                {
                    xPLossP = 0.07f;
                }
                else if (lvl == init.PlayerMaxLevel - 4)
                {
                    xPLossP = 0.06f;
                }
                else if (lvl == init.PlayerMaxLevel - 5)
                {
                    xPLossP = 0.05f;
                }
                xPLoss = (int)(expGap * pc * xPLossP);
                curExp -= xPLoss;
                if (curExp <= init.experience[lvl - 1])
                {
                    curExp = init.experience[lvl - 1] + 1;
                }
                xPLoss = (int)(exp - curExp);
                exp = curExp;
                UpdateXPBar();
            }
        }
		if(remote.gameControl.gameSettings.arcadeMode == eArcadeMode.arena) {
			remote.gameControl.InitOnScreenMessage(eMessageType.arenaDead, null, eMessagePos.up, 2);
		}
		else {
            remote.gameControl.InitOnScreenMessage(eMessageType.revive,null,eMessagePos.up, 2,goldLost,xPLoss);
		}
	}
	
	private void GetDamageOverTime() {
		if(DoT.Count > 0) {
			if(Time.time - lastDotTime >= dotInterval) {
				lastDotTime = Time.time;
				for(int i = DoT.Count - 1; i >= 0; i--) {
					int cure = 0;
					if(DoT[i].type == eDamageType.poison) {
						cure = poisonCure;
					}
					if(Time.time - DoT[i].startTime > DoT[i].duration * (100 - cure) / 100f) {	//cure does not decrease immunity -> duration does not shorten
						if(DoT[i].type == eDamageType.poison) {
							lifebarColor = new Color(1, 0, 0, 1);
						}
						else {
							DisableBodyFX(DoT[i].type);
						}
						DoT.RemoveAt(i);
						continue; //backward loop: removal is safe
					}
					if(DoT[i].type == eDamageType.poison) {
						lifebarColor = new Color(0, 1, 0, 1);
					}
					ApplyDamage2Life(new DamageClass(DoT[i].type, DoT[i].damage / DoT[i].duration * dotInterval, 0, 0f,0));
				}
			}
		}
	}
	
	public void EndDamageOverTime() {
		if(DoT.Count > 0) {
			for(int i = DoT.Count - 1; i >= 0; i--) {
				if(DoT[i].type == eDamageType.poison) {
					lifebarColor = new Color(1, 0, 0, 1);
				}
				else {
					DisableBodyFX(DoT[i].type);
				}
				DoT.RemoveAt(i);
			}
		}
		DoT.Clear();
	}
	
	public void AddComponentOverTime(eCompType type, float scale, float duration) {
		structComponentOverTime c = new structComponentOverTime();
		c.type = type;
		c.value = scale;
		c.duration = duration;
		c.startTime = Time.time;
		//block attack component overriding
		for(int i = CoT.Count - 1; i >= 0; i--) {
			if(CoT[i].type == c.type) {
				if(CoT[i].value > 0 && c.value > 0) {
					RemoveComponentOverTime(i);
				}
				else if(CoT[i].value < 0 && c.value < 0) {
					RemoveComponentOverTime(i);
				}
			}
		}
		setComp(component, type, (int)(getComp(component, type).x + scale), (int)(getComp(component, type).y + scale));
		UpdateStats();
		CoT.Add(c);
		if(c.type == eCompType.walkSpeed && c.value < 0) {
			lifebarColor = new Color(0, 0, 1, 1);
		}
	}
	
	public void RemoveComponentOverTime(int index = 0, bool slowDown = false) {
		if(index < CoT.Count) {
			if(slowDown) {
				for(int i = CoT.Count - 1; i >= 0; i--) {
					if(CoT[i].type == eCompType.walkSpeed) {
						if(CoT[i].value < 0) {
							RemoveComponentOverTime(i);
						}
					}
				}
				return;
			}
			setComp(component, CoT[index].type, (int)(getComp(component, CoT[index].type).x - CoT[index].value), (int)(getComp(component, CoT[index].type).y - CoT[index].value));
			if(CoT[index].type == eCompType.walkSpeed) {
				lifebarColor = new Color(1, 0, 0, 1);
			}
			if((CoT[index].value > 0 && CoT[index].type == eCompType.statStrength) || CoT[index].type == eCompType.statDexterity || CoT[index].type == eCompType.statSpirituality || CoT[index].type == eCompType.statVitality) {
				remote.inventoryControl.CheckEquipRequirements();
			}
			CoT.RemoveAt(index);
			UpdateStats();
		}
		else {
			Debug.LogError("Function: RemoveComponentOverTime.index out of range");
		}
	}

	private void CheckComponentsOverTime() {
		if(CoT.Count > 0) {
			for(int i = CoT.Count - 1; i >= 0; i--) {
				if(Time.time - CoT[i].startTime > CoT[i].duration) {
					RemoveComponentOverTime(i);
					remote.gameControl.SfxPlay(eUIsoundType.buffUncast, eUIspeakerType.ambient);
				}
			}
		}
	}

	public void userGotoTarget(strQueuedTarget target) {
		//replace queued target if user was not in attack mode 
		if(AI.state == ePlayerState.meleeAttack || AI.state == ePlayerState.rangedAttack || AI.state == ePlayerState.skill || AI.state == ePlayerState.castAttack) {
			if(AI.currentAttackIsAutoAttack == false) {
				queuedTarget = target;
				AI.hasQueuedTarget = true;
				return;
			}
		}
		AI.attackStarted = false;
		AI.attackEnding = false;
		RemoveUserAttack(true);
		AI.hasQueuedTarget = false;
		AI.autoFight = false;
		switch(target.type) {
			case eQueuedTargetType.position:
				AdjustAutoTargeting(eTargetingWeight.max, eTargetingWeight.min);
				if(remote.dungeonControl.TileIsEmpty(target.pos) && target.pos != movement.tile) {
					AdjustAutoTargeting(eTargetingWeight.max, eTargetingWeight.min);
					initWalk(target.pos);
				}
				break;
			case eQueuedTargetType.trigger:
				AdjustAutoTargeting(eTargetingWeight.min, eTargetingWeight.min);
				//set best pos
				Vector2Int[] trigTiles = target.trigger.tiles.ToArray();
				Vector2Int bestPos = trigTiles[0];
				float bestDist = Vector2Int.Distance(bestPos, movement.tile);
				foreach(Vector2Int tt in trigTiles) {
					float dist = Vector2Int.Distance(movement.tile, tt);
					if(dist < bestDist) {
						bestDist = dist;
						bestPos = tt;
					}
				}
				target.trigger.bestPos = bestPos;
				//goto trigger location
				AI.targetTrigger = target.trigger;
				if(bestDist < 2) {
					if(AI.targetTrigger.activated == false) {
						remote.triggerControl.ExecTrigger(AI.targetTrigger);
					}
				}
				else {
					initGotoTrigger();
				}
				break;
			case eQueuedTargetType.npc:
				AI.targetNPC = target.npc;
				initGotoNPC();
				break;
			case eQueuedTargetType.portal:
				AdjustAutoTargeting(eTargetingWeight.min, eTargetingWeight.min);
				AI.portalPos = target.pos;
				initGotoPortal();
				break;
		}
	}
				
	public void UserAttackEnemy(Enemy_Control enemy) {
		if(AI.state == ePlayerState.meleeAttack || AI.state == ePlayerState.rangedAttack || AI.state == ePlayerState.skill || AI.state == ePlayerState.castAttack) {
			if(enemy != AI.targetEnemy) {
				if(AI.nextTargetEnemy != null) {
					AI.nextTargetEnemy.Select(false);
				}
				AI.nextTargetEnemy = enemy;
				AI.haveNextTargetEnemy = true;
				AI.nextTargetEnemy.Select(true);
			}
		}
		else {
			AI.attackStarted = false;
			AI.attackEnding = false;
			if(AI.targetEnemy != null) {
				AI.targetEnemy.Select(false);
			}
			AI.targetEnemy = enemy;
			remote.targetControl.InitEnemyInfo(AI.targetEnemy);
			AI.targetEnemy.Select(true);
			InitAttackState();	//do not RemoveUserAttack - example: user want to cast spell on selected enemy (not auto attack)
		}
	}
	
	public void footStep() {
		SfxPlay(ePlayerSoundType.walk);
	}
	
	Vector3 getLookAtPos(float distance) {
		return transform.position + distance * transform.forward;
	}
	
	void LaunchMissile() {
		eMissFX missFX = eMissFX.physic;
		float maxDam = 0;
		//set type for auto arrow - find highest stat
		if((attack[(int)(eAttackMode.ranged)].damFire + attack[(int)(eAttackMode.ranged)].damFireMax) / 2f > maxDam) {
			maxDam = (attack[(int)(eAttackMode.ranged)].damFire + attack[(int)(eAttackMode.ranged)].damFireMax) / 2f;
			missFX = eMissFX.fire;
		}
		if(attack[(int)(eAttackMode.ranged)].damPoison / 6f > maxDam) {
			maxDam = attack[(int)(eAttackMode.ranged)].damPoison / 6f;
			missFX = eMissFX.poison;
		}
		if((attack[(int)(eAttackMode.ranged)].damIce + attack[(int)(eAttackMode.ranged)].damIceMax) / 2f > maxDam) {
			maxDam = (attack[(int)(eAttackMode.ranged)].damIce + attack[(int)(eAttackMode.ranged)].damIceMax) / 2f;
			missFX = eMissFX.ice;
		}
		if((attack[(int)(eAttackMode.ranged)].damLightning + attack[(int)(eAttackMode.ranged)].damLightningMax) / 2f > maxDam) {
			missFX = eMissFX.lightning;
		}
		Vector3 startPos = transform.position + addHeight;
		Vector3 dir = new Vector3();
        Vector3 lookAtPos = getLookAtPos(20) + addHeight;
		float dist = 20;
		if(AI.targetEnemy != null && AI.targetEnemy.AI.isAlive) {
			lookAtPos = AI.targetEnemy.transform.position + addHeight;
			dist = Vector3.Distance(lookAtPos, startPos);
		}
		UserAttack curUA = null;
		if(userAttackList.Count > 0 && userAttackList[0] != null) {
			if(userAttackList[0].isCast == true) {
				curUA = userAttackList[0];
				RemoveUserAttack(false);
				if(curUA.missileFX != eMissFX.physic) {
					missFX = curUA.missileFX;
				}
				if(curUA.soundFXStartAttack != null) {
					soundClip[(int)ePlayerSoundType.skill].clip[0] = curUA.soundFXStartAttack;
					SfxPlay(ePlayerSoundType.skill);
				}
				else {
					SfxPlay(ePlayerSoundType.weapon);
				}
				//multiShot
				if(curUA.multiShotArrowCount > 0) {
					float multiRot = 6f;
					for(int i = 1; i < curUA.multiShotArrowCount + 1; i++) {
						multiRot *= -1;
						dir = (lookAtPos - startPos).normalized;
						dir = Quaternion.AngleAxis(multiRot * Mathf.CeilToInt((float)i / 2f), Vector3.up) * dir;
						remote.missControl.InitLaunchMissilePlayer(startPos, Quaternion.LookRotation(dir), AI.pierceChance / 100f, curUA, missFX);
					}
				}
			}
			else if(userAttackList[0].attackMode == eAttackMode.ranged) {
				curUA = userAttackList[0];
				RemoveUserAttack(false);
				if(curUA.missileFX != eMissFX.physic) {
					missFX = curUA.missileFX;
				}
				if(curUA.soundFXStartAttack != null) {
					soundClip[(int)ePlayerSoundType.skill].clip[0] = curUA.soundFXStartAttack;
					SfxPlay(ePlayerSoundType.skill);
				}
				else {
					SfxPlay(ePlayerSoundType.weapon);
				}
				//multiShot
				if(curUA.multiShotArrowCount > 0) {
					float multiRot = AI.attackRange / dist * 4f;
					if(multiRot > 10) {
						multiRot = 10;
					}
					if(multiRot < 2) {
						multiRot = 2;
					}
					
					for(int i = 1; i < curUA.multiShotArrowCount + 1; i++) {
						multiRot *= -1;
						dir = (lookAtPos - startPos).normalized;
						dir = Quaternion.AngleAxis(multiRot * Mathf.CeilToInt((float)i / 2f), Vector3.up) * dir;
						remote.missControl.InitLaunchMissilePlayer(startPos, Quaternion.LookRotation(dir), AI.pierceChance / 100f, curUA, missFX);
					}
				}
			}
			else {
				SfxPlay(ePlayerSoundType.weapon);
			}
		}
		else {
			SfxPlay(ePlayerSoundType.weapon);
		}
		//create main arrow(s)
		dir = (lookAtPos - startPos).normalized;
		//check for guided arrow
		if(AI.targetEnemy != null && AI.targetEnemy.AI.isAlive && curUA != null && curUA.staticTargetCount > 0) {
			remote.missControl.InitLaunchMissilePlayer(startPos, Quaternion.LookRotation(dir), AI.pierceChance / 100f, curUA, missFX, AI.targetEnemy, curUA.staticTargetCount);
		}
		else {
			remote.missControl.InitLaunchMissilePlayer(startPos, Quaternion.LookRotation(dir), AI.pierceChance / 100f, curUA, missFX);
		}
	}
}
