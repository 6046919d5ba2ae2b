/*
 * Animates a portal opening and closing. Initialize must run before InitOpen or InitClose: it
 * finds the Game_Control, takes the child holding textureSheet_anim as the scaled body, and adds
 * two 3D audio sources, the first for one-shot open and close sounds, the second for the loop.
 * Update grows the body until its x scale reaches maxSize, then starts the loop; on close it
 * shrinks four times faster and destroys the object.
 */
using UnityEngine;

public class PortalClass : MonoBehaviour
{

	public Game_Control gameControl;
	public Transform body;
	public bool open;
	public bool close;
	public bool ready;
	public float speed;
	public float maxSize;
	public Vector3 endSize;
	public Vector3 startSize;
	public AudioClip sfxOpen;
	public AudioClip sfxClose;
	public AudioClip sfxLoop;
	
	public AudioSource[] thisAudio;

	public void Initialize()
	{
		startSize = new Vector3(0, 0, 0);
		endSize = new Vector3(2.1f, 1, 2.1f);
		gameControl = FindObjectOfType<Game_Control>();
		body = GetComponentInChildren<textureSheet_anim>().transform;
		body.localScale = new Vector3(0, 1, 0);
		thisAudio = new AudioSource[2];
		for (int i = 0; i < thisAudio.Length; i++) {
			thisAudio [i] = gameObject.AddComponent<AudioSource> ();
			thisAudio[i].outputAudioMixerGroup = gameControl.mixerGame;
			thisAudio [i].playOnAwake = false;
			thisAudio [i].spatialBlend = 1f;
			thisAudio [i].rolloffMode = AudioRolloffMode.Linear;
			thisAudio [i].minDistance = 1f;
			thisAudio [i].maxDistance = 5f;
		}
		thisAudio [1].clip = sfxLoop;
		thisAudio [1].loop = true;
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if (open) {
			body.localScale = Vector3.Lerp (body.localScale, endSize, speed * Time.deltaTime);
			// The scale only approaches endSize x of 2.1, so this check relies on maxSize lying at
			// or below that.
			if (body.localScale.x >= maxSize) {
				open = false;
				ready = true;
				thisAudio [1].Play ();
			}
		} else if (close) {
			body.localScale = Vector3.Lerp (body.localScale, startSize, speed * 4 * Time.deltaTime);
			if (body.localScale.x <= 0.1f) {
				close = false;
				ready = true;
				Destroy (gameObject);
			}
		}
	}

	public void InitOpen ()
	{
		open = true;
		close = false;
		thisAudio [0].clip = sfxOpen;
		thisAudio [0].Play ();
		ready = false;
	}

	public void InitClose ()
	{
		close = true;
		open = false;
		thisAudio [0].clip = sfxClose;
		thisAudio [0].Play ();
		thisAudio [1].Stop ();
		ready = false;
	}
	
}
