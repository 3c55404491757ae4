// Stands in for NGUI's root, panel, widgets, atlas, anchor, scroll view, drag object and
// NGUITools.AddChild: the state the scripts set and read, without drawing.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIRoot : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 baseClipRegion;

	/// <summary>Clips to the rect: centre x, centre y, width, height.</summary>
	public void SetRect (float x, float y, float width, float height) { baseClipRegion = new Vector4 (x, y, width, height); }
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>Takes the size of the sprite in the atlas.</summary>
	public void MakePixelPerfect ()
	{
		UISpriteData data = atlas != null ? atlas.spriteList.Find (s => s.name == spriteName) : null;
		if (data != null) { width = data.width; height = data.height; }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData> ();
}

[Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;

	static readonly float[] s_X = { 0f, 0f, 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0.5f };
	static readonly float[] s_Y = { 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0f, 0f, 0.5f };

	// Puts the object on its side of the camera's view, keeping its z.
	void Update ()
	{
		Camera cam = UICamera.currentOrMainCamera;
		if (cam == null) return;
		Vector3 p = cam.ScreenPointToRay (new Vector3 (s_X[(int)side] * Screen.width, s_Y[(int)side] * Screen.height, 0f)).origin;
		p.z = transform.position.z;
		transform.position = p;
	}
}

public class UIScrollView : MonoBehaviour { }

public class UIDragObject : MonoBehaviour
{
	// Moves the object by the drag, taken from screen pixels to world units.
	void OnDrag (Vector2 delta)
	{
		if (!enabled) return;
		Camera cam = UICamera.currentOrMainCamera;
		Vector3 move = cam.ScreenPointToRay (delta).origin - cam.ScreenPointToRay (Vector3.zero).origin;
		transform.position += move;
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin, in the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate (prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
