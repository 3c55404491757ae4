using UnityEngine;

//A body that Water holds up: its size, how deep it sinks, its density
public class FloatingObject : MonoBehaviour
{
    public Vector2 m_Size = Vector2.one;
    public float m_SinikDepth;
    public float m_Density = 1;
    public bool m_FixRotation;
    //Follows the object, for Water to read
    public Vector3 m_Pos;

    void Awake()
    {
        m_Pos = transform.position;
    }

    void FixedUpdate()
    {
        m_Pos = transform.position;
    }
}
