/// <summary>
/// An item in one of the bags of the old StashData save; only its type name is used.
/// </summary>
public class ItemData {
}
