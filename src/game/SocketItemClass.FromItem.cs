/// <summary>
/// SocketItemClass's constructor from a gem or rune item; kept beside ItemClass while the game scene's
/// files are out of the start build (fold it into SocketItemClass.cs when they come in).
/// </summary>
public partial class SocketItemClass {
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
