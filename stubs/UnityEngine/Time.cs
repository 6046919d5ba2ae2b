// Stand-in for the Unity engine (UnityEngine): Time — game time advances a fixed 1/30 s a frame (scaled by
// timeScale), so runs repeat exactly.
using System;

namespace UnityEngine {

	/// <summary>The frame clock.</summary>
	public sealed class Time {
		/// <summary>Seconds of game time since the start (Engine.Reset).</summary>
		public static float time {
			get { return (float)Engine.timeNow; }
		}

		/// <summary>Game seconds the current frame took: 1/30 times timeScale.</summary>
		public static float deltaTime {
			get { return Engine.deltaTime; }
		}

		/// <summary>Real seconds since the start: 1/30 a frame whatever timeScale is.</summary>
		public static float realtimeSinceStartup {
			get { return (float)Engine.realTime; }
		}

		public static float timeScale {
			get { return Engine.timeScale; }
			set { Engine.timeScale = value; }
		}

		/// <summary>Frames played since the start.</summary>
		public static int frameCount {
			get { return Engine.frameCount; }
		}
	}
}
