/*
 * Runs a squirrel through the Idle, Get, Run and Put states. A press or a randomly timed callback
 * can start Get, but only from Idle. Entering Get plays its animation and sounds, and hands
 * YieldMethod a random 3 to 6 delay for the switch to Put. While in Run, Update moves it left and
 * right between limits around its start x.
 */
using UnityEngine;
/// <summary>
/// 松鼠
/// </summary>
public class Squirrel : MonoBehaviour
{
    /// <summary>
    /// 动画状态  收 -》 跑 -》 放 -》 循环
    /// </summary>
    public enum State
    {
        Idle,
        Get,
        Run,
        Put
    }
    /// <summary>
    /// 往返范围
    /// </summary>
    public Vector2 _Range;

    float m_StartX;
    int m_Direction = -1;
    Animator m_Animator;
    State m_State;
    Transform m_Transform;
    SpriteRenderer m_Sprite;

    public State _State
    {
        get
        {
            return m_State;
        }

        set
        {
            if(value == m_State)
            {
                return;
            }

            // The state is stored before the switch, so nested callbacks already see the new
            // state; the guard above makes setting the current state a no-op.
            m_State = value;
            switch (value)
            {
                case State.Idle:
                    break;
                case State.Get:
                    m_Animator.Play("Get");
                    if (m_Sprite.isVisible)
                    {
                        App.MgrAudio.Play("squirrel_slider", false);
                    }
                    App.MgrTool.YieldMethod(Random.Range(3f, 6f), () =>
                    {
                        _State = State.Put;
                        App.MgrAudio.Stop("squirrel_move");
                    });

                    // The move loop is deferred by 0.4 and checks visibility again at that point.
                    App.MgrTool.YieldMethod(0.4f, () =>
                    {
                        if (m_Sprite.isVisible)
                        {
                            App.MgrAudio.Play("squirrel_move", true);
                        }
                    });
                    break;
                case State.Run:
                    break;
                case State.Put:
                    m_Animator.Play("Put");
                    break;
            }
        }
    }

    void Start ()
    {
        m_Sprite = GetComponent<SpriteRenderer>();
        m_Animator = GetComponent<Animator>();
        m_Transform = transform;
        m_StartX = m_Transform.position.x;
        App.MgrTool.RandomMethod(gameObject, () => 
        {
            if (_State == State.Idle)
            {
                _State = State.Get;
            }
        }, 10, 15);

        // Resumes the move loop when the squirrel comes back into view while still in Run.
        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            if(_State == State.Run)
            {
                App.MgrAudio.Play("squirrel_move", true);
            }
        };
	}
	
	void Update ()
    {
	    if(m_State == State.Run)
        {
            m_Transform.Translate(m_Direction * Time.deltaTime * 5f, 0, 0);
            // Example: start x 0 and _Range (3, 4) make it run left until x passes -3, then right
            // until x passes 4. The scale flip mirrors the sprite to match the direction.
            if(m_StartX - m_Transform.position.x > _Range.x)
            {
                m_Direction = 1;
                m_Transform.localScale = new Vector3(-1, 1f ,1f);
            }
            else if(m_Transform.position.x - m_StartX > _Range.y)
            {
                m_Direction = -1;
                m_Transform.localScale = new Vector3(1, 1, 1);
            }
        }
	}

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (m_State != State.Idle)
            {
                return;
            }
            _State = State.Get;
        }
    }
}
