/*
 * Drags a physics object with the pointer through NGUI's UICamera press and drag events. A press
 * records the touch and builds a drag plane. Each drag moves the object along that plane, holds it
 * kinematic and draws it on top. Release gives it back to physics at its starting sort order.
 * Dropping it within reach of the dino's mouse sends AutoBeEat and disables the component.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[AddComponentMenu("Norvalia/DragObject")]
public class DragObject : MonoBehaviour
{
	public Vector2 _DragScale = Vector2.one;

	[HideInInspector]
	public Vector3 _CurrentPos = Vector3.zero;

	protected Transform m_Transform;
	protected Plane m_Plane;
	protected bool m_Started = false;
	protected bool m_Pressed = false;
	protected Vector3 m_LastPos;
	protected int m_TouchID;

	SpriteRenderer m_Sprite;
	int m_StartSort;

	protected MS_Exp m_MgrScene;

	/// <summary>
	/// Records the order that release restores, and applies it now.
	/// </summary>
	public void SetStartSort (int sort)
	{
		m_StartSort = sort;

		m_Sprite.sortingOrder = sort;
	}

	protected virtual void OnEnable ()
	{
		m_MgrScene = App.MgrScene as MS_Exp;

		m_Transform = transform;

		m_Sprite = GetComponent<SpriteRenderer> ();

		m_StartSort = m_Sprite.sortingOrder;
	}


	protected virtual void OnDisable ()
	{
		m_Started = false;
	}


	protected virtual void OnPress (bool isDown)
	{
		m_MgrScene = App.MgrScene as MS_Exp;

		if (isDown)
		{
			if (!m_Pressed)
			{
				// Only the touch that pressed may drag or release, so a second finger is ignored.
				m_TouchID = UICamera.currentTouchID;
				m_Pressed = true;
				m_Started = false;

				// Create a plane for dragging
				Transform trans = UICamera.currentCamera.transform;
				// The plane faces the camera and passes through the pressed world point, so the
				// object follows the pointer at that depth.
				m_Plane = new Plane(trans.rotation * Vector3.back, UICamera.lastWorldPosition);
			}
		}
		else if (m_Pressed && m_TouchID == UICamera.currentTouchID)
		{
			m_Pressed = false;

			rigidbody2D.isKinematic = false;

			m_Sprite.sortingOrder = m_StartSort;
		}
	}


	protected virtual void OnDrag (Vector2 delta)
	{
		if (m_Pressed && m_TouchID == UICamera.currentTouchID && enabled)
		{
			collider2D.enabled = false;

			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

			// 换成UICAMERA的屏幕坐标
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

			float dist = 0f;

			if (m_Plane.Raycast(ray, out dist))
			{
				_CurrentPos = ray.GetPoint(dist);
				Vector3 currentPos = _CurrentPos;
				Vector3 offset = currentPos - m_LastPos;
				m_LastPos = currentPos;
				
				// On the first drag after a press, m_LastPos is stale, so that step only records
				// the position, and the object does not jump.
				if (!m_Started)
				{
					m_Started = true;
					offset = Vector3.zero;
				}

				if (offset.x != 0f || offset.y != 0f)
				{
					// The offset is scaled in the object's local axes. A _DragScale of (1, 0)
					// limits movement to local x.
					offset = m_Transform.InverseTransformDirection(offset);
					offset.Scale(_DragScale);
					offset = m_Transform.TransformDirection(offset);
				}

				m_Transform.position += offset;


				// Held kinematic so physics does not pull it during the drag. Order 90 draws it
				// above the rest until release restores m_StartSort.
				rigidbody2D.isKinematic = true;

				m_Sprite.sortingOrder = 90;

				float distance = Vector2.Distance (transform.position, m_MgrScene._Dino._MousePos.position);

				// A drop point within 0.5 units of the dino's mouse triggers eating, unless the
				// dino is already eating.
				if (distance < 0.5f && m_MgrScene._Dino._State != Dino.State.Eat)
				{
					SendMessage ("AutoBeEat");

					enabled = false;
				}

			}
		}
	}
}
