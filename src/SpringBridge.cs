/*
 * Drives a spring bridge. Its child rigidbodies sleep while the bridge sprite is off screen and
 * wake when it shows. Each physics step on screen restacks the spring sprites between the bridge
 * and _Bottom. When the scene's dino enters the entry trigger fast enough, the bridge mass drops
 * to 5, then rises to _UpMass with a boing, and shortly after the dino gets an _AddForce impulse.
 * Slower entries only set a mass of 15.
 */
using UnityEngine;
/// <summary>
/// 弹簧桥
/// </summary>
public class SpringBridge : MonoBehaviour
{

    public Transform[] _LeftSprings;
    public Transform[] _RightSprings;
    public GameObject _EnterTri;
    public Transform _Bottom;
    public Transform _Bridge;
    public SpriteRenderer _BridgeSprite;
	public Vector2 _AddForce;
    public bool _DownTri;

    public float _UpMass = 200f;
    
    float m_LeftX;
    float m_RightX;
    MS_Exp m_MgrScene;

    Rigidbody2D[] m_Rigidbodys;
    void Start ()
    {
        Collider2DEvent.Get(_Bridge.gameObject).Event_ColliderEnter2D += delegate(GameObject go,Collision2D other)
        {
            if(other.gameObject.tag == "Dino")
            {
                  App.MgrAudio.Play("spring_hit", false);
            }
        };
	    

        m_MgrScene = App.MgrScene as MS_Exp;
        // Each spring column keeps the x of its first spring; UpdateSprings only changes y.
        m_LeftX = _LeftSprings[0].position.x;
        m_RightX = _RightSprings[0].position.x;

        // The bodies start asleep, so the bridge is not simulated until it first becomes visible.
        m_Rigidbodys = GetComponentsInChildren<Rigidbody2D>();
        for (int i = 0; i < m_Rigidbodys.Length; i++)
        {
            m_Rigidbodys[i].Sleep();
        }

        VisibleEvent.Get(  _BridgeSprite.gameObject).Event_BecameVisible += ()=>
        {
                for (int i = 0; i < m_Rigidbodys.Length; i++)
                {
                    m_Rigidbodys[i].WakeUp();
                }
        };

         VisibleEvent.Get(_BridgeSprite.gameObject).Event_BecameInvisible += () =>
        {
            for (int i = 0; i < m_Rigidbodys.Length; i++)
            {
                m_Rigidbodys[i].Sleep();
            }
        };

        Collider2DEvent.Get(_EnterTri).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if(other.gameObject == m_MgrScene._Dino.gameObject)
            {
                bool fromDown = m_MgrScene._Dino.rigidbody2D.velocity.y < -3f;
                // This parses as x > 3 || (_DownTri && fromDown). It accepts a rightward entry
                // faster than 3, or, on bridges with _DownTri set, a fall faster than 3.
                if (m_MgrScene._Dino.rigidbody2D.velocity.x > 3f || _DownTri && fromDown)
                {
                    _Bridge.rigidbody2D.mass = 5;
                    App.MgrTool.YieldMethod(0.5f, () =>
                    {
                        _Bridge.rigidbody2D.mass = _UpMass;
						App.MgrAudio.Play("spring_boing",false);
                        App.MgrTool.YieldMethod(0.1f,() =>
                        {
                            // fromDown was captured at entry. A dino that was falling fast gets
                            // only the bounce and never the _AddForce impulse, even if it was also
                            // moving right faster than 3.
                            if (fromDown)
                            {
                                return;
                            }
                            m_MgrScene._Dino.rigidbody2D.AddForce(_AddForce, ForceMode2D.Impulse);
                        });
                        
                    });
                    
                }
                else
                {
                    _Bridge.rigidbody2D.mass = 15;
                }
            }
        };
	}

    void FixedUpdate()
    {
        
        if(_BridgeSprite.isVisible)
        {
            UpdateSprings();
        }
    }

    void UpdateSprings()
    {
        float length = _Bridge.position.y - _Bottom.position.y;
        // Springs are placed in pairs, so each array needs an even length. For example, 4 springs
        // and a 4-unit gap give y = 2, which places the pairs 1 and 3 units below the bridge, at
        // the centre of each slice.
        float y = length / (_LeftSprings.Length / 2);
        for (int i = 0; i < _LeftSprings.Length; i+=2)
        {
            _LeftSprings[i].position = new Vector3(m_LeftX, _Bridge.position.y - y * 0.5f - i * 0.5f * y);
            _LeftSprings[i + 1].position = new Vector3(m_LeftX, _Bridge.position.y - y * 0.5f - i * 0.5f * y);
        }

        for (int i = 0; i < _RightSprings.Length; i+=2)
        {
            _RightSprings[i].position = new Vector3(m_RightX, _Bridge.position.y - y * 0.5f - i * 0.5f * y);
            _RightSprings[i + 1].position = new Vector3(m_RightX, _Bridge.position.y - y * 0.5f - i * 0.5f * y);
        }
    }

	
}
