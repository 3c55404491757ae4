// Stands in for NGUI's UICamera: the statics of the current touch that the host fills, and the
// project's own GetHoverdObject.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static Camera currentCamera;
	public static int currentTouchID;
	public static MouseOrTouch currentTouch = new MouseOrTouch ();
	public static Vector3 lastWorldPosition;
	public static GameObject hoveredObject;

	static UICamera ()
	{
		Host.OnReset += () => {
			currentCamera = null;
			currentTouchID = 0;
			currentTouch = new MouseOrTouch ();
			lastWorldPosition = Vector3.zero;
			hoveredObject = null;
		};
	}

	// The camera the touches go through: the one set for them, else the main camera.
	internal static Camera currentOrMainCamera { get { return currentCamera != null ? currentCamera : Camera.main; } }

	/// <summary>Sends the message to the object when it is active.</summary>
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage (funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Sets hoveredObject to the first 2D collider under the current touch, on the z = 0 plane.</summary>
	public static void GetHoverdObject ()
	{
		Ray ray = currentOrMainCamera.ScreenPointToRay (currentTouch.pos);
		Vector3 o = ray.origin, d = ray.direction;
		Vector2 point = d.z != 0f ? o - d * (o.z / d.z) : o;
		Collider2D[] hits = Physics2D.OverlapPointAll (point);
		hoveredObject = hits.Length > 0 ? hits[0].gameObject : null;
	}
}
