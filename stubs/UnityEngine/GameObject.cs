// Stand-in for the Unity engine (UnityEngine): GameObject — a named node of the scene hierarchy with its
// active flag and its components (AddComponent, GetComponent…, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>A scene object: a Transform plus components.</summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		/// <summary>Part of the running world (created by a scene, new GameObject or Instantiate).</summary>
		internal bool isLive;
		/// <summary>Kept when another scene loads (only looked at on root objects).</summary>
		internal bool dontDestroy;

		/// <summary>A new empty object in the running world, active, with a Transform.</summary>
		public GameObject (string name) : this (name, true) {
		}

		/// <summary>A new object; a template (prefab) when live is false.</summary>
		internal GameObject (string name, bool live) {
			this.name = name;
			m_Transform = new Transform ();
			m_Transform.owner = this;
			components.Add (m_Transform);
			if (live)
				Engine.MakeLive (this);
		}

		public Transform transform {
			get { return m_Transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return m_ActiveSelf; }
		}

		/// <summary>Active itself and all its parents, and part of the running world.</summary>
		public bool activeInHierarchy {
			get {
				if (!isLive || isDestroyed)
					return false;
				for (Transform t = m_Transform; (object)t != null; t = t.parentT) {
					if (!t.owner.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		/// <summary>Activating gives the behaviours below Awake (the first time) and OnEnable; deactivating
		/// gives OnDisable and stops their coroutines.</summary>
		public void SetActive (bool value) {
			if (m_ActiveSelf == value)
				return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			bool after = activeInHierarchy;
			if (before != after)
				Engine.ActiveChanged (this, after);
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T && !c.isDestroyed)
					return (T)(object)c;
			}
			return default (T);
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType (c) && !c.isDestroyed)
					return c;
			}
			return null;
		}

		/// <summary>The first component of that type on this object or below it (depth first), on active
		/// objects only.</summary>
		public T GetComponentInChildren<T> () {
			if (!SearchActive ())
				return default (T);
			T own = GetComponent<T> ();
			if (own != null)
				return own;
			foreach (Transform child in m_Transform.children) {
				T found = child.owner.GetComponentInChildren<T> ();
				if (found != null)
					return found;
			}
			return default (T);
		}

		/// <summary>Active for searches: a live object by activeInHierarchy, a template by its own flags.</summary>
		bool SearchActive () {
			if (isLive)
				return activeInHierarchy;
			for (Transform t = m_Transform; (object)t != null; t = t.parentT) {
				if (!t.owner.m_ActiveSelf)
					return false;
			}
			return true;
		}

		/// <summary>Adds a new component; on a live active object a MonoBehaviour gets Awake and OnEnable at once.</summary>
		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type componentType) {
			Component c = Engine.CreateComponent (componentType, this);
			if (isLive)
				Engine.ComponentAdded (c);
			return c;
		}

		/// <summary>The first active live object of that name.</summary>
		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.liveObjects) {
				if (!go.isDestroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}
}
