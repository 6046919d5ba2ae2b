using UnityEngine;

/// <summary>
/// One share of a hit, of a single damage type. scale is the amount; duration is how long a
/// poison, bleeding or ice share lasts; infectOther is the chance that poison spreads to nearby
/// enemies; stunChance is the percent chance that the share stuns.
/// </summary>
[System.Serializable]
public class DamageClass
{
	public eDamageType	type;
	public float		scale;
	public float		duration;
	public float		infectOther;
	public float		stunChance;

	public DamageClass(eDamageType type, float scale, float duration, float infectOther = 0, float stunChance = 0)
	{
		this.type = type;
		this.scale = scale;
		this.duration = duration;
		this.infectOther = infectOther;
		this.stunChance = stunChance;
	}
}
