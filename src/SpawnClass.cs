using UnityEngine;

/// <summary>
/// Marker for a player spawn point. Spawn_Control picks the marker whose type matches the way the
/// player arrives and destroys all markers afterwards, so it must sit on its own GameObject.
/// </summary>
public class SpawnClass : MonoBehaviour {
	public eSpawnType type;
}
