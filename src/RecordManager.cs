/*
 * Keeps three kinds of player data in PlayerPrefs: counters per RecordType, per-car collection
 * entries, and the current price for buying a car. LoadDatas loads all three. Each mutating method
 * saves its own part immediately, and collection changes also refresh the badge UI.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class RecordManager : DH_Singleton<RecordManager>
{
	#region Record

	Dictionary<RecordType, int> m_dict = new Dictionary<RecordType, int> ();

	#endregion

	Dictionary<int, Collect> m_collectCars = new Dictionary<int, Collect> ();

	#region Manager

	public void LoadDatas ()
	{
		LoadRecordDatas ();
		LoadCollectCarDatas ();
		LoadCarPurchasePrice ();
	}

	/// <summary>
	/// Adds v to an existing counter or creates it with v; the whole dictionary is saved on every
	/// call.
	/// </summary>
	public void Add (RecordType type, int v)
	{
		if (m_dict.ContainsKey (type)) {
			m_dict [type] += v;
		} else {
			m_dict.Add (type, v);
		}
		SaveRecordDatas ();
	}

	/// <summary>
	/// Types never added read as 0.
	/// </summary>
	public int Get (RecordType type)
	{
		if (m_dict.ContainsKey (type)) {
			return m_dict [type];
		}
		return 0;
	}

	public void LoadRecordDatas ()
	{
		m_dict.Clear ();
		string jsonString = PlayerPrefs.GetString (Config.SAVE_RECORD_KEY, string.Empty);
		if (0 < jsonString.Length) {
			Dictionary<string, object> saveData = Json.Deserialize (jsonString) as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> _data in saveData) {
				// Keys are turned back into RecordType with Util.Parse; values arrive from
				// MiniJSON as long.
				m_dict.Add (Util.Parse<RecordType> (_data.Key), (int)(long)_data.Value);
			}
		}
	}

	public void SaveRecordDatas ()
	{
		string jsonString = MiniJSON.Json.Serialize (m_dict);
		PlayerPrefs.SetString (Config.SAVE_RECORD_KEY, jsonString);
	}

	#endregion

	#region Collect 

	public Dictionary<int, Collect> CollectCars {
		get {
			return m_collectCars;
		}
	}

	/// <summary>
	/// A new car gets an entry starting at value; an existing entry has value added to it.
	/// </summary>
	public void CollectCar (int carID, long value = 1)
	{
		if (m_collectCars.ContainsKey (carID)) {
			m_collectCars [carID].Add (value);
		} else {
			m_collectCars.Add (carID, new Collect (carID, value));
		}
		UI_Singleton<BadgeManager>.Instance.Refresh ();

		// 獲得したらSave
		SaveCollectCarDatas ();
	}

	/// <summary>
	/// Sums collected counts only for car IDs above 10. Example: entries 5→3, 12→2 and 15→1 give 3.
	/// </summary>
	public int GetCollectRareCarCount ()
	{
		int count = 0;
		foreach (KeyValuePair<int, Collect> kv in m_collectCars) {
			if (10 < kv.Value.ID) {
				count += (int)kv.Value.Value;
			}
		}
		return count;
	}

	public bool isCollectCar (int carID)
	{
		if (m_collectCars.ContainsKey (carID)) {
			return true;
		}
		return false;
	}

	public Collect GetCollectCar (int carID)
	{
		if (m_collectCars.ContainsKey (carID)) {
			return m_collectCars [carID];
		}
		return null;
	}

	/// <summary>
	/// Pays a car's diamond reward once per entry. Returns false for a null car, an uncollected
	/// car, or one whose reward was already taken.
	/// </summary>
	public bool OnRewardCollectCar (CarData carData)
	{
		if (carData && m_collectCars.ContainsKey (carData.id)
			&& !m_collectCars [carData.id].IsGainReward) {

			// 報酬獲得済みに変更
			m_collectCars [carData.id].OnReward ();

			// ダイヤを獲得
			Wealth.Instance.AddDiamond (carData.CollectRewardDia);

			// Save
			SaveCollectCarDatas ();

			// バッヂ更新
			UI_Singleton<BadgeManager>.Instance.Refresh ();

			return true;
		}
		return false;
	}

	/// <summary>
	/// True if any collected car still has an unclaimed reward.
	/// </summary>
	public bool ValidRewardCollectCar ()
	{
		foreach (KeyValuePair<int, Collect> kv in m_collectCars) {
			if (!kv.Value.IsGainReward) {
				return true;
			}
		}
		return false;
	}

	public void LoadCollectCarDatas ()
	{
		m_collectCars.Clear ();
		string jsonString = PlayerPrefs.GetString (Config.SAVE_RECORD_CAR_COLLECT_KEY, string.Empty);
		if (0 < jsonString.Length) {
			List<object> saveData = Json.Deserialize (jsonString) as List<object>;
			// Each saved item is a dictionary read by the Collect constructor; a repeated ID would
			// make Dictionary.Add throw.
			foreach (Dictionary<string, object> _data in saveData) {
				Collect _collect = new Collect (_data);
				m_collectCars.Add (_collect.ID, _collect);
			}
		}
	}

	public void SaveCollectCarDatas ()
	{
		var saveData = new List<Dictionary<string, object>> ();
		foreach (KeyValuePair<int, Collect> kv in m_collectCars) {
			saveData.Add (kv.Value.getSaveData ());
		}
		string jsonString = Json.Serialize (saveData);
		PlayerPrefs.SetString (Config.SAVE_RECORD_CAR_COLLECT_KEY, jsonString);
	}

	#endregion

	#region Car Sell Incremental Price

	public int CarPurchasePrice { get; protected set; }

	/// <summary>
	/// The price grows by an increment that ConfigTable derives from the current price.
	/// </summary>
	public void PurchaseCar ()
	{
		// increase
		CarPurchasePrice += ConfigTable.GetPurchaseCarIncrementPrice (CarPurchasePrice);
		SaveCarPurchasePrice ();
	}

	public void LoadCarPurchasePrice ()
	{
		// The saved price is never allowed below the base price; with nothing saved, it starts at
		// the base.
		CarPurchasePrice = Mathf.Max (ConfigTable.BaseCarPurchasePrice, 
			PlayerPrefs.GetInt (Config.SAVE_CAR_PURCHASE_PRICE_KEY, ConfigTable.BaseCarPurchasePrice));
	}

	public void SaveCarPurchasePrice ()
	{
		PlayerPrefs.SetInt (Config.SAVE_CAR_PURCHASE_PRICE_KEY, CarPurchasePrice);
	}
	#endregion
}
