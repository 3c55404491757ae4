/*
 * Keeps a list of the ShengDan items under it and swings one each time RandomMethod fires. An
 * empty list does nothing, and a single item always swings. With more items, the index comes from
 * RandomExcept over 0 to Count with m_LastID, and the pick is stored. Remove drops items taken off
 * the tree.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShengDanShu : MonoBehaviour {
    List<ShengDan> m_ShengDans;
    int m_LastID = -1;

    void Start() {
        m_ShengDans = new List<ShengDan>();
        var items = GetComponentsInChildren<ShengDan>();
        foreach (var item in items) {
            m_ShengDans.Add(item);
        }
        App.MgrTool.RandomMethod(gameObject, delegate () {
            if (m_ShengDans.Count == 0) return;
            if (m_ShengDans.Count == 1) {
                m_ShengDans[0].Swing();
            } else {
                int rand = App.MgrTool.RandomExcept(0, m_ShengDans.Count, m_LastID);
                m_LastID = rand;

                m_ShengDans[rand].Swing();
            }
        }, 1.0f, 1.0f);
    }

    public void Remove(ShengDan item) {
        m_ShengDans.Remove(item);
    }
}
