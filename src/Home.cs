/*
 * A two-stage lock button: the first tap shows the unlocked sprite, and a second tap while
 * unlocked loads _NextLevel; otherwise it relocks by itself after two seconds. The _Lock setter
 * runs the swap animations, OnPress and OnClick are NGUI input messages, and m_PressLock ignores
 * input briefly after each accepted click.
 */
using UnityEngine;
using System.Collections;

public class Home : MonoBehaviour
{
    public GameObject _LockSprite;
    public GameObject _UnlockSprite;
    public string _NextLevel;

    bool m_PressLock = false;
    private bool m_Lock = true;
    /// <summary>
    /// Assigning the property rather than m_Lock is what plays the cross-fade and shake between the
    /// two sprites.
    /// </summary>
    public bool _Lock
    {
        set
        {
            m_Lock = value;
            if (m_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.3f, new Vector3(1.0f, 1.0f, 1.0f));
                TweenAlpha.Begin(_LockSprite, 0.3f, 1.0f);
                TweenScale.Begin(_UnlockSprite, 0.3f, Vector3.zero);
                TweenAlpha.Begin(_UnlockSprite, 0.3f, 0f);
                App.MgrTool.TweenShake(_LockSprite, 0.3f);
            }
            else
            {
                _UnlockSprite.SetActive(true);
                TweenScale.Begin(_UnlockSprite, 0.3f, new Vector3(1.0f, 1.0f, 1.0f));
                TweenAlpha.Begin(_UnlockSprite, 0.3f, 1.0f);
                TweenScale.Begin(_LockSprite, 0.3f, Vector3.zero);
                TweenAlpha.Begin(_LockSprite, 0.3f, 0f);
                App.MgrTool.TweenShake(_UnlockSprite, 0.3f);
            }
        }
        get { return m_Lock; }
    }

    void Start()
    {
        // Only the lock sprite is visible at first; the unlocked one stays at zero scale until the
        // setter grows it.
        _UnlockSprite.transform.localScale = Vector3.zero;
    }

    void OnPress(bool isDown)
    {
        // Presses are ignored while the click guard is up, so the press pop does not fight the
        // lock animation.
        if (m_PressLock)
            return;
        if (isDown)
        {
            if (_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            }
            else
            {
                TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            }
        }
        else
        {
            if (_Lock)
            {
                TweenScale.Begin(_LockSprite, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
            }
            else
            {
                TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
            }
        }
    }

    void OnClick()
    {
        if (m_PressLock)
            return;
        // Raised on every accepted click and lowered by the delegate handed to YieldMethod with
        // 0.5.
        m_PressLock = true;
        App.MgrTool.YieldMethod(0.5f, delegate()
        {
            m_PressLock = false;
        });
        if (this._Lock)
        {
            this._Lock = false;
            App.MgrAudio.Play("button_press");
            // Without a second tap, IE_ReLock sets the lock back after two seconds.
            StartCoroutine(IE_ReLock());
        }
        else
        {
            App.MgrAudio.Play("button_confirm");
            App.MgrLevel.Load(_NextLevel, 0.3f);
            TweenScale.Begin(_UnlockSprite, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
        }
    }

    IEnumerator IE_ReLock()
    {
        yield return new WaitForSeconds(2);
        this._Lock = true;
    }
}
