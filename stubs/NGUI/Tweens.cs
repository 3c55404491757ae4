// Stands in for NGUI's UITweener and its TweenAlpha, TweenScale, TweenPosition and TweenRotation:
// a factor from 0 to 1 moved by Time.deltaTime each Update, eased, played once, looped or ping-ponged.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method;
	public Style style;
	public float duration = 1f;
	public float delay;
	public float tweenFactor;

	float m_Dir = 1f;
	float m_Waited;

	void Update ()
	{
		float dt = Time.deltaTime;
		if (m_Waited < delay) { m_Waited += dt; return; }
		float f = tweenFactor + (duration > 0f ? m_Dir * dt / duration : m_Dir);
		if (style == Style.Loop) f -= Mathf.Floor (f);
		else if (style == Style.PingPong && (f > 1f || f < 0f)) { f = f > 1f ? 2f - f : -f; m_Dir = -m_Dir; }
		// Within a hair of the end counts as the end, so float sums of deltaTime finish on time.
		else if (style == Style.Once && (m_Dir > 0f ? f > 0.9999f : f < 0.0001f)) { f = m_Dir > 0f ? 1f : 0f; enabled = false; }
		Sample (f);
	}

	protected void Sample (float f)
	{
		tweenFactor = f;
		if (method == Method.EaseIn) f *= f;
		else if (method == Method.EaseOut) f *= 2f - f;
		else if (method == Method.EaseInOut) f *= f * (3f - 2f * f);
		OnUpdate (f);
	}

	protected abstract void OnUpdate (float factor);

	public void PlayForward () { m_Dir = 1f; enabled = true; }

	public void PlayReverse () { m_Dir = -1f; enabled = true; }

	public void ResetToBeginning ()
	{
		m_Waited = 0f;
		Sample (m_Dir > 0f ? 0f : 1f);
	}

	/// <summary>Gets or adds the tween and restarts it forward from 0, played once.</summary>
	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T t = go.GetComponent<T> ();
		if (t == null) t = go.AddComponent<T> ();
		t.style = Style.Once;
		t.duration = duration;
		t.m_Dir = 1f;
		t.m_Waited = 0f;
		t.tweenFactor = 0f;
		t.enabled = true;
		return t;
	}

	// Once from and to are set: a tween with no duration ends at once.
	protected static T Armed<T> (T t) where T : UITweener
	{
		if (t.duration <= 0f) { t.Sample (1f); t.enabled = false; }
		return t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// A widget's alpha, else a panel's, else the sprite's or the material's color.
	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget> ();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel> ();
			return p != null ? p.alpha : Tint.Get (gameObject).a;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget> ();
			UIPanel p = GetComponent<UIPanel> ();
			if (w != null) w.alpha = value;
			else if (p != null) p.alpha = value;
			else Tint.SetAlpha (gameObject, value);
		}
	}

	protected override void OnUpdate (float factor) { value = Mathf.Lerp (from, to, factor); }

	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha> (go, duration);
		t.from = t.value;
		t.to = alpha;
		return Armed (t);
	}
}

// TweenScale and TweenPosition: a Vector3 of the transform, from one value to another.
public abstract class TweenVector3 : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public abstract Vector3 value { get; set; }

	protected override void OnUpdate (float factor) { value = Vector3.Lerp (from, to, factor); }

	protected static T Begin<T> (GameObject go, float duration, Vector3 target) where T : TweenVector3
	{
		T t = Begin<T> (go, duration);
		t.from = t.value;
		t.to = target;
		return Armed (t);
	}
}

public class TweenScale : TweenVector3
{
	public TweenScale () { from = to = Vector3.one; }

	public override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	public static TweenScale Begin (GameObject go, float duration, Vector3 scale) { return Begin<TweenScale> (go, duration, scale); }
}

public class TweenPosition : TweenVector3
{
	public override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos) { return Begin<TweenPosition> (go, duration, pos); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate (float factor) { value = Quaternion.Slerp (Quaternion.Euler (from), Quaternion.Euler (to), factor); }

	public static TweenRotation Begin (GameObject go, float duration, Quaternion rot)
	{
		TweenRotation t = Begin<TweenRotation> (go, duration);
		t.from = t.value.eulerAngles;
		t.to = rot.eulerAngles;
		return Armed (t);
	}
}
