using UnityEngine;

/// <summary>
/// Flies the start scene's camera over the level during the intro: while flying, the transform
/// moves along the waypoints at speed and starts over after the last one.
/// </summary>
public class CameraPilot : MonoBehaviour {

	public Vector3[] waypoints;
	public float speed;

	private bool flying;
	private int waypointIndex;

	/// <summary>
	/// Starts the fly-over at the first waypoint.
	/// </summary>
	public void StartFlight() {
		waypointIndex = 0;
		if (waypoints != null && waypoints.Length > 0) {
			transform.position = waypoints[0];
		}
		flying = true;
	}

	/// <summary>
	/// Stops the fly-over; the camera stays where it is.
	/// </summary>
	public void StopFlight() {
		flying = false;
	}

	void Update() {
		if (!flying || waypoints == null || waypoints.Length == 0) {
			return;
		}
		// The next waypoint is taken once the current one is reached; after the last one the
		// flight starts over at the first.
		Vector3 target = waypoints[waypointIndex];
		float step = speed * Time.deltaTime;
		if (Vector3.Distance(transform.position, target) <= step) {
			transform.position = target;
			waypointIndex = (waypointIndex + 1) % waypoints.Length;
		} else {
			transform.position = transform.position + (target - transform.position).normalized * step;
		}
	}
}
