// Stands in for Unity's Animator and AudioSource. There are no clips here: an animator state runs
// for one second a loop, a sound without a clip plays until it is stopped. Animation events are
// sent by the host as messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		public float speed = 1f;
		string m_State = string.Empty;
		float m_Time;
		Dictionary<string, object> m_Parameters = new Dictionary<string, object> ();

		public void Play (string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = stateName;
			m_Time = float.IsNegativeInfinity (normalizedTime) ? 0f : normalizedTime;
		}

		public void SetBool (string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool (string name) { return m_Parameters.TryGetValue (name, out object v) && (bool)v; }
		public void SetInteger (string name, int value) { m_Parameters[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State, normalizedTime = m_Time, length = 1f };
		}

		internal override void EngineUpdate ()
		{
			if (enabled) m_Time += Time.deltaTime * speed;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime;
		public float length;
		public bool IsName (string name) { return m_Name == name; }
	}

	public sealed class AudioClip : Object
	{
		public float length;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public void Play ()
		{
			m_Playing = true;
		}

		public void Stop ()
		{
			m_Playing = false;
			time = 0f;
		}

		internal override void EngineUpdate ()
		{
			if (!m_Playing || !enabled) return;
			time += Time.deltaTime * pitch;
			if (clip != null && time >= clip.length)
			{
				if (loop) time -= clip.length;
				else Stop ();
			}
		}
	}
}
