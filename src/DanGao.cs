/*
 * A button that makes cakes. The first press spawns a random prefab as a Cake under this object,
 * records it, and disables the button. One second later, a second press feeds that cake to the
 * dino through BeClick. m_Food is the cake still waiting at the button, and m_Cakes holds every
 * cake made that has not been eaten or trimmed. Food calls Remove when a cake is dragged away and
 * Delete when one is eaten. The eaten path also sends MSG_InitPlayButton, which re-arms the button
 * after three seconds and pulses it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DanGao : MonoBehaviour
{
    #region Fields
    public GameObject[] _FoodPrefabs;
    public GameObject _Play;
    public GameObject _FoodRoot;
    #endregion

    [SerializeField]
    private Food m_Food;
    [SerializeField]
    private List<Food> m_Cakes = new List<Food>();
    private TweenScale m_TweenScale;
    private MS_Exp m_MgrScene;

    // Use this for initialization
    void Start()
    {
        m_MgrScene = App.MgrScene as MS_Exp;
        m_TweenScale = _Play.GetComponent<TweenScale>();
        InitPlayButton();
    }

    private void InitPlayButton()
    {
        UIEventListener.Get(_Play).onPress = (go, isDown) =>
        {
            // A new cake is made only on press-down and only when no cake is waiting at the
            // button.
            if (m_Food == null && isDown)
            {
                App.MgrTool.TweenPress(_Play, 0.2f, 1.2f, true);
                App.MgrAudio.Play("press_button", false, 1f, 1f);
                var eatable = Instantiate(_FoodPrefabs[Random.Range(0, _FoodPrefabs.Length)],
                                    _FoodRoot.transform.position, Quaternion.identity) as GameObject;
                eatable.transform.parent = transform;
                m_Food = eatable.AddComponent<Food>();
                m_Food._FoodType = Food.FoodType.Cake;
                // Inserting at Count appends, so the list runs from oldest to newest.
                m_Cakes.Insert(m_Cakes.Count, m_Food);
                App.MgrAudio.Play("make_cake", false, 1f, 1f);
                // Clearing the handler blocks another cake during the one-second settle.
                UIEventListener.Get(_Play).onPress = null;
                App.MgrTool.YieldMethod(1f, () =>
                {
                    // The Unity object test is false both when Remove cleared m_Food and when the
                    // cake was destroyed.
                    if (m_Food)
                    {
                        m_Food.SetStartSort(25);
                        UIEventListener.Get(_Play).onPress = (go2, isDown2) =>
                        {
                            if (isDown2 && m_Food)
                            {
                                // Feeding is accepted only while the dino is idle, walking or
                                // fading to stop; other states leave the handler armed.
                                if (m_MgrScene._Dino._State == Dino.State.Idle || m_MgrScene._Dino._State == Dino.State.Walk || m_MgrScene._Dino._State == Dino.State.FadeToStop)
                                {
                                    App.MgrTool.TweenPress(_Play, 0.2f, 1.2f, true);
                                    m_Food.BeClick();
                                    App.MgrAudio.Play("press_button", false, 1f, 1f);
                                    // Each cake is fed through the button at most once.
                                    UIEventListener.Get(_Play).onPress = null;
                                }
                            }
                        };
                    }
                    else
                    {
                        // m_Cakes is empty when the cake just made was eaten and Delete removed it.
                        if (m_Cakes.Count > 0 && m_Cakes[m_Cakes.Count - 1])
                        {
                            // When the cake is gone, the newest remaining one gets sort order 25
                            // instead.
                            m_Cakes[m_Cakes.Count - 1].GetComponent<Food>().SetStartSort(25);
                        }
                        // This restores the first-press handler that makes a new cake.
                        InitPlayButton();
                    }
                });
            }
        };
    }

    private void MSG_InitPlayButton()
    {
        // The three-second delay gives the eating animation time to finish before the button
        // pulses again.
        App.MgrTool.YieldMethod(3f, () =>
        {
            InitPlayButton();
            m_TweenScale.from = Vector3.one;
            m_TweenScale.to = Vector3.one * 1.2f;
            m_TweenScale.method = UITweener.Method.Linear;
            m_TweenScale.style = UITweener.Style.PingPong;
            m_TweenScale.duration = 0.5f;
            m_TweenScale.enabled = true;
            m_TweenScale.ResetToBeginning();
        });
    }

    public void Remove(Food food)
    {
        if (food == m_Food)
        {
            m_Food = null;
            // A dragged-away cake frees the button at once, and a linear ping-pong pulse between
            // scale 1 and 1.2 starts over 0.5 seconds.
            InitPlayButton();
            m_TweenScale.from = Vector3.one;
            m_TweenScale.to = Vector3.one * 1.2f;
            m_TweenScale.method = UITweener.Method.Linear;
            m_TweenScale.style = UITweener.Style.PingPong;
            m_TweenScale.duration = 0.5f;
            m_TweenScale.enabled = true;
            m_TweenScale.ResetToBeginning();
            // This caps the cakes at eight. When a ninth exists, the oldest shrinks to 0.1 over
            // 0.25 s and is destroyed at 0.3 s, so a Count of 9 becomes 8.
            if (m_Cakes.Count > 8)
            {
                TweenScale.Begin(m_Cakes[0].gameObject, 0.25f, Vector3.one * 0.1f);
                Destroy(m_Cakes[0].gameObject, 0.3f);
                m_Cakes.RemoveAt(0);
            }
        }
    }

    public void Delete(Food food)
    {
        // List.Remove leaves the list unchanged if the cake is not in it.
        m_Cakes.Remove(food);
    }
}
