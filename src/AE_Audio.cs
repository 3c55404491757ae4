/*
 * Receives animation events whose string argument names a sound and passes it to the audio
 * manager. The Default variants and the stop and loop calls play regardless of visibility. The
 * other variants play only while the SpriteRenderer fetched in Start is visible, so they rely on
 * one sitting on the same object.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/AE_Audio")]
[RequireComponent(typeof(Animator))]
public class AE_Audio : MonoBehaviour {

	SpriteRenderer m_Sprite;

	void Start()
	{
		m_Sprite = GetComponent<SpriteRenderer> ();
	}


	public void AE_DefaultPlayAudio (string audioName)
	{
		App.MgrAudio.Play (audioName, false, 1f);
	}


	public void AE_DefaultMultPlayAudio (string audioName)
	{
		App.MgrAudio.MultPlay (audioName);
	}


	public void AE_PlayAudio (string audioName)
	{
		if (m_Sprite.isVisible)
		{
			App.MgrAudio.Play (audioName, false, 1f);
		}
	}


	public void AE_MultPlayAudio (string audioName)
	{
		if (m_Sprite.isVisible)
		{
			App.MgrAudio.MultPlay (audioName);
		}
	}


	public void AE_StopAudio (string audioName)
	{
		App.MgrAudio.Stop (audioName);
	}


	public void AE_PlayLoopAudio (string audioName)
	{
		App.MgrAudio.Play (audioName, true);
	}


	public void AE_PlayRandomAudio (string audioNames)
	{
		if (m_Sprite.isVisible)
		{
			// Names are separated by single spaces. The int overload of Random.Range excludes its
			// max, so "a b c" gives r as 0, 1 or 2.
			string[] nameArr = audioNames.Split (' ');

			int r = Random.Range (0, nameArr.Length);

			App.MgrAudio.MultPlay (nameArr [r]);
		}
	}
}
