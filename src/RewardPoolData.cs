/*
 * Parses one reward pool row. Each list column is a '/'-separated string that becomes an array,
 * and entries at the same index across the arrays describe one reward. A column is only read when
 * the key is present. On Update, a missing column keeps its earlier array.
 */
using System.Globalization;
using UnityEngine;

public class RewardPoolData : RHEntity
{
    public RewardPoolData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 보상 제공 타입 1. 모두, 몇 개
    /// </summary>
    public RewardProvideType rewardProvideType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 리워드 타입
    /// </summary>
    public RewardType[] RewardTypes
    {
        get;
        protected set;
    }

    /// <summary>
    /// 리워드 타입에 정의된 타입의 ID들
    /// </summary>
    public int[] RewardIDs
    {
        get;
        protected set;
    }

    /// <summary>
    /// 리워드 값
    /// </summary>
    public int[] RewardValues
    {
        get;
        protected set;
    }

    /// <summary>
    /// 리워드 비율 (단위, %)
    /// </summary>
    public float[] RewardRates;

    /// <summary>
    /// 강제 등급
    /// </summary>
    public int[] FixedStatGrades
    {
        get;
        protected set;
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

    private void setDatas(JSONObject data)
    {
        // The constructor passes null by default, and then no field is set.
        if (data != null)
        {
            if (data.Get("RewardProvideType") != null)
            {
                // Values of length 0 or 1 are not parsed, so the earlier or default provide type
                // stays.
                if (1 < data.GetString("RewardProvideType").Length)
                    rewardProvideType = Util.Parse<RewardProvideType>(data.GetString("RewardProvideType"));
            }
            if (data.Get("RewardTypes") != null)
            {
                // Example: a value with two '/'-separated type names gives a two-element
                // RewardTypes array.
                string[] types = data.GetString("RewardTypes").Split('/');
                RewardTypes = new RewardType[types.Length];

                for (int i = 0; i < types.Length; ++i)
                    RewardTypes[i] = Util.Parse<RewardType>(types[i]);
            }

            // 리워드
            if (data.Get("RewardIDs") != null)
            {
                string[] ids = data.GetString("RewardIDs").Split('/');
                RewardIDs = new int[ids.Length];

                for (int i = 0; i < ids.Length; ++i)
                {
                    // A piece that is not an integer stays 0, so "5/x/7" becomes [5, 0, 7].
                    int id = 0;
                    int.TryParse(ids[i], out id);
                    RewardIDs[i] = id;
                }
            }

            // 리워드 값
            if (data.Get("RewardValues") != null)
            {
                string[] values = data.GetString("RewardValues").Split('/');
                // Nothing forces this array to match RewardIDs or RewardTypes in length; each
                // column is split on its own.
                RewardValues = new int[values.Length];

                for (int i = 0; i < values.Length; ++i)
                {
                    int value = 0;
                    int.TryParse(values[i], out value);
                    RewardValues[i] = value;
                }
            }

            // 리워드 비율
            if (data.Get("RewardRates") != null)
            {
                // The same length guard as the provide type applies here.
                if (1 < data.GetString("RewardRates").Length)
                {
                    string[] rates = data.GetString("RewardRates").Split('/');
                    RewardRates = new float[rates.Length];

                    for (int i = 0; i < rates.Length; ++i)
                    {
                        // Unlike the integer columns, float.Parse throws on a bad piece. The
                        // invariant culture makes "12.5" parse with a dot on any device locale,
                        // e.g. "12.5/87.5" gives [12.5, 87.5].
                        RewardRates[i] = float.Parse(rates[i], CultureInfo.InvariantCulture);
                    }
                }
            }

            // 강제등급
            if (data.Get("FixedStatGrades") != null)
            {
                string[] values = data.GetString("FixedStatGrades").Split('/');
                FixedStatGrades = new int[values.Length];

                for (int i = 0; i < values.Length; ++i)
                {
                    int value = 0;
                    int.TryParse(values[i], out value);
                    // Unparsable grades become 0, the same as for IDs and values.
                    FixedStatGrades[i] = value;
                }
            }
        }
    }
}
