// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object — names, the
// "destroyed counts as null" comparison, Instantiate (a copy made the way Unity's serializer copies),
// Destroy/DestroyImmediate, DontDestroyOnLoad and the FindObject(s)OfType searches over live active objects.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	/// <summary>Base class of everything the engine owns.</summary>
	public class Object {
		string m_Name = "";
		/// <summary>Set once the object is really destroyed; from then on it compares equal to null.</summary>
		internal bool isDestroyed;
		/// <summary>Its destruction has begun (OnDisable/OnDestroy are running).</summary>
		internal bool destroying;

		public string name {
			get { return GetName (); }
			set { SetName (value); }
		}

		internal virtual string GetName () {
			return m_Name;
		}

		internal virtual void SetName (string value) {
			m_Name = value;
		}

		static bool IsNull (Object o) {
			return (object)o == null || o.isDestroyed;
		}

		public static implicit operator bool (Object exists) {
			return !IsNull (exists);
		}

		public static bool operator == (Object x, Object y) {
			bool xNull = IsNull (x);
			bool yNull = IsNull (y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals (x, y);
		}

		public static bool operator != (Object x, Object y) {
			return !(x == y);
		}

		public override bool Equals (object other) {
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override int GetHashCode () {
			return RuntimeHelpers.GetHashCode (this);
		}

		public override string ToString () {
			if (isDestroyed)
				return "null";
			return name + " (" + GetType ().FullName + ")";
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy (Object obj) {
			Destroy (obj, 0f);
		}

		/// <summary>Destroys the object at the end of the frame in which t seconds have passed.</summary>
		public static void Destroy (Object obj, float t) {
			if ((object)obj == null)
				return;
			Engine.QueueDestroy (obj, t);
		}

		/// <summary>Destroys the object at once.</summary>
		public static void DestroyImmediate (Object obj) {
			if ((object)obj == null)
				return;
			Engine.DestroyNow (obj);
			Engine.Compact ();
		}

		/// <summary>Keeps the object (its whole root hierarchy) alive when another scene loads.</summary>
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)c != null)
				go = c.gameObject;
			if ((object)go == null)
				return;
			Transform root = go.transform;
			while ((object)root.parentT != null)
				root = root.parentT;
			root.gameObject.dontDestroy = true;
		}

		/// <summary>A copy of original: a GameObject with its children and components, a component's whole
		/// GameObject (returning the copy's matching component), or an asset. The copy of a GameObject is live
		/// at once and gets Awake and OnEnable like an object of a loaded scene.</summary>
		public static T Instantiate<T> (T original) where T : Object {
			return (T)Engine.Clone (original, false, new Vector3 (), Quaternion.identity);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Engine.Clone (original, true, position, rotation);
		}

		/// <summary>The first live component (or GameObject) of that type on an active GameObject.</summary>
		public static T FindObjectOfType<T> () where T : Object {
			return (T)FindObjectOfType (typeof (T));
		}

		public static Object FindObjectOfType (Type type) {
			foreach (Object o in Engine.FindAll (type))
				return o;
			return null;
		}

		/// <summary>Every live component (or GameObject) of that type on active GameObjects, in creation order.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object {
			List<T> found = new List<T> ();
			foreach (Object o in Engine.FindAll (typeof (T)))
				found.Add ((T)o);
			return found.ToArray ();
		}
	}
}
