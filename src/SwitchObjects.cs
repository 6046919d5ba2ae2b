using UnityEngine;

/// <summary>
/// Toggles between an on and an off object, always set to opposite states, and optionally plays a
/// particle effect.
/// </summary>
public class SwitchObjects : MonoBehaviour {
	public GameObject goSwitchOn;
	public GameObject goSwitchOff;
	public ParticleSystem particle;

	public void EnableSwitch(bool on, bool fx = false) {
		goSwitchOn.SetActive(on);
		goSwitchOff.SetActive(!on);
		if (fx) {
			particle.Play();
		}
	}
}
