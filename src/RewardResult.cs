/*
 * One reward as type, id and amount, built either directly or from a JSON item with itemType,
 * itemId and itemValue.
 */
using UnityEngine;

public class RewardResult : Nullable {

	public RewardResult(RewardType type, int id, int value)
	{
		RewardType = type;
		ID = id;
		Value = value;
	}

	public RewardResult(JSONObject json)
	{
		RewardType = Util.Parse<RewardType>(json.GetString("itemType"));
		ID = json.GetInt("itemId");
		Value = json.GetInt("itemValue");
	}


	public RewardType RewardType { get; protected set; }
	public int ID { get; protected set; }
	/// <summary>
	/// Kept writable so RewardResultList can add amounts into an existing entry.
	/// </summary>
	public int Value { get; set; }



}
