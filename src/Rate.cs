/*
 * Shows a rating prompt every few times this component starts, with a Spine character animation in
 * Chinese or English. The start counter lives in PlayerPrefs behind _RateInterval; Start
 * increments it and shows the OK button and animation only once it exceeds 2. The OK handler opens
 * the rating URL for the export type and sets the counter to -3, so the prompt stays away for
 * several starts.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class Rate : MonoBehaviour {

    public GameObject OK;

    public GameObject _Chinese;
    public GameObject _English;
    SkeletonAnimation m_SkeletonAni;
    /// <summary>
    /// Stored under the RateInterval key with a default of 0, so the count survives app restarts;
    /// every assignment writes PlayerPrefs.
    /// </summary>
    public int _RateInterval
    {
        set { PlayerPrefs.SetInt("RateInterval",value);}
        get { return PlayerPrefs.GetInt("RateInterval",0);}
    }

	void Start () {
        // From a fresh install the counter reads 1, 2, then 3, so the third start is the first to
        // show the prompt.
        _RateInterval += 1;
        _Chinese.SetActive(false);
        _English.SetActive(false);
        // Until a rating delegate runs, the counter only grows, so the prompt then appears on
        // every later start.
        if (_RateInterval>2)
        {
            OK.SetActive(true);
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                _Chinese.SetActive(true);
                _English.SetActive(false);
                m_SkeletonAni = _Chinese.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            else
            {
                _Chinese.SetActive(false);
                _English.SetActive(true);
                m_SkeletonAni = _English.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            // Each store branch goes through App.MgrPrefab.CreateNumLockView, and the URL, counter
            // reset and destroy happen only inside the delegate it is given.
            UIEventListener.Get(OK).onClick += delegate(GameObject go) 
            {
                App.MgrAudio.MultPlay("button_press", 1, 1);
                App.MgrTool.TweenShake(OK, 0);
                switch (App.MgrConfig._ExportType)
                {
                    case ExportType.ApplePay:
                        App.MgrPrefab.CreateNumLockView(delegate()
                        {
                            Application.OpenURL(App.MgrConfig._RateUrlApplePay);
                            // Resetting to -3 means the next prompt comes on the sixth start after
                            // this one, as the counter steps through -2, -1, 0, 1, 2 and 3.
                            _RateInterval = -3;
                            Destroy(this.gameObject);
                        });
                        break;
                    case ExportType.GoogleFree:
                        App.MgrPrefab.CreateNumLockView(delegate()
                        {
                            Application.OpenURL(App.MgrConfig._RateUrlGoogleFree);
                            _RateInterval = -3;
                            Destroy(this.gameObject);
                        });
                        break;
                    case ExportType.GooglePaid:
                        App.MgrPrefab.CreateNumLockView(delegate()
                        {
                            Application.OpenURL(App.MgrConfig._RateUrlGooglePaid);
                            _RateInterval = -3;
                            Destroy(this.gameObject);
                        });
                        break;
                    case ExportType.AmazonFree:
                        App.MgrPrefab.CreateNumLockView(delegate()
                        {
                            Application.OpenURL(App.MgrConfig._RateUrlAmazonFree);
                            _RateInterval = -3;
                            Destroy(this.gameObject);
                        });
                        break;
                    case ExportType.AmazonPaid:
                        App.MgrPrefab.CreateNumLockView(delegate()
                        {
                            Application.OpenURL(App.MgrConfig._RateUrlAmazonPaid);
                            _RateInterval = -3;
                            Destroy(this.gameObject);
                        });
                        break;
					case ExportType.HuaWeiFree:
				        App.MgrPrefab.CreateNumLockView(delegate()
				        {
					        Application.OpenURL(App.MgrConfig._RateUrlHuaWeiFree);
					        _RateInterval = -3;
					        Destroy(this.gameObject);
				        });
				    break;
			        case ExportType.HuaWeiPaid:
				        App.MgrPrefab.CreateNumLockView(delegate()
				        {
					        Application.OpenURL(App.MgrConfig._RateUrlHuaWeiPaid);
					        _RateInterval = -3;
					        Destroy(this.gameObject);
				        });
				    break;
                }
            };
        }
	}
    /// <summary>
    /// Plays the entry animation once and then loops the idle one. RandomMethod gets a delegate
    /// that plays one of three reaction animations chosen by Random.Range(0, 3), which returns 0, 1
    /// or 2, then queues the idle loop again; 2 and 5 are its other arguments.
    /// </summary>
    void PlayAni()
    {
        m_SkeletonAni.state.SetAnimation(0, "chuxian", false);
        m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);
        App.MgrTool.RandomMethod(this.gameObject,delegate()
        {
            int random = UnityEngine.Random.Range(0, 3);
            if (random == 0)
            {
                m_SkeletonAni.state.SetAnimation(0, "xipaizizayan", false);
            }
            else if (random == 1)
            {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnao", false);
            }
            else if (random == 2)
            {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnaozayan", false);
            } 
            m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);
        },2,5);
    }
}
