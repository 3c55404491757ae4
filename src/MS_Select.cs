/*
 * Runs level select. It shows locks per export type, then after two seconds hooks up the four
 * level buttons and starts the dino's Hand animation, repeated at random intervals. A click loads
 * the matching level and unhooks every button so only one load begins.
 */
using UnityEngine;

using System.Collections.Generic;

public class MS_Select : MgrScene
{
	public GameObject _Button1;
	public GameObject _Button2;
	public GameObject _Button3;
	public GameObject _Button4;

	public GameObject _Dino;

	public GameObject[] _Locks;

	// Map1~4
	static Dictionary<string, int> m_UnlockInfo = new Dictionary<string, int>()
	{
		{"E_1", 0},
		{"E_2", 1},
		{"E_3", 2},
		{"E_4", 3},
	};

	// Use this for initialization
	void Start ()
	{
		switch (App.MgrConfig._ExportType)
		{
			case ExportType.GoogleFree:
			case ExportType.AmazonFree:
			case ExportType.HuaWeiFree:
			case ExportType.ApplePay:

				// 4个关卡
				for (int i = 0; i < 4; i++) {

					// Free and ApplePay builds show a lock wherever _IslandUnlock[i] is false,
					// while paid builds hide all four. Both branches need at least four entries in
					// _Locks.
					_Locks[i].SetActive (!App.MgrData._IslandUnlock[i]);
				}

				break;
			case ExportType.GooglePaid:
			case ExportType.AmazonPaid:
			case ExportType.HuaWeiPaid:

				// 4个关卡
				for (int i = 0; i < 4; i++) {

                    _Locks[i].SetActive(false);
				}

				break;

		}



		// Buttons take no clicks before this delay runs, since their handlers are only added here.
		App.MgrTool.YieldMethod (2f, () => {

			// 关卡按钮
			UIEventListener.Get (_Button1).onClick += OnButtonClick;
			UIEventListener.Get (_Button2).onClick += OnButtonClick;
			UIEventListener.Get (_Button3).onClick += OnButtonClick;
			UIEventListener.Get (_Button4).onClick += OnButtonClick;

			_Dino.GetComponent<Animator> ().Play ("Hand", 0, 0);

			App.MgrTool.RandomMethod (gameObject, () => {

				_Dino.GetComponent<Animator> ().Play ("Hand", 0, 0);

			}, 3, 8);

		});
		

	}

	void OnButtonClick (GameObject go)
	{
		App.MgrAudio.Play ("stage_click");

		App.MgrTool.TweenPress (go);

		// A button named other than Button 1 to 4 falls back to E_1.
		string levelName = "E_1";

		switch (go.name)
		{
			case "Button 1":
				levelName = "E_1";
				break;

			case "Button 2":
				levelName = "E_2";
				break;

			case "Button 3":
				levelName = "E_3";
				break;

			case "Button 4":
				levelName = "E_4";
				break;
		}

		go.GetComponent<Animator>().Play ("Click");

		App.MgrLevel.Load (levelName, .5f, LoadType.LoadingCacheStreamFadeAsync);

		// Assigning null drops every handler at once, so a second press cannot start another load.
		UIEventListener.Get(_Button1).onClick = null;
		UIEventListener.Get(_Button2).onClick = null;
		UIEventListener.Get(_Button3).onClick = null;
		UIEventListener.Get(_Button4).onClick = null;

	}

	public override void Unlock ()
	{
		base.Unlock ();

		// Hides every lock whatever the export type.
		foreach (var item in _Locks) {

			item.SetActive (false);
		}
	}

}
