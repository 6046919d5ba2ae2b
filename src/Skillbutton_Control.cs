using UnityEngine;

/// <summary>
/// The skill buttons of the HUD: one button per skill slot of the skill tree (GUI_Skilltree
/// equippedSkill), one cooldown per button and a lock that holds every button (the wild blow locks
/// them while it spins). A press uses the button's skill at its level: an attack skill becomes a
/// UserAttack the hero runs next (melee blow, missiles, a cast or its grenade), a tile effect skill
/// plays the skill animation (Player_Control.InitSkill) and lays its hazard, the wild blow starts
/// its spin. While a button is held, the skill is used again whenever the hero stands idle and the
/// cooldown has run out.
/// </summary>
public class Skillbutton_Control : MonoBehaviour {
	public Player_Control playerControl;
	/// <summary>
	/// Number of skill buttons; Input_Control keeps one pressed flag per button.
	/// </summary>
	public int buttonCount = 5;
	/// <summary>
	/// Time.time at which each button is ready again.
	/// </summary>
	public float[] cooldownEnd;
	public bool locked;
	public GUISkin guiSkinIblis;

	private Rect[] rectButton;
	private Game_Control gameControl;
	private GUI_Skilltree skillTree;
	private Input_Control inputControl;
	private TileEffect_Control tileEffectControl;
	private GUI_shop shopControl;
	private float boxSide;

	void Awake() {
		cooldownEnd = new float[buttonCount];
	}

	void Start() {
		gameControl = FindObjectOfType<Game_Control>();
		skillTree = FindObjectOfType<GUI_Skilltree>();
		inputControl = FindObjectOfType<Input_Control>();
		tileEffectControl = FindObjectOfType<TileEffect_Control>();
		shopControl = FindObjectOfType<GUI_shop>();
		boxSide = Screen.height / 8;
		rectButton = new Rect[buttonCount];
		for (int i = 0; i < buttonCount; i++) {
			rectButton[i] = new Rect(Screen.width - (buttonCount - i) * 1.1f * boxSide, Screen.height - 1.1f * boxSide, boxSide, boxSide);
		}
	}

	/// <summary>
	/// Makes one button (index) or, with -1, every button ready at once.
	/// </summary>
	public void ResetCooldowns(int index) {
		if (index < 0) {
			for (int i = 0; i < cooldownEnd.Length; i++) {
				cooldownEnd[i] = 0f;
			}
		}
		else {
			cooldownEnd[index] = 0f;
		}
	}

	public void LockSkillButtons() {
		locked = true;
	}

	public void UnlockSkillButtons() {
		locked = false;
	}

	/// <summary>
	/// The buttons take touches in game mode (no window, no shop, no hint holding the screen) on a
	/// ready level with a living hero.
	/// </summary>
	private bool ButtonsActive() {
		return playerControl != null && !playerControl.AI.dead && gameControl.LevelLoadingEvent.dungeonIsReadyToPlay
			&& gameControl.guiInfo[(int)eGuiMode.none].on && !shopControl.guiActive && !gameControl.hintsLockScreenTouch;
	}

	/// <summary>
	/// A press on a button uses its skill and keeps the touch from the game view (Input_Control waits
	/// for the release); a held button uses it again when the hero is idle.
	/// </summary>
	void Update() {
		if (inputControl.skillButtonPressed == null) {
			return;
		}
		bool active = ButtonsActive();
		Vector2 touch = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		for (int i = 0; i < buttonCount; i++) {
			if (!active || !Input.GetMouseButton(0)) {
				inputControl.skillButtonPressed[i] = false;
			}
			else if (Input.GetMouseButtonDown(0) && rectButton[i].Contains(touch) && skillTree.equippedSkill[i] != null) {
				inputControl.skillButtonPressed[i] = true;
				inputControl.waitMouseUp = true;
				UseSkill(i);
			}
			else if (inputControl.skillButtonPressed[i] && playerControl.AI.state == ePlayerState.observe) {
				UseSkill(i);
			}
		}
	}

	/// <summary>
	/// Uses the skill of a button, unless the buttons are locked or its cooldown still runs. The
	/// skill's parameters are read at its level (points plus item bonuses).
	/// </summary>
	public void UseSkill(int index) {
		SkillClass skill = skillTree.equippedSkill[index];
		if (skill == null || locked || Time.time < cooldownEnd[index]) {
			return;
		}
		int level = skillTree.GetSkillLevel(skill, false);
		float damage = 0f, duration = 0f, range = 0f, targetCount = 0f, explosion = 0f;
		foreach (SkillClass.structParam p in skill.param) {
			if (p.value == null || p.value.Length == 0) {
				continue;
			}
			float value = p.value[Mathf.Clamp(level, 0, p.value.Length - 1)];
			switch (p.paramType) {
				case eSkillParamType.Damage: damage = value; break;
				case eSkillParamType.Duration: duration = value; break;
				case eSkillParamType.Range: range = value; break;
				case eSkillParamType.TargetCount: targetCount = value; break;
				case eSkillParamType.grenadeExplosionProc: explosion = value; break;
			}
		}
		// buffs of the hero for the skill's duration
		foreach (SkillClass.structParam p in skill.param) {
			if (p.paramType == eSkillParamType.PlayerComponent && p.value != null && p.value.Length > 0 && duration > 0f) {
				playerControl.AddComponentOverTime(p.playerComponent, p.value[Mathf.Clamp(level, 0, p.value.Length - 1)], duration);
			}
		}
		cooldownEnd[index] = Time.time + skill.cooldown * skillTree.cooldownMulti;

		Enemy_Control target = playerControl.AI.targetEnemy;
		Vector3 lookAt = playerControl.transform.position + playerControl.transform.forward * 3f;
		if (target != null && target.AI.isAlive) {
			lookAt = target.transform.position;
		}
		if (skill.playerSkillType == ePlayerSkillType.wildBlow) {
			playerControl.wildblow.init = true;
			playerControl.wildblow.duration = duration;
			playerControl.wildblow.damMultiplier = damage / 100f;
			return;
		}
		if (skill.effect == eSkillEffect.TileEffect) {
			playerControl.InitSkill(skill.skillClip, skill.induction, skill.attackMode, lookAt);
			Vector2Int center = Dungeon_Control.Pos2Tile(lookAt);
			int r = (int)range;
			for (int x = -r; x <= r; x++) {
				for (int y = -r; y <= r; y++) {
					Vector2Int tile = new Vector2Int(center.x + x, center.y + y);
					if (x * x + y * y <= r * r && Dungeon_Control.GetHeightCheck(Dungeon_Control.Tile2Pos(tile)) == 0) {
						tileEffectControl.AddTileEffect(tile, skill.TileEffectDamageType, damage, duration, false, false);
					}
				}
			}
			return;
		}

		UserAttack ua = new UserAttack();
		ua.activeSkill = skill.playerSkillType;
		ua.skillButtonIndex = index;
		ua.attackMode = skill.attackMode;
		ua.isCast = skill.skillTree == eSkillTreeType.Exorcist || skill.skillTree == eSkillTreeType.Magus || skill.effect == eSkillEffect.Grenade;
		ua.attackClip = skill.attackClip;
		if (skill.particleFX != null && skill.particleFX.Length > 0) {
			ua.particleStartSkill = skill.particleFX[0];
		}
		if (skill.soundClip != null && skill.soundClip.Length > 0) {
			ua.soundFXStartSkill = skill.soundClip[0];
		}
		// a cast deals its force, an attack skill its damage in percent of the weapon's
		ua.damageModifierPhysic = damage > 0f ? damage / 100f : (ua.isCast ? 1f : 0f);
		if (skill.attackMode == eAttackMode.ranged && !ua.isCast) {
			ua.multiShotArrowCount = targetCount;
		}
		else {
			ua.staticTargetCount = (int)targetCount;
		}
		ua.range = range;
		ua.posType = skill.attackMode == eAttackMode.melee ? eAttackEffectPosType.onPlayerPos : eAttackEffectPosType.onTargetPos;
		if (skill.effect == eSkillEffect.Grenade) {
			ua.castGrenadeType = skill.GrenadeType;
			ua.castGrenadeDamage = damage;
			ua.castGrenadeDuration = duration;
			ua.castGrenadeRange = range;
			ua.castGrenadeExplosion = skill.grenadeExplode ? explosion : 0f;
		}
		playerControl.AddUserAttack(ua);
	}

	/// <summary>
	/// Each button shows its skill's button icon and, while it cools down, the seconds left. The
	/// buttons are hidden with the HUD (Game_Control.ShowHUD moves it up).
	/// </summary>
	void OnGUI() {
		if (playerControl == null || !gameControl.LevelLoadingEvent.dungeonIsReadyToPlay || !gameControl.guiInfo[(int)eGuiMode.none].on || shopControl.guiActive
			|| gameControl.HUD.transform.localPosition.y > 0f) {
			return;
		}
		GUI.skin = guiSkinIblis;
		GUI.depth = 1;
		for (int i = 0; i < buttonCount; i++) {
			SkillClass skill = skillTree.equippedSkill[i];
			if (skill == null) {
				continue;
			}
			GUI.color = (locked || Time.time < cooldownEnd[i]) ? Color.gray : Color.white;
			GUI.DrawTexture(rectButton[i], skill.iconButton);
			if (Time.time < cooldownEnd[i]) {
				GUI.color = Color.white;
				GUI.Label(rectButton[i], Mathf.CeilToInt(cooldownEnd[i] - Time.time).ToString(), "bold_center");
			}
		}
		GUI.color = Color.white;
	}
}
