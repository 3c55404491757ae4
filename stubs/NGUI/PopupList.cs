// Stands in for NGUI's UIPopupList, EventDelegate and Localization: a chosen value that runs its
// change callbacks, and the languages of a CSV table's header with the choice kept in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string> ();
	public List<EventDelegate> onChange = new List<EventDelegate> ();

	string m_Value;

	public string value
	{
		get { return m_Value; }
		set
		{
			if (m_Value == value) return;
			m_Value = value;
			current = this;
			EventDelegate.Execute (onChange);
		}
	}
}

public class EventDelegate
{
	public delegate void Callback ();

	Callback m_Callback;

	public static void Add (List<EventDelegate> list, Callback callback) { list.Add (new EventDelegate { m_Callback = callback }); }

	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray ()) d.m_Callback ();
	}
}

public static class Localization
{
	public static string[] knownLanguages;

	static Localization () { Host.OnReset += () => knownLanguages = null; }

	public static string language
	{
		get { return PlayerPrefs.GetString ("Language", knownLanguages != null && knownLanguages.Length > 0 ? knownLanguages[0] : "English"); }
		set { PlayerPrefs.SetString ("Language", value); }
	}

	/// <summary>Takes the languages from a table's header, "KEY,English,Chinese...".</summary>
	public static bool LoadCSV (string text)
	{
		string[] header = text.Split ('\n')[0].Trim ().Split (',');
		if (header.Length < 2) return false;
		knownLanguages = new string[header.Length - 1];
		System.Array.Copy (header, 1, knownLanguages, 0, knownLanguages.Length);
		return true;
	}
}
