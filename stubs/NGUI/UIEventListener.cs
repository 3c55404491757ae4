// Stands in for NGUI's UIEventListener: click and press delegates fed by the OnClick/OnPress messages.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener> ();
		return listener != null ? listener : go.AddComponent<UIEventListener> ();
	}

	void OnClick () { if (onClick != null) onClick (gameObject); }

	void OnPress (bool isDown) { if (onPress != null) onPress (gameObject, isDown); }
}
