/*
 * A mouse that plays "Idle" when a "Dino"-tagged body enters the trigger on m_Tri, or when it is
 * pressed down.
 */
using UnityEngine;

public class Mouse : MonoBehaviour
{
    #region Components

    public GameObject m_Tri;
    private Animator _Animator;

    #endregion

    // Use this for initialization
    private void Start()
    {
        _Animator = GetComponent<Animator>();
        Collider2DEvent.Get(m_Tri).Event_TriggerEnter2D += (go, hit) =>
        {
            // Only Dino-tagged colliders start the animation.
            if (hit.tag == "Dino")
            {
                _Animator.Play("Idle");
            }
        };
    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            _Animator.Play("Idle");
        }
    }
}
