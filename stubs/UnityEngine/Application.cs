// Stand-in for the Unity engine (UnityEngine): Application — the player's folders and version, the
// platform (LinuxPlayer), the log and low-memory events, OpenURL (reported, not opened) and LoadLevelAsync.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>The running player.</summary>
	public sealed class Application {
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		/// <summary>Called for every Debug.Log/LogError/LogWarning and for exceptions thrown by messages.</summary>
		public static event LogCallback logMessageReceived;
		/// <summary>Never raised here: the stand-in does not run low on memory.</summary>
#pragma warning disable 414
		public static event Action lowMemory;
#pragma warning restore 414

		static bool inLog;

		/// <summary>Engine.Version.</summary>
		public static string version {
			get { return Engine.Version; }
		}

		public static RuntimePlatform platform {
			get { return RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>Engine.SaveFolder, created if missing.</summary>
		public static string persistentDataPath {
			get {
				if (Engine.SaveFolder != null)
					Directory.CreateDirectory (Engine.SaveFolder);
				return Engine.SaveFolder;
			}
		}

		/// <summary>Engine.AssetsPath.</summary>
		public static string dataPath {
			get { return Engine.AssetsPath; }
		}

		public static string streamingAssetsPath {
			get { return Path.Combine (Engine.AssetsPath, "StreamingAssets"); }
		}

		/// <summary>No browser here: prints "OpenURL &lt;url&gt;" to standard error.</summary>
		public static void OpenURL (string url) {
			Console.Error.WriteLine ("OpenURL " + url);
		}

		public static AsyncOperation LoadLevelAsync (string levelName) {
			return SceneManager.LoadSceneAsync (levelName);
		}

		internal static void RaiseLog (string condition, string stackTrace, LogType type) {
			if (inLog || logMessageReceived == null)
				return;
			inLog = true;
			try {
				logMessageReceived (condition, stackTrace, type);
			} catch (Exception e) {
				Console.Error.WriteLine (e);
			} finally {
				inLog = false;
			}
		}

		internal static void ResetEvents () {
			logMessageReceived = null;
			lowMemory = null;
		}
	}
}
