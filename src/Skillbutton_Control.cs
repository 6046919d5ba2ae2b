using UnityEngine;

/// <summary>
/// The skill buttons of the HUD: one cooldown per button and a lock that holds every button (the
/// wild blow locks them while it spins).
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

	void Awake() {
		cooldownEnd = new float[buttonCount];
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
}
