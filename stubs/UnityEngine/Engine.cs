// Stand-in for the Unity engine (UnityEngine): the stand-in's own driver, Engine (not a Unity API) — the
// registry of live objects and behaviours, the player loop (Awake/OnEnable at creation, Start, Update,
// coroutines, LateUpdate, OnGUI, then destruction and scene loads at the end of the frame), the fixed
// 1/30 s clock, scene loading and the object copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine {

	/// <summary>Plays the engine's part: host/Program.cs and the tests drive the game through it.</summary>
	public static class Engine {
		/// <summary>Folder with Scenes/, Resources/ and StreamingAssets/ (= Application.dataPath). By default
		/// the nearest folder named "Assets" walking up from the current directory, then from the program's.</summary>
		public static string AssetsPath = FindAssetsFolder ();
		/// <summary>= Application.persistentDataPath.</summary>
		public static string SaveFolder;
		/// <summary>= Application.version.</summary>
		public static string Version;
		/// <summary>Set when code asks for a scene whose Assets/Scenes/&lt;name&gt;.json is absent.</summary>
		public static string MissingScene;
		/// <summary>Name of the last scene any code asked to load.</summary>
		public static string LastSceneRequested;

		const double FrameSeconds = 1.0 / 30.0;

		internal static readonly List<GameObject> liveObjects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>> ();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>> ();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>> ();

		internal static double timeNow;
		internal static double realTime;
		internal static float deltaTime;
		internal static float timeScale = 1f;
		internal static int frameCount;

		// ---- the driver ----

		/// <summary>Destroys every object (DontDestroyOnLoad ones too, without calling their messages), sets
		/// the clock to 0 and clears the stand-in's statics (events, resource cache, GUI, input, random seed,
		/// quality level, social platform). AssetsPath, SaveFolder and Version stay.</summary>
		public static void Reset () {
			foreach (GameObject go in liveObjects) {
				go.isDestroyed = true;
				foreach (Component c in go.components)
					c.isDestroyed = true;
			}
			liveObjects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			pendingLoads.Clear ();
			timeNow = 0;
			realTime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
			MissingScene = null;
			LastSceneRequested = null;
			Resources.ClearCache ();
			Application.ResetEvents ();
			QualitySettings.ResetLevel ();
			GUI.ResetState ();
			Input.ResetState ();
			Random.InitState (0);
			Social.Active = null;
			GooglePlayGames.PlayGamesPlatform.instance = null;
			UnityEngine.Advertisements.Advertisement.initialized = false;
			UnityEngine.Purchasing.StoreStandIn.paid.Clear ();
			later.Clear ();
		}

		static readonly List<Action> later = new List<Action> ();

		/// <summary>Runs the action at the start of the next frame, as a service's answer that arrives
		/// after the call returns.</summary>
		public static void RunLater (Action action) {
			later.Add (action);
		}

		/// <summary>Loads the scene at once: destroys every object not marked DontDestroyOnLoad and builds
		/// Assets/Scenes/&lt;name&gt;.json. When the file is absent, sets MissingScene and changes nothing.</summary>
		public static void LoadScene (string name) {
			LastSceneRequested = name;
			DoLoadScene (name);
		}

		/// <summary>Plays one frame: Start (for behaviours that have not had it), Update, coroutines,
		/// LateUpdate, OnGUI (through GUI.PlayFrame), then the destructions and scene loads that are due.</summary>
		public static void Frame () {
			frameCount++;
			double dt = FrameSeconds * timeScale;
			timeNow += dt;
			deltaTime = (float)dt;
			realTime += FrameSeconds;
			Input.NewFrame ();
			Action[] answers = later.ToArray ();
			later.Clear ();
			foreach (Action answer in answers) {
				try {
					answer ();
				} catch (Exception e) {
					LogException (e);
				}
			}

			MonoBehaviour[] list = behaviours.ToArray ();
			foreach (MonoBehaviour mb in list) {
				if (!mb.started && IsRunning (mb)) {
					mb.started = true;
					Send (mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in list) {
				if (mb.started && IsRunning (mb))
					Send (mb, "Update");
			}
			RunCoroutines ();
			foreach (MonoBehaviour mb in list) {
				if (mb.started && IsRunning (mb))
					Send (mb, "LateUpdate");
			}
			GUI.PlayFrame (CallAllOnGUI);
			EndOfFrame ();
		}

		/// <summary>Ends the app as a player closing it: every running behaviour gets OnApplicationQuit.</summary>
		public static void Quit () {
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (IsRunning (mb))
					Send (mb, "OnApplicationQuit");
			}
		}

		public static void Frames (int n) {
			for (int i = 0; i < n; i++)
				Frame ();
		}

		/// <summary>Plays frames for that many seconds (30 a second, rounded up).</summary>
		public static void Wait (float seconds) {
			Frames ((int)Math.Ceiling (seconds * 30.0 - 1e-6));
		}

		// ---- the loop ----

		static bool IsRunning (MonoBehaviour mb) {
			return !mb.isDestroyed && mb.owner.activeInHierarchy;
		}

		static void RunCoroutines () {
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.finished)
					continue;
				if (c.owner.isDestroyed || !c.owner.owner.activeInHierarchy) {
					c.finished = true;
					continue;
				}
				if (c.Ready ())
					c.Step ();
			}
			coroutines.RemoveAll (c => c.finished);
		}

		/// <summary>Calls OnGUI of each running behaviour, highest GUI.depth (as it set it last time) first.</summary>
		static void CallAllOnGUI () {
			List<MonoBehaviour> list = new List<MonoBehaviour> ();
			foreach (MonoBehaviour mb in behaviours) {
				if (mb.started && IsRunning (mb) && FindMessage (mb.GetType (), "OnGUI") != null)
					list.Add (mb);
			}
			foreach (MonoBehaviour mb in list.OrderByDescending (b => b.guiDepth).ToList ()) {
				if (!IsRunning (mb))
					continue;
				GUI.depth = 0;
				GUI.NextBehaviour ();
				Send (mb, "OnGUI");
				mb.guiDepth = GUI.depth;
			}
		}

		static void EndOfFrame () {
			while (true) {
				List<Object> due = new List<Object> ();
				for (int i = destroyQueue.Count - 1; i >= 0; i--) {
					if (destroyQueue [i].Value <= timeNow + 1e-6) {
						due.Insert (0, destroyQueue [i].Key);
						destroyQueue.RemoveAt (i);
					}
				}
				if (due.Count == 0)
					break;
				foreach (Object o in due)
					DestroyNow (o);
			}
			Compact ();
			int n = pendingLoads.Count;
			for (int i = 0; i < n; i++) {
				KeyValuePair<string, AsyncOperation> load = pendingLoads [0];
				pendingLoads.RemoveAt (0);
				if (DoLoadScene (load.Key) && load.Value != null)
					load.Value.done = true;
			}
		}

		// ---- messages ----

		/// <summary>The parameterless method of that name (private ones too) declared by the script's own
		/// classes, or null.</summary>
		internal static MethodInfo FindMessage (Type t, string name) {
			Dictionary<string, MethodInfo> byName;
			if (!messageCache.TryGetValue (t, out byName)) {
				byName = new Dictionary<string, MethodInfo> ();
				messageCache [t] = byName;
			}
			MethodInfo m;
			if (byName.TryGetValue (name, out m))
				return m;
			for (Type c = t; c != null && c != typeof (MonoBehaviour) && c != typeof (ScriptableObject) && c != typeof (object); c = c.BaseType) {
				m = c.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
					break;
			}
			byName [name] = m;
			return m;
		}

		/// <summary>Calls the message if the object has it; an exception is printed like Unity's console and
		/// goes to Application.logMessageReceived. A message that returns an IEnumerator runs as a coroutine.</summary>
		internal static void Send (Object target, string message) {
			MethodInfo m = FindMessage (target.GetType (), message);
			if (m == null)
				return;
			object result;
			try {
				result = m.Invoke (target, null);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException ?? e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && (object)mb != null && mb.owner.activeInHierarchy)
				mb.StartCoroutine (routine);
		}

		internal static void LogException (Exception e) {
			string condition = e.GetType ().Name + ": " + e.Message;
			string trace = e.StackTrace ?? "";
			Console.Error.WriteLine (condition);
			Console.Error.WriteLine (trace);
			Application.RaiseLog (condition, trace, LogType.Exception);
		}

		// ---- object life ----

		/// <summary>Pre-order list of the object and everything below it.</summary>
		internal static List<GameObject> Subtree (GameObject root) {
			List<GameObject> list = new List<GameObject> ();
			AddSubtree (root, list);
			return list;
		}

		static void AddSubtree (GameObject go, List<GameObject> list) {
			list.Add (go);
			foreach (Transform child in go.transform.children)
				AddSubtree (child.owner, list);
		}

		/// <summary>Puts a single new object into the running world.</summary>
		internal static void MakeLive (GameObject go) {
			go.isLive = true;
			liveObjects.Add (go);
			foreach (Component c in go.components) {
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
					behaviours.Add (mb);
			}
		}

		/// <summary>Puts a built hierarchy into the running world (no messages yet: see Activate).</summary>
		internal static void MakeLiveTree (GameObject root) {
			foreach (GameObject go in Subtree (root))
				MakeLive (go);
		}

		/// <summary>Awake (the first time) and OnEnable for every behaviour below root that is on an active object.</summary>
		internal static void Activate (GameObject root) {
			foreach (GameObject go in Subtree (root)) {
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
						AwakeAndEnable (mb);
				}
			}
		}

		static void AwakeAndEnable (MonoBehaviour mb) {
			if (mb.isDestroyed || !mb.owner.activeInHierarchy)
				return;
			if (!mb.awoken) {
				mb.awoken = true;
				Send (mb, "Awake");
			}
			if (!mb.enabledState && !mb.isDestroyed && mb.owner.activeInHierarchy) {
				mb.enabledState = true;
				Send (mb, "OnEnable");
			}
		}

		static void Disable (MonoBehaviour mb) {
			if (mb.enabledState) {
				mb.enabledState = false;
				Send (mb, "OnDisable");
			}
		}

		/// <summary>The object's activeInHierarchy changed.</summary>
		internal static void ActiveChanged (GameObject go, bool nowActive) {
			if (!go.isLive || go.isDestroyed)
				return;
			if (nowActive) {
				Activate (go);
				return;
			}
			foreach (GameObject g in Subtree (go)) {
				foreach (Component c in g.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null)
						continue;
					Disable (mb);
					mb.StopAllCoroutines ();
				}
			}
		}

		internal static Component CreateComponent (Type type, GameObject go) {
			if (type == typeof (Transform))
				return go.transform;
			Component c = (Component)Activator.CreateInstance (type, true);
			c.owner = go;
			go.components.Add (c);
			return c;
		}

		internal static void ComponentAdded (Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null)
				return;
			behaviours.Add (mb);
			AwakeAndEnable (mb);
		}

		internal static void QueueDestroy (Object obj, float t) {
			destroyQueue.Add (new KeyValuePair<Object, double> (obj, timeNow + t));
		}

		/// <summary>Destroys at once: OnDisable, then OnDestroy (for behaviours that had Awake), then the
		/// object and everything below it compare equal to null.</summary>
		internal static void DestroyNow (Object obj) {
			if (obj.isDestroyed || obj.destroying)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null) {
				DestroyGameObject (go);
				return;
			}
			if (obj is Transform) {
				Debug.LogError ("Can't destroy Transform component of '" + obj.name + "'.");
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) {
				DestroyComponent (c);
				return;
			}
			obj.isDestroyed = true;
		}

		static void DestroyGameObject (GameObject go) {
			List<GameObject> tree = Subtree (go);
			foreach (GameObject g in tree)
				g.destroying = true;
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
						Disable (mb);
				}
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.awoken && !mb.isDestroyed)
						Send (mb, "OnDestroy");
				}
			}
			Transform t = go.transform;
			if ((object)t.parentT != null)
				t.parentT.children.Remove (t);
			foreach (GameObject g in tree) {
				g.isDestroyed = true;
				foreach (Component c in g.components) {
					c.isDestroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
						mb.StopAllCoroutines ();
				}
			}
		}

		static void DestroyComponent (Component c) {
			c.destroying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) {
				Disable (mb);
				if (mb.awoken)
					Send (mb, "OnDestroy");
				mb.StopAllCoroutines ();
			}
			c.owner.components.Remove (c);
			c.isDestroyed = true;
		}

		/// <summary>Drops destroyed objects from the registries.</summary>
		internal static void Compact () {
			liveObjects.RemoveAll (g => g.isDestroyed);
			behaviours.RemoveAll (b => b.isDestroyed);
		}

		/// <summary>Every component (or GameObject) of that type on live active objects, in creation order.</summary>
		internal static List<Object> FindAll (Type type) {
			List<Object> found = new List<Object> ();
			foreach (GameObject go in liveObjects) {
				if (go.isDestroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType (go))
					found.Add (go);
				foreach (Component c in go.components) {
					if (!c.isDestroyed && type.IsInstanceOfType (c))
						found.Add (c);
				}
			}
			return found;
		}

		// ---- Instantiate ----

		/// <summary>The copy behind Object.Instantiate. A GameObject (or a component's GameObject) is copied
		/// with its children and components; the components' serialized fields are copied the way Unity's
		/// serializer does (see Serializer), references into the copied hierarchy pointing to the copies.</summary>
		internal static Object Clone (Object original, bool setPose, Vector3 position, Quaternion rotation) {
			if ((object)original == null)
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).owner;
			if ((object)source == null)
				return Serializer.CloneAsset (original);

			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>> ();
			GameObject copy = CloneTree (source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
				Serializer.CopyComponent (pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (setPose) {
				copy.transform.localPos = position;
				copy.transform.localRot = rotation;
			} else {
				copy.transform.localPos = source.transform.position;
				copy.transform.localRot = source.transform.rotation;
			}
			MakeLiveTree (copy);
			Activate (copy);
			if (original is Component)
				return (Object)map [original];
			return copy;
		}

		static GameObject CloneTree (GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject dst = new GameObject (src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map [src] = dst;
			map [src.transform] = dst.transform;
			dst.transform.localPos = src.transform.localPos;
			dst.transform.localRot = src.transform.localRot;
			dst.transform.localScl = src.transform.localScl;
			if ((object)parent != null) {
				dst.transform.parentT = parent;
				parent.children.Add (dst.transform);
			}
			foreach (Component c in src.components) {
				if (c is Transform || c.isDestroyed)
					continue;
				Component nc = CreateComponent (c.GetType (), dst);
				map [c] = nc;
				pairs.Add (new KeyValuePair<Component, Component> (c, nc));
			}
			foreach (Transform child in src.transform.children)
				CloneTree (child.owner, dst.transform, map, pairs);
			return dst;
		}

		// ---- scenes ----

		/// <summary>Queued by SceneManager/Application: loaded at the end of the current frame.</summary>
		internal static void RequestScene (string name, AsyncOperation op) {
			LastSceneRequested = name;
			pendingLoads.Add (new KeyValuePair<string, AsyncOperation> (name, op));
		}

		static bool DoLoadScene (string name) {
			string path = Path.Combine (AssetsPath ?? "", "Scenes", name + ".json");
			if (!File.Exists (path)) {
				MissingScene = name;
				Console.Error.WriteLine ("Scene '" + name + "' couldn't be loaded: " + path + " is absent.");
				return false;
			}
			JObject json = JObject.Parse (File.ReadAllText (path));
			foreach (GameObject go in liveObjects.ToArray ()) {
				if (!go.isDestroyed && (object)go.transform.parentT == null && !go.dontDestroy)
					DestroyNow (go);
			}
			Compact ();
			SceneLoader.BuildScene (name, json);
			return true;
		}

		static string FindAssetsFolder () {
			foreach (string start in new string[] { Directory.GetCurrentDirectory (), AppContext.BaseDirectory }) {
				for (DirectoryInfo d = new DirectoryInfo (start); d != null; d = d.Parent) {
					if (d.Name == "Assets")
						return d.FullName;
					string candidate = Path.Combine (d.FullName, "Assets");
					if (Directory.Exists (candidate))
						return candidate;
				}
			}
			return Path.Combine (Directory.GetCurrentDirectory (), "Assets");
		}
	}
}
