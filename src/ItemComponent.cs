using System;

/// <summary>
/// One stat slot of an item (damage, defense, durability…): the properties of the item add their
/// values to the slot of their component type.
/// </summary>
[Serializable]
public class ItemComponent {
	public eItemCompType type;
	public int value;
	public int value2;

	public ItemComponent(eItemCompType type, int value) {
		this.type = type;
		this.value = value;
	}
}
