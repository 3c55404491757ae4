/*
 * Enables its Animator, which starts disabled, and plays a sound the first time a Dino-tagged
 * collider enters.
 */
using UnityEngine;

public class Firework : MonoBehaviour
{
    private Animator _Animator;

    // Use this for initialization
    private void Start()
    {
        _Animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D Hit)
    {
        // Once the Animator is enabled, later entries do nothing.
        if (Hit.tag == "Dino" && !_Animator.enabled)
        {
            _Animator.enabled = true;
            App.MgrAudio.MultPlay("magic_cartoon", 1f, 1f);
        }
    }
}
