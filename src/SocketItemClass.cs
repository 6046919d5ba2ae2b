using System.Collections.Generic;

/// <summary>
/// A gem or rune ready to be inserted into an item: what it is and the properties it gives, one
/// list per eSocketItemType (the kind of item it goes into).
/// </summary>
public class SocketItemClass {
	public eSocketType type;
	public eSocketGemType gemType;
	public eSocketRuneType runeType;
	public eSocketQuality quality;
	public int reqLevel;
	public List<PropertyClassNew>[] property;

	public SocketItemClass() {}

	/// <summary>
	/// The socket part of a gem or rune item, ready to be inserted.
	/// </summary>
	public SocketItemClass(ItemClass socketItem) {
		type = socketItem.socketType;
		gemType = socketItem.gemType;
		runeType = socketItem.runeType;
		quality = socketItem.socketQuality;
		reqLevel = socketItem.reqLevel;
		property = socketItem.socketProperty;
	}
}
