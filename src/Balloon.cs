/*
 * Drifts a balloon around its start position and pops it when the dino touches _Tri. Each drift
 * tweens to a random point within 1.0 unit on x and y over 3.0 seconds. A drift starts when the
 * balloon becomes visible and again through RandomMethod while it stays visible.
 */
using UnityEngine;

public class Balloon : MonoBehaviour {
    public GameObject _ClickAnim;
    public GameObject _Tail;
    public GameObject _Tri;

    Vector3 m_StartPos;
    float m_Offset = 1.0f;

    void Start() {
        m_StartPos = transform.localPosition;
        App.MgrTool.RandomMethod(gameObject, delegate () {
            if (renderer.isVisible) {
                Vector3 pos = Vector3.zero;
                pos.x = m_StartPos.x + Random.Range(-m_Offset, m_Offset);
                pos.y = m_StartPos.y + Random.Range(-m_Offset, m_Offset);

                TweenPosition.Begin(gameObject, 3.0f, pos);
            }

        }, 3.0f, 3.0f);

        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            if (other.tag == "Dino") {
                OnClick();
                // Clearing the event after the first Dino hit makes the balloon pop only once.
                Collider2DEvent.Get(_Tri).Event_TriggerEnter2D = null;
            }
        };

        VisibleEvent.Get(gameObject).Event_BecameVisible += delegate () {
            Vector3 pos = Vector3.zero;
            pos.x = m_StartPos.x + Random.Range(-m_Offset, m_Offset);
            pos.y = m_StartPos.y + Random.Range(-m_Offset, m_Offset);

            TweenPosition.Begin(gameObject, 3.0f, pos);
        };
    }

    void OnClick() {
        App.MgrAudio.MultPlay("ballon_break", 1.0f, 1.0f);
        // Destroying the TweenPosition stops the drift before the click animation shows, and the
        // object goes 1.0 second later.
        Destroy(GetComponent<TweenPosition>());
        collider2D.enabled = false;
        renderer.enabled = false;
        _Tail.SetActive(false);
        _ClickAnim.SetActive(true);
        Destroy(gameObject, 1.0f);
    }
}
