using UnityEngine;

[System.Serializable]
public class SkillBoost
{
	// gfx
	public GameObject		goEnergy;	// gameobject with energy-filled shader - texture fill animation
	public Material			matEnergy;
	/// <summary>
	/// This one array covers both the frenzy and the boost glows.
	/// </summary>
	public GameObject[]		goGlow; 	// glow on armor etc - frenzy and boost

	// player stat boost
	public float			value;

	// stat(s) influence
	public float			drain;
	public float			drainMax;
	/// <summary>
	/// Holds the value drain is reset to when a reset is needed.
	/// </summary>
	public float			drainBase; 	// value to use when reset is needed (EXP_costs for example)
	public float			drainMod;
	// delay after kill to calculcate drain -> shock resets decrease for a short time
	public float			stayDelay; 	// lvl_dependend
	/// <summary>
	/// The arrays here are indexed by boost stage and stay null until assigned.
	/// </summary>
	public float[]			drainModStage;
	
	public float[]			triggerValue;
	public float[]			killPush;
	
	public bool[]			isActive;
	
	// combat stats affected
	public int[]			attackSpeed;
	public int[]			critChance;
	public int[]			attackRating;

	public AudioClip[]		clip;
	public ParticleSystem	particle;
}
