/*
 * Keeps its Animator off until MeetBegin. MeetEnd shows the mask, plays the completion sound,
 * starts loading Title and fades the UI root to zero alpha over 0.3 seconds.
 */
using UnityEngine;

public class Meet : MonoBehaviour {

	public GameObject m_Mask;

	Animator m_Animator;

	void Start ()
	{
		m_Animator = GetComponent<Animator>();
		m_Animator.enabled = false;
	}

	void MeetBegin ()
	{
		m_Animator.enabled = true;     
	}

	void MeetEnd ()
	{
		m_Mask.SetActive (true);

		App.MgrAudio.Play ("leavel_complete", false, 1f);

		App.MgrLevel.Load ("Title", 3f, LoadType.LoadingCacheStreamFadeAsync);

		TweenAlpha.Begin (FindObjectOfType<UIRoot> ().gameObject, .3f, 0f);
	}
}
