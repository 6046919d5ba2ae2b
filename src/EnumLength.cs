using System;

/// <summary>
/// Number of members of the enums whose values size arrays (GUI_crafting's gem and rune lists).
/// </summary>
public static class EnumLength
{
	public static readonly int eSocketGemType = Enum.GetNames(typeof(global::eSocketGemType)).Length;
	public static readonly int eSocketQuality = Enum.GetNames(typeof(global::eSocketQuality)).Length;
	public static readonly int eSocketRuneType = Enum.GetNames(typeof(global::eSocketRuneType)).Length;
}
