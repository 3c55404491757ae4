/*
 * Shows a number-lock arithmetic question: the sum of two random numbers, with three answer
 * buttons that hold the correct total and two nearby decoys. A wrong press shakes the view and
 * destroys it. Releasing the correct answer slides that button to _QuePos and, if Init supplied a
 * handler, runs the handler after 0.5 s, before the view destroys itself at 0.6 s. All delays run
 * as coroutines on this component through YieldMethod.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class NumLockView : MonoBehaviour
{
    public GameObject _Close;
    public UILabel _AddNum1;
    public UILabel _AddNum2;
    public Transform _QuePos;
    public GameObject _HiEn;
    public GameObject _HiCn;
    public GameObject[] _Anses;
    public UILabel[] _AnsNums;

    Action m_PassedHandle;
    int m_TrueAnsID;

    Animator m_Anim;

    void Start()
    {
        InitData();
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            _HiCn.SetActive(true);
            _HiEn.SetActive(false);
        }
        else
        {
            _HiCn.SetActive(false);
            _HiEn.SetActive(true);
        }
        m_Anim = GetComponent<Animator>();
        // Close acts on press-down and destroys the view without calling the Init handler.
        UIEventListener.Get(_Close).onPress += delegate (GameObject go, bool isDown) {
            if (isDown)
            {
                Destroy(gameObject);
            }
        };
        foreach (var ans in _Anses)
        {
            UIEventListener.Get(ans).onPress += OnAnsPress;
        }
    }

    void InitData()
    {
        // Integer Random.Range excludes its upper bound, so num1 is 10..20 and num2 is 1..10; for
        // example, 14 + 7 gives a correct answer of 21.
        int num1 = UnityEngine.Random.Range(10, 21);
        int num2 = UnityEngine.Random.Range(1, 11);
        int ans1 = num1 + num2;
        // Decoy offsets lie in -5..5 and are never 0, and the second decoy also skips the first
        // decoy's offset, so all three shown totals differ.
        int pian1 = RandomExcept(-5, 6, 0);
        int ans2 = ans1 + pian1;
        int ans3 = ans1 + RandomExcept(-5, 6, 0, pian1);
        m_TrueAnsID = UnityEngine.Random.Range(0, 3);
        int idpian1 = RandomExcept(0, 3, m_TrueAnsID);
        // With three answer labels the indices 0, 1 and 2 sum to 3, so this gives the index that
        // is left; for example, correct 2 and first decoy 0 give 1.
        int idpian2 = _AnsNums.Length - m_TrueAnsID - idpian1;

        _AddNum1.text = num1.ToString();
        _AddNum2.text = num2.ToString();
        _AnsNums[m_TrueAnsID].text = ans1.ToString();
        _AnsNums[idpian1].text = ans2.ToString();
        _AnsNums[idpian2].text = ans3.ToString();
    }

    void OnAnsPress(GameObject go, bool isDown)
    {
        if (isDown)
        {
            TweenPress(go, 0.2f, 1.2f);
            if (go != _Anses[m_TrueAnsID])
            {
                m_Anim.Play("Shake");
                Destroy(gameObject, 0.6f);
            }
        }
        else
        {
            if (go == _Anses[m_TrueAnsID])
            {
                TweenPosition.Begin(go, 0.3f, _QuePos.localPosition);
                if (m_PassedHandle != null)
                {
                    // The handler runs after 0.5 s, before the 0.6 s destruction stops this
                    // component's coroutines.
                    YieldMethod(delegate { m_PassedHandle(); }, 0.5f);
                }
                Destroy(gameObject, 0.6f);
            }
        }
    }

    public void YieldMethod(System.Action method, float yieldTime)
    {
        StartCoroutine(IE_YieldMethod(method, yieldTime));
    }

    IEnumerator IE_YieldMethod(System.Action method, float yieldTime)
    {
        yield return new WaitForSeconds(yieldTime);
        if (method != null)
        {
            method();
        }
    }

    /// <summary>
    /// Press scale gameobject level1.0
    /// </summary>
    /// <param name="go"></param>
    /// <param name="duration">按下按钮动画时间</param>
    public void TweenPress(GameObject go, float duration = 0.2f, float to = 1.2f)
    {
        var startScale = go.transform.localScale;
        TweenScale.Begin(go, duration, startScale * to);
        // The shrink back to startScale begins 0.1 s later, so with the default 0.2 s duration it
        // starts before the growth finishes.
        YieldMethod(delegate { TweenScale.Begin(go, duration, startScale); }, 0.1f);
    }

    /// <summary>
    /// Random Except one number 
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="except">如果第一个数就是要排除的数,则再次调用</param>
    /// <returns></returns>
    int RandomExcept(int min, int max, int except)
    {
        // Redraws by recursion until the value differs from except, so the range [min, max) must
        // hold at least one other value or this never returns.
        var a = UnityEngine.Random.Range(min, max);
        if (a == except)
        {
            return RandomExcept(min, max, except);
        }
        else
        {
            return a;
        }
    }

    int RandomExcept(int min, int max, int except1, int except2)
    {
        var a = UnityEngine.Random.Range(min, max);
        if (a == except1 || a == except2)
        {
            return RandomExcept(min, max, except1, except2);
        }
        else
        {
            return a;
        }
    }

    public void Init(Action _passedHandle)
    {
        m_PassedHandle = _passedHandle;
    }
}
