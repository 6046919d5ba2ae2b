// Stand-in for the Unity engine (UnityEngine): Resources — assets loaded by path from Assets/Resources/:
// <path>.json holds a ScriptableObject (or other asset) {"type": ..., "fields": {...}} or a prefab in the
// scene's object form (a Texture2D file may give its "width" and "height": a blank texture of that size);
// <path>.png, when there is no <path>.json, is a texture with the image's pixels.
// Art that the folder lacks (a texture, sound, material, shader, mixer group, animation clip or model) comes
// back as a blank placeholder named after the path's last part. Each asset is loaded once and the same
// object is returned after.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine.Audio;

namespace UnityEngine {

	/// <summary>Loads assets from Assets/Resources.</summary>
	public class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object> ();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object> ();

		public static T Load<T> (string path) where T : Object {
			return Load (path, typeof (T)) as T;
		}

		/// <summary>The asset at path if it is of that type (a prefab's component of that type), else null;
		/// a blank placeholder when the file is absent and the type is art.</summary>
		public static Object Load (string path, Type systemTypeInstance) {
			Object asset = LoadFile (Key (path));
			if ((object)asset != null)
				return Fit (asset, systemTypeInstance);
			return Placeholder (Key (path), systemTypeInstance);
		}

		/// <summary>Every asset of that type in the folder and its subfolders, by file path (ordinal order).</summary>
		public static T[] LoadAll<T> (string path) where T : Object {
			List<T> found = new List<T> ();
			string root = Path.Combine (Engine.AssetsPath, "Resources");
			string dir = Path.Combine (root, Key (path));
			if (!Directory.Exists (dir))
				return found.ToArray ();
			List<string> keys = new List<string> ();
			foreach (string file in Directory.GetFiles (dir, "*.json", SearchOption.AllDirectories)) {
				string rel = Path.GetRelativePath (root, file).Replace ('\\', '/');
				keys.Add (rel.Substring (0, rel.Length - ".json".Length));
			}
			keys.Sort (StringComparer.Ordinal);
			foreach (string key in keys) {
				T asset = Fit (LoadFile (key), typeof (T)) as T;
				if ((object)asset != null)
					found.Add (asset);
			}
			return found.ToArray ();
		}

		/// <summary>Nothing to free: the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets () {
			AsyncOperation op = new AsyncOperation ();
			op.done = true;
			return op;
		}

		internal static void ClearCache () {
			loaded.Clear ();
			placeholders.Clear ();
		}

		static string Key (string path) {
			return path.Replace ('\\', '/').Trim ('/');
		}

		static Object Fit (Object asset, Type type) {
			if ((object)asset == null)
				return null;
			if (type.IsInstanceOfType (asset))
				return asset;
			GameObject go = asset as GameObject;
			if ((object)go != null && typeof (Component).IsAssignableFrom (type))
				return go.GetComponent (type);
			return null;
		}

		static Object LoadFile (string key) {
			Object asset;
			if (loaded.TryGetValue (key, out asset))
				return asset;
			string file = Path.Combine (Engine.AssetsPath, "Resources", key + ".json");
			string image = Path.Combine (Engine.AssetsPath, "Resources", key + ".png");
			if (!File.Exists (file) && File.Exists (image)) {
				Texture2D texture = new Texture2D (2, 2, TextureFormat.ARGB32, false);
				if (!texture.LoadImage (File.ReadAllBytes (image)))
					return null;
				texture.name = key.Substring (key.LastIndexOf ('/') + 1);
				loaded [key] = texture;
				return texture;
			}
			if (!File.Exists (file))
				return null;
			JObject json = JObject.Parse (File.ReadAllText (file));
			return SceneLoader.BuildResource (key, json, o => loaded [key] = o);
		}

		/// <summary>A new asset of that type for the loader: a blank 4x4 texture for textures.</summary>
		internal static Object CreateAsset (Type t) {
			if (t == typeof (Texture) || t == typeof (Texture2D))
				return new Texture2D (4, 4, TextureFormat.ARGB32, false);
			if (typeof (ScriptableObject).IsAssignableFrom (t))
				return ScriptableObject.Create (t);
			return (Object)Activator.CreateInstance (t, true);
		}

		static Object Placeholder (string key, Type type) {
			string kind;
			if (type == typeof (Texture) || type == typeof (Texture2D))
				kind = "Texture2D";
			else if (type == typeof (AudioClip) || type == typeof (Material) || type == typeof (Shader) || type == typeof (AnimationClip)
				|| type == typeof (AudioMixer) || type == typeof (AudioMixerGroup) || type == typeof (GameObject))
				kind = type.Name;
			else
				return null;
			Object o;
			if (placeholders.TryGetValue (kind + "|" + key, out o))
				return o;
			string shortName = key.Substring (key.LastIndexOf ('/') + 1);
			if (kind == "GameObject") {
				// A model: a template object with a renderer, like an imported mesh.
				GameObject model = new GameObject (shortName, false);
				Engine.CreateComponent (typeof (Renderer), model);
				o = model;
			} else if (kind == "AudioMixerGroup") {
				// Groups of one folder share the mixer named after the folder.
				AudioMixerGroup group = new AudioMixerGroup ();
				int slash = key.LastIndexOf ('/');
				group.mixer = (AudioMixer)Load (slash < 0 ? "AudioMixer" : key.Substring (0, slash), typeof (AudioMixer));
				o = group;
			} else {
				o = CreateAsset (type == typeof (Texture) ? typeof (Texture2D) : type);
			}
			o.name = shortName;
			placeholders [kind + "|" + key] = o;
			return o;
		}
	}
}
