/*
 * Plays a dinosaur sound when an animation event fires on this head.
 */
using UnityEngine;

public class E_2_DinoHead : MonoBehaviour
{
    private SpriteRenderer sprite;

	// Use this for initialization
	void Start () {
        sprite = GetComponent<SpriteRenderer>();
	}

    /// <summary>
    /// 动画事件：恐龙攻击-明显感到地面上的震动
    /// </summary>
    private void AE_Dino()
    {
        // Skips the sound when no camera renders the sprite.
        if (sprite.isVisible)
        {
            App.MgrAudio.Play("big_dinosaur", false, 1.0f, 1.0f);
        }
    }
}
