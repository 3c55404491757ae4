/*
 * Moves a bridge between an up height and a down height. A dino standing idle inside _Tri triggers
 * Change, which carries it on a 1.5 linear tween to the other height with control taken away
 * meanwhile. The separate up and down triggers, and their drag variants for a dragged dino, snap
 * the bridge instantly instead. Entering _Tri sets m_CanChange and every move clears it, so each
 * Change needs a fresh entry.
 */
using UnityEngine;


/// <summary>
/// 上下桥脚本   触发时的变换
/// </summary>
public class UpDownBridge : MonoBehaviour
{
    public enum State
    {
        Up,
        Down,
        Change
    }

    public GameObject _Tri;
    public GameObject _UpTri;
    public GameObject _DownTri;
    public GameObject _UpDragTri;
    public GameObject _DownDragTri;

    public float _UpPos;
    public float _DownPos;

    /// <summary>
    /// The transform is not snapped at start; the bridge stays where it was placed until a first
    /// move.
    /// </summary>
    State m_State = State.Down;
    MS_Exp m_MgrScene;
    /// <summary>
    /// 是否能转换状态
    /// </summary>
    bool m_CanChange;

    public State _State
    {
        get
        {
            return m_State;
        }

        set
        {
            if (value == m_State)
            {
                return;
            }

            // The switch runs before m_State is assigned, so Change still reads Up or Down here to
            // choose its direction.
            switch (value)
            {
                case State.Up:
                    transform.position = new Vector3(transform.position.x,
                        _UpPos, transform.position.z);
                    m_CanChange = false;
                    break;
                case State.Down:
                    transform.position = new Vector3(transform.position.x,
                        _DownPos, transform.position.z);
                    m_CanChange = false;
                    break;
                case State.Change:
                    // Without a fresh entry the request is dropped, and m_State keeps its Up or
                    // Down value.
                    if (!m_CanChange)
                    {
                        return;
                    }

                    App.MgrAudio.Play("bridge_change", false);
                    // Parenting makes the dino ride along with the tween. Its parent and control
                    // are restored after the same 1.5 the tween takes.
                    m_MgrScene._Dino.transform.parent = transform;
                    m_MgrScene._Dino.LostControl();
                    App.MgrTool.YieldMethod(1.5f, () =>
                    {
                        m_MgrScene._Dino.transform.parent = null; 
                        m_MgrScene._Dino.EnableControl();
                    });
                    if (m_State == State.Up)
                    {
                        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x,
                        _DownPos, transform.position.z), "time", 1.5f, "easetype", iTween.EaseType.linear));
                        // m_State is Change by this point, so setting Down passes the guard and
                        // snaps the bridge to the exact end height.
                        App.MgrTool.YieldMethod(1.5f, () => { _State = State.Down; });
                    }
                    else
                    {
                        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x,
                        _UpPos, transform.position.z), "time", 1.5f, "easetype", iTween.EaseType.linear));
                        App.MgrTool.YieldMethod(1.5f, () => { _State = State.Up; });
                    }
                    // Cleared so the stay trigger, which keeps firing, does not restart the move.
                    m_CanChange = false;
                    break;
            }

            m_State = value;
        }
    }

	void Start ()
    {
        // These triggers are moved to the bridge's parent so they stay in place while the bridge
        // moves.
        _UpTri.transform.parent = transform.parent;
        _DownTri.transform.parent = transform.parent;
        m_MgrScene = App.MgrScene as MS_Exp;
        Collider2DEvent.Get(_Tri).Event_TriggerStay2D += delegate(GameObject go,Collider2D other)
        {
            // Using stay rather than enter means a dino that walks in and only then stops still
            // triggers the change.
            if(other.gameObject == m_MgrScene._Dino.gameObject && m_MgrScene._Dino._State == Dino.State.Idle)
            {
                _State = State.Change;
            }
        };
        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            // Any collider entering arms the change, not only the dino.
            m_CanChange = true;
        };
        Collider2DEvent.Get(_UpTri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            // These triggers check only the dino's state, not which collider entered.
            if(m_MgrScene._Dino._State == Dino.State.Idle ||
               m_MgrScene._Dino._State == Dino.State.Walk ||
               m_MgrScene._Dino._State == Dino.State.AutoWalk)
            {
                if(_State == State.Down)
                {
                    _State = State.Up;
                }
            }
        };
        Collider2DEvent.Get(_DownTri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (m_MgrScene._Dino._State == Dino.State.Idle ||
               m_MgrScene._Dino._State == Dino.State.Walk ||
               m_MgrScene._Dino._State == Dino.State.AutoWalk)
            {
                if (_State == State.Up)
                {
                    _State = State.Down;
                }
            }
        };

        Collider2DEvent.Get(_UpDragTri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            // The drag triggers react only while the dino is in Drag, the state the walk triggers
            // exclude.
            if(m_MgrScene._Dino._State == Dino.State.Drag)
            {
                if(_State == State.Down)
                {
                    _State = State.Up;
                }
            }
        };
        Collider2DEvent.Get(_DownDragTri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (m_MgrScene._Dino._State == Dino.State.Drag)
            {
                if (_State == State.Up)
                {
                    _State = State.Down;
                }
            }
        };
    }
}
