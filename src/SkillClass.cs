using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runtime form of a skill: identity and icons, tree placement, parameter table, timing, level
/// state, related skills, animation, effects and weapon locks. It mirrors SkillEditor but adds live
/// values such as skillPoints, lvl and rectButton, and links to other SkillClass instances instead
/// of assets. Its structParam lacks the curve field that SkillEditor's version has.
/// </summary>
public class SkillClass
{
	public string NameID;
	public string keyNameID;
	
	public Texture2D icon;
	public Texture2D iconButton;
	
	public eSkillTreeType skillTree;
	public eSkillType skillType;
	
	[System.Serializable]
	public struct structParam
	{
		public bool isInt;
		public bool show;
		public string strParamText;
		public string strParamPrefix;
		public string strParamSuffix;
		public float[] value;
		public eSkillParamType paramType;
		public eEnemyMod enemyComponent;
		public eCompType playerComponent;
		public eEnemyState enemyState;
		public eBasedOn basedOn;
	}
	public List<structParam> param;
	
	public float induction;
	public float cooldown;
	
	public int skillPoints;
	public int lvl;
	public int lvlMax;
	public int tier;
	public int row;
	
	public Rect rectButton;
	public SkillClass sharedSkill;
	public SkillClass boosterSkill;
	public SkillClass parentSkill;
	
	public bool hasAnim;
	public float skillClip;
	public float attackClip;
	
	public string skillInfo1;
	public string skillInfo2;
	public string skillInfo3;
	
	public GameObject[] particleFX;
	public AudioClip[] soundClip;
	
	public eSkillEffect effect;
	public eAttackMode attackMode;
	public eGrenadeType GrenadeType;
	public bool grenadeExplode;
	public eDamageType TileEffectDamageType;
	public ePlayerSkillType playerSkillType;
	public bool needShield;

	/// <summary>
	/// Each locked flag refers to one hand mode or weapon family.
	/// </summary>
	public bool locked1Hand;
	public bool locked2Hand;
	public bool lockedSword;
	public bool lockedBlunt;
	public bool lockedAxe;
	public bool lockedSpear;
	public bool lockedBow;
	public bool lockedXBow;
}
