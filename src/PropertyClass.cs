using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Property definition asset: base value and cap, proc chances, power-up effect, modifier type,
/// affected components, execution mode, text keys and cost multiplier.
/// </summary>
public class PropertyClass : ScriptableObject {
	public int value;
	public int valueMax;
	
	public int chanceOnHit;
	public int chanceOnStrike;

	public ePowerUp powerUpEffect;
	public ePropModType modType;
	
	public List<eItemCompType> itemComponent = new List<eItemCompType>();
	public List<eCompType> totalComponent = new List<eCompType>();
	
	public eExecMode execMode;

	public string keyName;
	public string description;
	public int costMultiplier;
}
