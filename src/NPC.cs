using UnityEngine;

/// <summary>
/// A non-player character of the hub, such as the merchant or the crafter. Initialize puts it on
/// the tile map, where the player walks up to talk to it.
/// </summary>
public class NPC : MonoBehaviour {
	public eNPCFunction function;

	public void Initialize() {
		Dungeon_Control dungeonControl = FindObjectOfType<Dungeon_Control>();
		Vector2Int tile = Dungeon_Control.Pos2Tile(transform.position);
		dungeonControl.activeTileMap[tile.x, tile.y].entity = eTileEntity.npc;
	}
}
