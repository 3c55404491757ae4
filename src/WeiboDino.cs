/*
 * A second after spawning (1.6), it walks the scene's dino to a point 5 units right of this
 * object's position at that moment. There the dino turns to Scare, and this object plays Open and
 * stops colliding and moving under physics. Hitting Land plays a fall sound.
 */
using UnityEngine;

public class WeiboDino : MonoBehaviour
{
    Vector3 m_RightPos;
    MS_Exp m_MgrScene;

    float m_Distance = 5;
    void Start ()
    {
        m_MgrScene = App.MgrScene as MS_Exp;
        App.MgrTool.YieldMethod(1.6f, () => 
        {
            m_RightPos = new Vector3(transform.position.x + m_Distance, transform.position.y);
            m_MgrScene._Dino.AutoWalkTo(m_RightPos, transform, () =>
            {
                m_MgrScene._Dino._State = Dino.State.Scare;
                GetComponent<Animator>().Play("Open");
                collider2D.enabled = false;
                rigidbody2D.isKinematic = true;
            });
        });
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Land")
        {
            App.MgrAudio.Play("apple_fall", false);
        }
    }
}
