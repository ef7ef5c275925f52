/*
 * Keeps a per-id expiry time in PlayerPrefs, stored as a JSON object of id to date text. LoadDatas
 * rebuilds the in-memory map from that string, WatchAd moves an id's expiry forward and saves, and
 * ValidAD reports whether an id's time has passed.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;


public class DestoryTimeStorageManager : DH_Singleton<DestoryTimeStorageManager>
{
	Dictionary<int, DateTime> m_dict = new Dictionary<int, DateTime> ();

	public void LoadDatas()
	{
		m_dict.Clear ();
		// With no saved string, the map stays empty and every id counts as valid.
		string s = PlayerPrefs.GetString (Config.SAVE_DESTORY_TIME_STORAGE_KEY, string.Empty);
		if (0 < s.Length) {
			Dictionary<string, object> dict = Json.Deserialize(s) as Dictionary<string, object>;
			foreach(KeyValuePair<string, object> pair in dict) {
				System.DateTime outdate;
				// A value that fails to parse leaves outdate at DateTime.MinValue, so that id
				// counts as already expired.
				System.DateTime.TryParse((string)pair.Value, out outdate); 
				m_dict.Add(int.Parse(pair.Key), outdate);
			}
		}
	}

	public void SaveDatas()
	{
		string s = Json.Serialize (m_dict);
		PlayerPrefs.SetString (Config.SAVE_DESTORY_TIME_STORAGE_KEY, s);
	}

	/// <summary>
	/// Reads and writes the raw saved string only; m_dict changes only when LoadDatas runs.
	/// </summary>
	public string GetSaveDatas()
	{
		return PlayerPrefs.GetString (Config.SAVE_DESTORY_TIME_STORAGE_KEY, string.Empty);
	}

	public void SetSaveDatas(string s)
	{
		PlayerPrefs.SetString (Config.SAVE_DESTORY_TIME_STORAGE_KEY, s);
	}

	/// <summary>
	/// Returns DateTime.MinValue for an id with no entry.
	/// </summary>
	public DateTime GetDateTime(int id)
	{
		if (m_dict.ContainsKey (id))
						return m_dict [id];
				else
						return DateTime.MinValue;
	}

	public bool ValidAD(int id)
	{
		if (m_dict.ContainsKey (id))
			return DateTime.Now > m_dict [id];
		else
			return true;
	}

	/// <summary>
	/// With addSec 3600, ValidAD returns false for this id for the next hour; the change is saved
	/// at once.
	/// </summary>
	public void WatchAd(int id, int addSec)
	{
		if (m_dict.ContainsKey (id))
						m_dict [id] = DateTime.Now.AddSeconds (addSec);
				else
						m_dict.Add (id, DateTime.Now.AddSeconds (addSec));
		SaveDatas ();
	}
}
