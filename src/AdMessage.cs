/*
 * Data shapes for the ad config JSON that AdButton parses with LitJson: an AdMessage with
 * per-store ID lists and max counts, and one AdItemMessage per advertised app with its store links
 * and localized texture names and heights.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class AdMessage
{
    /// <summary>
    /// 0 selects the fixed per-store ID lists; any other value selects the random pool built from
    /// items flagged RandomAd.
    /// </summary>
    public int Type;
    public Color32 BGColor;
    public int AppMaxNum;
    public int GoogleMaxNum;
    public int AmazonMaxNum;
    public int HuaWeiMaxNum;
    public int OthersMaxNum;
    public List<int> GoogleList;
    public List<int> AppleList;
    public List<int> AmazonList;
    public List<int> HuaWeiList;
    public List<int> OthersList;
    public List<AdItemMessage> ADItemMessages;
}
[Serializable]
public class AdItemMessage
{
    public int AppID;
    public string Name;
    public int SortID;
    public bool RandomAd;

    public string IcoName;
    public string AppleAdd;
    public string GoogleAdd;
    public string AmazonAdd;
    public string HuaWeiAdd;
    public string OthersAdd;

    public string TitleButtonTexNameEn;
    public string TitleButtonTexNameCn;
    public string BigAdTexNameEn;
    public string BigAdTexNameCn;
    public int BigAdTexHeightEn;
    public int BigAdTexHeightCn;

}
