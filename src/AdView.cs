/*
 * Builds the scrollable ad list from the config that AdButton already loaded into the statics
 * declared here. Start colours the background, chooses either the fixed list for the export type
 * or the shuffled RandomList, and hands it to InitAdItems, which creates one AdItem per listed ID
 * and stacks them vertically with spacers. Message must be set before this object starts, since
 * Start reads it without a null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdView : MonoBehaviour
{
    /// <summary>
    /// These statics are written by AdButton and outlive any single instance of this view.
    /// </summary>
    public static int _MaxNum;
    public static string AdUrlRoot = "http://brinebex.example/AD/";
    public static AdMessage Message;
    public static List<int> RandomList = new List<int>();

    public GameObject _Root;
    public GameObject _AdItem;
    public GameObject _AdSpace;
    public GameObject _Close;
    public GameObject _MoveView;
    public UITexture _BG;

    void Start()
    {
        // Alpha is forced to fully opaque whatever the config supplies.
        Message.BGColor.a = 255;
        _BG.color = Message.BGColor;
        if (Message.Type == 0)
        {
            switch (App.MgrConfig._ExportType)
            {
                case ExportType.ApplePay:

                    InitAdItems(Message.AppleList);
                    break;
                case ExportType.GoogleFree:
                case ExportType.GooglePaid:
                    InitAdItems(Message.GoogleList);
                    break;
                case ExportType.AmazonFree:
                case ExportType.AmazonPaid:
                    InitAdItems(Message.AmazonList);
                    break;
            case ExportType.HuaWeiFree:
            case ExportType.HuaWeiPaid:
                InitAdItems(Message.HuaWeiList);
                break;
            }
        }
        else
        {
            InitAdItems(RandomList);
        }
        // Closing on press-down destroys the view and then asks Unity to unload unused assets and
        // collect garbage, which lets the downloaded ad textures be released.
        UIEventListener.Get(_Close).onPress = delegate(GameObject go, bool isDown) 
        {
            if (isDown)
            {
                App.MgrAudio.MultPlay("button_press", 1, 1);
                Destroy(this.gameObject);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            return;
        };
    }

    public void InitAdItems(List<int> list)
    {
        // A single ID is shown centred by an anchor with scrolling turned off; if that one ID is
        // this app, nothing is added.
        if (list.Count == 1)
        {
            foreach (int appId in list)
            {
                if (appId == App.MgrConfig._AppID)
                    continue;
				this._MoveView.AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
                this._MoveView.GetComponent<UIScrollView>().enabled = false;
                foreach (AdItemMessage message in Message.ADItemMessages)
                {
                    if (appId ==message.AppID)
                    {
                        GameObject go1 = NGUITools.AddChild(_MoveView, _AdItem);
                        go1.GetComponent<AdItem>().Init(message);
                        go1.transform.localPosition = new Vector3(0, 0, 0);
                        return;
                    }
                }
            }
        }
        else
        {
            // Layout walks down from y 0: a 20-unit spacer, then each item centred in its own
            // height followed by another spacer. An item of height 300 lands at -170, the next
            // spacer at -330, and posY ends at -340.
            int posY = 0;
            GameObject adSpace = NGUITools.AddChild(_MoveView, _AdSpace);
            adSpace.transform.localPosition = new Vector3(0f, -10, 0f);
            posY -= 20;
            foreach (int appId in list)
            {
                // This app's own ID is skipped so the list never advertises itself.
                if (appId == App.MgrConfig._AppID)
                    continue;
                foreach (AdItemMessage message in Message.ADItemMessages)
                {
                    if (appId == message.AppID)
                    {
                        GameObject go1 = NGUITools.AddChild(_MoveView, _AdItem);
                        go1.GetComponent<AdItem>().Init(message);
                        if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                        {
                            // Integer division puts the centre of an odd height such as 301 at
                            // half rounded down.
                            go1.transform.localPosition = new Vector3(0, posY - message.BigAdTexHeightCn / 2, 0f);
                            posY -= message.BigAdTexHeightCn;
                        }
                        else
                        {
                            go1.transform.localPosition = new Vector3(0, posY - message.BigAdTexHeightEn / 2, 0f);
                            posY -= message.BigAdTexHeightEn;
                        }


                        GameObject adSpace1 = NGUITools.AddChild(_MoveView, _AdSpace);
                        adSpace1.transform.localPosition = new Vector3(0, posY-10, 0);
                        posY -= 20;
                    }
                }
            }
        }
    }
}
