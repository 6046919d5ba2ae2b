// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering): what draws the 3D world — Camera,
// Light, Renderer, Material, Shader, animation (Animator, Animation, AnimationState, AnimationClip,
// AnimationCurve) and ParticleSystem. Nothing is rendered: these keep the values the code sets on them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine {

	/// <summary>The view of the world. WorldToScreenPoint is a fixed top-down projection: world x/z onto the
	/// 1280x720 screen centred on the camera's position, 40 pixels a world unit (screen y counts from the
	/// bottom, z is the height of the camera above the point); ScreenPointToRay is its inverse, a ray straight
	/// down. Render draws no world: it clears the target texture to the background colour.</summary>
	public sealed class Camera : Behaviour {
		const float PixelsPerUnit = 40f;

		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }

		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 c = transform.position;
			return new Vector3 (Screen.width / 2f + (position.x - c.x) * PixelsPerUnit,
				Screen.height / 2f + (position.z - c.z) * PixelsPerUnit, c.y - position.y);
		}

		public Ray ScreenPointToRay (Vector3 pos) {
			Vector3 c = transform.position;
			return new Ray (new Vector3 (c.x + (pos.x - Screen.width / 2f) / PixelsPerUnit, c.y,
				c.z + (pos.y - Screen.height / 2f) / PixelsPerUnit), new Vector3 (0f, -1f, 0f));
		}

		public void Render () {
			RenderTexture target = targetTexture;
			if ((object)target == null)
				return;
			Color32 fill = backgroundColor;
			for (int i = 0; i < target.pixels.Length; i++)
				target.pixels [i] = fill;
		}
	}

	public enum LightShadows {
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public enum LightRenderMode {
		ForcePixel = 1,
		ForceVertex = 2
	}

	/// <summary>A light: keeps its settings.</summary>
	public sealed class Light : Behaviour {
		public Color color { get; set; } = new Color (1f, 1f, 1f, 1f);
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightRenderMode renderMode { get; set; }
		public LightShadows shadows { get; set; }
	}

	/// <summary>Draws a mesh with a material. Like Unity, reading material gives this renderer its own copy
	/// of the shared material the first time.</summary>
	public class Renderer : Component {
		Material m_Material;
		[NonSerialized] Material m_Instance;

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public Material material {
			get {
				if ((object)m_Instance == null) {
					m_Instance = (object)m_Material == null ? new Material () : Material.Copy (m_Material);
					m_Instance.name = ((object)m_Material == null ? "Default-Material" : m_Material.name) + " (Instance)";
				}
				return m_Instance;
			}
			set {
				m_Material = value;
				m_Instance = value;
			}
		}

		public Material[] materials {
			get { return new Material[] { material }; }
			set { material = value.Length > 0 ? value [0] : null; }
		}
	}

	/// <summary>A material: keeps the textures, offsets, scales, colours and numbers set on it.</summary>
	public class Material : Object {
		const string MainTex = "_MainTex";
		Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2> ();
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		Dictionary<string, float> floats = new Dictionary<string, float> ();

		internal Material () {
		}

		internal static Material Copy (Material source) {
			Material m = new Material ();
			m.name = source.name;
			m.textures = new Dictionary<string, Texture> (source.textures);
			m.offsets = new Dictionary<string, Vector2> (source.offsets);
			m.scales = new Dictionary<string, Vector2> (source.scales);
			m.colors = new Dictionary<string, Color> (source.colors);
			m.floats = new Dictionary<string, float> (source.floats);
			return m;
		}

		public Texture mainTexture {
			get {
				Texture t;
				return textures.TryGetValue (MainTex, out t) ? t : null;
			}
			set { textures [MainTex] = value; }
		}

		public Vector2 mainTextureOffset {
			get {
				Vector2 v;
				return offsets.TryGetValue (MainTex, out v) ? v : new Vector2 (0f, 0f);
			}
			set { offsets [MainTex] = value; }
		}

		public Vector2 mainTextureScale {
			get {
				Vector2 v;
				return scales.TryGetValue (MainTex, out v) ? v : new Vector2 (1f, 1f);
			}
			set { scales [MainTex] = value; }
		}

		public void SetColor (string name, Color value) {
			colors [name] = value;
		}

		public void SetFloat (string name, float value) {
			floats [name] = value;
		}

		public void SetTexture (string name, Texture value) {
			textures [name] = value;
		}

		public void SetTextureOffset (string name, Vector2 value) {
			offsets [name] = value;
		}

		public void SetTextureScale (string name, Vector2 value) {
			scales [name] = value;
		}
	}

	/// <summary>A shader (a placeholder).</summary>
	public sealed class Shader : Object {
		internal Shader () {
		}
	}

	/// <summary>Drives a model's animations: keeps the parameters and triggers set on it.</summary>
	public class Animator : Behaviour {
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float> ();
		[NonSerialized] HashSet<string> triggers = new HashSet<string> ();

		public void SetFloat (string name, float value) {
			floats [name] = value;
		}

		public void SetTrigger (string name) {
			triggers.Add (name);
		}
	}

	/// <summary>An animation asset (a placeholder).</summary>
	public sealed class AnimationClip : Object {
		internal AnimationClip () {
		}
	}

	/// <summary>Base of engine objects handed out by reference.</summary>
	public class TrackedReference {
	}

	/// <summary>The play state of one clip of an Animation.</summary>
	public sealed class AnimationState : TrackedReference {
		internal readonly AnimationClip clip;

		internal AnimationState (AnimationClip clip) {
			this.clip = clip;
		}

		public float speed { get; set; } = 1f;
	}

	/// <summary>Legacy animation player: one state for its clip; Play keeps which one plays.</summary>
	public sealed class Animation : Behaviour, IEnumerable {
		[NonSerialized] AnimationState m_State;
		[NonSerialized] AnimationState m_Playing;

		public AnimationClip clip { get; set; }

		AnimationState State {
			get {
				if ((object)clip == null)
					return null;
				if (m_State == null || (object)m_State.clip != (object)clip)
					m_State = new AnimationState (clip);
				return m_State;
			}
		}

		/// <summary>Plays the state of that name; false when there is none.</summary>
		public bool Play (string animation) {
			AnimationState s = State;
			if (s == null || s.clip.name != animation)
				return false;
			m_Playing = s;
			return true;
		}

		public IEnumerator GetEnumerator () {
			AnimationState s = State;
			return (s == null ? new AnimationState[0] : new AnimationState[] { s }).GetEnumerator ();
		}
	}

	/// <summary>A curve asset field (kept, not evaluated).</summary>
	[Serializable]
	public class AnimationCurve {
	}

	/// <summary>A particle effect: keeps whether it plays (it starts playing, like Unity's play-on-awake).</summary>
	public sealed class ParticleSystem : Component {
		[NonSerialized] bool m_Playing = true;

		public bool isStopped {
			get { return !m_Playing; }
		}

		public void Play () {
			m_Playing = true;
		}

		public void Stop () {
			m_Playing = false;
		}
	}
}

namespace UnityEngine.Rendering {

	public enum ShadowCastingMode {
		Off = 0,
		On = 1
	}
}
