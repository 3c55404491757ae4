/*
 * Runs one hanging food item. A press loosens it: it swings, and its HingeJoint2D goes two seconds
 * later. Once m_Lock is set, a click sends the dino to a stand point beside it. BeEat then shrinks
 * the item into the mouth, and CheckOthers lets a RedBall take close siblings along. If it is
 * dropped over Land when a drag ends, it pops back up.
 */
using UnityEngine;

public class Apple : DragObject {
    public enum FoodType {
        Default,
        RedBall,
        Cake,
        GuanMu,
        Apple,
    };

    /// <summary>
    /// Only the delegate queued in OnPress sets this. Until then, clicks are ignored and each new
    /// press pushes it again.
    /// </summary>
    bool m_Lock = false;
    public FoodType _FoodType = FoodType.Default;

    float m_Distance = 3.5f;
    Vector3 m_LeftPos;
    Vector3 m_RightPos;

    /// <summary>
    /// Each press-down before m_Lock is set repeats this block. It queues one more lock delegate,
    /// replays the sound and adds another rightward 1.0 impulse.
    /// </summary>
    protected override void OnPress(bool isDown) {
        base.OnPress(isDown);

        if (isDown && !m_Lock) {
            App.MgrTool.YieldMethod(2.0f, delegate () {
                m_Lock = true;
            });
            App.MgrAudio.MultPlay("touch_apple", 1.0f, 1.0f);
            Destroy(GetComponent<TweenScale>());
            // Start froze rotation, so lifting fixedAngle here is what lets the push swing the
            // item about its joint.
            rigidbody2D.fixedAngle = false;
            rigidbody2D.AddForce(Vector2.right * 1.0f, ForceMode2D.Impulse);
            // Unity's delayed Destroy removes the joint 2.0 seconds later, so the item swings
            // until then and falls after.
            Destroy(GetComponent<HingeJoint2D>(), 2.0f);
        }
    }

    void Start() {
        rigidbody2D.fixedAngle = true;

        UIEventListener.Get(gameObject).onClick += delegate (GameObject go) {
            // Every state waits for m_Lock, so the press that loosens the apple can't also send the dino.
            if (m_Lock && (m_MgrScene._Dino._State == Dino.State.Idle || m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop)) {
                App.MgrTool.TweenPress(gameObject, 0.2f, 1.2f);
                App.MgrAudio.Play("touch_blinking");
                BeClick();
                // Clearing onClick means the walk starts only once, and it also drops any other
                // handler on this listener.
                UIEventListener.Get(gameObject).onClick = null;
            }
        };
    }

    /// <summary>
    /// Example: an item at x = 10 gives stand points 6.5 and 13.5. A dino at x = 4 walks to 6.5,
    /// and one at x = 12 walks to 13.5.
    /// </summary>
    public void BeClick() {
        switch (_FoodType) {
            case FoodType.Cake:
                GetComponent<SpriteRenderer>().sortingOrder += 10;
                break;
            case FoodType.GuanMu:
                App.MgrAudio.MultPlay("touch_blinking");
                break;
        }

        m_LeftPos = new Vector3(transform.position.x - m_Distance, transform.position.y);
        m_RightPos = new Vector3(transform.position.x + m_Distance, transform.position.y);

        if (m_MgrScene._Dino.transform.position.x < transform.position.x) {
            m_MgrScene._Dino.AutoWalkTo(m_LeftPos, transform, delegate () {
                m_MgrScene._Dino._State = Dino.State.Eat;
                BeEat();
                CheckOthers();
            });
        } else {
            m_MgrScene._Dino.AutoWalkTo(m_RightPos, transform, delegate () {
                m_MgrScene._Dino._State = Dino.State.Eat;
                BeEat();
                CheckOthers();
            });
        }
    }

    /// <summary>
    /// The 0.3 second wait plus the 0.2 second move and shrink end at the 0.5 second Destroy below,
    /// so the item vanishes as it reaches the mouth.
    /// </summary>
    void BeEat() {
        m_MgrScene._Dino._State = Dino.State.Eat;
        App.MgrTool.YieldMethod(0.3f, delegate () {
            this.collider2D.enabled = false;
            this.rigidbody2D.isKinematic = true;
            iTween.MoveTo(gameObject, m_MgrScene._Dino._MouthCenter.position, 0.2f);
            TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.1f);
            if (_FoodType == FoodType.Cake) {
                // DontRequireReceiver keeps SendMessage silent when nothing on the parent has
                // MSG_InitPlayButton.
                transform.parent.SendMessage("MSG_InitPlayButton", SendMessageOptions.DontRequireReceiver);
            }

            if (_FoodType == FoodType.Apple) {
                App.MgrAudio.Play("eat_apple");
            } else {
                App.MgrAudio.Play("eat_cake");
            }
        });
        Destroy(gameObject, 0.5f);
    }

    /// <summary>
    /// Same as BeEat but with no wait. It heads for _MousePos and takes 0.4 seconds for both the
    /// tween and the Destroy.
    /// </summary>
    void AutoBeEat() {
        m_MgrScene._Dino._State = Dino.State.Eat;
        this.collider2D.enabled = false;
        this.rigidbody2D.isKinematic = true;
        iTween.MoveTo(gameObject, m_MgrScene._Dino._MousePos.position, 0.4f);
        TweenScale.Begin(gameObject, 0.4f, Vector3.one * 0.1f);
        if (_FoodType == FoodType.Cake) {
            transform.parent.SendMessage("MSG_InitPlayButton", SendMessageOptions.DontRequireReceiver);
        }

        if (_FoodType == FoodType.Apple) {
            App.MgrAudio.Play("eat_apple");
        } else {
            App.MgrAudio.Play("eat_cake");
        }
        Destroy(gameObject, 0.4f);
    }

    /// <summary>
    /// Only a RedBall does this. Each sibling under the same parent within 1.0 unit gets a BeEat
    /// message, and a sibling with no BeEat method ignores it.
    /// </summary>
    void CheckOthers() {
        if (_FoodType == FoodType.RedBall) {
            for (int i = 0; i < transform.parent.childCount; i++) {
                var tf = transform.parent.GetChild(i);
                if (tf != transform) {
                    if (Vector3.Distance(tf.position, transform.position) < 1.0f) {
                        tf.SendMessage("BeEat", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag == "Land") {
            App.MgrAudio.Play("apple_fall");
        }
    }

    void OnDragEnd() {
        this.collider2D.enabled = true;

        // Each collider tagged Land under the item's centre runs the block once, so two
        // overlapping Land colliders give two 25 impulses.
        var colliders = Physics2D.OverlapPointAll(transform.position);
        for (int i = 0; i < colliders.Length; i++) {
            if (colliders[i].tag == "Land") {
                this.collider2D.enabled = false;
                this.rigidbody2D.isKinematic = false;
                this.rigidbody2D.AddForce(Vector2.up * 25.0f, ForceMode2D.Impulse);

                // It is drawn one order higher while it flies, and gets its usual order and its
                // collider back after 1.0 second.
                App.MgrTool.YieldMethod(0.1f, delegate () {
                    SpriteRenderer sr = GetComponent<SpriteRenderer>();
                    sr.sortingOrder += 1;
                });
                App.MgrTool.YieldMethod(1.0f, delegate () {
                    SpriteRenderer sr1 = GetComponent<SpriteRenderer>();
                    sr1.sortingOrder -= 1;
                    this.collider2D.enabled = true;
                });
            }
        }

        // After any drag the joint goes at once, so the item no longer hangs.
        Destroy(GetComponent<HingeJoint2D>());
    }
}
