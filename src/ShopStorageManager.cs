/*
 * Records how many times each shop item was bought and when, in order to enforce per-account or
 * per-day purchase limits, and persists this as a JSON list in PlayerPrefs. Valid checks the
 * limit. Get returns the record, with the daily count reset when the date has changed. Purchase
 * increments or creates the record, then saves.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Purchase count and last purchase time for one shop item.
/// </summary>
public class ShopStorageData : Nullable
{
	public int count = 0;
	public System.DateTime time = System.DateTime.MinValue;

	public ShopStorageData (System.DateTime time, int count)
	{
		this.time = time;
		this.count = count;
	}

	public void Purchase ()
	{
		time = System.DateTime.Now;
		++count;
	}
}

public class ShopStorageManager : DH_Singleton<ShopStorageManager>
{
	Dictionary<int, ShopStorageData> m_dict = new Dictionary<int, ShopStorageData> ();

	public void LoadDatas ()
	{
		m_dict.Clear ();

		// Load
		string jsonString = PlayerPrefs.GetString (Config.SAVE_SHOP_STORAGE_KEY, string.Empty);
		if (0 < jsonString.Length) {
			List<object> saveData = Json.Deserialize (jsonString) as List<object>;
			foreach (Dictionary<string, object> _data in saveData) {

				System.DateTime purchaseTime = System.DateTime.MinValue;
				// Time is saved with ToString and read back with TryParse; a value that fails to
				// parse becomes DateTime.MinValue, which counts as an earlier day for daily
				// limits.
				System.DateTime.TryParse ((string)_data ["Time"], out purchaseTime);

				m_dict.Add ((int)(long)_data ["ID"], 
					new ShopStorageData (purchaseTime, (int)(long)_data ["Count"]));
			}
		}
	}

	public void SaveDatas ()
	{
		var saveData = new List<Dictionary<string, object> > ();
		foreach (KeyValuePair<int, ShopStorageData>  kv in m_dict) {
			var dict = new Dictionary<string, object> ();
			dict.Add ("ID", kv.Key);
			dict.Add ("Time", kv.Value.time.ToString ());
			dict.Add ("Count", kv.Value.count);
			saveData.Add (dict);
		}
		string jsonString = Json.Serialize (saveData);
		PlayerPrefs.SetString (Config.SAVE_SHOP_STORAGE_KEY, jsonString);
	}

	/// <summary>
	/// Null data is invalid, while items never bought, or with another limit type, are always
	/// valid. Account limit 3: a count of 2 is valid, 3 is not. Day limit: valid if the last
	/// purchase was on another date or the count is below the limit.
	/// </summary>
	public bool Valid (ShopData data)
	{
		if (data) {
			if (m_dict.ContainsKey (data.id)) {

				switch (data.PurchaseLimitType) {
				case PurchaseLimitType.Account:
					return m_dict [data.id].count < data.PurchaseLimitValue;
				case PurchaseLimitType.Day:
					return System.DateTime.Now.Date != m_dict [data.id].time.Date ||
						m_dict [data.id].count < data.PurchaseLimitValue;
				}
			}
			return true;
		}
		return false;

	}

	public ShopStorageData Get (ShopData data)
	{		
		if (data && m_dict.ContainsKey (data.id)) {

			ShopStorageData shopStorageData = m_dict [data.id];
			if (data.PurchaseLimitType == PurchaseLimitType.Day) {
				// 取得できた
				if (System.DateTime.Now.Date != m_dict [data.id].time.Date) {
					// 更新が必要
					shopStorageData.count = 0;
				}
			}
			return shopStorageData;
		}
		
		return null;

	}

	/// <summary>
	/// Get runs after Valid, so a daily record from an earlier day is zeroed before it is
	/// incremented.
	/// </summary>
	public void Purchase (ShopData data)
	{
		if (Valid(data)) {
			ShopStorageData shopStorageData = Get (data);
			if (shopStorageData) {
				shopStorageData.Purchase ();
			} else {
				m_dict.Add (data.id, new ShopStorageData (System.DateTime.Now, 1));
			}
		}
		// 保存
		SaveDatas ();

	}

}
