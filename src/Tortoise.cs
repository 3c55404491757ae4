/*
 * Runs a turtle in the Idle, Walk and WalkIdle states. Once in Walk or WalkIdle, it swims toward
 * whichever side of its screen position a finger goes down, and stops when the first finger lifts.
 * Each state change swaps the animation and the splash loop. FixedUpdate pushes the set speed into
 * the rigidbody while swimming and counts time spent outside Idle. Touching Land after at least a
 * second releases the dino back to its own physics and returns the turtle to Idle.
 */
using UnityEngine;

/// <summary>
/// 乌龟
/// </summary>
public class Tortoise : MonoBehaviour
{
    /// <summary>
    /// 状态 待机 游 游待机
    /// </summary>
    public enum State
    {
        Idle,
        Walk,
        WalkIdle
    }

    /// <summary>
    /// Start makes the turtle's own collider ignore each of these.
    /// </summary>
    public Collider2D[] _Colliders;

    Vector3 m_Direction = Vector3.right;

    Dino m_Dino;
    State m_State;
    Transform m_Transform;
    Vector3 m_Speed;
    Animator m_Animator;
    Rigidbody2D m_Rigidbody;
    float m_FerryTime;


    public Vector3 _Direction
    {
        get
        {
            return m_Direction;
        }

        set
        {
            if(m_Direction == value)
            {
                return;
            }
            m_Direction = value;
            // The x component (1 or -1) is used directly as the x scale to mirror the sprite.
            m_Transform.localScale = new Vector3(m_Direction.x, 1f, 1f);
        }
    }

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

            // The switch runs before m_State is assigned. Idle also zeroes m_FerryTime, so each
            // trip is timed from the start.
            switch (value)
            {
                case State.Idle:
                    App.MgrAudio.Stop("turtle_water_splash_loop");
                    m_Animator.Play("Idle");
                    m_FerryTime = 0f;
                    break;
                case State.Walk:
                    App.MgrAudio.Play("turtle_water_splash_loop",true);
                    m_Animator.Play("Swim");
                    break;
                case State.WalkIdle:
                    App.MgrAudio.Stop("turtle_water_splash_loop");
                    m_Animator.Play("SwimIdle");
                    break;
            }

            m_State = value;
        }
    }

    void Start()
    {
        m_Dino = FindObjectOfType<Dino>();
        m_Transform = transform;
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = rigidbody2D;
        foreach (var item in _Colliders)
        {
            Physics2D.IgnoreCollision(collider2D, item);
        }
    }

    void FixedUpdate()
    {
        if(m_State != State.Idle)
        {
            m_FerryTime += Time.fixedDeltaTime;
        }
        if (_State == State.Walk)
        {
            // Velocity is overwritten on every physics step while swimming, which holds it at
            // m_Speed; in other states the rigidbody is left to physics.
            m_Rigidbody.velocity = m_Speed;
        }
    }

    void OnFingerDown(FingerDownEvent e)
    {
        if (m_State == State.WalkIdle || m_State == State.Walk)
        {
            // Touches on objects tagged Dino or Prop do not steer the turtle.
            if(UICamera.hoveredObject.tag == "Dino" || UICamera.hoveredObject.tag == "Prop")
            {
                return;
            }
            Vector3 hitPos = e.Finger.Position;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(m_Transform.position);
            // Example: with the turtle at screen x 400 and a touch at 600, it faces right and
            // swims right at 2 units per second.
            if (hitPos.x > screenPos.x)
            {
                _Direction = Vector3.right;
                m_Speed = 2f * Vector3.right;
            }
            else
            {
                _Direction = Vector3.left;
                m_Speed = 2f * Vector3.left;
            }
            _State = State.Walk;
        }
    }

    void OnFingerUp(FingerUpEvent e)
    {
        // Only finger 0 ends the swim; lifting any other finger does nothing.
        if (e.Finger.Index == 0)
        {
            if (m_State == State.Walk)
            {
                m_Speed = Vector3.zero;
                _State = State.WalkIdle;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        switch (other.transform.tag)
        {
            case "Land":
                if(m_State == State.Idle)
                {
                    return;
                }
                // Land contact within the first second of a trip is ignored, such as the bank just
                // left.
                if(m_FerryTime < 1f)
                {
                    return;
                }
                // Hands the dino back: stopped, unparented, dynamic again, with its tween stopped
                // and Dino–Tortoise layer collisions no longer ignored.
                m_Dino._State = Dino.State.Stop;
                m_Dino.transform.parent = null;
                m_Dino.rigidbody2D.isKinematic = false;
                _State = State.Idle;
                iTween.Stop(m_Dino.gameObject);
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Dino"), LayerMask.NameToLayer("Tortoise"), false);
                break;
        }
    }
}
