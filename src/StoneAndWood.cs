/*
 * Collapses the pile once when a Dino that is not being dragged enters the trigger: child bodies
 * become dynamic, are tagged "Stone", fade out, and everything is destroyed.
 */
using UnityEngine;

public class StoneAndWood : MonoBehaviour//自由落体的石头和木头
{
    bool m_CanCollapse = true;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Dino"&&m_CanCollapse)
        {
            if (other.gameObject.GetComponent<Dino>()._State == Dino.State.Drag)
            {
                return;
            }
            // Cleared first so that later Dino contacts during the two-second lifetime are
            // ignored.
            m_CanCollapse = false;
            App.MgrAudio.Play("wood_crash", false, 1, 1);
            foreach (Rigidbody2D body in GetComponentsInChildren<Rigidbody2D>())
            {
                body.isKinematic = false;
                body.angularDrag = 1;
                body.tag = "Stone";
                // The fade waits 1 s and runs 1 s, so it finishes as the object is destroyed at 2
                // s.
                iTween.FadeTo(body.gameObject, iTween.Hash("alpha", 0, "time", 1, "easetype", iTween.EaseType.linear, "delay", 1));
            }
            Destroy(gameObject.collider2D, 0.3f);
            Destroy(gameObject,2);
        }
    }
}
