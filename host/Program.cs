// The start: plays the engine's part for the game. Loads scene "startGame", plays a frame, then reads
// commands from standard input, one a line, until end of input or "quit":
//   wait SECONDS | frames N | click X Y | click NAME | press X Y | press NAME | move X Y | release |
//   type TEXT | screen | quit
// Coordinates are GUI coordinates (top left is 0,0). NAME is the text (or texture name) of an element the
// last frame drew. Debug.Log lines and the stand-ins' reports go to standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program {
	static int Main (string[] args) {
		string saveFolder = args.Length > 0 ? args [0] : Path.Combine (Directory.GetCurrentDirectory (), "save");
		Engine.SaveFolder = Path.GetFullPath (saveFolder);
		Engine.Version = "1.1.09.00";
		Engine.LoadScene ("startGame");
		if (StopForMissingScene ())
			return 0;
		Engine.Frame ();
		if (StopForMissingScene ())
			return 0;

		string line;
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line.Length == 0)
				continue;
			int space = line.IndexOf (' ');
			string command = space < 0 ? line : line.Substring (0, space);
			string rest = space < 0 ? "" : line.Substring (space + 1).Trim ();
			if (command == "quit")
				break;
			Run (command, rest);
			if (StopForMissingScene ())
				return 0;
		}
		Engine.Quit ();
		return 0;
	}

	static void Run (string command, string rest) {
		float x, y;
		switch (command) {
		case "wait":
			if (!float.TryParse (rest, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
				Console.WriteLine ("wait needs SECONDS");
				return;
			}
			Engine.Wait (x);
			break;
		case "frames":
			int n;
			if (!int.TryParse (rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) {
				Console.WriteLine ("frames needs N");
				return;
			}
			Engine.Frames (n);
			break;
		case "click":
			if (!Point (rest, out x, out y))
				return;
			Input.Press (x, y);
			Engine.Frame ();
			Input.Release ();
			Engine.Frame ();
			// one frame more, so the last frame shows what the click changed
			Engine.Frame ();
			break;
		case "press":
			if (!Point (rest, out x, out y))
				return;
			Input.Press (x, y);
			Engine.Frame ();
			break;
		case "move":
			if (!Numbers (rest, out x, out y)) {
				Console.WriteLine ("move needs X Y");
				return;
			}
			Input.Move (x, y);
			Engine.Frame ();
			break;
		case "release":
			Input.Release ();
			Engine.Frame ();
			Engine.Frame ();
			break;
		case "type":
			Input.Type (rest);
			Engine.Frame ();
			break;
		case "screen":
			foreach (GUI.Drawn d in GUI.LastFrame) {
				Console.WriteLine (d.Kind + " " + Round (d.Rect.x) + "," + Round (d.Rect.y) + "," + Round (d.Rect.width) + ","
					+ Round (d.Rect.height) + " " + (d.Text ?? "").Replace ("\r", "\\r").Replace ("\n", "\\n"));
			}
			break;
		default:
			Console.WriteLine ("unknown command: " + command);
			break;
		}
	}

	/// <summary>"X Y", or the centre of the last-drawn element (with a size) whose text is the name.</summary>
	static bool Point (string rest, out float x, out float y) {
		if (Numbers (rest, out x, out y))
			return true;
		List<GUI.Drawn> frame = GUI.LastFrame;
		for (int i = frame.Count - 1; i >= 0; i--) {
			GUI.Drawn d = frame [i];
			if (d.Text == rest && d.Rect.width > 0f && d.Rect.height > 0f) {
				x = d.Rect.x + d.Rect.width / 2f;
				y = d.Rect.y + d.Rect.height / 2f;
				return true;
			}
		}
		Console.WriteLine ("no element " + rest);
		return false;
	}

	static bool Numbers (string rest, out float x, out float y) {
		x = 0f;
		y = 0f;
		string[] parts = rest.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		return parts.Length == 2
			&& float.TryParse (parts [0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse (parts [1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
	}

	static long Round (float v) {
		return (long)Math.Round (v, MidpointRounding.AwayFromZero);
	}

	static bool StopForMissingScene () {
		if (Engine.MissingScene == null)
			return false;
		Console.WriteLine ("scene '" + Engine.MissingScene + "' is not in the build yet");
		return true;
	}
}
