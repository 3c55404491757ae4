using UnityEngine;

public enum ExportType
{
    GoogleFree,
    AmazonFree,
    HuaWeiFree,
    ApplePay,
    GooglePaid,
    AmazonPaid,
    HuaWeiPaid,
}

//The build's settings, set on the App object in the scene
public class MgrConfig : MonoBehaviour
{
    //A free build: the purchase gate stays in force
    public ExportType _ExportType = ExportType.GoogleFree;
    //This game's id in the ad config
    public int _AppID = 101;
    public string _ProductID = "com.example.game.full";
    public string _RateUrlApplePay = "https://apps.example.com/app/id100000101";
    public string _RateUrlGoogleFree = "market://details?id=com.example.game";
    public string _RateUrlGooglePaid = "market://details?id=com.example.game.paid";
    public string _RateUrlAmazonFree = "amzn://apps/android?p=com.example.game";
    public string _RateUrlAmazonPaid = "amzn://apps/android?p=com.example.game.paid";
    public string _RateUrlHuaWeiFree = "appmarket://details?id=com.example.game";
    public string _RateUrlHuaWeiPaid = "appmarket://details?id=com.example.game.paid";
    //Where a free build sends the player to buy the full game
    public string _StoreUrlGoogle = "market://details?id=com.example.game.full";
    public string _StoreUrlAmazon = "amzn://apps/android?p=com.example.game.full";
}
