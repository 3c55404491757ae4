// Stands in for Unity's 2D physics, plainly: bodies integrate velocity under gravity and forces;
// there are no contacts (the host reports collisions and triggers as messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public Vector2 centerOfMass;
		bool m_Sleeping;
		Vector2 m_Force;
		float m_Torque;

		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			m_Sleeping = false;
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else m_Force += force;
		}

		public void AddRelativeForce (Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce (transform.TransformDirection (relativeForce), mode);
		}

		public void AddTorque (float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			m_Sleeping = false;
			// An angular impulse is divided by mass here, whereas Unity divides it by the body's
			// rotational inertia.
			if (mode == ForceMode2D.Impulse) angularVelocity += torque / mass;
			else m_Torque += torque;
		}

		public void Sleep () { m_Sleeping = true; }
		public void WakeUp () { m_Sleeping = false; }

		// One fixed step: forces and gravity change the velocity, the velocity moves the body.
		internal void Step (float dt)
		{
			if (isKinematic || m_Sleeping) { m_Force = Vector2.zero; m_Torque = 0f; return; }
			velocity += (Physics2D.gravity * gravityScale + m_Force / mass) * dt;
			velocity *= 1f / (1f + drag * dt);
			angularVelocity = (angularVelocity + m_Torque / mass * dt) / (1f + angularDrag * dt);
			m_Force = Vector2.zero;
			m_Torque = 0f;
			transform.position += (Vector3)(velocity * dt);
			if (!fixedAngle) transform.Rotate (0f, 0f, angularVelocity * dt, Space.World);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D> (); } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }

		internal bool OverlapPoint (Vector2 point)
		{
			Vector2 p = (Vector2)transform.InverseTransformPoint (point) - offset;
			return Mathf.Abs (p.x) <= size.x * 0.5f && Mathf.Abs (p.y) <= size.y * 0.5f;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
	}

	public struct JointAngleLimits2D
	{
		public float min;
		public float max;
	}

	public sealed class HingeJoint2D : Behaviour
	{
		public JointAngleLimits2D limits;
	}

	/// <summary>A contact the host reports to both bodies' scripts.</summary>
	public class Collision2D
	{
		public Collision2D (Collider2D other, Vector2 relativeVelocity = default (Vector2))
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
		}

		public Collider2D collider { get; private set; }
		public Vector2 relativeVelocity { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0f, -9.81f);
		static bool[,] s_IgnoredLayers = new bool[32, 32];
		static HashSet<(Collider2D, Collider2D)> s_IgnoredPairs = new HashSet<(Collider2D, Collider2D)> ();

		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			s_IgnoredLayers[layer1, layer2] = s_IgnoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision (int layer1, int layer2) { return s_IgnoredLayers[layer1, layer2]; }

		public static void IgnoreCollision (Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) s_IgnoredPairs.Add ((collider1, collider2));
			else s_IgnoredPairs.Remove ((collider1, collider2));
		}

		public static bool GetIgnoreCollision (Collider2D collider1, Collider2D collider2)
		{
			return s_IgnoredPairs.Contains ((collider1, collider2)) || s_IgnoredPairs.Contains ((collider2, collider1));
		}

		// The enabled box colliders of active objects that hold the point.
		public static Collider2D[] OverlapPointAll (Vector2 point)
		{
			var hits = new List<Collider2D> ();
			// Only box colliders are tested, so polygon colliders are never hit. No layer is left
			// out either, while Unity by default skips the Ignore Raycast layer.
			foreach (BoxCollider2D box in Host.Components<BoxCollider2D> ())
				if (box.enabled && box.OverlapPoint (point)) hits.Add (box);
			return hits.ToArray ();
		}

		internal static void Reset ()
		{
			gravity = new Vector2 (0f, -9.81f);
			s_IgnoredLayers = new bool[32, 32];
			s_IgnoredPairs.Clear ();
		}
	}

	public static class LayerMask
	{
		// Unity's built-in layers, then the project's own user layers (8 and up).
		static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Rope", "Ignore", "Dino", "Tortoise", "Water Ignore" };

		public static int NameToLayer (string layerName) { return string.IsNullOrEmpty (layerName) ? -1 : Array.IndexOf (s_Layers, layerName); }
	}
}
