/*
 * After a 3.0f YieldMethod delay, asks App.MgrLevel to load Title with StreamAsync.
 */
using UnityEngine;

public class MS_Logo : MgrScene {
    static System.Action dd;

	void Start () {
        App.MgrTool.YieldMethod(3.0f, delegate () {
            App.MgrLevel.Load("Title", 0f, LoadType.StreamAsync);
        });
	}
}
