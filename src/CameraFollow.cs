/*
 * Moves the camera toward m_Target each LateUpdate, which runs after that frame's movement,
 * keeping its own z. Awake decides whether bounds apply and adjusts the x bounds to the screen
 * aspect. Start fetches the MS_Exp whose dino state gates the y ceiling, and MS_Exp.Start assigns
 * the target.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/CameraFollow")]
public class CameraFollow : MonoBehaviour
{
	public Vector2 m_DefaultResolution = new Vector2(1024, 768);

	public Vector2 m_MaxXAndY;
	public Vector2 m_MinXAndY;
	public Transform m_Target;

	public float m_XSmooth = 1;
	public float m_YSmooth = 1;

	public float m_XOffset;
	public float m_YOffset;

	Transform _Transform;
	bool _Limit;

	float m_MaxY;

	MS_Exp m_MgrScene;

	void Awake ()
	{

		_Transform = transform;

		m_MaxY = m_MaxXAndY.y;

		// Both bounds left at zero means no clamping at all.
		if (m_MaxXAndY != Vector2.zero || m_MinXAndY != Vector2.zero)
		{
			// Limit
			_Limit = true;

			// Screen aspect
			m_MaxXAndY.x -= (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * camera.orthographicSize;

			// Orthographic half-width is orthographicSize times aspect, so this shift equals the
			// extra half-width over the default. With 16:9, 1024x768 and size 5 that is (1.778 -
			// 1.333) * 5 ≈ 2.22, taken off the max and added to the min.
			m_MinXAndY.x += (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * camera.orthographicSize;

		}
		else
		{
			// UnLimit
			_Limit = false;
		}
	}

	void Start ()
	{
		m_MgrScene = App.MgrScene as MS_Exp;
	}

	void LateUpdate ()
	{
		FollowTarget ();
	}

	void FollowTarget ()
	{
			// Mathf.Lerp clamps t to 1, and t grows with total game time. With m_XSmooth 1, from
			// one second in, x lands on the target x plus the offset each frame.
			float x = Mathf.Lerp (_Transform.position.x, m_Target.position.x, Time.time * m_XSmooth) + m_XOffset;

			float y = Mathf.Lerp (_Transform.position.y, m_Target.position.y, Time.time * m_YSmooth) + m_YOffset;

		if (m_MgrScene._Dino._State != Dino.State.Drag && m_MgrScene._Dino._State != Dino.State.FallDown)
		{
			// m_MaxY eases toward m_MaxXAndY.y, so a change to that public value shows gradually.
			// The ease is held while the dino is dragged or falling.
			m_MaxY = Mathf.Lerp (m_MaxY, m_MaxXAndY.y, Time.deltaTime * 1f);
		}

		if (_Limit)
		{
			if (x > m_MaxXAndY.x)
			{
				x = m_MaxXAndY.x;
			}
			
			if (x < m_MinXAndY.x)
			{
				x = m_MinXAndY.x;
			}
			
			if (y > m_MaxY)
			{
				y = m_MaxY;
			}
			
			if (y < m_MinXAndY.y)
			{
				y = m_MinXAndY.y;
			}
		}

		_Transform.position = new Vector3 (x, y, _Transform.position.z);
	}


}
