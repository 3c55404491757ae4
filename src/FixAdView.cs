/*
 * Sizes the ad panel's rectangle to the screen's aspect ratio at a fixed 1024 width, minus the
 * title bar.
 */
using UnityEngine;

public class FixAdView : MonoBehaviour
{
    public float m_TitleHeight = 60;
    void Start()
    {
        UIPanel panel = this.GetComponent<UIPanel>();
        float height = 1024f * Screen.height / Screen.width;
        panel.SetRect(0, -0.5f * height - 0.5f * m_TitleHeight, 2000f, height - m_TitleHeight);
    }
}
