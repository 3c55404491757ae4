// Stands in for Unity's GameObject: its components, tag, layer, active state and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component> ();
		internal bool m_Active = true;
		// In the running scene, not a prefab loaded as an asset.
		internal bool m_InScene;
		internal bool m_KeepOnLoad;
		Transform m_Transform;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when it is set to a tag
		/// that is not defined.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, including the -1 that NameToLayer gives for an unknown name;
		/// Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name) : this (name, true) { }

		internal GameObject (string name, bool inScene)
		{
			this.name = name;
			m_Transform = new Transform ();
			m_Transform.m_GameObject = this;
			m_Components.Add (m_Transform);
			if (inScene) Host.Spawn (this);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_InScene && m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			Host.ActivationChanged (this, was);
		}

		public bool CompareTag (string t) { return tag == t; }

		public Component GetComponent (Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType (c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }

		public T[] GetComponents<T> ()
		{
			var list = new List<T> ();
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) list.Add (t);
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> (bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all[0] : default (T);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			Collect (this, list, includeInactive);
			return list.ToArray ();
		}

		static void Collect<T> (GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy && go.m_InScene) return;
			list.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.m_Children.ToArray ())
				Collect (child.gameObject, list, includeInactive);
		}

		/// <summary>
		/// The walk upward ignores whether an object is active, while Unity returns only components
		/// on active objects.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T> ();
				if (c != null && !c.Equals (null)) return c;
			}
			return default (T);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (r.m_Type) == null && !r.m_Type.IsAbstract) AddComponent (r.m_Type);
			var c = (Component)Activator.CreateInstance (type, true);
			c.m_GameObject = this;
			m_Components.Add (c);
			Serializer.FillEmpty (c);
			if (activeInHierarchy) Host.Awaken (c);
			return c;
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (activeInHierarchy && !Host.Send (this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }

		public void BroadcastMessage (string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour> ())
				received |= Host.Call (b, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D> (); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
	}
}
