/*
 * Plays the Animator's Idle state when an object tagged Dino enters _Tri, and does the same in
 * OnClick.
 */
using UnityEngine;

public class Chameleon : MonoBehaviour {
    public GameObject _Tri;
    Animator m_Animator;

    void Start() {
        m_Animator = GetComponent<Animator>();

        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += OnMyTriggerEnter2D;
    }

    void OnClick() {
        m_Animator.Play("Idle");
    }

    void OnMyTriggerEnter2D(GameObject go, Collider2D Hit) {
        if (Hit.tag == "Dino") {
            m_Animator.Play("Idle");
        }
    }
}
