using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The skill tree: the SkillEditor assets of Resources "Data/Skills" become runtime SkillClass
/// entries, one list per eSkillTreeType ordered by tier and row. Skill points are spent here, the
/// five skill slots (skillsEquip, x = tree, y = index in that tree, (-1,-1) = empty) are filled
/// here, and the passive skills add their player components. Items add levels through
/// allSkillsAdd (per tree, for skills with at least one point) and the skillAdd* values (one
/// skill each, which makes a skill usable without points). tier[tree].lvl counts the points spent
/// in a tree; a skill of tier t needs t * pointsPerTier of them.
/// </summary>
public class GUI_Skilltree : MonoBehaviour
{
	/// <summary>
	/// Set by Game_Control when the player spawns and when the window opens.
	/// </summary>
	public struct RemoteScript
	{
		public Player_Control	playerControl;
	}
	public RemoteScript			remote;

	public class Tier
	{
		public int				lvl;
	}
	/// <summary>
	/// Indexed by eSkillTreeType.
	/// </summary>
	public Tier[]				tier;
	public int					pointsPerTier = 5;

	// level bonuses from items (Player_Control.UpdateStats)
	public int[]				allSkillsAdd;
	public int					skillAddMultishot;
	public int					skillAddPoisonArrow;
	public int					skillAddPoisonCast;
	public int					skillAddPhlebotomy;
	public int					skillAddSparks;
	public int					skillAddChainL;
	public int					skillAddFireBall;
	public int					skillAddFrostOrb;
	public int					skillAddFireArrow;
	public int					skillAddIceBolt;
	public int					skillAddAssault;
	public int					skillAddBash;
	public int					skillAddElementalStrike;
	public int					skillAddSweep;
	public int					skillAddWildblow;
	public float				cooldownMulti = 1f;

	/// <summary>
	/// The skill slots of the skill buttons and the skills they hold after the last
	/// UpdateSkillButtonControl (null = empty slot), which Skillbutton_Control reads.
	/// </summary>
	public Vector2Int[]			skillsEquip;
	public SkillClass[]			equippedSkill;
	public List<SkillClass>[]	skills;

	[Header("GUI")]
	public GUISkin				guiSkinIblis;
	public Texture2D			texWindow;
	public bool					guiActive;
	public bool					waitMouseUp;

	private Game_Control		gameControl;
	private SkillClass			selectedSkill;
	private float				boxSide;
	private Rect				rectWindow;
	/// <summary>
	/// The passive skills whose components are on the player, with the level they were added at.
	/// </summary>
	private Dictionary<SkillClass, int>	passiveApplied = new Dictionary<SkillClass, int>();

	private static readonly string[] eSkillTreeTypeNames = System.Enum.GetNames(typeof(eSkillTreeType));

	public void Initialize()
	{
		gameControl = FindObjectOfType<Game_Control>();
		tier = new Tier[eSkillTreeTypeNames.Length];
		for (int i = 0; i < tier.Length; i++)
		{
			tier[i] = new Tier();
		}
		allSkillsAdd = new int[eSkillTreeTypeNames.Length];
		skillsEquip = new Vector2Int[5];
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			skillsEquip[i] = new Vector2Int(-1, -1);
		}
		equippedSkill = new SkillClass[skillsEquip.Length];
		LoadSkills();
		InitGUI();
	}

	/// <summary>
	/// Builds the runtime skills from the editor assets and links shared, booster and parent skills.
	/// </summary>
	private void LoadSkills()
	{
		skills = new List<SkillClass>[eSkillTreeTypeNames.Length];
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i] = new List<SkillClass>();
		}
		SkillEditor[] editors = Resources.LoadAll<SkillEditor>("Data/Skills");
		foreach (SkillEditor e in editors)
		{
			SkillClass s = new SkillClass();
			s.NameID = e.NameID;
			s.keyNameID = e.keyName;
			s.icon = e.icon;
			s.iconButton = e.iconButton;
			s.skillTree = e.skillTree;
			s.skillType = e.skillType;
			s.param = new List<SkillClass.structParam>();
			if (e.param != null)
			{
				foreach (SkillEditor.structParam p in e.param)
				{
					SkillClass.structParam np = new SkillClass.structParam();
					np.isInt = p.isInt;
					np.show = p.show;
					np.strParamText = p.strParamText;
					np.strParamPrefix = p.strParamPrefix;
					np.strParamSuffix = p.strParamSuffix;
					np.value = p.value;
					np.paramType = p.paramType;
					np.enemyComponent = p.enemyComponent;
					np.playerComponent = p.playerComponent;
					np.enemyState = p.enemyState;
					np.basedOn = p.basedOn;
					s.param.Add(np);
				}
			}
			s.induction = e.induction;
			s.cooldown = e.cooldown;
			s.lvlMax = e.lvlMax;
			s.tier = e.tier;
			s.row = e.row;
			s.hasAnim = e.hasAnim;
			s.skillClip = e.skillClip;
			s.attackClip = e.attackClip;
			s.skillInfo1 = e.skillInfo1;
			s.skillInfo2 = e.skillInfo2;
			s.skillInfo3 = e.skillInfo3;
			s.particleFX = e.particleFX;
			s.soundClip = e.soundClip;
			s.effect = e.effect;
			s.attackMode = e.attackMode;
			s.GrenadeType = e.GrenadeType;
			s.grenadeExplode = e.grenadeExplode;
			s.TileEffectDamageType = e.TileEffectDamageType;
			s.playerSkillType = e.playerSkillType;
			s.needShield = e.needShield;
			s.locked1Hand = e.locked1Hand;
			s.locked2Hand = e.locked2Hand;
			s.lockedSword = e.lockedSword;
			s.lockedBlunt = e.lockedBlunt;
			s.lockedAxe = e.lockedAxe;
			s.lockedSpear = e.lockedSpear;
			s.lockedBow = e.lockedBow;
			s.lockedXBow = e.lockedXBow;
			e.thisSkillClass = s;
			skills[(int)s.skillTree].Add(s);
		}
		foreach (SkillEditor e in editors)
		{
			if (e.sharedSkill != null)
				e.thisSkillClass.sharedSkill = e.sharedSkill.thisSkillClass;
			if (e.boosterSkill != null)
				e.thisSkillClass.boosterSkill = e.boosterSkill.thisSkillClass;
			if (e.parentSkill != null)
				e.thisSkillClass.parentSkill = e.parentSkill.thisSkillClass;
		}
		foreach (List<SkillClass> treeSkills in skills)
		{
			treeSkills.Sort((a, b) => a.tier != b.tier ? a.tier.CompareTo(b.tier) : a.row.CompareTo(b.row));
		}
	}

	//---------------------------------------------------
	// skill levels
	//---------------------------------------------------

	private SkillClass GetSkill(Vector2Int pos)
	{
		if (pos.x < 0 || pos.x >= skills.Length || pos.y < 0 || pos.y >= skills[pos.x].Count)
			return null;
		return skills[pos.x][pos.y];
	}

	/// <summary>
	/// The item bonus for one skill (the skillAdd* values Player_Control.UpdateStats sets).
	/// </summary>
	private int GetSkillAdd(ePlayerSkillType skillType)
	{
		switch (skillType)
		{
			case ePlayerSkillType.multishot: return skillAddMultishot;
			case ePlayerSkillType.poisonArrow: return skillAddPoisonArrow;
			case ePlayerSkillType.poisonCast: return skillAddPoisonCast;
			case ePlayerSkillType.teeth: return skillAddPhlebotomy;
			case ePlayerSkillType.lightningBolt: return skillAddSparks;
			case ePlayerSkillType.chainLightning: return skillAddChainL;
			case ePlayerSkillType.fireBall: return skillAddFireBall;
			case ePlayerSkillType.frostsphere: return skillAddFrostOrb;
			case ePlayerSkillType.fireArrow: return skillAddFireArrow;
			case ePlayerSkillType.iceBolt: return skillAddIceBolt;
			case ePlayerSkillType.assault: return skillAddAssault;
			case ePlayerSkillType.bash: return skillAddBash;
			case ePlayerSkillType.elementalStrike: return skillAddElementalStrike;
			case ePlayerSkillType.sweep: return skillAddSweep;
			case ePlayerSkillType.wildBlow: return skillAddWildblow;
		}
		return 0;
	}

	/// <summary>
	/// The level a skill acts with: its points plus the item bonuses (baseOnly: the points only).
	/// </summary>
	public int GetSkillLevel(SkillClass skill, bool baseOnly)
	{
		if (baseOnly)
			return skill.lvl;
		int level = skill.lvl;
		if (skill.lvl > 0)
			level += allSkillsAdd[(int)skill.skillTree];
		if (skill.skillType == eSkillType.active)
			level += GetSkillAdd(skill.playerSkillType);
		return level;
	}

	public int GetSkillLevelByAttackType(ePlayerSkillType skillType, bool baseOnly)
	{
		foreach (List<SkillClass> treeSkills in skills)
		{
			foreach (SkillClass s in treeSkills)
			{
				if (s.playerSkillType == skillType && s.skillType == eSkillType.active)
					return GetSkillLevel(s, baseOnly);
			}
		}
		return 0;
	}

	public int GetSkillLevelByKeyName(string keyName)
	{
		foreach (List<SkillClass> treeSkills in skills)
		{
			foreach (SkillClass s in treeSkills)
			{
				if (s.keyNameID == keyName)
					return GetSkillLevel(s, false);
			}
		}
		return 0;
	}

	/// <summary>
	/// Empties every slot holding the skill of that type.
	/// </summary>
	public void RemoveEquipedSkill(ePlayerSkillType skillType)
	{
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			SkillClass s = GetSkill(skillsEquip[i]);
			if (s != null && s.playerSkillType == skillType)
			{
				skillsEquip[i] = new Vector2Int(-1, -1);
			}
		}
		UpdateSkillButtonControl();
	}

	/// <summary>
	/// Resolves the slots into equippedSkill for the skill buttons.
	/// </summary>
	public void UpdateSkillButtonControl()
	{
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			equippedSkill[i] = GetSkill(skillsEquip[i]);
		}
	}

	/// <summary>
	/// Adds the player components of a passive skill (all: of every passive skill) at its current
	/// level. A skill already added is left as it is.
	/// </summary>
	public void SetPassiveSkillEffects(SkillClass skill, bool all)
	{
		foreach (List<SkillClass> treeSkills in skills)
		{
			foreach (SkillClass s in treeSkills)
			{
				if (s.skillType != eSkillType.passive || (!all && s != skill) || passiveApplied.ContainsKey(s))
					continue;
				int level = GetSkillLevel(s, false);
				if (level <= 0)
					continue;
				ApplyPassive(s, level, 1);
				passiveApplied.Add(s, level);
			}
		}
	}

	/// <summary>
	/// Takes back what SetPassiveSkillEffects added, at the level it was added with.
	/// </summary>
	public void ResetPassiveSkillEffects(SkillClass skill, bool all)
	{
		List<SkillClass> applied = new List<SkillClass>(passiveApplied.Keys);
		foreach (SkillClass s in applied)
		{
			if (all || s == skill)
			{
				ApplyPassive(s, passiveApplied[s], -1);
				passiveApplied.Remove(s);
			}
		}
	}

	private void ApplyPassive(SkillClass skill, int level, int sign)
	{
		Player_Control player = remote.playerControl;
		foreach (SkillClass.structParam p in skill.param)
		{
			if (p.paramType != eSkillParamType.PlayerComponent || p.value == null || p.value.Length == 0)
				continue;
			int value = (int)p.value[Mathf.Clamp(level, 0, p.value.Length - 1)] * sign;
			player.setComp(player.component, p.playerComponent, (int)player.getComp(player.component, p.playerComponent).x + value, (int)player.getComp(player.component, p.playerComponent).y + value);
		}
	}

	/// <summary>
	/// A skill with a level, or a root skill of a tree (tier 0 without parent), which every hero
	/// has from the start: it can be equipped and its children raised.
	/// </summary>
	private bool Learnt(SkillClass skill)
	{
		return GetSkillLevel(skill, false) > 0 || (skill.tier == 0 && skill.parentSkill == null);
	}

	/// <summary>
	/// Spends one point on a skill: it needs a free point, room below lvlMax, enough points in its
	/// tree for its tier and a learnt parent skill.
	/// </summary>
	public bool CanRaise(SkillClass skill)
	{
		Player_Control player = remote.playerControl;
		if (player == null || player.skillPointsAvaliable <= 0 || skill.lvl >= skill.lvlMax)
			return false;
		if (tier[(int)skill.skillTree].lvl < skill.tier * pointsPerTier)
			return false;
		if (skill.parentSkill != null && !Learnt(skill.parentSkill))
			return false;
		return true;
	}

	public void RaiseSkill(SkillClass skill)
	{
		if (!CanRaise(skill))
			return;
		Player_Control player = remote.playerControl;
		bool passive = skill.skillType == eSkillType.passive;
		if (passive)
			ResetPassiveSkillEffects(skill, false);
		skill.lvl++;
		skill.skillPoints++;
		tier[(int)skill.skillTree].lvl++;
		player.skillPointsAvaliable--;
		player.skillPointsUsed++;
		if (passive)
			SetPassiveSkillEffects(skill, false);
		player.UpdateStats();
		gameControl.SfxPlay(eUIsoundType.skillUp, eUIspeakerType.ambient);
		if (player.skillPointsAvaliable <= 0)
			gameControl.goSkillButton.SetActive(false);
	}

	/// <summary>
	/// Gives every spent point back, at the price of one skill reset.
	/// </summary>
	public void ResetSkills()
	{
		Player_Control player = remote.playerControl;
		if (player.skillReset <= 0)
			return;
		player.skillReset--;
		ResetPassiveSkillEffects(new SkillClass(), true);
		foreach (List<SkillClass> treeSkills in skills)
		{
			foreach (SkillClass s in treeSkills)
			{
				player.skillPointsAvaliable += s.skillPoints;
				player.skillPointsUsed -= s.skillPoints;
				s.lvl = 0;
				s.skillPoints = 0;
			}
		}
		foreach (Tier t in tier)
		{
			t.lvl = 0;
		}
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			SkillClass s = GetSkill(skillsEquip[i]);
			if (s != null && !Learnt(s))
				skillsEquip[i] = new Vector2Int(-1, -1);
		}
		UpdateSkillButtonControl();
		player.UpdateStats();
		if (player.skillPointsAvaliable > 0)
			gameControl.goSkillButton.SetActive(true);
	}

	/// <summary>
	/// Puts a skill into a slot; a skill is in one slot at most.
	/// </summary>
	public void EquipSkill(SkillClass skill, int slot)
	{
		Vector2Int pos = new Vector2Int((int)skill.skillTree, skills[(int)skill.skillTree].IndexOf(skill));
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			if (skillsEquip[i] == pos)
				skillsEquip[i] = new Vector2Int(-1, -1);
		}
		skillsEquip[slot] = pos;
		UpdateSkillButtonControl();
	}

	//---------------------------------------------------
	// save data (GUI_GameSettings)
	//---------------------------------------------------

	/// <summary>
	/// Levels and points of every skill, one list per tree in tree order, and the tier levels.
	/// </summary>
	public void GetSkillData(out List<int>[] skillLevel, out List<int>[] skillPoints, out int[] tierLvl)
	{
		skillLevel = new List<int>[skills.Length];
		skillPoints = new List<int>[skills.Length];
		tierLvl = new int[tier.Length];
		for (int i = 0; i < skills.Length; i++)
		{
			skillLevel[i] = new List<int>();
			skillPoints[i] = new List<int>();
			foreach (SkillClass s in skills[i])
			{
				skillLevel[i].Add(s.lvl);
				skillPoints[i].Add(s.skillPoints);
			}
		}
		for (int i = 0; i < tier.Length; i++)
		{
			tierLvl[i] = tier[i].lvl;
		}
	}

	/// <summary>
	/// Restores what GetSkillData gave and adds the passive skills again.
	/// </summary>
	public void SetSkillData(List<int>[] skillLevel, List<int>[] skillPoints, int[] tierLvl, Vector2Int[] equip)
	{
		ResetPassiveSkillEffects(new SkillClass(), true);
		for (int i = 0; i < skills.Length; i++)
		{
			for (int j = 0; j < skills[i].Count; j++)
			{
				skills[i][j].lvl = (skillLevel != null && i < skillLevel.Length && skillLevel[i] != null && j < skillLevel[i].Count) ? skillLevel[i][j] : 0;
				skills[i][j].skillPoints = (skillPoints != null && i < skillPoints.Length && skillPoints[i] != null && j < skillPoints[i].Count) ? skillPoints[i][j] : 0;
			}
		}
		for (int i = 0; i < tier.Length; i++)
		{
			tier[i].lvl = (tierLvl != null && i < tierLvl.Length) ? tierLvl[i] : 0;
		}
		if (equip != null)
		{
			for (int i = 0; i < skillsEquip.Length && i < equip.Length; i++)
			{
				skillsEquip[i] = equip[i];
			}
		}
		SetPassiveSkillEffects(new SkillClass(), true);
		UpdateSkillButtonControl();
	}

	//---------------------------------------------------
	// window
	//---------------------------------------------------

	void Update()
	{
		if (guiActive && waitMouseUp && Input.GetMouseButtonUp(0))
		{
			waitMouseUp = false;
		}
	}

	void InitGUI()
	{
		boxSide = Screen.height / gameControl.boxSideDiv;
		rectWindow = new Rect(0, 0, Screen.width, Screen.height);
	}

	/// <summary>
	/// One column per tree with a button per skill (click: select, a second click spends a point),
	/// the five slots to equip the selected skill, the free points, Reset and Close.
	/// </summary>
	void OnGUI()
	{
		if (!guiActive)
			return;
		GUI.skin = guiSkinIblis;
		GUI.depth = 5;
		GUI.DrawTexture(rectWindow, texWindow, ScaleMode.StretchToFill, true);
		Player_Control player = remote.playerControl;
		bool input = !waitMouseUp;

		GUI.Label(new Rect(0.5f * boxSide, 0.2f * boxSide, 4f * boxSide, 0.5f * boxSide), "Skillpoints: " + player.skillPointsAvaliable, "bold_left");
		float columnWidth = (Screen.width - boxSide) / skills.Length;
		for (int t = 0; t < skills.Length; t++)
		{
			float x = 0.5f * boxSide + t * columnWidth;
			GUI.Label(new Rect(x, 0.8f * boxSide, columnWidth, 0.5f * boxSide), eSkillTreeTypeNames[t] + " (" + tier[t].lvl + ")", "bold_left");
			for (int i = 0; i < skills[t].Count; i++)
			{
				SkillClass s = skills[t][i];
				s.rectButton = new Rect(x, (1.4f + i * 0.6f) * boxSide, columnWidth - 0.2f * boxSide, 0.55f * boxSide);
				string text = s.NameID + " " + GetSkillLevel(s, false) + "/" + s.lvlMax;
				if (s == selectedSkill)
					text = "> " + text;
				if (GUI.Button(s.rectButton, text, "button") && input)
				{
					if (s == selectedSkill)
						RaiseSkill(s);
					else
						selectedSkill = s;
				}
			}
		}

		// slots
		for (int i = 0; i < skillsEquip.Length; i++)
		{
			SkillClass s = GetSkill(skillsEquip[i]);
			string text = (i + 1) + ": " + (s != null ? s.NameID : "-");
			if (GUI.Button(new Rect(0.5f * boxSide + i * 2.2f * boxSide, Screen.height - 1.2f * boxSide, 2f * boxSide, 0.7f * boxSide), text, "button") && input)
			{
				if (selectedSkill != null && selectedSkill.skillType == eSkillType.active && Learnt(selectedSkill))
					EquipSkill(selectedSkill, i);
			}
		}

		if (player.skillReset > 0)
		{
			if (GUI.Button(new Rect(Screen.width - 4.5f * boxSide, 0.2f * boxSide, 2f * boxSide, 0.5f * boxSide), "Reset (" + player.skillReset + ")", "button") && input)
				ResetSkills();
		}
		if (GUI.Button(new Rect(Screen.width - 2.2f * boxSide, 0.2f * boxSide, 2f * boxSide, 0.5f * boxSide), "Close", "button") && input)
		{
			selectedSkill = null;
			gameControl.setGUI(eGuiMode.skills, false);
		}
	}
}
