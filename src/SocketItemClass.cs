using System.Collections.Generic;

/// <summary>
/// A gem or rune ready to be inserted into an item: what it is and the properties it gives, one
/// list per eSocketItemType (the kind of item it goes into).
/// </summary>
public partial class SocketItemClass {
	public eSocketType type;
	public eSocketGemType gemType;
	public eSocketRuneType runeType;
	public eSocketQuality quality;
	public int reqLevel;
	public List<PropertyClassNew>[] property;

	public SocketItemClass() {}
}
