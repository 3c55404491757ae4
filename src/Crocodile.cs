/*
 * Opens the crocodile when the dino enters _Range and closes it once the head goes off screen.
 * m_IsOpen blocks a second opening until then. Start plays the jaw collider's TweenRotation in
 * reverse, the same direction the close uses.
 */
using UnityEngine;

public class Crocodile : MonoBehaviour {
    public GameObject _Head;
    public GameObject _Collider;
    public GameObject _Range;

    bool m_IsOpen;

    void Start() {
        _Collider.GetComponent<TweenRotation>().PlayReverse();
        Collider2DEvent.Get(_Range).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            if (other.tag == "Dino" && !m_IsOpen) {
                m_IsOpen = true;
                _Head.GetComponent<Animator>().Play("Open");
                _Collider.GetComponent<TweenRotation>().PlayForward();
            }
        };
        VisibleEvent.Get(_Head).Event_BecameInvisible += delegate () {
            m_IsOpen = false;
            _Head.GetComponent<Animator>().Play("Close");
            _Collider.GetComponent<TweenRotation>().PlayReverse();
        };
    }
}
