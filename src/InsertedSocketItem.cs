using System;

/// <summary>
/// What an item keeps of a gem or rune inserted into it: enough to find the socket item again
/// (item_control.AddSocketItem) when a saved item is rebuilt.
/// </summary>
[Serializable]
public class InsertedSocketItem {
	public eSocketType type;
	public eSocketGemType gemType;
	public eSocketRuneType runeType;
	public eSocketQuality quality;

	/// <summary>
	/// For the serializers that rebuild saved items (the cloud copy of the stash is JSON).
	/// </summary>
	public InsertedSocketItem() {}

	public InsertedSocketItem(SocketItemClass socketItem) {
		type = socketItem.type;
		gemType = socketItem.gemType;
		runeType = socketItem.runeType;
		quality = socketItem.quality;
	}
}
