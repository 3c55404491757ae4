// Stands in for Unity's renderers, camera, meshes, materials, textures and particles. Nothing is
// drawn: visibility is set by the host (Host.SetVisible), the camera maps world and screen points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Visible;
		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;
		Material[] m_Materials;

		public bool isVisible { get { return m_Visible; } }

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName (sortingLayerID); }
			set { sortingLayerID = SortingLayer.NameToID (value); }
		}

		public Material[] sharedMaterials
		{
			get { return m_Materials ?? (m_Materials = new[] { new Material (Shader.Find ("Sprites/Default")) }); }
			set { m_Materials = value; }
		}

		public Material sharedMaterial { get { return sharedMaterials[0]; } set { sharedMaterials = new[] { value }; } }
		/// <summary>
		/// Returns the shared material itself, so a color change reaches every renderer that shares
		/// it. Unity's material instead gives this renderer its own copy on first access.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	// The color that the plugins' fades change: the sprite's, else the material's.
	internal static class Tint
	{
		internal static Color Get (GameObject go)
		{
			SpriteRenderer s = go.GetComponent<SpriteRenderer> ();
			return s != null ? s.color : go.renderer != null ? go.renderer.material.color : Color.white;
		}

		internal static void SetAlpha (GameObject go, float a)
		{
			Color c = Get (go);
			c.a = a;
			SpriteRenderer s = go.GetComponent<SpriteRenderer> ();
			if (s != null) s.color = c;
			else if (go.renderer != null) go.renderer.material.color = c;
		}
	}

	public static class SortingLayer
	{
		static List<string> s_Names = new List<string> { "Default" };

		public static int NameToID (string name)
		{
			if (!s_Names.Contains (name)) s_Names.Add (name);
			return s_Names.IndexOf (name);
		}

		public static string IDToName (int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : string.Empty; }
	}

	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader> ();

		// Every shader name is known to the stand-in, which compiles none.
		public static Shader Find (string name)
		{
			if (!s_Shaders.TryGetValue (name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material (Shader shader) { this.shader = shader; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	[RequireComponent (typeof (ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public void Play () { m_Playing = true; }
		public void Stop () { m_Playing = false; }
		public new ParticleSystemRenderer renderer { get { return GetComponent<ParticleSystemRenderer> (); } }
	}

	/// <summary>An orthographic camera; points map through its transform and Screen's size.</summary>
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.Components<Camera> ())
					if (c.enabled && c.CompareTag ("MainCamera")) return c;
				return null;
			}
		}

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>
		/// Always maps orthographically, whatever orthographic holds. Unity uses a perspective
		/// projection when it is false.
		/// </summary>
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			return new Vector3 ((p.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
				(p.y / orthographicSize + 1f) * 0.5f * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			var p = new Vector3 ((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				(position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * p;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			return new Ray (ScreenToWorldPoint (new Vector3 (position.x, position.y, 0f)), transform.forward);
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Draws nothing, where Unity draws a wire box in the Scene view.
		/// </summary>
		public static void DrawWireCube (Vector3 center, Vector3 size) { }
	}
}
