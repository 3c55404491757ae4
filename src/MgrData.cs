/*
 * Holds the shared HW account fields and island unlock flags, and marks island 0 unlocked on every
 * Awake.
 */
using UnityEngine;

public class MgrData : MonoBehaviour
{
    public HWMessage _HWMessage;
    public IslandUnLock _IslandUnlock;
    public MgrData()
    {
        _IslandUnlock=new IslandUnLock();
        _HWMessage=new HWMessage();
    }
    //华为登录/JAVA脚本调用
    public void HWSignIn(string signin)
    {
        _HWMessage.SignIn=signin;
    }

    public void HWUserName(string userName)
    {
        // Also persisted so HWCheckRestore can read the name back in a later session.
        PlayerPrefs.SetString("HWUserName",userName);
        _HWMessage.UserName=userName;
    }

    private void Awake()
    {
        _IslandUnlock[0] = true; 
    }
}
