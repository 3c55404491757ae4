// Stands in for Unity's Transform: a real hierarchy with local and world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		/// <summary>
		/// Plain fields, so one component can be changed in place (localPosition.x = 1). Unity's
		/// properties reject that at compile time.
		/// </summary>
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform> ();

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent (value); }
		}

		public void SetParent (Transform p, bool worldPositionStays = true)
		{
			if (p == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove (this);
			else Host.s_Roots.Remove (gameObject);
			m_Parent = p;
			if (p != null) p.m_Children.Add (this);
			else if (gameObject.m_InScene) Host.s_Roots.Add (gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
			}
			Host.ActivationChanged (gameObject, was);
		}

		static float Div (float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild (int index) { return m_Children[index]; }

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/'))
			{
				if (part == "." || part == "") continue;
				t = t.m_Children.Find (c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint (localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale (m_Parent.lossyScale, localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint (Vector3 p)
		{
			p = localRotation * Vector3.Scale (localScale, p) + localPosition;
			return m_Parent == null ? p : m_Parent.TransformPoint (p);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint (p);
			p = Quaternion.Inverse (localRotation) * (p - localPosition);
			return new Vector3 (Div (p.x, localScale.x), Div (p.y, localScale.y), Div (p.z, localScale.z));
		}

		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection (Vector3 d) { return Quaternion.Inverse (rotation) * d; }

		public void Translate (Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection (translation) : translation;
		}
		public void Translate (float x, float y, float z, Space relativeTo = Space.Self) { Translate (new Vector3 (x, y, z), relativeTo); }

		public void Rotate (Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler (eulers);
			else rotation = Quaternion.Euler (eulers) * rotation;
		}
		public void Rotate (float x, float y, float z, Space relativeTo = Space.Self) { Rotate (new Vector3 (x, y, z), relativeTo); }
	}
}
