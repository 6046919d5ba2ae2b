/*
 * Shows or hides its own game object when asked.
 */
using UnityEngine;

public class Particle_Control : MonoBehaviour {

	/// <summary>
	/// Calling with no argument shows it.
	/// </summary>
	public void EnableParticle(bool on = true)
    {
		gameObject.SetActive(on);
	}

}
