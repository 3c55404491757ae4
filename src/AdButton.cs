/*
 * Shows a title-screen ad button and opens the ad view when it is tapped. Start runs as a
 * coroutine: it picks the server root for the export type, downloads and parses the ad config into
 * the static AdView.Message, chooses one app ID to advertise, then downloads that item's
 * title-button texture into _Button. AdView later reads the same statics (AdUrlRoot, Message,
 * RandomList, _MaxNum). OnClick is only subscribed at the end of Start, so the view cannot be
 * opened from here before those statics are filled.
 */
using UnityEngine;
using System.Collections;

public class AdButton : MonoBehaviour
{

    /// <summary>
    /// Must carry a UITexture; it receives both the downloaded title texture and the click
    /// listener.
    /// </summary>
    public GameObject _Button;
    /// <summary>
    /// Enabled only after the button texture loads, so the button animates in only once it has an
    /// image.
    /// </summary>
    public TweenPosition _Tween;
    IEnumerator Start()
    {
        // With no network the whole ad button is destroyed instead of showing an empty slot.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Has to run before the config URL is built, because it sets AdView.AdUrlRoot from the
            // export type and country code.
            SwithAdress();
            int appID = 0;
            yield return new WaitForSeconds(0.1f);
            // The random query value makes every request URL different, so a cached copy of the
            // config is not reused.
            string path = AdView.AdUrlRoot + "AdConfig.json" + "?t=" + UnityEngine.Random.value;

            using (WWW www = new WWW(path))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    // On a failed download Message keeps whatever value it already held, so the
                    // null check below only fires when no config has been loaded at all.
                    AdView.Message = LitJson.JsonMapper.ToObject<AdMessage>(www.text);
                }
            }
            if (AdView.Message == null)
            {
                GameObject.Destroy(gameObject);
                yield break;
            }
            // With Type 0 the first entry of the store's list is advertised unless it is this app
            // itself, in which case the second entry is; for a list of 12 and 15 with this app
            // being 12, appID becomes 15.
            if (AdView.Message.Type == 0)
            {
                switch (App.MgrConfig._ExportType)
                {
                    case ExportType.ApplePay:
                        appID = AdView.Message.AppleList[0];
                        if (App.MgrConfig._AppID == AdView.Message.AppleList[0])
                        {
                            appID = AdView.Message.AppleList[1];
                        }
                        break;
                    case ExportType.AmazonFree:
                    case ExportType.AmazonPaid:
                        appID = AdView.Message.AmazonList[0];
                        if (App.MgrConfig._AppID == AdView.Message.AmazonList[0])
                        {
                            appID = AdView.Message.AmazonList[1];
                        }
                        break;
                    case ExportType.GoogleFree:
                    case ExportType.GooglePaid:
                        appID = AdView.Message.GoogleList[0];
                        if (App.MgrConfig._AppID == AdView.Message.GoogleList[0])
                        {
                            appID = AdView.Message.GoogleList[1];
                        }
                        break;
					case ExportType.HuaWeiFree:
					case ExportType.HuaWeiPaid:
				        appID = AdView.Message.HuaWeiList[0];
				        if (App.MgrConfig._AppID == AdView.Message.HuaWeiList[0])
				        {
					        appID = AdView.Message.HuaWeiList[1];
				        }
					break;
                }
            }
            else
            {
                // Any other Type builds a random pool from items flagged RandomAd that have a link
                // for the current store, and _MaxNum is taken from that store's max count during
                // the scan.
                System.Collections.Generic.List<int> appIDs = new System.Collections.Generic.List<int>();
                foreach (AdItemMessage ad in AdView.Message.ADItemMessages)
                {
                    if (ad.RandomAd == false)
                        continue;
                    switch (App.MgrConfig._ExportType)
                    {
                        case ExportType.ApplePay:
                            AdView._MaxNum = AdView.Message.AppMaxNum;
                            if (string.IsNullOrEmpty(ad.AppleAdd))
                                continue;
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:
                            AdView._MaxNum = AdView.Message.AmazonMaxNum;
                            if (string.IsNullOrEmpty(ad.AmazonAdd))
                                continue;
                            break;
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:
                            AdView._MaxNum = AdView.Message.GoogleMaxNum;
                            if (string.IsNullOrEmpty(ad.GoogleAdd))
                                continue;
                            break;
						case ExportType.HuaWeiFree:
						case ExportType.HuaWeiPaid:
							AdView._MaxNum = AdView.Message.HuaWeiMaxNum;
							if (string.IsNullOrEmpty(ad.HuaWeiAdd))
								continue;
						break;
                    }
                    appIDs.Add(ad.AppID);
                }
                for (int i = 0; i < appIDs.Count; i++)
                {
                    if (App.MgrConfig._AppID == appIDs[i]) 
                        appIDs.Remove(appIDs[i]);
                }
                // A zero max or an empty pool skips the selection, leaving appID at 0 and
                // RandomList unchanged.
                if (AdView._MaxNum != 0 && appIDs.Count != 0)
                {
                    // Drops random entries until at most _MaxNum remain; for example five IDs with
                    // a max of 3 lose two chosen at random.
                    while (appIDs.Count > AdView._MaxNum)
                    {
                        appIDs.RemoveAt(UnityEngine.Random.Range(0, appIDs.Count));
                    }
                    // Shuffles by moving a randomly chosen entry to the front _MaxNum times.
                    for (int i = 0; i < AdView._MaxNum; i++)
                    {
                        int id = UnityEngine.Random.Range(0, appIDs.Count);
                        int temp = appIDs[id];
                        appIDs.RemoveAt(id);
                        appIDs.Insert(0, temp);
                    }
                    // Shared with AdView, which lays out this same list in this order when Type is
                    // not 0.
                    AdView.RandomList = appIDs;
                    appID = AdView.RandomList[0];
                    if (App.MgrConfig._AppID == AdView.RandomList[0])
                    {
                        appID = AdView.RandomList[1];
                    }
                }
            }
            // The chosen ID is looked up among all items, not only the random ones, to find its
            // texture names.
            for (int i = 0; i < AdView.Message.ADItemMessages.Count; i++)
            {
                if (appID == AdView.Message.ADItemMessages[i].AppID)
                {
                    string pathButton;
                    string pathTex;
                    // Simplified Chinese systems get the Cn texture names; every other language
                    // gets the En ones.
                    if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameCn + ".png";
                        pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameCn + ".jpg";
                    }
                    else
                    {
                        pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameEn + ".png";
                        pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameEn + ".jpg";
                    }
                    Debug.Log(pathButton);
                    // Only the title button image is downloaded here; the large ad image is loaded
                    // later by AdItem.
                    using (WWW wwwIco = new WWW(pathButton))
                    {
                        wwwIco.threadPriority = ThreadPriority.High;
                        yield return wwwIco;
                        if (string.IsNullOrEmpty(wwwIco.error))
                        {
                            UITexture uitex = _Button.GetComponent<UITexture>();
                            Texture2D tex = wwwIco.texture;
                            uitex.mainTexture = tex;
                            // Shown at half the image's pixel size, so a 400 by 120 image is
                            // displayed at 200 by 60.
                            uitex.height = tex.height / 2;
                            uitex.width = tex.width / 2;
                            _Tween.enabled = true;
                        }
                    }
                }
            }
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
        UIEventListener.Get(_Button).onClick += OnClick;
    }

    /// <summary>
    /// Unsubscribes itself on entry and resubscribes after 0.3 seconds in IE_UnlockClick, so rapid
    /// taps cannot open several ad views at once.
    /// </summary>
    void OnClick(GameObject go)
    {
        UIEventListener.Get(_Button).onClick = null;
        App.MgrAudio.MultPlay("button_press", 1, 1);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The view prefab is loaded by path from a Resources folder; with no network a tap
            // only plays the sound.
            UnityEngine.Object pre = Resources.Load("Ad/AdView");
            Instantiate(pre as GameObject);
        }
        StartCoroutine(IE_UnlockClick());
    }
    IEnumerator IE_UnlockClick()
    {
        yield return new WaitForSeconds(0.3f);
        UIEventListener.Get(_Button).onClick += OnClick;
    }

    /// <summary>
    /// Chooses the ad server root from the export type, with one export type also branching on
    /// UnlockView._CountryCode being CN; export types not listed keep the current AdUrlRoot.
    /// </summary>
    void SwithAdress()
    {
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.ApplePay:
                if (UnlockView._CountryCode == "CN")
                {
                    AdView.AdUrlRoot = "http://cn.brinebex.example/ad/";
                }
                else
                {
                    AdView.AdUrlRoot = "http://us2.brinebex.example/ad/";
                }
                break;
            case ExportType.GoogleFree:
            case ExportType.GooglePaid:
            case ExportType.AmazonFree:
            case ExportType.AmazonPaid:
                AdView.AdUrlRoot = "http://us.brinebex.example/ad/";
                break;
            case ExportType.HuaWeiFree:
			case ExportType.HuaWeiPaid:
				AdView.AdUrlRoot = "http://cn2.brinebex.example/ad/";
				break;
        }
    }
}
