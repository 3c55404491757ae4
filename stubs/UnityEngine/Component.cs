// Stands in for Unity's Component, Behaviour and MonoBehaviour, with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag (string t) { return m_GameObject.tag == t; }
		public Component GetComponent (Type type) { return m_GameObject.GetComponent (type); }
		public T GetComponent<T> () { return m_GameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () { return m_GameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return m_GameObject.GetComponentInParent<T> (); }

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage (methodName, value, options); }
		public void SendMessage (string methodName, SendMessageOptions options) { m_GameObject.SendMessage (methodName, null, options); }
		public void BroadcastMessage (string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage (methodName, parameter, options); }

		public Rigidbody2D rigidbody2D { get { return m_GameObject.rigidbody2D; } }
		public Collider2D collider2D { get { return m_GameObject.collider2D; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }

		// The engine's own per-frame work for built-in components (animators, audio).
		internal virtual void EngineUpdate () { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Awoken && gameObject.activeInHierarchy) Host.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine) { return Host.StartCoroutine (this, routine); }
		public void StopAllCoroutines () { Host.StopCoroutines (this); }
		/// <summary>
		/// Invoke runs as a coroutine owned by this behaviour, just as StartCoroutine does. In
		/// Unity, Invoke is kept apart from coroutines and is cancelled with CancelInvoke, which
		/// this stub lacks.
		/// </summary>
		public void Invoke (string methodName, float time) { Host.StartCoroutine (this, Host.Invoke (this, methodName, time)); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator> ();
		internal object m_Wait;
		internal double m_WaitUntil;
		internal int m_WaitFrame;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds (float seconds) { m_Seconds = seconds; }
	}

	// Scene loads and asset unloads; done is set by the host.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress here is only 0 or 1, unlike Unity, where it rises while the load runs.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
	}
}
