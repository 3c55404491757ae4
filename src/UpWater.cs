/*
 * Runs a fountain. When the dino enters in Wait, it moves to Anim, and after m_Delay it puts the
 * dino in UpWater and plays the Begin animation and sound. AE_End stops the animator, sets
 * Disable, and drops the dino into FallDown if it is still in UpWater. The fountain returns to
 * Wait one second after the dino leaves.
 */
using UnityEngine;

/// <summary>
/// 喷泉
/// </summary>
public class UpWater : MonoBehaviour
{
    /// <summary>
    /// 状态 待机 动画中 禁用
    /// </summary>
    public enum State
    {
        Anim,
        Wait,
        Disable
    }
    Animator _Animator;
    Dino m_Dino;
    State m_State = State.Wait;

    public float m_Delay = 0.4f;

    void Start()
    {
        m_Dino = FindObjectOfType<Dino>();
        _Animator = GetComponent<Animator>();
        // The animator stays off until a launch; Play with time 0 then restarts Begin from its
        // start.
        _Animator.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.transform.tag == "Dino" && m_State == State.Wait)
        {
            m_State = State.Anim;
            App.MgrTool.YieldMethod(m_Delay, () => 
            {
                m_Dino._State = Dino.State.UpWater;
                _Animator.enabled = true;
                _Animator.Play("Begin", 0, 0);
                App.MgrAudio.Play("short_fireworks_fountain", false);
            });
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Only an exit after AE_End re-arms the fountain; leaving during Anim does not.
        if (other.transform.tag == "Dino" && m_State == State.Disable)
        {
            App.MgrTool.YieldMethod(1f, () =>
            {
                m_State = State.Wait;
            });
        }
    }

    public void AE_End()
    {
        _Animator.enabled = false;
        m_State = State.Disable;
        if(m_Dino._State == Dino.State.UpWater)
        {
            m_Dino._State = Dino.State.FallDown;
        }
    }
}
