/*
 * A crab that waits, walks along a named iTween path, or hides. All state changes go through the
 * _State setter, which plays or stops the looping walk sound and the animations. AE_Run starts or
 * resumes the path and sets Walk, and the path's completion callback sets Wait. While the crab
 * waits, a "Dino"-tagged body entering _Tri or a click plays "Appear"; a click while walking hides
 * it.
 */
using UnityEngine;

public class Crab : MonoBehaviour
{
    public enum State
    {
        Wait,
        Walk,
        Hide
    }
    #region Components
    public GameObject _Tri;
    private Animator m_Animator;
    public string _PathName;
    #endregion

    private State m_State;
    public State _State
    {
        get { return m_State; }
        set
        {
            // Assigning the current state does nothing, so no sound or animation is replayed.
            if (m_State == value) return;

            switch (value)
            {
                case State.Walk:
                    App.MgrAudio.Play("cartoon_accent", true, 1f, 1f);
                    break;
                case State.Wait:
                    App.MgrAudio.Stop("cartoon_accent");
                    m_Animator.Play("Wait");
                    break;
                case State.Hide:
                    App.MgrAudio.Stop("cartoon_accent");
                    // The path tween is paused, not stopped, so a later AE_Run outside Wait
                    // resumes it from the same point.
                    iTween.Pause(gameObject);
                    m_Animator.Play("Disappear");
                    // "Appear" is queued one second after "Disappear" starts.
                    App.MgrTool.YieldMethod(1f, () => m_Animator.Play("Appear"));
                    break;
                default:
                    break;
            }

            m_State = value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        m_Animator = GetComponent<Animator>();
        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += OnMyTriggerEnter2D;
        // The loop stops when the crab goes off-screen and resumes on return only if it is still
        // walking.
        VisibleEvent.Get(gameObject).Event_BecameInvisible += () => App.MgrAudio.Stop("cartoon_accent");
        VisibleEvent.Get(gameObject).Event_BecameVisible += () =>
        {
            if (_State == State.Walk) App.MgrAudio.Play("cartoon_accent", true, 1f, 1f);
        };
    }

    private void OnMyTriggerEnter2D(GameObject go, Collider2D other)
    {
        // Triggers are ignored unless the crab is waiting.
        if (m_State != State.Wait) return;
        switch (other.transform.tag)
        {
            case "Dino":
                {
                    m_Animator.Play("Appear");
                }
                break;
            default:
                break;
        }
    }

    private void OnClick()
    {
        if (_State == State.Walk)
            _State = State.Hide;
        else if (_State == State.Wait)
        {
            m_Animator.Play("Appear");
        }
    }

    public void AE_Run()
    {
        // From Wait a new 15-second linear move along the path begins, with OnComplate as its end
        // callback; in any other state the paused tween resumes.
        if (_State == State.Wait)
            iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(_PathName),
                                                    "time", 15,
                                                    "easetype", iTween.EaseType.linear,
                                                    "oncomplete", "OnComplate"));
        else
            iTween.Resume(gameObject);

        // This is set after the move so that the setter starts the walk sound unless the crab was
        // already walking.
        _State = State.Walk;
    }

    private void OnComplate()
    {
        _State = State.Wait;
    }
}
