// Stand-in for the Unity engine (UnityEngine): Component (anything attached to a GameObject) and Behaviour
// (a component that can be enabled and disabled).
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

		public T[] GetComponents<T> () {
			return owner.GetComponents<T> ();
		}
	}

	/// <summary>A component that can be enabled; an enabled MonoBehaviour on an active object gets OnEnable,
	/// Update and the other messages.</summary>
	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if ((object)mb != null)
					Engine.EnabledChanged (mb);
			}
		}
	}
}
