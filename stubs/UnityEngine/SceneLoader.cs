// Stand-in for the Unity engine (UnityEngine): the scene and resource builder. Reads the plain JSON files
// under Assets/ (Scenes/<name>.json, Resources/<path>.json) and builds the GameObjects, components and
// assets they list, setting their fields by reflection: numbers, booleans, strings; enums by name or number;
// "@Name" = the object of that name in the same file (scene object or prefab), or its component of the
// field's type; "res:Path" = Resources.Load(Path, field type); JSON objects fill structs and classes field by
// field; JSON arrays make arrays and lists. Fields are the serialized ones (public or [SerializeField]);
// on the engine's own types, properties with a setter too (GUIStyle.fontSize…).
// What the file names but the code lacks is reported on standard error and skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine {

	internal static class SceneLoader {
		static readonly JArray none = new JArray ();

		/// <summary>Builds a scene: its "objects" go live (Awake/OnEnable once all exist), its "prefabs" stay
		/// templates that Instantiate copies.</summary>
		internal static void BuildScene (string sceneName, JObject json) {
			BuildContext ctx = new BuildContext ("scene " + sceneName);
			List<GameObject> roots = new List<GameObject> ();
			foreach (JToken o in json ["objects"] as JArray ?? none)
				roots.Add (ctx.Build ((JObject)o, null, "GameObject"));
			foreach (JToken o in json ["prefabs"] as JArray ?? none)
				ctx.Build ((JObject)o, null, "GameObject");
			ctx.FillAll ();
			foreach (GameObject root in roots)
				Engine.MakeLiveTree (root);
			foreach (GameObject root in roots)
				Engine.Activate (root);
		}

		/// <summary>Builds Resources/&lt;key&gt;.json: a prefab (OBJ form) or an asset {"type", "fields"}.
		/// register is called with the new object before its fields are set, so the file may refer to itself.</summary>
		internal static Object BuildResource (string key, JObject json, Action<Object> register) {
			string where = "resource " + key;
			string shortName = key.Substring (key.LastIndexOf ('/') + 1);
			BuildContext ctx = new BuildContext (where);
			if (json ["components"] != null || json ["children"] != null || json ["type"] == null) {
				GameObject go = ctx.Build (json, null, shortName);
				register (go);
				ctx.FillAll ();
				return go;
			}
			string typeName = (string)json ["type"];
			Type t = TypeFinder.Find (typeName);
			if (t == null) {
				Warn (where + ": no type '" + typeName + "'");
				return null;
			}
			JObject fields = json ["fields"] as JObject;
			Object asset;
			if ((t == typeof (Texture) || t == typeof (Texture2D)) && fields != null && fields ["width"] != null && fields ["height"] != null) {
				// A texture's size is part of its serialized data: a blank texture of that size.
				asset = new Texture2D ((int)fields ["width"], (int)fields ["height"], TextureFormat.ARGB32, false);
				fields = (JObject)fields.DeepClone ();
				fields.Remove ("width");
				fields.Remove ("height");
			} else {
				asset = Resources.CreateAsset (t);
			}
			asset.name = shortName;
			register (asset);
			if (fields != null)
				ctx.Fill (asset, fields, where);
			Serializer.Normalize (asset);
			ScriptableObject so = asset as ScriptableObject;
			if ((object)so != null)
				ScriptableObject.Wake (so);
			return asset;
		}

		internal static void Warn (string text) {
			Console.Error.WriteLine ("Assets: " + text);
		}

		/// <summary>One file being built: the names it defines (for "@Name") and the fields still to set.</summary>
		sealed class BuildContext {
			readonly string where;
			readonly Dictionary<string, GameObject> names = new Dictionary<string, GameObject> ();
			readonly List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>> ();

			internal BuildContext (string where) {
				this.where = where;
			}

			/// <summary>Creates the object, its components and children (not live, fields not set yet).</summary>
			internal GameObject Build (JObject o, Transform parent, string defaultName) {
				string n = (string)o ["name"] ?? defaultName;
				GameObject go = new GameObject (n, false);
				if (!names.ContainsKey (n))
					names [n] = go;
				JToken active = o ["active"];
				if (active != null)
					go.m_ActiveSelf = (bool)active;
				JArray p = o ["position"] as JArray;
				if (p != null)
					go.transform.localPos = new Vector3 ((float)p [0], (float)p [1], (float)p [2]);
				if ((object)parent != null) {
					go.transform.parentT = parent;
					parent.children.Add (go.transform);
				}
				foreach (JToken ct in o ["components"] as JArray ?? none) {
					JObject c = (JObject)ct;
					string typeName = (string)c ["type"];
					Type t = TypeFinder.Find (typeName);
					if (t == null || !typeof (Component).IsAssignableFrom (t)) {
						Warn (where + ": '" + n + "' has a component of unknown type '" + typeName + "'");
						continue;
					}
					Component comp = Engine.CreateComponent (t, go);
					pending.Add (new KeyValuePair<Component, JObject> (comp, c ["fields"] as JObject));
				}
				foreach (JToken ch in o ["children"] as JArray ?? none)
					Build ((JObject)ch, go.transform, "GameObject");
				return go;
			}

			/// <summary>Sets the fields of everything built, then gives the unset ones Unity's defaults.</summary>
			internal void FillAll () {
				foreach (KeyValuePair<Component, JObject> p in pending) {
					if (p.Value != null)
						Fill (p.Key, p.Value, where + ": " + p.Key.name + "." + p.Key.GetType ().Name);
				}
				foreach (KeyValuePair<Component, JObject> p in pending)
					Serializer.Normalize (p.Key);
			}

			internal void Fill (object target, JObject fields, string at) {
				Type t = target.GetType ();
				foreach (JProperty prop in fields.Properties ()) {
					MemberInfo m = FindMember (t, prop.Name);
					if (m == null) {
						Warn (at + ": no field '" + prop.Name + "' on " + t.Name);
						continue;
					}
					FieldInfo f = m as FieldInfo;
					PropertyInfo pi = m as PropertyInfo;
					Type mt = f != null ? f.FieldType : pi.PropertyType;
					object existing = f != null ? f.GetValue (target) : (pi.GetGetMethod (true) != null ? pi.GetValue (target) : null);
					object value = Convert (prop.Value, mt, existing, at + "." + prop.Name);
					if (f != null)
						f.SetValue (target, value);
					else
						pi.SetValue (target, value);
				}
			}

			/// <summary>A serialized field of that name, or on the engine's own types a property with a setter.</summary>
			static MemberInfo FindMember (Type t, string name) {
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type c = t; c != null && c != typeof (object); c = c.BaseType) {
					FieldInfo f = c.GetField (name, all);
					if (f != null && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined (typeof (SerializeField), false)))
						return f;
					if (c.Assembly == typeof (Object).Assembly) {
						PropertyInfo p = c.GetProperty (name, all);
						if (p != null && p.GetSetMethod (true) != null && p.GetIndexParameters ().Length == 0)
							return p;
					}
				}
				return null;
			}

			object Convert (JToken tok, Type t, object existing, string at) {
				if (tok.Type == JTokenType.Null)
					return t.IsValueType ? Activator.CreateInstance (t) : null;
				if (t == typeof (string))
					return tok.Type == JTokenType.String ? (string)tok : tok.ToString (Formatting.None);
				try {
					if (t.IsEnum) {
						if (tok.Type == JTokenType.String)
							return Enum.Parse (t, (string)tok, true);
						return Enum.ToObject (t, tok.ToObject<long> ());
					}
					if (t.IsPrimitive || t == typeof (decimal))
						return System.Convert.ChangeType (((JValue)tok).Value, t, CultureInfo.InvariantCulture);
				} catch (Exception) {
					Warn (at + ": can't read " + tok.ToString (Formatting.None) + " as " + t.Name);
					return existing;
				}
				if (typeof (Object).IsAssignableFrom (t))
					return Reference (tok, t, at);
				JArray arr = tok as JArray;
				if (t.IsArray && arr != null) {
					Type et = t.GetElementType ();
					Array a = Array.CreateInstance (et, arr.Count);
					for (int i = 0; i < arr.Count; i++)
						a.SetValue (Convert (arr [i], et, null, at + "[" + i + "]"), i);
					return a;
				}
				if (Serializer.IsList (t) && arr != null) {
					Type et = t.GetGenericArguments () [0];
					IList l = (IList)Activator.CreateInstance (t);
					for (int i = 0; i < arr.Count; i++)
						l.Add (Convert (arr [i], et, null, at + "[" + i + "]"));
					return l;
				}
				JObject obj = tok as JObject;
				if (obj != null) {
					object target = existing ?? Serializer.Create (t);
					Fill (target, obj, at);
					return target;
				}
				Warn (at + ": can't read " + tok.ToString (Formatting.None) + " as " + t.Name);
				return existing;
			}

			/// <summary>"@Name" or "res:Path" as an engine object of type t.</summary>
			Object Reference (JToken tok, Type t, string at) {
				string s = tok.Type == JTokenType.String ? (string)tok : null;
				if (s != null && s.StartsWith ("@", StringComparison.Ordinal))
					return Named (s.Substring (1), t, at);
				if (s != null && s.StartsWith ("res:", StringComparison.Ordinal)) {
					Object o = Resources.Load (s.Substring (4), t);
					if ((object)o == null)
						Warn (at + ": no resource '" + s.Substring (4) + "' of type " + t.Name);
					return o;
				}
				Warn (at + ": " + tok.ToString (Formatting.None) + " is not \"@Name\" or \"res:Path\"");
				return null;
			}

			Object Named (string n, Type t, string at) {
				GameObject go;
				if (!names.TryGetValue (n, out go)) {
					go = null;
					foreach (GameObject live in Engine.liveObjects) {
						if (!live.isDestroyed && live.name == n) {
							go = live;
							break;
						}
					}
				}
				if ((object)go == null) {
					Warn (at + ": no object named '" + n + "'");
					return null;
				}
				if (t.IsInstanceOfType (go))
					return go;
				if (typeof (Component).IsAssignableFrom (t)) {
					Component c = go.GetComponent (t);
					if ((object)c == null)
						Warn (at + ": '" + n + "' has no " + t.Name);
					return c;
				}
				Warn (at + ": '" + n + "' is a GameObject, not a " + t.Name);
				return null;
			}
		}
	}

	/// <summary>Finds an engine-object class (component or asset) by its name or full name in the loaded
	/// assemblies, loading the program folder's assemblies the first time a name is not found.</summary>
	internal static class TypeFinder {
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type> ();
		static bool loadedFolder;

		internal static Type Find (string name) {
			if (string.IsNullOrEmpty (name))
				return null;
			Type t;
			if (cache.TryGetValue (name, out t))
				return t;
			t = Search (name);
			if (t == null && !loadedFolder) {
				loadedFolder = true;
				LoadFolder ();
				t = Search (name);
			}
			if (t != null)
				cache [name] = t;
			return t;
		}

		static bool IsFramework (string assemblyName) {
			return assemblyName.StartsWith ("System", StringComparison.Ordinal) || assemblyName.StartsWith ("Microsoft", StringComparison.Ordinal)
				|| assemblyName == "mscorlib" || assemblyName == "netstandard" || assemblyName.StartsWith ("Newtonsoft", StringComparison.Ordinal)
				|| assemblyName.StartsWith ("xunit", StringComparison.Ordinal);
		}

		static Type Search (string name) {
			Type byName = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies ()) {
				if (asm.IsDynamic || IsFramework (asm.GetName ().Name))
					continue;
				Type[] types;
				try {
					types = asm.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t == null || !typeof (Object).IsAssignableFrom (t))
						continue;
					if (t.FullName == name)
						return t;
					if (byName == null && t.Name == name)
						byName = t;
				}
			}
			return byName;
		}

		static void LoadFolder () {
			HashSet<string> loaded = new HashSet<string> ();
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies ())
				loaded.Add (asm.GetName ().Name);
			foreach (string file in Directory.GetFiles (AppContext.BaseDirectory, "*.dll")) {
				try {
					AssemblyName an = AssemblyName.GetAssemblyName (file);
					if (loaded.Contains (an.Name) || IsFramework (an.Name))
						continue;
					Assembly.Load (an);
				} catch (Exception) {
				}
			}
		}
	}
}
