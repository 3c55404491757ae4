// Stands in for Unity's serializer: which fields a copy keeps, how Instantiate deep-copies a
// hierarchy (pointing inner references at the copies), and the empty values it gives null fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Scripts keep their public and [SerializeField] fields; the engine's own components keep all
		// their state but the hierarchy links.
		internal static IEnumerable<FieldInfo> SavedFields (Type type)
		{
			bool script = typeof (MonoBehaviour).IsAssignableFrom (type) || !typeof (Object).IsAssignableFrom (type);
			for (Type t = type; t != null && t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component) && t != typeof (Object) && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Fields))
				{
					if (f.IsDefined (typeof (NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly || typeof (Delegate).IsAssignableFrom (f.FieldType)) continue;
					if (script && !(f.IsPublic || f.IsDefined (typeof (SerializeField), false))) continue;
					if (script && !Serializable (f.FieldType)) continue;
					yield return f;
				}
		}

		static bool Serializable (Type t)
		{
			if (t.IsArray) return Serializable (t.GetElementType ());
			if (IsList (t)) return Serializable (t.GetGenericArguments ()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t)
				|| (t.Namespace == "UnityEngine" && t.IsValueType) || t.IsDefined (typeof (SerializableAttribute), false);
		}

		internal static bool IsList (Type t) { return t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>); }

		internal static GameObject Clone (GameObject src, Dictionary<Object, Object> map)
		{
			GameObject copy = CloneTree (src, map);
			foreach (var pair in new List<KeyValuePair<Object, Object>> (map))
				if (pair.Key is Component c && !(c is Transform))
				{
					foreach (FieldInfo f in SavedFields (c.GetType ()))
						f.SetValue (pair.Value, Copy (f.GetValue (c), map));
					FillEmpty ((Component)pair.Value);
				}
			return copy;
		}

		static GameObject CloneTree (GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject (src.name, false) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance (c.GetType (), true);
				n.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				go.m_Components.Add (n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children)
				CloneTree (child.gameObject, map).transform.SetParent (go.transform, false);
			return go;
		}

		static object Copy (object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue (o, out Object m) ? m : o;
			Type t = value.GetType ();
			if (value is Array a)
			{
				Array n = Array.CreateInstance (t.GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue (Copy (a.GetValue (i), map), i);
				return n;
			}
			if (IsList (t))
			{
				var n = (IList)Activator.CreateInstance (t);
				foreach (object item in (IList)value) n.Add (Copy (item, map));
				return n;
			}
			if (t.IsClass && t != typeof (string))
			{
				object n = Activator.CreateInstance (t, true);
				foreach (FieldInfo f in SavedFields (t)) f.SetValue (n, Copy (f.GetValue (value), map));
				return n;
			}
			// Structs come back as they are, so a struct's private fields without [SerializeField]
			// survive the copy, where Unity's Instantiate leaves them at their defaults.
			return value;
		}

		// Null arrays, lists, strings and serializable classes become empty ones.
		internal static void FillEmpty (object target, int depth = 0)
		{
			if (!(target is MonoBehaviour) && target is Object || depth > 7) return;
			foreach (FieldInfo f in SavedFields (target.GetType ()))
			{
				if (f.GetValue (target) != null) continue;
				Type t = f.FieldType;
				object empty = t == typeof (string) ? string.Empty
					: t.IsArray ? Array.CreateInstance (t.GetElementType (), 0)
					: IsList (t) ? Activator.CreateInstance (t)
					: t.IsClass && !typeof (Object).IsAssignableFrom (t) && t.GetConstructor (Type.EmptyTypes) != null ? Activator.CreateInstance (t)
					: null;
				if (empty == null) continue;
				f.SetValue (target, empty);
				if (!(empty is string || empty is IEnumerable)) FillEmpty (empty, depth + 1);
			}
		}
	}
}
