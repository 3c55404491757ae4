// Stands in for Unity's Resources and AssetBundle. A prefab is a plain JSON file (Resources/<path>.json
// beside the program, or <name>.json in a bundle folder): its objects, tags, layers, active flags,
// local positions, components and their field values. A field that holds a GameObject or Component
// names an object by its path in the prefab ("." is the root), or another prefab as "res:<path>".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object> ();

		public static Object Load (string path) { return Load (path, typeof (Object)); }
		public static T Load<T> (string path) where T : Object { return Load (path, typeof (T)) as T; }

		// A missing path gives null, as in Unity.
		public static Object Load (string path, Type systemTypeInstance)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".json");
			// Only GameObject prefabs load here. Any other requested type gives null, where Unity
			// also loads textures, audio and other assets.
			if (!systemTypeInstance.IsAssignableFrom (typeof (GameObject)) || !File.Exists (file)) return null;
			if (!s_Loaded.TryGetValue (file, out Object asset)) s_Loaded[file] = asset = Prefab.Read (file);
			return asset;
		}

		/// <summary>
		/// Frees nothing and is done at once, where Unity unloads unused assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets () { return new AsyncOperation { m_Done = true }; }

		internal static void Reset () { s_Loaded.Clear (); }
	}

	public sealed class AssetBundle : Object
	{
		string m_Folder;

		public static AssetBundle LoadFromFile (string path)
		{
			return Directory.Exists (path) ? new AssetBundle { m_Folder = path, name = Path.GetFileName (path) } : null;
		}

		public Object LoadAsset (string name)
		{
			string file = Path.Combine (m_Folder, name + ".json");
			return File.Exists (file) ? Prefab.Read (file) : null;
		}

		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed. With true, Unity also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload (bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	internal static class Prefab
	{
		internal static GameObject Read (string file)
		{
			using (JsonDocument doc = JsonDocument.Parse (File.ReadAllText (file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
			{
				var fields = new List<Action> ();
				GameObject root = Build (doc.RootElement, null, fields);
				foreach (Action bind in fields) bind ();
				return root;
			}
		}

		// Builds the objects and their components first; the field values are bound once every path exists.
		static GameObject Build (JsonElement e, GameObject root, List<Action> fields)
		{
			var go = new GameObject (Text (e, "name", "GameObject"), false) { tag = Text (e, "tag", "Untagged") };
			root = root ?? go;
			if (e.TryGetProperty ("active", out JsonElement v)) go.m_Active = v.GetBoolean ();
			if (e.TryGetProperty ("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32 () : LayerMask.NameToLayer (v.GetString ());
			if (e.TryGetProperty ("position", out v)) go.transform.localPosition = (Vector3)Value (v, typeof (Vector3), root);
			if (e.TryGetProperty ("scale", out v)) go.transform.localScale = (Vector3)Value (v, typeof (Vector3), root);
			if (e.TryGetProperty ("components", out v))
				foreach (JsonProperty p in v.EnumerateObject ())
				{
					Component c = go.GetComponent (FindType (p.Name)) ?? go.AddComponent (FindType (p.Name));
					JsonElement values = p.Value.Clone ();
					GameObject r = root;
					fields.Add (() => { foreach (JsonProperty f in values.EnumerateObject ()) Set (c, f.Name, f.Value, r); });
				}
			if (e.TryGetProperty ("children", out v))
				foreach (JsonElement child in v.EnumerateArray ())
					Build (child, root, fields).transform.SetParent (go.transform, false);
			return go;
		}

		static string Text (JsonElement e, string key, string fallback)
		{
			return e.TryGetProperty (key, out JsonElement v) ? v.GetString () : fallback;
		}

		static Type FindType (string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies ())
			{
				Type t = a.GetType (name) ?? a.GetType ("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new ArgumentException ("Unknown component type " + name);
		}

		static void Set (object target, string name, JsonElement value, GameObject root)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType (); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField (name, all | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue (target, Value (value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty (name, all | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue (target, Value (value, p.PropertyType, root)); return; }
			}
			throw new ArgumentException ("No field " + name + " on " + target.GetType ().Name);
		}

		static object Value (JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (typeof (Object).IsAssignableFrom (t))
			{
				string path = v.GetString ();
				GameObject go = path.StartsWith ("res:") ? Resources.Load<GameObject> (path.Substring (4)) : root.transform.Find (path)?.gameObject;
				return t == typeof (GameObject) || t == typeof (Object) || go == null ? go : go.GetComponent (t);
			}
			if (t.IsArray || Serializer.IsList (t))
			{
				Type item = t.IsArray ? t.GetElementType () : t.GetGenericArguments ()[0];
				var list = new List<object> ();
				foreach (JsonElement x in v.EnumerateArray ()) list.Add (Value (x, item, root));
				if (!t.IsArray) { var l = (IList)Activator.CreateInstance (t); list.ForEach (x => l.Add (x)); return l; }
				Array a = Array.CreateInstance (item, list.Count);
				for (int i = 0; i < list.Count; i++) a.SetValue (list[i], i);
				return a;
			}
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse (t, v.GetString ()) : Enum.ToObject (t, v.GetInt32 ());
			if (t == typeof (string)) return v.GetString ();
			if (t == typeof (bool)) return v.GetBoolean ();
			if (t == typeof (int)) return v.GetInt32 ();
			if (t == typeof (float)) return v.GetSingle ();
			if (t == typeof (Vector2) || t == typeof (Vector3) || t == typeof (Color))
			{
				float[] n = new float[4];
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray ()) n[i++] = x.GetSingle ();
				if (t == typeof (Color)) return new Color (n[0], n[1], n[2], i > 3 ? n[3] : 1f);
				return t == typeof (Vector2) ? (object)new Vector2 (n[0], n[1]) : new Vector3 (n[0], n[1], n[2]);
			}
			throw new ArgumentException ("Cannot read a " + t.Name + " from " + v);
		}
	}
}
