/*
 * Fills an NGUI popup list with the known localization languages and switches the active language
 * whenever the player picks another entry.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    /// <summary>
    /// Cache the popup list component.
    /// </summary>
    void Awake() { mList = GetComponent<UIPopupList>(); Refresh(); }

    /// <summary>
    /// Added in Start, after Awake's Refresh has set the initial value, so that first assignment
    /// cannot fire this handler.
    /// </summary>
    void Start() { EventDelegate.Add(mList.onChange, delegate { Localization.language = UIPopupList.current.value; }); }
    /// <summary>
    /// Refresh the contents of the popup menu.
    /// </summary>
    public void Refresh()
    {
        // If either is null the popup keeps its current items and value.
        if (mList != null && Localization.knownLanguages != null)
        {
            mList.items.Clear();
            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i) mList.items.Add(Localization.knownLanguages[i]);
            mList.value = Localization.language;
        }
    }
}
