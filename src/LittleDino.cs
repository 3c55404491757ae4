/*
 * A little dino that, on its first click, walks the big dino to a point 5 units to its right. On
 * arrival it sets the dino to Scare, plays "Open" and stops colliding. The click handler is
 * cleared after firing, so it acts once.
 */
using UnityEngine;

public class LittleDino : MonoBehaviour
{
    private Vector3 m_RightPos;
    private MS_Exp m_MgrScene;
    private float m_Distance = 5f;

    // Use this for initialization
    private void Start()
    {
        m_MgrScene = App.MgrScene as MS_Exp;
        UIEventListener.Get(gameObject).onClick += go =>
        {
            App.MgrAudio.MultPlay("touch_blinking", 1f, 1f);
            m_RightPos = new Vector3(transform.position.x + m_Distance, transform.position.y);
            m_MgrScene._Dino.AutoWalkTo(m_RightPos, transform, () =>
            {
                m_MgrScene._Dino._State = Dino.State.Scare;
                GetComponent<Animator>().Play("Open");
                collider2D.enabled = false;
                rigidbody2D.isKinematic = true;
            });
            UIEventListener.Get(gameObject).onClick = null;
        };
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // A landing sound plays when it hits Land.
        if (other.gameObject.tag == "Land")
		{
			App.MgrAudio.Play("apple_fall", false, 1f, 1f);
		}
    }
}
