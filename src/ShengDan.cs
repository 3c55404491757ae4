/*
 * Runs one food item hung on a ShengDanShu. A press makes its collider solid, plays Swing and
 * takes it out of the tree's list. Once m_Lock is set, a click sends the dino to a stand point 3.5
 * units to its side. BeEat then shrinks it into the mouth, and CheckOthers lets a RedBall take
 * close siblings along. Dropped over Land after a drag, it pops back up.
 */
using UnityEngine;

public class ShengDan : DragObject {
    public enum FoodType {
        Default,
        RedBall,
        Cake,
        GuanMu,
        Apple,
    };

    bool m_Lock = false;
    Animator m_Animator;
    /// <summary>
    /// This is set in Start from GetComponentInParent, and OnPress and BeEat both need it to be
    /// found.
    /// </summary>
    ShengDanShu m_Father;
    public FoodType _FoodType = FoodType.Default;

    float m_Distance = 3.5f;
    Vector3 m_LeftPos;
    Vector3 m_RightPos;

    /// <summary>
    /// Each press-down before m_Lock is set repeats this block. Removing an item already gone from
    /// the list just returns false, so repeats only replay Swing and the sound.
    /// </summary>
    protected override void OnPress(bool isDown) {
        base.OnPress(isDown);

        if (isDown && !m_Lock) {
            App.MgrTool.YieldMethod(2.0f, delegate () {
                m_Lock = true;
            });

            m_Father.Remove(this);
            // Its collider stops being a trigger, so from now on it collides solidly.
            this.collider2D.isTrigger = false;
            m_Animator.Play("Swing");
            App.MgrAudio.RandomPlay("bubble_click1", "bubble_click2");
        }
    }

    /// <summary>
    /// ShengDanShu calls this to swing the item while it is still in the tree's list.
    /// </summary>
    public void Swing() {
        m_Animator.Play("Swing");
    }

    void Start() {
        m_Animator = GetComponent<Animator>();
        m_Father = GetComponentInParent<ShengDanShu>();
        UIEventListener.Get(gameObject).onClick += delegate (GameObject go) {
            // Every state waits for m_Lock, so the press that knocks it loose can't also start the walk.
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

    void BeEat() {
        // A neighbour a red ball takes along leaves the tree's swing list too.
        m_Father.Remove(this);
        m_MgrScene._Dino._State = Dino.State.Eat;
        // The 0.3 second wait plus the 0.2 second move and shrink end at the 0.5 second Destroy
        // below, so the item vanishes as it reaches the mouth.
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
    /// Same as BeEat but with no wait and no list removal. It heads for _MousePos and takes 0.4
    /// seconds for both the tween and the Destroy.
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
    /// Only a RedBall does this. Each sibling within 1.0 unit gets a BeEat message and leaves the
    /// tree's list as it is eaten.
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

        var colliders = Physics2D.OverlapPointAll(transform.position);
        // Each collider tagged Land under the item's centre runs the block once, so two
        // overlapping Land colliders give two 25 impulses.
        for (int i = 0; i < colliders.Length; i++) {
            if (colliders[i].tag == "Land") {
                this.collider2D.enabled = false;
                this.rigidbody2D.isKinematic = false;
                this.rigidbody2D.AddForce(Vector2.up * 25.0f, ForceMode2D.Impulse);

                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                // Unlike the restore below, this raise happens at once. The order and the collider
                // come back 1.0 second later.
                sr.sortingOrder += 1;
                App.MgrTool.YieldMethod(1.0f, delegate () {
                    SpriteRenderer sr1 = GetComponent<SpriteRenderer>();
                    sr1.sortingOrder -= 1;
                    this.collider2D.enabled = true;
                });
            }
        }
    }
}
