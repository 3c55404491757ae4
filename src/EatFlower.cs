/*
 * Plays the "Idle" animation on press-down.
 */
using UnityEngine;

public class EatFlower : MonoBehaviour
{
    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            GetComponent<Animator>().Play("Idle");
        }
    }
}
