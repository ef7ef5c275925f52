/*
 * Describes a reward box: its BoxType, its icon, and a list of car IDs paired by position with
 * draw rates. setDatas reads both lists from slash-separated strings, and RandomRewradCarID uses
 * them to pick one car at random.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CarBoxData : RHEntity
{
    public CarBoxData(JSONObject data = null)
        : base(null)
	{
		Init(data);
	}

    public BoxType BoxType { get; protected set; }
    public int[] RewardCarIDs { get; protected set; }
    public float[] BaseRewardCarRates { get; protected set; }
    public string IconFileName { get; protected set; }

	public override void Init(JSONObject data)
	{
		base.Init (data);
        setDatas(data);
	}

	public override void Update(JSONObject data)
	{	
		base.Update (data);
        setDatas(data);
	}

	void setDatas (JSONObject data) 
	{
		if (data != null) {
            BoxType = Util.Parse<BoxType>(data.GetString("BoxType"));

            // The array is rebuilt only when the key is present, so an Update without the key
            // keeps the previous array. For example, "101/102" becomes {101, 102}, and an entry
            // that TryParse rejects is stored as 0.
            if (data.Get("RewardCarIDs") != null)
            {
                var ids = data.GetString("RewardCarIDs").Split('/');
                RewardCarIDs = new int[ids.Length];
                for (int i = 0; i < ids.Length; ++i)
                {
                    int id = 0;
                    int.TryParse(ids[i], out id);
                    RewardCarIDs[i] = id;
                }
            }

            if (data.Get("BaseRewardCarRates") != null)
            {
                var rates = data.GetString("BaseRewardCarRates").Split('/');
                BaseRewardCarRates = new float[rates.Length];
                for (int i = 0; i < rates.Length; ++i)
                {
                    float rate = 0f;
                    // The invariant culture makes "0.25" parse the same way on devices whose
                    // locale uses a decimal comma.
                    float.TryParse(rates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
                    BaseRewardCarRates[i] = rate;
                }
            }

            IconFileName = data.GetString("IconFileName");
		}
	}

    /// <summary>
    /// Walks the rates as a cumulative distribution. With rates 0.5/0.3/0.2 and a roll of 0.65, the
    /// first rate fails and leaves 0.15, which the second rate beats, so the second car ID is
    /// returned. If the roll is not below any remaining rate, the method returns 0.
    /// </summary>
    public int RandomRewradCarID()
    {
        float value = UnityEngine.Random.value;

        for (int i = 0; i < BaseRewardCarRates.Length; ++i)
        {
            if (BaseRewardCarRates[i] > value)
                return RewardCarIDs[i];
            else
                value -= BaseRewardCarRates[i];
        }


        return 0;
    }
}
