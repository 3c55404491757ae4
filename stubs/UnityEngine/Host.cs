// The engine stand-in's own host entry (not Unity API): the world of scene objects, the frame loop
// that sends the engine's messages, coroutines, deferred destroys, and a reset between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> s_Roots = new List<GameObject> ();
		static List<Coroutine> s_Coroutines = new List<Coroutine> ();
		static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>> ();
		static Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]> ();
		internal static int s_Frame;

		public static event Action OnReset;

		/// <summary>
		/// One frame: Start, FixedUpdate and the physics step, Update, coroutines, LateUpdate, then
		/// the destroys and scene loads that fell due.
		/// </summary>
		public static void Frame ()
		{
			s_Frame++;
			Time.time = (float)(s_Frame * (double)Time.fixedDeltaTime);
			Time.deltaTime = Time.fixedDeltaTime;
			Broadcast ("FixedUpdate");
			foreach (Rigidbody2D body in Components<Rigidbody2D> ()) body.Step (Time.fixedDeltaTime);
			Broadcast ("Update");
			foreach (Component c in Components<Component> ()) c.EngineUpdate ();
			RunCoroutines ();
			Broadcast ("LateUpdate");
			foreach (var d in s_Destroys.ToArray ())
				if (d.Value <= Time.time + 1e-4)
				{
					s_Destroys.Remove (d);
					DestroyNow (d.Key);
				}
			SceneManagement.SceneManager.LoadPending ();
		}

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Run (float seconds)
		{
			int frames = (int)Math.Ceiling (seconds / Time.fixedDeltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Frame ();
		}

		/// <summary>Ends the whole world: every object is gone, time is 0, settings are back.</summary>
		public static void Reset ()
		{
			foreach (Transform t in Components<Transform> (true))
				foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = t.gameObject.m_Destroyed = true;
			s_Roots.Clear ();
			s_Coroutines.Clear ();
			s_Destroys.Clear ();
			s_Frame = 0;
			Time.time = 0f;
			Application.Reset ();
			Physics2D.Reset ();
			PlayerPrefs.Reset ();
			Resources.Reset ();
			WWW.Reset ();
			SceneManagement.SceneManager.Reset ();
			OnReset?.Invoke ();
		}

		/// <summary>The renderer comes into or leaves a camera's view.</summary>
		public static void SetVisible (Renderer r, bool visible)
		{
			if (r.m_Visible == visible) return;
			r.m_Visible = visible;
			r.gameObject.SendMessage (visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Holds or lets go of a key.</summary>
		public static void SetKey (KeyCode key, bool held)
		{
			// A key taken goes down in the next frame.
			if (held) Input.s_Keys.TryAdd (key, s_Frame + 1);
			else Input.s_Keys.Remove (key);
		}

		// The components of the scene's active objects, in hierarchy order.
		internal static List<T> Components<T> (bool all = false)
		{
			var list = new List<T> ();
			foreach (GameObject root in s_Roots.ToArray ()) list.AddRange (root.GetComponentsInChildren<T> (all));
			return list;
		}

		static void Broadcast (string message)
		{
			foreach (MonoBehaviour b in Components<MonoBehaviour> ())
			{
				if (!b.enabled || b.m_Destroyed || !b.gameObject.activeInHierarchy) continue;
				if (!b.m_Started)
				{
					b.m_Started = true;
					Call (b, "Start", null);
					if (b.m_Destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				}
				Call (b, message, null);
			}
		}

		// Puts a new object tree into the scene; its behaviours wake.
		internal static void Spawn (GameObject go)
		{
			SetInScene (go);
			if (go.transform.parent == null && !s_Roots.Contains (go)) s_Roots.Add (go);
			ActivationChanged (go, false);
		}

		static void SetInScene (GameObject go)
		{
			go.m_InScene = true;
			foreach (Transform child in go.transform.m_Children) SetInScene (child.gameObject);
		}

		internal static void ActivationChanged (GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (Component c in go.GetComponentsInChildren<Component> (true))
			{
				if (!(c is Behaviour b) || b.gameObject.activeInHierarchy != now) continue;
				if (now) Awaken (b);
				else
				{
					if (b is MonoBehaviour m) StopCoroutines (m);
					if (b.enabled && b.m_Awoken) Call (b, "OnDisable", null);
				}
			}
		}

		internal static void Awaken (Component c)
		{
			if (!(c is Behaviour b)) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call (b, "Awake", null);
			}
			if (b.enabled && !b.m_Destroyed) Call (b, "OnEnable", null);
		}

		internal static void EnabledChanged (Behaviour b)
		{
			Call (b, b.enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void QueueDestroy (Object obj, float t)
		{
			s_Destroys.Add (new KeyValuePair<Object, double> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				bool was = go.activeInHierarchy;
				Transform[] tree = go.GetComponentsInChildren<Transform> (true);
				foreach (Component c in go.GetComponentsInChildren<Component> (true))
					DestroyComponent (c, was);
				foreach (Transform t in tree) t.gameObject.m_Destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove (go.transform);
				s_Roots.Remove (go);
			}
			else if (obj is Component c)
			{
				DestroyComponent (c, c.gameObject.activeInHierarchy);
				c.gameObject.m_Components.Remove (c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent (Component c, bool active)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour m)
			{
				StopCoroutines (m);
				if (active && m.enabled && m.m_Awoken) Call (m, "OnDisable", null);
				if (m.m_Awoken) Call (m, "OnDestroy", null);
			}
			c.m_Destroyed = true;
		}

		/// <summary>
		/// Calls a message on one behaviour by name, as Unity does: private and inherited methods,
		/// with 0 or 1 argument; an IEnumerator result runs as a coroutine; an exception is logged.
		/// </summary>
		internal static bool Call (Behaviour b, string name, object arg)
		{
			if (!(b is MonoBehaviour m) || b.m_Destroyed) return false;
			MethodInfo method = Find (b.GetType (), name, arg);
			if (method == null) return false;
			try
			{
				int count = method.GetParameters ().Length;
				object result = method.Invoke (b, count == 0 ? null : new[] { arg ?? Default (method.GetParameters ()[0].ParameterType) });
				if (result is IEnumerator routine) StartCoroutine (m, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException (e.InnerException);
			}
			return true;
		}

		static object Default (Type t) { return t.IsValueType ? Activator.CreateInstance (t) : null; }

		static MethodInfo Find (Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name;
			if (!s_Methods.TryGetValue (key, out MethodInfo[] found))
			{
				var list = new List<MethodInfo> ();
				for (Type t = type; t != typeof (MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters ().Length <= 1 && !mi.IsAbstract) list.Add (mi);
				s_Methods[key] = found = list.ToArray ();
			}
			foreach (MethodInfo mi in found)
			{
				ParameterInfo[] ps = mi.GetParameters ();
				if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType (arg)) return mi;
			}
			return found.Length > 0 ? found[0] : null;
		}

		// Sends a message to every behaviour on the object; true when one had the method.
		internal static bool Send (GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour> ())
				received |= Call (b, name, arg);
			return received;
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push (routine);
			s_Coroutines.Add (c);
			Step (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)owner) c.m_Done = true;
		}

		internal static IEnumerator Invoke (MonoBehaviour owner, string name, float time)
		{
			yield return new WaitForSeconds (time);
			Call (owner, name, null);
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine c in s_Coroutines.ToArray ())
			{
				if (!c.m_Done && (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)) c.m_Done = true;
				if (c.m_Done) { s_Coroutines.Remove (c); continue; }
				if (c.m_Wait is WWW www) www.Wait ();
				bool ready = c.m_Wait is Coroutine inner ? inner.m_Done
					: c.m_Wait is AsyncOperation op ? op.isDone
					: c.m_Wait is WWW w ? w.isDone
					: c.m_Wait is WaitForSeconds ? Time.time >= c.m_WaitUntil - 1e-4
					: s_Frame > c.m_WaitFrame;
				if (ready) Step (c);
			}
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step (Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek ();
				bool more;
				try { more = top.MoveNext (); }
				catch (Exception e)
				{
					Debug.LogException (e);
					c.m_Done = true;
					return;
				}
				if (!more)
				{
					c.m_Stack.Pop ();
					if (c.m_Stack.Count == 0) c.m_Done = true;
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator nested)
				{
					c.m_Stack.Push (nested);
					continue;
				}
				c.m_Wait = wait;
				c.m_WaitFrame = s_Frame;
				if (wait is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}
	}
}
