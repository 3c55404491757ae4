/*
 * Moves a car that carries the dino between an upper stop and a lower one. The dino walking
 * upright into _Tri at Up or into _Tri_Left at Down, or landing upright on _Center, starts a Pre
 * state. That state takes control from the dino, parents it to the car and turns a handle. One
 * second later the moving state makes the dino's colliders triggers and the car dynamic.
 * _CarEndTri ends the ride down, FixedUpdate drives the ride up until the car passes its start x,
 * and Up or Down hands the dino back after one second.
 */
using UnityEngine;

public class Car : MonoBehaviour {
    public enum State {
        Up,
        Down,
        UpToDown,
        UpToDownPre,
        DownToUp,
        DownToUpPre,
    };

    /// <summary>
    /// This is the serialized starting value, and the setter's side effects do not run for it.
    /// </summary>
    [SerializeField] State m_State = State.Up;
    public State _State {
        set {
            // Setting the current state again does nothing, so repeated trigger hits replay no
            // tweens or sounds.
            if (value == m_State) return;
            switch (value) {
                case State.Up:
                    // The car freezes at once, but the dino is released only after the 1.0 second
                    // handle turn.
                    rigidbody2D.isKinematic = true;
                    TweenRotation.Begin(_Left, 1.0f, Quaternion.Euler(0, 0, 90));
                    App.MgrAudio.Play("handle_turn");
                    App.MgrAudio.Stop("wheel_loop");
                    App.MgrTool.YieldMethod(1.0f, delegate () {
                        var cols = m_MgrScene._Dino.GetComponentsInChildren<Collider2D>();
                        foreach (var col in cols) {
                            col.isTrigger = false;
                        }
                        m_MgrScene._Dino.transform.parent = null;
                        m_MgrScene._Dino.rigidbody2D.isKinematic = false;
                        m_MgrScene._Dino.EnableControl();
                    });
                    break;
                case State.Down:
                    // Snapping the right handle to -1 first gives the tween a fixed start.
                    // DownToUpPre runs the same turn backwards.
                    _Right.transform.rotation = Quaternion.Euler(0, 0, -1);
                    TweenRotation.Begin(_Right, 1.0f, Quaternion.Euler(0, 0, -90));
                    App.MgrAudio.Play("handle_turn");
                    App.MgrAudio.Stop("wheel_loop");
                    App.MgrTool.YieldMethod(1.0f, delegate () {
                        var cols = m_MgrScene._Dino.GetComponentsInChildren<Collider2D>();
                        foreach (var col in cols) {
                            col.isTrigger = false;
                        }
                        m_MgrScene._Dino.transform.parent = null;
                        m_MgrScene._Dino.rigidbody2D.isKinematic = false;
                        m_MgrScene._Dino.EnableControl();

                        // Unlike Up, the car stays dynamic for that second before freezing.
                        rigidbody2D.isKinematic = true;
                    });
                    break;
                case State.UpToDownPre:
                    m_MgrScene._Dino.LostControl();
                    // Parenting carries the dino with the car's transform while its own control is
                    // off.
                    m_MgrScene._Dino.transform.parent = transform;
                    TweenRotation.Begin(_Left, 1.0f, Quaternion.identity);
                    App.MgrAudio.Play("handle_turn");
                    App.MgrTool.YieldMethod(1.0f, delegate () {
                        // Once the handle has turned, the car sets off down: m_State becomes
                        // UpToDown, after this setter set it to UpToDownPre a second earlier.
                        _State = State.UpToDown;
                    });
                    break;
                case State.UpToDown:
                    // With its colliders as triggers and its body kinematic, the dino stops
                    // pushing on the car as the car's body moves under physics.
                    var cols1 = m_MgrScene._Dino.GetComponentsInChildren<Collider2D>();
                    foreach (var col in cols1) {
                        col.isTrigger = true;
                    }
                    m_MgrScene._Dino.rigidbody2D.isKinematic = true;
                    App.MgrAudio.Play("wheel_loop", true);
                    rigidbody2D.isKinematic = false;
                    break;
                case State.DownToUpPre:
                    m_MgrScene._Dino.LostControl();
                    m_MgrScene._Dino.transform.parent = transform;
                    _Right.transform.rotation = Quaternion.Euler(0, 0, -90);
                    TweenRotation.Begin(_Right, 1.0f, Quaternion.Euler(0, 0, -1));
                    App.MgrAudio.Play("handle_turn");
                    App.MgrTool.YieldMethod(1.0f, delegate () {
                        _State = State.DownToUp;
                    });
                    break;
                case State.DownToUp:
                    var cols2 = m_MgrScene._Dino.GetComponentsInChildren<Collider2D>();
                    foreach (var col in cols2) {
                        col.isTrigger = true;
                    }
                    m_MgrScene._Dino.rigidbody2D.isKinematic = true;
                    App.MgrAudio.Play("wheel_loop", true);
                    rigidbody2D.isKinematic = false;
                    break;
            }
            // m_State changes only after the switch, so inside it the getter still returns the
            // previous state.
            m_State = value;
        }
        get {
            return m_State;
        }
    }

    public GameObject _Tri;
    public GameObject _Tri_Left;
    public GameObject _CarEndTri;
    public GameObject _Left;
    public GameObject _Right;
    public GameObject _Center;
    public Rigidbody2D[] _Wheels;
    MS_Exp m_MgrScene;
    Vector3 m_StartPos;

    void Start() {
        m_MgrScene = App.MgrScene as MS_Exp;
        m_StartPos = transform.position;

        Collider2DEvent.Get(_Tri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            if (other.gameObject == m_MgrScene._Dino.gameObject && _State == State.Up) {
                if (m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop) {
                    if (m_MgrScene._Dino._Direction.x > 0) {
                        // eulerAngles.z lies between 0 and 360, so this band keeps the dino within
                        // 5 degrees of upright. Angles of 3 or 358 pass, and 10 or 350 fail.
                        if (Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) < 5
                          || Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) > 355) {
                            _State = State.UpToDownPre;
                        }
                    }
                }
            }
        };

        // This mirrors _Tri for the trip back: the dino must walk left into _Tri_Left while the
        // car is Down.
        Collider2DEvent.Get(_Tri_Left).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            if (other.gameObject == m_MgrScene._Dino.gameObject && _State == State.Down) {
                if (m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop) {
                    if (m_MgrScene._Dino._Direction.x < 0) {
                        if (Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) < 5
                          || Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) > 355) {
                            _State = State.DownToUpPre;
                        }
                    }
                }
            }
        };

        Collider2DEvent.Get(_CarEndTri).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            if (other.gameObject == m_MgrScene._Dino.gameObject && _State == State.UpToDown) {
                _State = State.Down;
            }
        };

        Collider2DEvent.Get(_Center).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other) {
            // A dino falling upright onto the car starts a ride in whichever direction the car is
            // parked. In any other car state nothing happens.
            if (other.gameObject == m_MgrScene._Dino.gameObject && m_MgrScene._Dino._State == Dino.State.FallDown) {
                if (Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) < 5
                    || Mathf.Abs(m_MgrScene._Dino.transform.rotation.eulerAngles.z) > 355) {
                    if (_State == State.Up) {
                        _State = State.UpToDownPre;
                    } else if (_State == State.Down) {
                        _State = State.DownToUpPre;
                    }
                }
            }
        };
    }

    /// <summary>
    /// Only DownToUp is driven here, and _Wheels needs at least two entries. Example: with start x
    /// 0, the car at 0.3 keeps both wheels at x velocity -15, and at -0.1 it switches to Up.
    /// </summary>
    void FixedUpdate() {
        if (_State == State.DownToUp) {
            if (transform.position.x < m_StartPos.x) {
                _State = State.Up;
            } else {
                _Wheels[0].velocity = Vector2.right * -15;
                _Wheels[1].velocity = Vector2.right * -15;
            }
        }
    }
}
