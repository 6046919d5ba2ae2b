using UnityEngine;

/// <summary>
/// Serializable tier-up tracker: type, count with rate, value with cap, goal flag and rating.
/// </summary>
[System.Serializable]
public class TierupClass {
	public eTierupType type;
	public float count;
	public float countSpeed;
	public float value;
	public float maxValue;
	public bool hasGoal;
	public float rating;
}
