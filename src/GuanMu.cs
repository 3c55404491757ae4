/*
 * Draggable food that sits under a scaled parent object and otherwise behaves like Food. Starting
 * a drag plays a sound, makes the collider solid and scales the parent to one. A click while the
 * dino is idle, walking or fading to stop removes the parent's TweenScale, pulses the parent,
 * freezes this body and calls BeClick. BeClick walks the dino 3.5 units to its near side and then
 * eats the food. Its own FoodType enum repeats Food's members, and its Cake path only messages the
 * parent, without Delete. Dropping it onto Land pops it upward.
 */
using UnityEngine;

public class GuanMu : DragObject
{
    private bool m_Lock;

    public enum FoodType
    {
        Default,
        RedBall,
        Cake,
        GuanMu,
        Apple
    }

    public FoodType _FoodType;
    private Vector3 m_LeftPos;
    private Vector3 m_RightPos;
    private float m_Distance = 3.5f;

    private void OnDragStart()
    {
        App.MgrAudio.MultPlay("touch_apple", 1f, 1f);
        // A solid collider lets the dragged object push against other bodies.
        collider2D.isTrigger = false;
        // Over 0.15 s the parent returns to scale one.
        TweenScale.Begin(transform.parent.gameObject, 0.15f, Vector3.one);
    }

    // Use this for initialization
    private void Start()
    {
        // A fixed angle keeps the body from rotating.
        rigidbody2D.fixedAngle = true;
        UIEventListener.Get(gameObject).onClick += go =>
        {
            if (m_MgrScene._Dino._State == Dino.State.Idle || m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop)
            {
                // Removing the parent's TweenScale stops any scale tween running on it before the
                // press pulse.
                Destroy(transform.parent.GetComponent<TweenScale>());

                App.MgrTool.TweenPress(transform.parent.gameObject, 0.2f, 1.2f, true);
                App.MgrAudio.Play("touch_blinking", false, 1f, 1f);
                BeClick();
                // Making the body kinematic keeps physics from moving it while the dino
                // approaches.
                rigidbody2D.isKinematic = true;
                UIEventListener.Get(gameObject).onClick = null;
            }
        };
    }

    public void BeClick()
    {
        switch (_FoodType)
        {
            case FoodType.Cake:
                {
                    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                    sprite.sortingOrder += 10;
                }
                break;
            case FoodType.GuanMu:
                App.MgrAudio.MultPlay("touch_blinking", 1f, 1f);
                break;
        }

        m_LeftPos = new Vector3(transform.position.x - m_Distance, transform.position.y);
        m_RightPos = new Vector3(transform.position.x + m_Distance, transform.position.y);
        // The dino approaches from the side it is on. For example, with this at x = 4 and the dino
        // at x = 9, it walks to x = 7.5.
        if (m_MgrScene._Dino.transform.position.x < transform.position.x)
        {
            m_MgrScene._Dino.AutoWalkTo(m_LeftPos, transform, () =>
            {
                m_MgrScene._Dino._State = Dino.State.Eat;
                BeEat();
                CheckOthers();
            });
        }
        else
        {
            m_MgrScene._Dino.AutoWalkTo(m_RightPos, transform, () =>
            {
                m_MgrScene._Dino._State = Dino.State.Eat;
                BeEat();
                CheckOthers();
            });
        }
    }

    private void BeEat()
    {
        m_MgrScene._Dino._State = Dino.State.Eat;
        // After 0.3 s it stops colliding, then moves and shrinks to 0.1 over 0.2 s before
        // destruction at 0.5 s.
        App.MgrTool.YieldMethod(0.3f, () =>
        {
            collider2D.enabled = false;
            rigidbody2D.isKinematic = true;
            iTween.MoveTo(gameObject, m_MgrScene._Dino._MouthCenter.position, 0.2f);
            TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.1f);
            // Only the parent is messaged, so a DanGao parent's cake list is not changed here.
            if (_FoodType == FoodType.Cake)
            {
                transform.parent.SendMessage("MSG_InitPlayButton", SendMessageOptions.DontRequireReceiver);
            }
            if (_FoodType == FoodType.Apple)
                App.MgrAudio.Play("eat_apple", false, 1f, 1f);
            else
                App.MgrAudio.Play("eat_cake", false, 1f, 1f);
        });
        Destroy(gameObject, 0.5f);
    }

    /// <summary>
    /// Unlike BeEat, this starts at once, targets _MousePos, and is destroyed at 0.4 s, when the
    /// tween ends.
    /// </summary>
    private void AutoBeEat()
    {
        m_MgrScene._Dino._State = Dino.State.Eat;
        collider2D.enabled = false;
        rigidbody2D.isKinematic = true;
        iTween.MoveTo(gameObject, m_MgrScene._Dino._MousePos.position, 0.4f);
        TweenScale.Begin(gameObject, 0.4f, Vector3.one * 0.1f);
        if (_FoodType == FoodType.Cake)
        {
            transform.parent.SendMessage("MSG_InitPlayButton", SendMessageOptions.DontRequireReceiver);
        }
        if (_FoodType == FoodType.Apple)
            App.MgrAudio.Play("eat_apple", false, 1f, 1f);
        else
            App.MgrAudio.Play("eat_cake", false, 1f, 1f);
        Destroy(gameObject, 0.4f);
    }

    private void CheckOthers()
    {
        if (_FoodType == FoodType.RedBall)
        {
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                Transform child = transform.parent.GetChild(i);
                if (child != transform)
                {
                    if (Vector3.Distance(child.position, transform.position) < 1f)
                    {
                        // Siblings within 1 unit get their private BeEat by name; siblings without
                        // one are skipped.
                        child.SendMessage("BeEat", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Land")
        {
            App.MgrAudio.Play("apple_fall", false, 1f, 1f);
        }
    }

    private void OnDragEnd()
    {
        collider2D.enabled = true;
        // Every collider at the drop point is tested to see whether the object landed on Land.
        Collider2D[] colliders = Physics2D.OverlapPointAll(transform.position);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag == "Land")
            {
                // With the collider off, a 25-unit upward impulse makes it hop; unlike Food there
                // is no sort change, and the collider returns after 1 s.
                collider2D.enabled = false;
                rigidbody2D.isKinematic = false;
                rigidbody2D.AddForce(Vector2.up * 25f, ForceMode2D.Impulse);
                App.MgrTool.YieldMethod(1f, () =>
                {
                    collider2D.enabled = true;
                });
            }
        }
    }
}
