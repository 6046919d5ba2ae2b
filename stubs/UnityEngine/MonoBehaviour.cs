// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts. The engine
// finds its messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) by reflection
// and runs its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>A script attached to a GameObject.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		/// <summary>OnEnable has been called and OnDisable not since.</summary>
		internal bool enabledState;
		/// <summary>GUI.depth as this behaviour's OnGUI left it last time.</summary>
		internal int guiDepth;

		/// <summary>Starts a coroutine: its body runs at once up to its first yield, then the engine resumes
		/// it each frame after Update once what it yielded is over.</summary>
		public Coroutine StartCoroutine (IEnumerator routine) {
			if (routine == null)
				throw new NullReferenceException ("routine is null");
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine (this, routine);
			Engine.coroutines.Add (c);
			c.Step ();
			return c;
		}

		public void StopAllCoroutines () {
			foreach (Coroutine c in Engine.coroutines) {
				if ((object)c.owner == this)
					c.finished = true;
			}
		}

		public static void print (object message) {
			Debug.Log (message);
		}
	}
}
