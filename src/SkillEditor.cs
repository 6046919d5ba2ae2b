using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skill definition asset with the same parameters as SkillClass except the live level state and
/// button rect. Related skills point to other SkillEditor assets, and thisSkillClass references a
/// SkillClass.
/// </summary>
public class SkillEditor : ScriptableObject
{
	public SkillClass thisSkillClass;
	
	public eSkillTreeType skillTree;
	
	public Texture2D icon;
	public Texture2D iconButton;
	
	public eSkillType skillType;
	
	public string NameID;
	public string keyName;
	
	public bool hasAnim;
	public float skillClip;
	public float attackClip;
	
	public string skillInfo1;
	public string skillInfo2;
	public string skillInfo3;
	
	public eSkillEffect effect;
	public eGrenadeType GrenadeType;

	[System.Serializable]
	public struct structParam
	{
		public bool isInt;
		/// <summary>
		/// This structParam is a different type from SkillClass.structParam, so entries are not
		/// directly assignable between the two lists.
		/// </summary>
		public AnimationCurve curve;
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
	
	public int lvlMax;
	public int tier;
	public int row;
	
	public SkillEditor sharedSkill;
	public SkillEditor boosterSkill;
	public SkillEditor parentSkill;
	
	public GameObject[] particleFX;
	public AudioClip[] soundClip;

	public bool grenadeExplode;
	public eDamageType TileEffectDamageType;
	public ePlayerSkillType playerSkillType;
	public bool needShield;

	public bool locked1Hand;
	public bool locked2Hand;
	public bool lockedSword;
	public bool lockedBlunt;
	public bool lockedAxe;
	public bool lockedSpear;
	public bool lockedBow;
	public bool lockedXBow;
	public eAttackMode attackMode;
}
