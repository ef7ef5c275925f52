/*
 * Keeps, for each ad id, the time after which its ad may be watched again, and stores the map as
 * JSON in PlayerPrefs. LoadDatas rebuilds the map from the saved string, and WatchAd sets a new
 * time and saves at once. ValidAD and GetDateTime only read the map, and they treat an id with no
 * entry as watchable now.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;


public class AdvertisementStorageManager : DH_Singleton<AdvertisementStorageManager>
{
	Dictionary<int, DateTime> m_dict = new Dictionary<int, DateTime> ();

	public void LoadDatas()
	{
		m_dict.Clear ();
		string s = PlayerPrefs.GetString (Config.SAVE_ADVERTISEMENT_STORAGE_KEY, string.Empty);
		if (0 < s.Length) {
			Dictionary<string, object> dict = Json.Deserialize(s) as Dictionary<string, object>;
			if (dict != null) {
				foreach(KeyValuePair<string, object> pair in dict) {
					DateTime outdate;
					// A value that does not parse leaves outdate at DateTime.MinValue, so ValidAD
					// treats that id as watchable.
					DateTime.TryParse(pair.Value as string, out outdate);
					m_dict[int.Parse(pair.Key)] = outdate;
				}
			}
		}
	}

	public void SaveDatas()
	{
		PlayerPrefs.SetString (Config.SAVE_ADVERTISEMENT_STORAGE_KEY, Json.Serialize (m_dict));
	}

	// the time from which the ad of this id can be watched again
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

	public void WatchAd(int id, int addSec)
	{
		m_dict [id] = DateTime.Now.AddSeconds (addSec);
		SaveDatas ();
	}
}
