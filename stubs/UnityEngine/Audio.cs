// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio — AudioSource, AudioClip,
// AudioRolloffMode, AudioMixer and AudioMixerGroup. No sound is made: the objects keep the values and the
// play state the code sets.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {

	/// <summary>A sound asset (a placeholder: no samples).</summary>
	public sealed class AudioClip : Object {
		internal AudioClip () {
		}
	}

	public enum AudioRolloffMode {
		Linear = 1
	}

	/// <summary>Plays a clip: keeps its settings and whether it is playing or paused.</summary>
	public sealed class AudioSource : Behaviour {
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>Played and neither stopped nor paused since.</summary>
		public bool isPlaying {
			get { return m_Playing && !m_Paused; }
		}

		public void Play () {
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop () {
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause () {
			m_Paused = true;
		}

		public void UnPause () {
			m_Paused = false;
		}
	}
}

namespace UnityEngine.Audio {

	/// <summary>A mixer: keeps the exposed parameters the code sets.</summary>
	public class AudioMixer : Object {
		readonly Dictionary<string, float> parameters = new Dictionary<string, float> ();

		internal AudioMixer () {
		}

		public bool SetFloat (string name, float value) {
			parameters [name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value) {
			return parameters.TryGetValue (name, out value);
		}
	}

	/// <summary>A group (bus) of a mixer.</summary>
	public class AudioMixerGroup : Object {
		internal AudioMixer mixer;

		internal AudioMixerGroup () {
		}

		public AudioMixer audioMixer {
			get { return mixer; }
			internal set { mixer = value; }
		}
	}
}
