// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager — a requested scene is loaded
// at the end of the current frame (see Engine.Frame).
using System;

namespace UnityEngine.SceneManagement {

	/// <summary>Scene loading.</summary>
	public class SceneManager {
		/// <summary>At the end of this frame: destroys every object not marked DontDestroyOnLoad and builds
		/// Assets/Scenes/&lt;sceneName&gt;.json (or sets Engine.MissingScene when it is absent).</summary>
		public static void LoadScene (string sceneName) {
			Engine.RequestScene (sceneName, null);
		}

		/// <summary>As LoadScene; the operation is done once the scene has loaded.</summary>
		public static AsyncOperation LoadSceneAsync (string sceneName) {
			AsyncOperation op = new AsyncOperation ();
			Engine.RequestScene (sceneName, op);
			return op;
		}
	}
}
