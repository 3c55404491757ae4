/*
 * Drives the paid unlock through the HW store. Start may re-query a stored purchase request id,
 * and every success path unlocks islands 0 to 3 in App.MgrData. PaySuccess and HWCheckRestore also
 * refresh the scene and close any UnlockView. HWCheckRestore posts the saved user and product name
 * to a server and stops waiting after three seconds.
 */
using UnityEngine;
using System.Collections;

public class MgrUnlock : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
      HWRestore();
    }

    //华为恢复购买
    public void HWRestore()
    {
        // Island 0 is skipped because MgrData always unlocks it, so finding any of islands 1 to 3
        // unlocked, for example island 2, returns without querying.
        if (App.MgrConfig._ExportType == ExportType.HuaWeiFree)
        {
            for (int i = 1; i < 4; i++)
                if (App.MgrData._IslandUnlock[i])
                    return;

            // Without a stored request id there is no purchase to check.
            if (PlayerPrefs.HasKey("RequestId"))
                HWCheckPay(PlayerPrefs.GetString("RequestId"));
        }
    }

    //支付完成的回调
    public void PaySuccess(string isSuccess)
    {
        // Only the exact string "true" counts as success, so "True" or an empty reply is ignored.
        if (isSuccess == "true")
        {
            for (int i = 0; i < 4; i++)
                App.MgrData._IslandUnlock[i] = true;
            App.MgrScene.Unlock();
			
            UnlockView _UnlockView=FindObjectOfType<UnlockView>();
            if(_UnlockView)
                Destroy(_UnlockView.gameObject);
        }
    }
     //华为查询续费
    public  void HWCheckPay(string requestId)
    {
        // Reaches the current activity of the Android player, so it works only in an Android
        // build.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("HWCheckPay", requestId);
    }

    //华为查询续费的回调
    public void CheckPayResultInfo(string isSuccess)
    {
        // Only sets the flags and neither refreshes the scene nor closes the unlock view.
        if (isSuccess == "true")
        {
            for (int i = 0; i < 4; i++)
                App.MgrData._IslandUnlock[i] = true;
        }
    }

    public void HWCheckRestore()
    {
        App.MgrData._HWMessage.UserName=PlayerPrefs.GetString("HWUserName");
        WWWForm _WWWForm=new WWWForm();
        _WWWForm.AddField("buyUser",App.MgrData._HWMessage.UserName);
        _WWWForm.AddField("productName",App.MgrData._HWMessage.ProductName);
        // Both locals are shared between the POST callback and the three-second timeout below.
        string m_ServerBackInfo=string.Empty;
        bool m_OutTime=false;

        string m_Url="http://hwrestore.example/recoveryBuy";

        StartCoroutine(SendPost(m_Url,_WWWForm,msg=>{
             // A reply arriving after the timeout is ignored.
             if(m_OutTime)
                return;
                
             m_ServerBackInfo=msg;
             if(m_ServerBackInfo=="true")
             {
                for (int i = 0; i < 4; i++)
                    App.MgrData._IslandUnlock[i] = true;
                App.MgrScene.Unlock();
			
                UnlockView _UnlockView=FindObjectOfType<UnlockView>();
                if(_UnlockView)
                 Destroy(_UnlockView.gameObject);
             }
        }));
        // Any result other than "true" by this time, including an error reply or a "false" reply,
        // hides the waiting object and ignores later replies.
        App.MgrTool.YieldMethod(3,()=>{
            if(m_ServerBackInfo!="true")
            {
                m_OutTime=true;
                UnlockView _UnlockView=FindObjectOfType<UnlockView>();
                _UnlockView._Waite.SetActive(false);
            }
            
        });
    }

    /// <summary>
    /// Only logs the error or response body.
    /// </summary>
    IEnumerator SendGet(string _url)
    {
        WWW getData=new WWW(_url);
        yield return getData;
        if(getData.error!=null)
             Debug.Log(getData.error);
        else{
            Debug.Log(getData.text);
        }
    }

     IEnumerator SendPost(string _url,WWWForm _wForm,System.Action<string> backinfo)
    {
        WWW postData=new WWW(_url,_wForm);
        yield return postData;
        // On error the callback never runs, so only the timeout ends the wait.
        if(postData.error!=null)
            Debug.Log(postData.error);
        else{
            if(backinfo!=null)
                backinfo(postData.text);
        }
    }
}
