/*
 * Plays a wood creak once, the first time something tagged Dino hits this tree.
 */
using UnityEngine;

public class E_2_Tree : MonoBehaviour {

    bool m_CanCreak = true;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.tag == "Dino" && m_CanCreak)
        {
            // Cleared before playing, so later hits from the dinosaur stay silent.
            m_CanCreak = false;
            App.MgrAudio.Play("wood_rotate", false, 1.0f, 1.0f);
            App.MgrAudio.DestroyAudio("wood_rotate", 2.0f);
        }
    }
}
