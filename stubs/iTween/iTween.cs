// Stands in for the iTween plugin: one iTween component per running tween on the moved object
// (move, rotate, fade or value), and iTweenPath's named node lists.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo }

	enum Kind { Move, Rotate, Fade, Value }

	Kind m_Kind;
	Hashtable m_Args;
	EaseType m_Ease = EaseType.easeOutExpo;
	float m_Time, m_Delay, m_Elapsed;
	bool m_Started;
	List<Vector3> m_Points;
	float m_Length;
	Quaternion m_FromRot, m_ToRot;
	float m_From, m_To;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable hash = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Vector3 position, float time) { MoveTo (target, Hash ("position", position, "time", time)); }

	/// <summary>Keys: position or path, time or speed, easetype, delay, oncomplete.</summary>
	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, Kind.Move, args); }

	/// <summary>Keys: from, to, time, easetype, onupdate (given the value every frame).</summary>
	public static void ValueTo (GameObject target, Hashtable args) { Launch (target, Kind.Value, args); }

	public static void RotateTo (GameObject target, Vector3 rotation, float time) { Launch (target, Kind.Rotate, Hash ("rotation", rotation, "time", time)); }

	/// <summary>Keys: alpha, time, delay, easetype.</summary>
	public static void FadeTo (GameObject target, Hashtable args) { Launch (target, Kind.Fade, args); }

	public static void Stop (GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween> ()) t.End ();
	}

	public static void Pause (GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween> ()) t.enabled = false;
	}

	public static void Resume (GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween> ()) t.enabled = true;
	}

	// A new tween replaces the running one of its kind (and of the same onupdate).
	static void Launch (GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween> ())
			if (old.m_Kind == kind && Equals (old.m_Args["onupdate"], args["onupdate"])) old.End ();
		iTween t = target.AddComponent<iTween> ();
		t.m_Kind = kind;
		t.m_Args = args;
		t.m_Time = Number (args, "time", 1f);
		t.m_Delay = Number (args, "delay", 0f);
		if (args["easetype"] is EaseType) t.m_Ease = (EaseType)args["easetype"];
	}

	static float Number (Hashtable args, string key, float fallback) { return args.Contains (key) ? System.Convert.ToSingle (args[key]) : fallback; }

	void End ()
	{
		enabled = false;
		Destroy (this);
	}

	void Update ()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay) return;
		if (!m_Started) Begin ();
		// Within a hair of the end counts as the end, so float sums of deltaTime finish on time.
		float p = m_Time > 0f ? (m_Elapsed - m_Delay) / m_Time : 1f;
		if (p > 0.9999f) p = 1f;
		Apply (m_Ease == EaseType.linear || p == 1f ? p : 1f - Mathf.Pow (2f, -10f * p));
		if (p < 1f) return;
		End ();
		string done = m_Args["oncomplete"] as string;
		if (done != null) SendMessage (done, SendMessageOptions.DontRequireReceiver);
	}

	// The start values are taken when the delay is over.
	void Begin ()
	{
		m_Started = true;
		if (m_Kind == Kind.Move)
		{
			m_Points = new List<Vector3> { transform.position };
			if (m_Args["path"] is Vector3[]) m_Points.AddRange ((Vector3[])m_Args["path"]);
			else if (m_Args.Contains ("position")) m_Points.Add ((Vector3)m_Args["position"]);
			for (int i = 1; i < m_Points.Count; i++) m_Length += Vector3.Distance (m_Points[i - 1], m_Points[i]);
			if (m_Args.Contains ("speed")) m_Time = m_Length / Number (m_Args, "speed", 1f);
		}
		else if (m_Kind == Kind.Rotate)
		{
			m_FromRot = transform.rotation;
			m_ToRot = Quaternion.Euler ((Vector3)m_Args["rotation"]);
		}
		else if (m_Kind == Kind.Fade)
		{
			m_From = Tint.Get (gameObject).a;
			m_To = Number (m_Args, "alpha", 0f);
		}
		else
		{
			m_From = Number (m_Args, "from", 0f);
			m_To = Number (m_Args, "to", 0f);
		}
	}

	void Apply (float e)
	{
		if (m_Kind == Kind.Move) transform.position = PointAt (e * m_Length);
		else if (m_Kind == Kind.Rotate) transform.rotation = Quaternion.Slerp (m_FromRot, m_ToRot, e);
		else if (m_Kind == Kind.Fade) Tint.SetAlpha (gameObject, Mathf.Lerp (m_From, m_To, e));
		else SendMessage ((string)m_Args["onupdate"], Mathf.Lerp (m_From, m_To, e), SendMessageOptions.DontRequireReceiver);
	}

	// The point at that distance along the polyline.
	Vector3 PointAt (float d)
	{
		for (int i = 1; i < m_Points.Count; i++)
		{
			float l = Vector3.Distance (m_Points[i - 1], m_Points[i]);
			if (d <= l || i == m_Points.Count - 1) return l > 0f ? Vector3.Lerp (m_Points[i - 1], m_Points[i], d / l) : m_Points[i];
			d -= l;
		}
		return m_Points[0];
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName;
	public List<Vector3> nodes = new List<Vector3> ();

	static List<iTweenPath> s_Active = new List<iTweenPath> ();

	static iTweenPath () { Host.OnReset += s_Active.Clear; }

	void OnEnable () { s_Active.Add (this); }

	void OnDisable () { s_Active.Remove (this); }

	/// <summary>The nodes of the active path of that name, or null.</summary>
	public static Vector3[] GetPath (string name)
	{
		foreach (iTweenPath p in s_Active)
			if (p.pathName == name) return p.nodes.ToArray ();
		return null;
	}
}
