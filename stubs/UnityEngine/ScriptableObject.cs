// Stand-in for the Unity engine (UnityEngine): ScriptableObject, the base of data assets (loaded by
// Resources from Assets/Resources/<path>.json or made with CreateInstance).
using System;

namespace UnityEngine {

	/// <summary>A data asset that is not attached to a GameObject.</summary>
	public class ScriptableObject : Object {
		/// <summary>A new instance; it gets Awake and OnEnable at once, like Unity.</summary>
		public static T CreateInstance<T> () where T : ScriptableObject {
			return (T)CreateInstance (typeof (T));
		}

		public static ScriptableObject CreateInstance (Type type) {
			ScriptableObject so = Create (type);
			Wake (so);
			return so;
		}

		/// <summary>A new instance without messages (its fields are set first by the loader).</summary>
		internal static ScriptableObject Create (Type type) {
			return (ScriptableObject)Activator.CreateInstance (type, true);
		}

		internal static void Wake (ScriptableObject so) {
			Engine.Send (so, "Awake");
			Engine.Send (so, "OnEnable");
		}
	}
}
