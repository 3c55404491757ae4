/*
 * On click plays "Idle" and a sound, and disables its collider so it fires once.
 */
using UnityEngine;

public class Flower : MonoBehaviour
{
    private void OnClick()
    {
        GetComponent<Animator>().Play("Idle");
        collider2D.enabled = false;
        App.MgrAudio.MultPlay("coin_magic", 1f, 1f);
    }
}
