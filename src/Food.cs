/*
 * Draggable food that the dino walks to and eats. A click is accepted only while the dino is idle,
 * walking or fading to stop, and it calls BeClick. BeClick sends the dino to a point 3.5 units on
 * its near side; on arrival BeEat shrinks the food into the dino's mouth and destroys it. A
 * RedBall also makes siblings within 1 unit get eaten. Cakes report to the parent DanGao: Remove
 * when dragged away, and Delete plus MSG_InitPlayButton when eaten. Dropping the food onto Land
 * pops it upward with physics.
 */
using UnityEngine;

public class Food : DragObject
{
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
    /// <summary>
    /// This is the distance from the food to each approach point.
    /// </summary>
    private float m_Distance = 3.5f;

    // Use this for initialization
    private void Start()
    {
        UIEventListener.Get(gameObject).onClick += go =>
        {
            if (m_MgrScene._Dino._State == Dino.State.Idle || m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop)
            {
                App.MgrTool.TweenPress(gameObject, 0.2f, 1.2f, false);
                App.MgrAudio.Play("touch_blinking", false, 1f, 1f);
                BeClick();
                // The handler is cleared so each food is sent to the dino once.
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
                    // Cakes move 10 sort orders forward so they draw in front of nearby sprites.
                    sprite.sortingOrder += 10;
                }
                break;
            case FoodType.GuanMu:
                App.MgrAudio.MultPlay("touch_blinking", 1f, 1f);
                break;
        }

        m_LeftPos = new Vector3(transform.position.x - m_Distance, transform.position.y);
        m_RightPos = new Vector3(transform.position.x + m_Distance, transform.position.y);
        // The dino approaches from the side it is on. For example, with the food at x = 10 and the
        // dino at x = 2, it walks to x = 6.5.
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
        // After 0.3 s the food stops colliding, then moves and shrinks to 0.1 over 0.2 s;
        // destruction at 0.5 s comes after that tween.
        App.MgrTool.YieldMethod(0.3f, () =>
        {
            collider2D.enabled = false;
            rigidbody2D.isKinematic = true;
            iTween.MoveTo(gameObject, m_MgrScene._Dino._MouthCenter.position, 0.2f);
            TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.1f);
            if (_FoodType == FoodType.Cake)
            {
                // Delete runs before the message so DanGao's list no longer holds this cake.
                GetComponentInParent<DanGao>().Delete(this);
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
            GetComponentInParent<DanGao>().Delete(this);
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
            // This scans every sibling under the same parent.
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                Transform child = transform.parent.GetChild(i);
                if (child != transform)
                {
                    if (Vector3.Distance(child.position, transform.position) < 1f)
                    {
                        // SendMessage reaches private BeEat methods on siblings, and
                        // DontRequireReceiver lets siblings without one be skipped.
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
        if (_FoodType == FoodType.Cake)
        {
            // A dragged cake stops being the button's current cake.
            GetComponentInParent<DanGao>().Remove(this);
        }
        // Every collider at the drop point is tested to see whether the food landed on Land.
        Collider2D[] colliders = Physics2D.OverlapPointAll(transform.position);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag == "Land")
            {
                // With the collider off, a 25-unit upward impulse makes it hop; it draws one order
                // higher from 0.1 s to 1 s, when the collider returns.
                collider2D.enabled = false;
                rigidbody2D.isKinematic = false;
                rigidbody2D.AddForce(Vector2.up * 25f, ForceMode2D.Impulse);
                App.MgrTool.YieldMethod(0.1f, () =>
                {
                    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                    sprite.sortingOrder += 1;
                });
                App.MgrTool.YieldMethod(1f, () =>
                {
                    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                    sprite.sortingOrder -= 1;
                    collider2D.enabled = true;
                });
            }
        }
    }
}
