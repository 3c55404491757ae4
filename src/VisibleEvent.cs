/*
 * Raises its two actions when this object's renderer becomes visible or invisible to any camera,
 * skipping unassigned actions. Get reuses an existing listener or adds one.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/VisibleEvent")]
public class VisibleEvent : MonoBehaviour
{
	public System.Action Event_BecameVisible;

	public System.Action Event_BecameInvisible;

	static public VisibleEvent Get (GameObject go)
	{
		VisibleEvent listener = go.GetComponent<VisibleEvent>();
		if (listener == null) listener = go.AddComponent<VisibleEvent>();
		return listener;
	}

	void OnDestroy() {

		this.enabled = false;
    }

	void OnBecameVisible()
	{
		if (Event_BecameVisible != null)
		{
			Event_BecameVisible();
		}
	}


	void OnBecameInvisible()
	{
		if (Event_BecameInvisible != null)
		{
			Event_BecameInvisible();
		}
	}
}
