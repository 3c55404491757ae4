/*
 * Loops the dragonfly_loop sound while this object is reported visible, and stops it once it
 * becomes invisible.
 */
using UnityEngine;

/// <summary>
/// 蜻蜓
/// </summary>
public class Cabrite : MonoBehaviour
{
	void Start ()
    {
        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            App.MgrAudio.Play("dragonfly_loop",true);
        };
        VisibleEvent.Get(gameObject).Event_BecameInvisible += () =>
        {
            App.MgrAudio.Stop("dragonfly_loop");
        };
    }
}
