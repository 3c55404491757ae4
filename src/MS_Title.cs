/*
 * Runs the title screen. It shows the Chinese or English title, loops music and loads Select on
 * the first press of Play. Each frame two map pieces scroll left and leapfrog into an endless
 * strip. FixedUpdate pins the dino's x so it moves only vertically.
 */
using UnityEngine;


public class MS_Title : MgrScene
{
	public Transform _Map1;

	public Transform _Map2;

	public Transform _Dino;

	public GameObject _Play;

	public GameObject _TitleEn;

	public GameObject _TitleCn;

	float m_DinoX;

	// Use this for initialization
	void Start ()
	{
		// Chinese, or the ChineseSimplified that devices report, shows the Chinese title. Every
		// other language shows the English one.
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			_TitleCn.SetActive (true);
			_TitleEn.SetActive (false);
		}
		else
		{
			_TitleCn.SetActive (false);
			_TitleEn.SetActive (true);
		}

		m_DinoX = _Dino.position.x;

		App.MgrAudio.Play ("index_loop", true, 1f);

		UIEventListener.Get (_Play).onPress += (go, down)=>{

			if (down)
			{
				App.MgrAudio.Play ("index_press", false, 1f);

				_Play.GetComponent<Animator>().enabled = false;

				App.MgrTool.TweenShake (_Play, 0);

				App.MgrLevel.Load ("Select", .6f, LoadType.LoadingCacheStreamFadeAsync);


				// Clearing onPress after the first press stops repeat loads.
				UIEventListener.Get (_Play).onPress = null;
			}
		};
	}

	void Update ()
	{
		

		_Map1.Translate (Vector3.left * 5 * Time.deltaTime);

		_Map2.Translate (Vector3.left * 5 * Time.deltaTime);

		// Pieces move 5 units per second. One past x -110 jumps to 110 beyond the other, with y
		// and z reset to 0. With the other at -0.1, a piece at -110.1 goes to 109.9.
		if (_Map1.transform.position.x < -110)
		{
			_Map1.transform.position = new Vector3(_Map2.transform.position.x + 110, 0, 0);
		}

		if (_Map2.transform.position.x < -110)
		{
			_Map2.transform.position = new Vector3(_Map1.transform.position.x + 110, 0, 0);
		}
	}

	void FixedUpdate ()
	{
		_Dino.position = new Vector3 (m_DinoX, _Dino.position.y, _Dino.position.z);
	}

}
