// Stand-in for the Unity engine (UnityEngine): Component (anything attached to a GameObject) and Behaviour
// (the base of MonoBehaviour and of the engine's audio, camera, light and animation components).
using System;

namespace UnityEngine {

	/// <summary>Something attached to a GameObject.</summary>
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		internal override string GetName () {
			return owner.name;
		}

		internal override void SetName (string value) {
			owner.name = value;
		}

		public T GetComponent<T> () {
			return owner.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () {
			return owner.GetComponentInChildren<T> ();
		}
	}

	/// <summary>The base of MonoBehaviour and the engine's behaviours; a MonoBehaviour on an active object
	/// gets OnEnable, Update and the other messages.</summary>
	public class Behaviour : Component {
	}
}
