/*
 * Drifts a cloud right at a random speed chosen between the min and max.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/CloudMove")]
public class CloudMove : MonoBehaviour {

	public int _MoveWidth = 4096;
	public float _MinSpeed = 0.01f;
	public float _MaxSpeed = 0.05f;

	float m_Speed;

	Transform m_Transform;

	void Start ()
	{
		m_Speed = Random.Range (_MinSpeed, _MaxSpeed);

		m_Transform = transform;
	}

	void Update ()
	{
		m_Transform.Translate (Vector3.right * Time.deltaTime * m_Speed);

		// Past half the width (2048 with the default 4096), it wraps to the left edge and picks a
		// new speed.
		if (m_Transform.localPosition.x > _MoveWidth * .5f)
		{
			m_Transform.localPosition = new Vector3 (_MoveWidth * -.5f, m_Transform.localPosition.y);
			m_Speed = Random.Range (_MinSpeed, _MaxSpeed);
		}
	}
}
