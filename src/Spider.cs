/*
 * Returns the spider to its Idle animation when a Dino-tagged collider enters the separate _Tri
 * object, or when the spider is clicked.
 */
using UnityEngine;
/// <summary>
/// 蜘蛛
/// </summary>
public class Spider : MonoBehaviour
{
    public GameObject _Tri;

    Animator m_Animator;
	void Start ()
    {
        m_Animator = GetComponent<Animator>();
       
        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += OnMyTriggerEnter2D;
	}

    void OnMyTriggerEnter2D(GameObject go, Collider2D Hit)
    {
        if(Hit.tag == "Dino")
        {
            m_Animator.Play("Idle");
        }
    }

    void OnClick()
    {
        m_Animator.Play("Idle");
    }
}
