/*
 * Displays one large ad image in the ad list and opens the matching store link when it is tapped.
 * AdView calls Init with an item message; the coroutine sizes a placeholder from the configured
 * height, downloads the image, then replaces the placeholder with the texture and attaches a click
 * handler that picks the link for the current export type.
 */
using UnityEngine;
using System.Collections;

public class AdItem : MonoBehaviour
{

    AdItemMessage m_Message;
    UITexture m_Tex;
    public UISprite _Empty;
    public GameObject _Loading;
    /// <summary>
    /// AdView calls Init right after creating the object, possibly before Start runs; IE_Init
    /// touches m_Tex only after its download yields, by which point Start has set it.
    /// </summary>
    void Start()
    {
        m_Tex = GetComponent<UITexture>();
    }

    public void Init(AdItemMessage message)
    {
        StartCoroutine(IE_Init(message));
    }

    IEnumerator IE_Init(AdItemMessage message)
    {
        m_Message = message;
        string url;
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            url = AdView.AdUrlRoot+ "Texture/" + message.BigAdTexNameCn+".jpg";
            // The placeholder takes its height from the config so the list spacing is already
            // right before the image arrives.
            _Empty.height = message.BigAdTexHeightCn;
        }
        else
        {
            url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameEn + ".jpg";
            _Empty.height = message.BigAdTexHeightEn;
        }
        using (WWW www = new WWW(url))
        {
			www.threadPriority = ThreadPriority.High;
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.texture;
                m_Tex.mainTexture = tex;
                m_Tex.width = tex.width;
                m_Tex.height = tex.height;
                // The collider is resized to the image so the whole picture is tappable.
                this.GetComponent<BoxCollider2D>().size = new Vector2(m_Tex.width, m_Tex.height);
                Destroy(_Empty.gameObject);
                Destroy(_Loading);
                // The handler is attached only after a successful load, so a placeholder never
                // reacts to taps.
                UIEventListener.Get(this.gameObject).onClick += delegate(GameObject go) 
                {
                    if(m_Message==null)
                        return;
                    App.MgrAudio.MultPlay("button_press", 1, 1);
                    switch (App.MgrConfig._ExportType)
                    {
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:
                            App.MgrPrefab.CreateNumLockView(delegate()
                            {
                                Application.OpenURL(m_Message.GoogleAdd);
                            });
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:
                            App.MgrPrefab.CreateNumLockView(delegate()
                            {
                                Application.OpenURL(m_Message.AmazonAdd);
                            });
                            break;
						case ExportType.HuaWeiFree:
						case ExportType.HuaWeiPaid:
							App.MgrPrefab.CreateNumLockView(delegate()
							{
								Application.OpenURL(m_Message.HuaWeiAdd);
							});
						break;
                        case ExportType.ApplePay:
                            App.MgrPrefab.CreateNumLockView(delegate()
                            {
                                Application.OpenURL(m_Message.AppleAdd);
                            });
                            break;
                    }
                };
            }
            else
            {
                // On a download error the coroutine starts again with the same message, repeating
                // until a load succeeds.
                StartCoroutine(IE_Init(message));
            }
        }
    }
}
