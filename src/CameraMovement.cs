using UnityEngine;

/// <summary>
/// Camera rig of the game scene. It follows the player, who is handed over when spawned; the
/// game camera sits below it at its own offset and angle.
/// </summary>
public class CameraMovement : MonoBehaviour {
	public Player_Control playerControl;

	void LateUpdate() {
		if (playerControl != null) {
			transform.position = playerControl.transform.position;
		}
	}
}
