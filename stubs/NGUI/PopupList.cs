// Stands in for NGUI's UIPopupList, EventDelegate and Localization: a chosen value that runs its
// change callbacks, and the languages of a CSV table with the choice kept in PlayerPrefs.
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

	static Dictionary<string, string[]> s_Table = new Dictionary<string, string[]> ();

	static Localization () { Host.OnReset += () => { knownLanguages = null; s_Table.Clear (); }; }

	public static string language
	{
		get { return PlayerPrefs.GetString ("Language", knownLanguages != null && knownLanguages.Length > 0 ? knownLanguages[0] : "English"); }
		set { PlayerPrefs.SetString ("Language", value); }
	}

	/// <summary>Reads "KEY,English,Chinese..." then one "key,text,text..." line per key.</summary>
	public static bool LoadCSV (string text)
	{
		string[] lines = text.Replace ("\r", "").Split ('\n');
		string[] header = lines[0].Split (',');
		if (header.Length < 2) return false;
		knownLanguages = new string[header.Length - 1];
		System.Array.Copy (header, 1, knownLanguages, 0, knownLanguages.Length);
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = lines[i].Split (',');
			if (row.Length > 1) s_Table[row[0]] = row;
		}
		return true;
	}

	/// <summary>The key's text in the current language, else the key.</summary>
	public static string Get (string key)
	{
		string[] row;
		int i = knownLanguages != null ? System.Array.IndexOf (knownLanguages, language) + 1 : 0;
		return s_Table.TryGetValue (key, out row) && i > 0 && i < row.Length ? row[i] : key;
	}
}
