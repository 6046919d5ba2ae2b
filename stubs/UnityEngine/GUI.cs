// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI — GUI, GUISkin, GUIStyle, Event,
// EventType and ScaleMode. GUI is the renderer here: each frame's drawing calls are recorded as GUI.Drawn
// elements (GUI.LastFrame), and GUI.PlayFrame plays the frame's OnGUI calls in two passes (Layout, then
// Repaint) so that exactly one control under the frame's click answers: in the top-most behaviour, the first
// one drawn, as Unity's events are used by the first control that takes them.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>Immediate-mode GUI drawing and controls.</summary>
	public class GUI {

		/// <summary>One recorded drawing call (not a Unity API).</summary>
		public class Drawn {
			/// <summary>Label, DrawTexture, Button, TextField or TextArea.</summary>
			public string Kind;
			/// <summary>Where it was drawn, in screen (GUI) coordinates after group offsets.</summary>
			public Rect Rect;
			/// <summary>The text, or the texture's name for a texture.</summary>
			public string Text;
		}

		/// <summary>What the last finished frame drew, in drawing order (not a Unity API).</summary>
		public static List<Drawn> LastFrame = new List<Drawn> ();

		/// <summary>The frame being drawn; also collects Graphics.DrawTexture calls made before OnGUI.</summary>
		static List<Drawn> building = new List<Drawn> ();

		static bool inPass;
		static bool repaint;
		static int controlIndex;
		static int answerIndex = -1;
		static readonly List<Rect> noted = new List<Rect> ();
		// For each noted control, the OnGUI call (behaviour) that drew it, counted in the pass.
		static readonly List<int> notedOwner = new List<int> ();
		static int behaviourCount;
		static readonly List<Vector2> groupOffsets = new List<Vector2> ();
		static string nextControlName;
		static string focusedName;
		static int focusedIndex = -1;
		// Names of the controls drawn this frame and last frame: a focused name counts only while its control is drawn.
		static HashSet<string> namedThisFrame = new HashSet<string> ();
		static HashSet<string> namedLastFrame = new HashSet<string> ();

		static Color s_Color = new Color (1f, 1f, 1f, 1f);
		static GUISkin s_Skin;
		static GUISkin s_DefaultSkin;

		/// <summary>Tint applied to everything drawn.</summary>
		public static Color color {
			get { return s_Color; }
			set { s_Color = value; }
		}

		/// <summary>The skin whose styles the string style names refer to; assigning null restores the default skin.</summary>
		public static GUISkin skin {
			get {
				if ((object)s_Skin == null)
					s_Skin = DefaultSkin;
				return s_Skin;
			}
			set {
				s_Skin = value;
			}
		}

		static GUISkin DefaultSkin {
			get {
				if ((object)s_DefaultSkin == null) {
					s_DefaultSkin = new GUISkin ();
					s_DefaultSkin.name = "DefaultSkin";
				}
				return s_DefaultSkin;
			}
		}

		/// <summary>Drawing order of the behaviour whose OnGUI is running: higher depth draws first (below).</summary>
		public static int depth { get; set; }

		// ---- Frame driver (not a Unity API) ----

		/// <summary>Plays one frame of GUI: pass 1 (Layout) notes every control's rect and records nothing;
		/// then the control under this frame's click (Input: the release point, in the release frame) is
		/// picked as Unity hands a click on: the top-most behaviour (the last OnGUI called) gets it, and in
		/// it the first control drawn there uses it; pass 2 (Repaint) records the drawing and lets that
		/// control answer.</summary>
		public static void PlayFrame (Action callAllOnGUI) {
			noted.Clear ();
			notedOwner.Clear ();
			answerIndex = -1;
			BeginPass (EventType.Layout);
			callAllOnGUI ();
			if (Input.clicked) {
				for (int i = noted.Count - 1; i >= 0; i--) {
					if (noted [i].Contains (Input.clickPoint)) {
						if (answerIndex >= 0 && notedOwner [i] != notedOwner [answerIndex])
							break;
						answerIndex = i;
					}
				}
			}
			BeginPass (EventType.Repaint);
			callAllOnGUI ();
			inPass = false;
			LastFrame = building;
			building = new List<Drawn> ();
			namedLastFrame = namedThisFrame;
			namedThisFrame = new HashSet<string> ();
		}

		/// <summary>Engine calls this before each behaviour's OnGUI, so a click goes to the top-most one.</summary>
		internal static void NextBehaviour () {
			behaviourCount++;
		}

		static void BeginPass (EventType type) {
			inPass = true;
			repaint = type == EventType.Repaint;
			controlIndex = 0;
			groupOffsets.Clear ();
			nextControlName = null;
			s_Color = new Color (1f, 1f, 1f, 1f);
			s_Skin = null;
			Event.current.type = type;
			Event.current.mousePosition = Input.guiMousePosition;
		}

		/// <summary>Forgets focus, drawing and skin (for Engine.Reset).</summary>
		internal static void ResetState () {
			LastFrame = new List<Drawn> ();
			building = new List<Drawn> ();
			inPass = false;
			noted.Clear ();
			notedOwner.Clear ();
			groupOffsets.Clear ();
			answerIndex = -1;
			nextControlName = null;
			focusedName = null;
			focusedIndex = -1;
			namedThisFrame.Clear ();
			namedLastFrame.Clear ();
			s_Color = new Color (1f, 1f, 1f, 1f);
			s_Skin = null;
			depth = 0;
		}

		static Rect ToScreen (Rect position) {
			if (groupOffsets.Count == 0)
				return position;
			Vector2 o = groupOffsets [groupOffsets.Count - 1];
			return new Rect (position.x + o.x, position.y + o.y, position.width, position.height);
		}

		static void Record (string kind, Rect position, string text) {
			if (inPass && repaint)
				building.Add (new Drawn { Kind = kind, Rect = ToScreen (position), Text = text });
		}

		/// <summary>Adds a screen element drawn by Graphics.DrawTexture (in Update, or in OnGUI's Repaint pass).</summary>
		internal static void RecordOutside (string kind, Rect screenRect, string text) {
			if (inPass && !repaint)
				return;
			building.Add (new Drawn { Kind = kind, Rect = screenRect, Text = text });
		}

		/// <summary>Counts a control; true when it is the control that answers this frame's click.</summary>
		static bool Control (Rect position, out int index, out string name) {
			index = controlIndex++;
			name = nextControlName;
			nextControlName = null;
			if (!inPass)
				return false;
			if (name != null)
				namedThisFrame.Add (name);
			if (!repaint) {
				noted.Add (ToScreen (position));
				notedOwner.Add (behaviourCount);
				return false;
			}
			return index == answerIndex;
		}

		static string NameOf (Texture image) {
			return (object)image == null ? null : image.name;
		}

		// ---- Drawing ----

		public static void Label (Rect position, string text, GUIStyle style) {
			Record ("Label", position, text);
		}

		public static void DrawTexture (Rect position, Texture image) {
			DrawTexture (position, image, ScaleMode.StretchToFill, true);
		}

		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode) {
			DrawTexture (position, image, scaleMode, true);
		}

		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) {
			if (!inPass || !repaint)
				return;
			if (image == null) {
				Console.Error.WriteLine ("null texture passed to GUI.DrawTexture");
				return;
			}
			Record ("DrawTexture", position, image.name);
		}

		// ---- Controls ----

		public static bool Button (Rect position, string text) {
			return Button (position, text, skin.button);
		}

		public static bool Button (Rect position, Texture image) {
			return Button (position, image, skin.button);
		}

		public static bool Button (Rect position, string text, GUIStyle style) {
			return DoButton (position, text);
		}

		public static bool Button (Rect position, Texture image, GUIStyle style) {
			return DoButton (position, NameOf (image));
		}

		static bool DoButton (Rect position, string text) {
			int index;
			string name;
			bool hit = Control (position, out index, out name);
			Record ("Button", position, text);
			return hit;
		}

		public static string TextField (Rect position, string text, GUIStyle style) {
			return DoTextField ("TextField", position, text, -1);
		}

		public static string TextField (Rect position, string text, int maxLength, GUIStyle style) {
			return DoTextField ("TextField", position, text, maxLength);
		}

		public static string TextArea (Rect position, string text, GUIStyle style) {
			return DoTextField ("TextArea", position, text, -1);
		}

		/// <summary>An editable field: a click on it takes the focus; while focused, text typed this frame
		/// (Input.Type) replaces its text, cut to maxLength.</summary>
		static string DoTextField (string kind, Rect position, string text, int maxLength) {
			int index;
			string name;
			if (Control (position, out index, out name)) {
				focusedName = string.IsNullOrEmpty (name) ? null : name;
				focusedIndex = focusedName == null ? index : -1;
			}
			bool focused = focusedName != null ? focusedName == name : focusedIndex == index;
			if (inPass && focused && Input.typed != null) {
				text = Input.typed;
				if (maxLength >= 0 && text.Length > maxLength)
					text = text.Substring (0, maxLength);
			}
			Record (kind, position, text);
			return text;
		}

		// ---- Focus ----

		/// <summary>Names the next control, so FocusControl can find it.</summary>
		public static void SetNextControlName (string name) {
			nextControlName = name;
		}

		/// <summary>Gives the keyboard focus to the control of that name.</summary>
		public static void FocusControl (string name) {
			focusedName = string.IsNullOrEmpty (name) ? null : name;
			focusedIndex = -1;
		}

		/// <summary>The name of the focused control, or an empty string when none (or an unnamed one, or one that is
		/// no longer drawn, as after a scene change) has focus.</summary>
		public static string GetNameOfFocusedControl () {
			if (focusedName == null || !(namedThisFrame.Contains (focusedName) || namedLastFrame.Contains (focusedName)))
				return string.Empty;
			return focusedName;
		}

		// ---- Groups ----

		/// <summary>Starts a group: positions inside it are relative to its top left corner.</summary>
		public static void BeginGroup (Rect position) {
			Rect r = ToScreen (position);
			groupOffsets.Add (new Vector2 (r.x, r.y));
		}

		public static void EndGroup () {
			if (groupOffsets.Count > 0)
				groupOffsets.RemoveAt (groupOffsets.Count - 1);
		}
	}

	/// <summary>A collection of GUI styles: built-in ones and custom ones found by name.</summary>
	public sealed class GUISkin : ScriptableObject {
		GUIStyle m_label = new GUIStyle { name = "label" };
		GUIStyle m_button = new GUIStyle { name = "button" };
		GUIStyle m_box = new GUIStyle { name = "box" };
		GUIStyle m_textField = new GUIStyle { name = "textfield" };
		GUIStyle m_textArea = new GUIStyle { name = "textarea" };
		GUIStyle[] m_CustomStyles = new GUIStyle[0];

		public GUIStyle button { get { return m_button; } set { m_button = value; } }
		public GUIStyle[] customStyles { get { return m_CustomStyles; } set { m_CustomStyles = value; } }

		/// <summary>The style of that name (case ignored): a custom style first, then a built-in one. An unknown
		/// name prints a warning and gives a default style.</summary>
		public GUIStyle GetStyle (string styleName) {
			if (m_CustomStyles != null) {
				foreach (GUIStyle style in m_CustomStyles) {
					if (style != null && string.Equals (style.name, styleName, StringComparison.OrdinalIgnoreCase))
						return style;
				}
			}
			foreach (GUIStyle style in new GUIStyle[] { m_label, m_button, m_box, m_textField, m_textArea }) {
				if (style != null && string.Equals (style.name, styleName, StringComparison.OrdinalIgnoreCase))
					return style;
			}
			Console.Error.WriteLine ("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle { name = styleName };
		}
	}

	/// <summary>How a piece of GUI looks; here only its name and font size are kept.</summary>
	[Serializable]
	public sealed class GUIStyle {
		public string name { get; set; }
		public int fontSize { get; set; }

		/// <summary>The style of that name in the current GUI.skin.</summary>
		public static implicit operator GUIStyle (string str) {
			return GUI.skin.GetStyle (str);
		}
	}

	/// <summary>The GUI event being processed: Layout in the first pass of a frame, Repaint in the second.</summary>
	public sealed class Event {
		static readonly Event s_Current = new Event ();

		public static Event current { get { return s_Current; } }

		public EventType type { get; set; }
		/// <summary>Always None: the driver types whole texts, not keys.</summary>
		public KeyCode keyCode { get; set; }
		/// <summary>The mouse position in GUI coordinates (top left origin).</summary>
		public Vector2 mousePosition { get; set; }
	}

	/// <summary>GUI event types (Unity's names and numbers).</summary>
	public enum EventType {
		KeyDown = 4,
		Repaint = 7,
		Layout = 8
	}

	/// <summary>How a texture fills its rectangle.</summary>
	public enum ScaleMode {
		StretchToFill = 0
	}
}
