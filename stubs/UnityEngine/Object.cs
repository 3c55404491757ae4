// Stands in for Unity's Object: the base of every engine object, with Unity's null rule, Destroy,
// Instantiate and the object searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// This is a runtime hash code, which two live objects can share, unlike Unity's instance
		/// IDs, which are unique.
		/// </summary>
		public int GetInstanceID () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.m_Destroyed; }
		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		public override bool Equals (object other) { return other is Object o ? this == o : other == null && IsNull (this); }
		public override int GetHashCode () { return GetInstanceID (); }
		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		public static void Destroy (Object obj, float t = 0f)
		{
			if (obj) Host.QueueDestroy (obj, t);
		}

		public static void DestroyImmediate (Object obj)
		{
			if (obj) Host.DestroyNow (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child marks its whole root to be kept here, while Unity only warns about a child
			// and does not keep it.
			if (go) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object Instantiate (Object original) { return Copy (original, null, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Copy (original, position, rotation); }

		// A deep copy of the whole object; Awake runs once it stands where it was asked to.
		static Object Copy (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Serializer.Clone (go, map);
			copy.name = go.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			Host.Spawn (copy);
			return map[original];
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate ((Object)original); }

		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }

		public static Object FindObjectOfType (Type type)
		{
			foreach (Component c in Host.Components<Component> ())
				if (type.IsInstanceOfType (c)) return c;
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			var list = new List<T> ();
			foreach (Component c in Host.Components<Component> ())
				if (c is T t) list.Add (t);
			return list.ToArray ();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) { } }

	// AddComponent adds the required components first, as Unity does.
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent (Type requiredComponent) { m_Type = requiredComponent; }
	}
}
