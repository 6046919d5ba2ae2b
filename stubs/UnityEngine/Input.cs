// Stand-in for the Unity engine (UnityEngine): Input and KeyCode. The host or a test drives one mouse in GUI
// coordinates (top left origin) through Press/Move/Release/Type; Engine.Frame calls NewFrame first thing each
// frame, which turns what was queued since the last frame into this frame's mouse state.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>Mouse state of the current frame, and the driver the host and tests use.</summary>
	public sealed class Input {
		enum Kind { Press, Move, Release }

		struct Pending {
			public Kind kind;
			public float x;
			public float y;
		}

		static readonly Queue<Pending> queue = new Queue<Pending> ();
		static string pendingTyped;

		static float guiX;
		static float guiY;
		static bool held;
		static bool down;
		static bool up;

		/// <summary>True in the frame of a release: GUI controls see a click at clickPoint.</summary>
		internal static bool clicked;
		/// <summary>Where the mouse was released, in GUI coordinates.</summary>
		internal static Vector2 clickPoint;
		/// <summary>Text typed for this frame (null when nothing was typed).</summary>
		internal static string typed;

		/// <summary>The mouse position in screen pixels, bottom left origin.</summary>
		public static Vector3 mousePosition {
			get { return new Vector3 (guiX, Screen.height - guiY, 0f); }
		}

		/// <summary>The mouse position in GUI coordinates, top left origin.</summary>
		internal static Vector2 guiMousePosition {
			get { return new Vector2 (guiX, guiY); }
		}

		/// <summary>True while the (left) button is held.</summary>
		public static bool GetMouseButton (int button) {
			return button == 0 && held;
		}

		/// <summary>True only in the frame the (left) button went down.</summary>
		public static bool GetMouseButtonDown (int button) {
			return button == 0 && down;
		}

		/// <summary>True only in the frame the (left) button went up.</summary>
		public static bool GetMouseButtonUp (int button) {
			return button == 0 && up;
		}

		// ---- Driver (not a Unity API) ----

		/// <summary>Presses the mouse button at a point in GUI coordinates (top left is 0,0).</summary>
		public static void Press (float guiX, float guiY) {
			queue.Enqueue (new Pending { kind = Kind.Press, x = guiX, y = guiY });
		}

		/// <summary>Moves the mouse to a point in GUI coordinates.</summary>
		public static void Move (float guiX, float guiY) {
			queue.Enqueue (new Pending { kind = Kind.Move, x = guiX, y = guiY });
		}

		/// <summary>Releases the mouse button where the mouse is.</summary>
		public static void Release () {
			queue.Enqueue (new Pending { kind = Kind.Release });
		}

		/// <summary>Types text: the focused TextField/TextArea returns it (as its whole new text) next frame.</summary>
		public static void Type (string text) {
			pendingTyped = text;
		}

		/// <summary>Starts a frame: applies the queued moves and at most one press or release, so a press and
		/// its release always fall in different frames (a press queued behind a release waits too).</summary>
		public static void NewFrame () {
			down = false;
			up = false;
			clicked = false;
			typed = pendingTyped;
			pendingTyped = null;
			bool changed = false;
			while (queue.Count > 0) {
				Pending p = queue.Peek ();
				if (p.kind != Kind.Move && changed)
					break;
				queue.Dequeue ();
				if (p.kind == Kind.Move) {
					guiX = p.x;
					guiY = p.y;
				} else if (p.kind == Kind.Press) {
					guiX = p.x;
					guiY = p.y;
					if (!held) {
						held = true;
						down = true;
						changed = true;
					}
				} else if (held) {
					held = false;
					up = true;
					clicked = true;
					clickPoint = new Vector2 (guiX, guiY);
					changed = true;
				}
			}
			Event.current.mousePosition = new Vector2 (guiX, guiY);
		}

		/// <summary>Forgets the mouse and anything queued (for Engine.Reset).</summary>
		internal static void ResetState () {
			queue.Clear ();
			pendingTyped = null;
			typed = null;
			guiX = 0f;
			guiY = 0f;
			held = false;
			down = false;
			up = false;
			clicked = false;
		}
	}

	/// <summary>Key codes (Unity's names and numbers).</summary>
	public enum KeyCode {
		Return = 13,
		Escape = 27,
		UpArrow = 273
	}
}
