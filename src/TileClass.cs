/*
 * Per-tile grid state: owning sector index, tile type and entity, occupying enemy, trigger, spawn
 * flag, tile effect and minimap type.
 */
using UnityEngine;

[System.Serializable]

public class TileClass
{
	public int sector;
	public eTileType type;
	public eTileEntity entity;
	public Enemy_Control enemy;
	public TriggerClass trigger;
	public bool isSpawn;

	public TileEffectClass tileEffect;

	public eMinimapType minimapType;
}
