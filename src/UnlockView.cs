/*
 * Drives the unlock screen: it sets the language and price labels, shows either the restore or the
 * later widgets depending on export type, and wires the close, get and restore buttons differently
 * for each store. Close releases the scene lock taken in Start and returns to the Title scene.
 * Most purchase and restore paths can pass through a number-lock view first, which is handed the
 * continuation to run. The ApplePay path then shows _Waite and runs a three-second coroutine
 * guarded by m_PayLock, while the HuaWeiFree path calls into the Android activity or
 * App.MgrUnlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class UnlockView : MonoBehaviour
{
    public static string ProductID;
    public GameObject _Close;
    public GameObject _Get;
    public GameObject _Restore;
    public GameObject _Waite;
    public GameObject _Chinese;
    public GameObject _English;
    public UILabel _ChinesePrice;
    public UILabel _EnglishPrice;
    public GameObject[] _Restores;
    public GameObject[] _Laters;
    public bool _UseKidLock;

    /// <summary>
    /// Set while IE_Unlock or IE_Restore waits, so a second start of either within three seconds
    /// does nothing.
    /// </summary>
    bool m_PayLock = false;
    public static string _CountryCode = string.Empty;
    System.Action m_Handle;
    FingerGestures m_FingerGestures;
    /// <summary>
    /// HuaWeiFree debounce flag, cleared for 0.5 s after each accepted press of _Get.
    /// </summary>
    bool m_CanClick = true;
    /// <summary>
    /// Counts sign-in requests: only the first press while the sign-in message is not "true" asks
    /// for sign-in, and later presses go to payment.
    /// </summary>
    int m_PaySignNum;

    void Start()
    {
        ProductID = App.MgrConfig._ProductID;
        // The scene lock stays until the close handler calls App.MgrScene.Unlock.
        App.MgrScene.Lock();
        InitLanguage();
        InitPrime31();
        InitListener();
      
        //exporttype
        switch (App.MgrConfig._ExportType)
        {
            // HuaWeiFree and ApplePay show the restore widgets and hide the later ones, the store
            // builds below do the reverse, and any other export type changes neither group.
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                foreach (var item in _Restores)
                {
                    item.SetActive(true);
                }
                foreach (var item in _Laters)
                {
                    item.SetActive(false);
                }
                break;
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
                foreach (var item in _Restores)
                {
                    item.SetActive(false);
                }
                foreach (var item in _Laters)
                {
                    item.SetActive(true);
                }
                break;
        }
    }

    public void Init(System.Action successfulHandle)
    {
        m_Handle = successfulHandle;
    }

    void InitLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            _Chinese.SetActive(true);
            _English.SetActive(false);
            _ChinesePrice.text = "¥ 12.00";
        }
        else
        {
            _English.SetActive(true);
            _Chinese.SetActive(false);
            _EnglishPrice.text = "¥ 12.00";
        }
    }

    void InitPrime31()
    {
    }

    #region FUNC
    void InitListener()
    {
        // Close works for every export type: it releases the scene lock, destroys this view and
        // loads the Title scene with no delay.
        UIEventListener.Get(_Close).onClick += delegate (GameObject go) {
            App.MgrScene.Unlock();
            GameObject.Destroy(gameObject);
            App.MgrLevel.Load("Title", 0f, LoadType.LoadingCacheStreamFadeAsync);
        };
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.ApplePay:
                UIEventListener.Get(_Get).onClick += delegate (GameObject go) {
                    // While _Waite is shown a request is already in progress, so further presses
                    // are ignored.
                    if (_Waite.activeSelf)
                    {
                        return;
                    }
                    if (_UseKidLock)
                    {
                        // With _UseKidLock, the purchase is handed as a callback to
                        // App.MgrPrefab.CreateNumLockView instead of starting at once.
                        App.MgrPrefab.CreateNumLockView(delegate
                        {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Unlock());
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Unlock());
                    }
                };
                UIEventListener.Get(_Restore).onClick += delegate (GameObject go) {
                    if (_Waite.activeSelf)
                    {
                        return;
                    }
                    if (_UseKidLock)
                    {
                        App.MgrPrefab.CreateNumLockView(delegate
                        {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Restore());
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Restore());
                    }
                };
                break;
            case ExportType.GoogleFree:
                UIEventListener.Get(_Get).onClick += delegate (GameObject go) {
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    // Store builds always route through the number lock before opening the store
                    // page URL taken from App.MgrConfig.
                    App.MgrPrefab.CreateNumLockView(delegate
                    {
                        Application.OpenURL(App.MgrConfig._StoreUrlGoogle);
                    });
                };
                UIEventListener.Get(_Restore).onClick += delegate (GameObject go) {
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    // In this build _Restore loads the Title scene and closes the view without
                    // purchasing.
                    App.MgrLevel.Load("Title", 0f, LoadType.LoadingCacheStreamFadeAsync);
                    Destroy(gameObject);
                };
                break;
            case ExportType.AmazonFree:
                UIEventListener.Get(_Get).onClick += delegate (GameObject go) {
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    App.MgrPrefab.CreateNumLockView(delegate
                    {
                        Application.OpenURL(App.MgrConfig._StoreUrlAmazon);
                    });
                };
                UIEventListener.Get(_Restore).onClick += delegate (GameObject go) {
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    App.MgrLevel.Load("Title", 0f, LoadType.LoadingCacheStreamFadeAsync);
                    Destroy(gameObject);
                };
                break;
            case ExportType.HuaWeiFree:
                UIEventListener.Get(_Get).onClick += delegate (GameObject go) {
                    if (!m_CanClick)
                    {
                        return;
                    }
                    // Blocks repeat presses until App.MgrTool.YieldMethod resets the flag after
                    // 0.5 s.
                    m_CanClick = false;

                    App.MgrTool.YieldMethod(0.5f, delegate
                    {
                        m_CanClick = true;
                    });
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    // Sign-in is requested once per view: after m_PaySignNum becomes 1, the
                    // payment path runs even if SignIn is still not "true".
                    if (App.MgrData._HWMessage.SignIn != "true" && m_PaySignNum == 0)
                    {                        
                        m_PaySignNum++;
                        // Calls the HWSignIn method on the current Unity Android activity through
                        // JNI, and the result is not read here.
                        AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo = jClass.GetStatic<AndroidJavaObject>("currentActivity");
                        jo.Call("HWSignIn");
                    }
                    else
                    {
                        // Payment calls HWPay on the same activity from inside the callback given
                        // to the number lock.
                        App.MgrPrefab.CreateNumLockView(delegate
                        {
                            AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            AndroidJavaObject jo = jClass.GetStatic<AndroidJavaObject>("currentActivity");
                            jo.Call("HWPay");                           
                        });
                    }                 
                };
                UIEventListener.Get(_Restore).onClick += delegate (GameObject go) {
                    if (_Waite.activeSelf)
                    {
                        return;
                    }
                    App.MgrAudio.MultPlay("button_press", 1f, 1f);
                    if (_UseKidLock)
                    {
                        App.MgrPrefab.CreateNumLockView(delegate
                        {
                            _Waite.SetActive(true);
                            // Restore is handed to App.MgrUnlock.HWCheckRestore while _Waite is
                            // shown.
                            App.MgrUnlock.HWCheckRestore();
                        });
                    }
                    else
                    {
                        _Waite.SetActive(true);
                        App.MgrUnlock.HWCheckRestore();
                    }
                };
                break;
        }
    }

    IEnumerator IE_Unlock()
    {
        // IE_Unlock and IE_Restore share m_PayLock, so while one holds it the other returns
        // without waiting or logging.
        if (!m_PayLock)
        {
            Debug.Log("Begin Unlock!");
            m_PayLock = true;
            // Holds the lock for three seconds, then releases it.
            yield return new WaitForSeconds(3);
            m_PayLock = false;
        }
    }

    IEnumerator IE_Restore()
    {

        if (!m_PayLock)
        {
            Debug.Log("Begin Restore!");
            m_PayLock = true;
            yield return new WaitForSeconds(3);
            m_PayLock = false;
        }
    }
    #endregion

}
