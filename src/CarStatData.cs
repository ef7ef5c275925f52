/*
 * Holds per-grade stat tables for cars, each read from a slash-separated string into an array
 * indexed by grade. The GetBase getters return the entry for a grade, or 0 when the grade is
 * outside the array, and the GetMax getters return the last entry. setDatas replaces an array only
 * when its key is present, so an Update may change some arrays and keep others.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CarStatData : RHEntity
{
	public CarStatData(JSONObject data = null)
		: base(null)
	{
		Init(data);
	}

    public int[] StatGrade { get; protected set; }
    public float[] BaseSpeed { get; protected set; }
    public float[] BaseCornering { get; protected set; }
    public float[] BaseGear { get; protected set; }
    public float[] BaseGold { get; protected set; }

	/// <summary>
	/// grade is a position in the array, not a value from StatGrade. With BaseSpeed "10/12.5/15",
	/// grade 1 gives 12.5, and grade 3 or -1 gives 0. The array must have been loaded, since a null
	/// array throws on Length. The same rules hold for the cornering, gear and gold getters.
	/// </summary>
	public float GetBaseSpeed(int grade)
	{
        if (-1 < grade && grade < BaseSpeed.Length)
        {
            return BaseSpeed[grade];
        }

        return 0f;
	}

    /// <summary>
    /// Returns the last element, taken as the top grade. It needs the BaseSpeed key to have been
    /// read; after that the array has at least one element, because Split always returns at least
    /// one.
    /// </summary>
    public float GetMaxBaseSpeed()
    {
        return BaseSpeed[BaseSpeed.Length - 1];
    }

    public float GetBaseCornering(int grade)
    {
        if (-1 < grade && grade < BaseCornering.Length)
        {
            return BaseCornering[grade];
        }

        return 0f;
    }

    public float GetMaxBaseCornering()
    {
        return BaseCornering[BaseCornering.Length - 1];
    }

    public float GetBaseGear(int grade)
    {
        if (-1 < grade && grade < BaseGear.Length)
        {
            return BaseGear[grade];
        }

        return 0f;
    }

    public float GetMaxBaseGear()
    {
        return BaseGear[BaseGear.Length - 1];
    }

    public float GetBaseGold(int grade)
    {
        if (-1 < grade && grade < BaseGold.Length)
        {
            return BaseGold[grade];
        }

        return 0f;
    }

    public float GetMaxBaseGold()
    {
        return BaseGold[BaseGold.Length - 1];
    }

	public override void Init(JSONObject data)
	{
		base.Init(data);
        setDatas(data);
	}

	public override void Update(JSONObject data)
	{
		base.Update(data);
        setDatas(data);
	}

    void setDatas(JSONObject data)
    {
        if (data.Get("StatGrade") != null)
        {
            // "1/2/3" gives {1, 2, 3}; an entry that TryParse rejects becomes 0 instead of
            // stopping the load.
            var ids = data.GetString("StatGrade").Split('/');
            StatGrade = new int[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                int id = 0;
                int.TryParse(ids[i], out id);
                StatGrade[i] = id;
            }
        }

        if (data.Get("BaseSpeed") != null)
        {
            var rates = data.GetString("BaseSpeed").Split('/');
            BaseSpeed = new float[rates.Length];
            for (int i = 0; i < rates.Length; ++i)
            {
                float rate = 0f;
                // Parsing with the invariant culture makes a dot the decimal separator, whatever
                // the device locale.
                float.TryParse(rates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
                BaseSpeed[i] = rate;
            }
        }

        if (data.Get("BaseCornering") != null)
        {
            var rates = data.GetString("BaseCornering").Split('/');
            BaseCornering = new float[rates.Length];
            for (int i = 0; i < rates.Length; ++i)
            {
                float rate = 0f;
                float.TryParse(rates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
                BaseCornering[i] = rate;
            }
        }

        if (data.Get("BaseGear") != null)
        {
            var rates = data.GetString("BaseGear").Split('/');
            BaseGear = new float[rates.Length];
            for (int i = 0; i < rates.Length; ++i)
            {
                float rate = 0f;
                float.TryParse(rates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
                BaseGear[i] = rate;
            }
        }

        if (data.Get("BaseGold") != null)
        {
            var rates = data.GetString("BaseGold").Split('/');
            BaseGold = new float[rates.Length];
            for (int i = 0; i < rates.Length; ++i)
            {
                float rate = 0f;
                float.TryParse(rates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
                BaseGold[i] = rate;
            }
        }
    }
}
