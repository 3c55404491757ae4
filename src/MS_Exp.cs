/*
 * Runs a level scene. It aims the camera at the dino. On free and ApplePay exports, it offers the
 * unlock view three seconds in unless this level's island is already unlocked. Lock and Unlock
 * also take and return the dino's control.
 */
using UnityEngine;

public class MS_Exp : MgrScene
{
	public Dino _Dino;
	public CameraFollow _CameraFollow;

	public int _UnlockID;

	// Use this for initialization
	void Start ()
	{
		_CameraFollow.m_Target = _Dino.transform;

		switch (App.MgrConfig._ExportType)
		{
			case ExportType.GoogleFree:
			case ExportType.AmazonFree:
			case ExportType.HuaWeiFree:
			case ExportType.ApplePay:

				App.MgrTool.YieldMethod(3f,()=>{

					if (App.MgrData._IslandUnlock[_UnlockID] == true)
					{
						return;
					}

					App.MgrPrefab.CreateUnlockView(()=>{

						// Accepting the offer unlocks islands 0 through 3, not only _UnlockID.
						for (int i = 0; i < 4; i++) {

							App.MgrData._IslandUnlock[i] = true;
						}
					});
				});
				break;
		}
	}

	public override void Lock ()
	{

		base.Lock ();

		_Dino.LostControl ();
	}


	public override void Unlock ()
	{

		base.Unlock ();

		_Dino.EnableControl ();
	}

}
