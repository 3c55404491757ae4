/*
 * Each handler plays Appear on one of four button Animators, so events fired by name can reveal
 * the buttons one at a time.
 */
using UnityEngine;

public class SelDino : MonoBehaviour {

	public Animator _Button1;
	public Animator _Button2;
	public Animator _Button3;
	public Animator _Button4;

	void AE_Button1 ()
	{
		_Button1.Play ("Appear");
    }


	void AE_Button2 ()
	{
		_Button2.Play ("Appear");
    }


	void AE_Button3 ()
	{
		_Button3.Play ("Appear");
    }


	void AE_Button4 ()
	{
		_Button4.Play ("Appear");
    }
}
