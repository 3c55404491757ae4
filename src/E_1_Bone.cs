/*
 * When a Dino-tagged object hits this bone, about half the time it plays wood_heavy_loop and sets
 * that playback's time to 1.5.
 */
using UnityEngine;
/// <summary>
/// 尝试E篇章的小骨头
/// </summary>
public class E_1_Bone : MonoBehaviour

{

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Dino" && Random.value > 0.5f)
        {
			App.MgrAudio.MultPlay("wood_heavy_loop").time = 1.5f;
        }
    }

}
