// Stands in for Unity's math types: Plane and Ray.
namespace UnityEngine {
	public struct Plane {
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Plane (Vector3 inNormal, Vector3 inPoint) {
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// Distance along the ray to the plane; true only when the plane lies in front.
		public bool Raycast (Ray ray, out float enter) {
			float along = Vector3.Dot(ray.direction, normal);
			if (Mathf.Approximately(along, 0)) { enter = 0; return false; }
			enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
			return enter > 0;
		}
	}

	public struct Ray {
		Vector3 m_Direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
		public Vector3 GetPoint (float distance) => origin + m_Direction * distance;
	}
}
