/*
 * Controls a breakable stone pile through the Anim, Click, Stones and End state property. Pressing
 * the pile while the scene's dino is walking, idle or fading to a stop shakes it and sends the
 * dino to a point 7 units away on its near side. On arrival the dino jumps and the pile waits in
 * Stones. The dino then entering the pile's trigger moves it to End, which plays break sounds and
 * launches food or a dino prefab upward from the big stone. End also drops, fades and destroys the
 * small stones. The scale tween runs only while the big stone is visible.
 */
using UnityEngine;

/// <summary>
/// 石头
/// </summary>
public class Stones : MonoBehaviour
{
    public enum State
    {
        Anim,
        Click,
        Stones,
        End,
    }

    public enum Type
    {
        Food,
        LittleDino,
        WeiboDino
    }

    public Type _Type;
    /// <summary>
    /// This field is serialized, so the starting state comes from the inspector or defaults to
    /// Anim.
    /// </summary>
    public State m_Sate;
    public GameObject[] _Stones;
    public GameObject[] _FoodPrefabs;
    public GameObject _LittleDinoPrefab;
    public GameObject _WeiboDinoPrefab;
    public Transform _BigStone;

    MS_Exp m_MgrScene;
    TweenScale m_Tween;
    Vector3 m_LeftPos;
    Vector3 m_RightPos;

    /// <summary>
    /// The walk-to points sit this far to either side; a pile at x 20 gets the points 13 and 27.
    /// </summary>
    float m_PosDistance = 7f;

    public State _State
    {
        get
        {
            return m_Sate;
        }

        set
        {
            if (value == m_Sate)
            {
                return;
            }
            // The switch runs before m_Sate is updated, so the old state is still current inside
            // each case.
            switch (value)
            {
                case State.Anim:
                    break;
                case State.Click:
                    App.MgrAudio.MultPlay("touch_blinking");
                    App.MgrTool.TweenShake(gameObject, 0f);
                    // The dino approaches from whichever side it is already on.
                    if (m_MgrScene._Dino.transform.position.x < transform.position.x)
                    {
                        m_MgrScene._Dino.AutoWalkTo(m_LeftPos,transform, () =>
                        {
                            m_MgrScene._Dino._State = Dino.State.Jump;
                            // Entering Stones only arms the trigger check set up in Start.
                            _State = State.Stones;
                        });
                    }
                    else
                    {
                        m_MgrScene._Dino.AutoWalkTo(m_RightPos,transform, () =>
                        {
                            m_MgrScene._Dino._State = Dino.State.Jump;
                            _State = State.Stones;
                        });
                    }
                    break;
                case State.Stones:
                    break;
                case State.End:
                    App.MgrAudio.Play("rock_hit");
                    App.MgrAudio.Play("rocks_break");
                    App.MgrAudio.Play("item_jump");

                    // After this component is removed, m_Tween tests as false, which the
                    // visibility handlers check before touching it.
                    Destroy(GetComponent<TweenScale>());
                    
                    switch (_Type)
                    {
                        case Type.Food:
                            int typeindex = Random.Range(0, _FoodPrefabs.Length);
                            GameObject food = Instantiate(_FoodPrefabs[typeindex], _BigStone.transform.position, Quaternion.identity) as GameObject;
                            food.rigidbody2D.AddForce(Vector2.up * 18f, ForceMode2D.Impulse);
                            break;
                        case Type.LittleDino:
                            Vector3 newPos = new Vector3(_BigStone.transform.position.x, _BigStone.transform.position.y +1f, _BigStone.transform.position.z);
                            GameObject littleDino = Instantiate(_LittleDinoPrefab, newPos, Quaternion.identity) as GameObject;
                            littleDino.rigidbody2D.AddForce(Vector2.up * 18f, ForceMode2D.Impulse);
                            break;
                        case Type.WeiboDino:
                            Vector3 newPos2 = new Vector3(_BigStone.transform.position.x, _BigStone.transform.position.y + 1f, _BigStone.transform.position.z);
                            GameObject weibo = Instantiate(_WeiboDinoPrefab, newPos2, Quaternion.identity) as GameObject;
                            // The WeiboDino prefab gets a weaker upward impulse (10) than food or
                            // the little dino (18).
                            weibo.rigidbody2D.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);
                            break;
                    }
                    for (int i = 0; i < _Stones.Length; i++)
                    {
                        // Each iteration gets its own copy, so each deferred callback fades its
                        // own stone.
                        GameObject stone = _Stones[i];
                        // The stones turn dynamic and collidable so they fall apart. One second
                        // later each becomes a trigger and fades over 0.5, and the pile is
                        // destroyed 0.6 after that.
                        _Stones[i].rigidbody2D.isKinematic = false;
                        _Stones[i].collider2D.enabled = true;
                        App.MgrTool.YieldMethod(1f, () =>
                        {
                            TweenAlpha.Begin(stone, 0.5f, 0f);
                            stone.collider2D.isTrigger = true;
                            Destroy(gameObject, 0.6f);
                        });
                    }
                    break;
            }
            m_Sate = value;
        }
    }
    void Start ()
    {
        m_Tween = GetComponent<TweenScale>();
        m_Tween.enabled = false;
        // Both points use z 0 whatever the pile's z is.
        m_LeftPos = new Vector3(transform.position.x - m_PosDistance, transform.position.y, 0);
        m_RightPos = new Vector3(transform.position.x + m_PosDistance, transform.position.y, 0);
        m_MgrScene = App.MgrScene as MS_Exp;
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            // Only the scene's dino counts, and only once the pile is in Stones after the jump.
            if(other.gameObject == m_MgrScene._Dino.gameObject && _State == State.Stones)
            {
                _State = State.End;
            }
        };

        VisibleEvent.Get(_BigStone.gameObject).Event_BecameVisible += () =>
        {
            if (m_Tween)
            {
                m_Tween.enabled = true;
            }
        };

        VisibleEvent.Get(_BigStone.gameObject).Event_BecameInvisible += () =>
        {
            if (m_Tween)
            {
                m_Tween.enabled = false;
            }
        };
    }

    void OnPress(bool isDown)
    {
        // Only a pile still in Anim reacts, and only while the dino is in Walk, Idle or
        // FadeToStop.
        if(isDown && _State == State.Anim)
        {
            if(m_MgrScene._Dino._State == Dino.State.Walk ||
                m_MgrScene._Dino._State == Dino.State.Idle ||
                m_MgrScene._Dino._State == Dino.State.FadeToStop)
            {
                _State = State.Click;
            }
        }
    }

}
