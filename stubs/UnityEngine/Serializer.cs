// Stand-in for the Unity engine (UnityEngine): the rules of Unity's serializer, used by Instantiate and by
// the scene and resource loaders. A script's serialized fields are its public and [SerializeField] instance
// fields (not static, readonly, const or [NonSerialized]) of a serializable type: primitives, enums, strings,
// engine objects (kept as references), the engine's structs and serializable classes (Vector3, Rect, GUIStyle,
// AnimationCurve), [Serializable] classes and structs of the game, and one-dimensional arrays and List<T> of
// those (not nested).
// Like Unity, a serialized string is never null (""), an array or list never null (empty), and a
// [Serializable] class field never null (a new instance), up to 10 levels deep. A field that is not
// serialized keeps the value that the new object's constructor gives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	internal static class Serializer {
		const int MaxDepth = 10;
		static readonly Assembly stubs = typeof (Object).Assembly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>> ();
		static readonly MethodInfo memberwiseClone = typeof (object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool IsEngineBase (Type t) {
			return t == typeof (Object) || t == typeof (Component) || t == typeof (Behaviour) || t == typeof (MonoBehaviour)
				|| t == typeof (ScriptableObject) || t == typeof (GameObject) || t == typeof (Transform);
		}

		/// <summary>The fields a copy carries: for the game's types the serialized fields; for the stand-in's
		/// own engine types (AudioSource, Light, GUISkin…) all their state but [NonSerialized] runtime state.</summary>
		internal static List<FieldInfo> Fields (Type t) {
			List<FieldInfo> list;
			if (fieldCache.TryGetValue (t, out list))
				return list;
			list = new List<FieldInfo> ();
			for (Type c = t; c != null && c != typeof (object) && c != typeof (ValueType) && !IsEngineBase (c); c = c.BaseType) {
				foreach (FieldInfo f in c.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined (typeof (NonSerializedAttribute), false))
						continue;
					if (c.Assembly == stubs)
						list.Add (f);
					else if ((f.IsPublic || f.IsDefined (typeof (SerializeField), false)) && IsSerializable (f.FieldType))
						list.Add (f);
				}
			}
			fieldCache [t] = list;
			return list;
		}

		internal static bool IsSerializable (Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof (string))
				return true;
			if (typeof (Object).IsAssignableFrom (t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank () == 1 && IsElement (t.GetElementType ());
			if (IsList (t))
				return IsElement (t.GetGenericArguments () [0]);
			if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof (Delegate).IsAssignableFrom (t))
				return false;
			if (t.Assembly == stubs)
				return t.IsValueType || t == typeof (GUIStyle) || t.IsDefined (typeof (SerializableAttribute), false);
			if (t.IsGenericType || t.Assembly == typeof (object).Assembly)
				return false;
			string ns = t.Namespace ?? "";
			if (ns == "System" || ns.StartsWith ("System.", StringComparison.Ordinal))
				return false;
			return t.IsDefined (typeof (SerializableAttribute), false);
		}

		static bool IsElement (Type e) {
			return !e.IsArray && !IsList (e) && IsSerializable (e);
		}

		internal static bool IsList (Type t) {
			return t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>);
		}

		static object Remap (object v, Dictionary<object, object> map) {
			object r;
			if (v != null && map != null && map.TryGetValue (v, out r))
				return r;
			return v;
		}

		/// <summary>A serialized copy of v as a value of the field type t.</summary>
		internal static object CopySerialized (object v, Type t, Dictionary<object, object> map, int depth) {
			if (t.IsPrimitive || t.IsEnum)
				return v;
			if (t == typeof (string))
				return v ?? "";
			if (typeof (Object).IsAssignableFrom (t))
				return Remap (v, map);
			if (t.IsArray) {
				Type et = t.GetElementType ();
				Array src = (Array)v;
				Array a = Array.CreateInstance (et, src == null ? 0 : src.Length);
				for (int i = 0; i < a.Length; i++)
					a.SetValue (CopySerialized (src.GetValue (i), et, map, depth), i);
				return a;
			}
			if (IsList (t)) {
				Type et = t.GetGenericArguments () [0];
				IList l = (IList)Activator.CreateInstance (t);
				if (v != null) {
					foreach (object item in (IList)v)
						l.Add (CopySerialized (item, et, map, depth));
				}
				return l;
			}
			if (t.Assembly == stubs) {
				if (t.IsValueType)
					return v;
				if (v == null)
					return TryCreate (t);
				return memberwiseClone.Invoke (v, null);
			}
			if (!t.IsValueType && depth >= MaxDepth)
				return null;
			object dst = Create (t);
			object from = v ?? dst;
			foreach (FieldInfo f in Fields (t))
				f.SetValue (dst, CopySerialized (f.GetValue (from), f.FieldType, map, depth + 1));
			return dst;
		}

		/// <summary>A stand-in type's state: references into the copied hierarchy re-pointed, arrays copied.</summary>
		static object CopyStandIn (object v, Dictionary<object, object> map) {
			if (v == null)
				return null;
			if (v is Object)
				return Remap (v, map);
			Array arr = v as Array;
			if (arr != null) {
				Array a = (Array)arr.Clone ();
				for (int i = 0; i < a.Length; i++) {
					object e = a.GetValue (i);
					if (e is Object)
						a.SetValue (Remap (e, map), i);
				}
				return a;
			}
			return v;
		}

		/// <summary>Copies what Instantiate carries from one component to its copy.</summary>
		internal static void CopyComponent (Component src, Component dst, Dictionary<object, object> map) {
			CopyFields (src, dst, map);
		}

		static void CopyFields (object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields (src.GetType ())) {
				object v = f.GetValue (src);
				if (f.DeclaringType.Assembly == stubs)
					f.SetValue (dst, CopyStandIn (v, map));
				else
					f.SetValue (dst, CopySerialized (v, f.FieldType, map, 0));
			}
		}

		/// <summary>Gives a freshly built object what Unity's deserializer would: no null string, array, list or
		/// [Serializable] class in its serialized fields.</summary>
		internal static void Normalize (object target) {
			foreach (FieldInfo f in Fields (target.GetType ())) {
				if (f.DeclaringType.Assembly != stubs)
					f.SetValue (target, CopySerialized (f.GetValue (target), f.FieldType, null, 0));
			}
		}

		/// <summary>Instantiate of an asset: a ScriptableObject is made anew and its serialized fields copied
		/// (then Awake and OnEnable, like Unity); another asset is copied field by field.</summary>
		internal static Object CloneAsset (Object original) {
			ScriptableObject so = original as ScriptableObject;
			Object copy;
			if ((object)so != null) {
				ScriptableObject c = ScriptableObject.Create (original.GetType ());
				CopyFields (original, c, null);
				copy = c;
			} else {
				copy = (Object)memberwiseClone.Invoke (original, null);
				copy.isDestroyed = false;
			}
			copy.name = original.name + "(Clone)";
			if ((object)so != null)
				ScriptableObject.Wake ((ScriptableObject)copy);
			return copy;
		}

		/// <summary>A new instance by its parameterless constructor (private too), else uninitialized.</summary>
		internal static object Create (Type t) {
			if (t.IsValueType || t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance (t, true);
			return RuntimeHelpers.GetUninitializedObject (t);
		}

		static object TryCreate (Type t) {
			try {
				return Create (t);
			} catch (Exception) {
				return null;
			}
		}
	}
}
