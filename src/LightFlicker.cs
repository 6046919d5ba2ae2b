/*
 * Makes a Light flicker, but only off Android and iOS: there Start forces vertex lighting and
 * leaves the effect inactive. Elsewhere, every speed seconds Update picks a random offset within
 * plus or minus turbulence.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

	Light flickerLight;
	public float range;
	public float intensity;
	public float speed;
	public float turbulence;

	float rangeAdd;
	float intensityAdd;

	float lastTime;
	bool active;
	
	// Use this for initialization
	void Start () {
		flickerLight = GetComponent<Light>();
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			flickerLight.renderMode = LightRenderMode.ForceVertex;
		} else {
			flickerLight.renderMode = LightRenderMode.ForcePixel;
			active = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (active) {
			if (Time.time - lastTime > speed) {
				lastTime = Time.time;
				intensityAdd = Random.Range (-turbulence, turbulence);
			}
			// Lerp by deltaTime closes only part of the gap each frame, so intensity and range
			// drift toward the target.
			flickerLight.intensity = Mathf.Lerp(flickerLight.intensity, intensity+intensityAdd, Time.deltaTime);
			flickerLight.range = Mathf.Lerp(flickerLight.range, range+intensityAdd, Time.deltaTime);
		}
	}
}
