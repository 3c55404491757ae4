/*
 * While visible, plays rubber_ball on hits with Dino or Land at speed divided by 10, capped at 1.
 * Speed 4 gives 0.4, and under 1 stays silent.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
    void OnCollisionEnter2D(Collision2D other) {
        if (!GetComponent<SpriteRenderer>().isVisible) return;
        if (other.gameObject.tag == "Dino" || other.gameObject.tag == "Land") {
            float v = Mathf.Clamp01(other.relativeVelocity.magnitude / 10.0f);
            if (v < 0.1f) return;
            App.MgrAudio.Play("rubber_ball", v);
        }
    }
}
