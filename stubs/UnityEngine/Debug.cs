// Stand-in for the Unity engine (UnityEngine): Debug — log lines go to standard error (Unity's console) and
// to Application.logMessageReceived.
using System;

namespace UnityEngine {

	/// <summary>Logging.</summary>
	public static class Debug {
		public static void Log (object message) {
			string text = Text (message);
			Console.Error.WriteLine (text);
			Application.RaiseLog (text, "", LogType.Log);
		}

		/// <summary>Printed with the prefix "ERROR: ".</summary>
		public static void LogError (object message) {
			string text = Text (message);
			Console.Error.WriteLine ("ERROR: " + text);
			Application.RaiseLog (text, "", LogType.Error);
		}

		static string Text (object message) {
			return message == null ? "Null" : message.ToString ();
		}
	}
}
