/*
 * Holds one time attack league read from a JSON row. Its lap counts, goal times and reward pool
 * ids come from '/'-separated strings. TotalLapCount sums the lap counts once and caches the
 * result, and setDatas resets that cache whenever it reloads the counts. CheckSuccessGrade
 * compares a finish time against GoalTimes and returns an index into that array.
 */
using System.Globalization;
using UnityEngine;

public class TimeAttackLeagueData : RHEntity
{
    public TimeAttackLeagueData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 타임어택 팀 ID
    /// </summary>
    public int TimeAttackTrackID
    {
        get;
        protected set;
    }

    /// <summary>
    /// 타임어택 맵 배율
    /// </summary>
    public float ElementalResistance
    {
        get;
        protected set;
    }
    /// <summary>
    /// 다음리그 ID
    /// </summary>
    public int Next
    {
        get;
        protected set;
    }

    /// <summary>
    /// 트랙 랩수
    /// </summary>
    public int[] TrackGoalCounts
    {
        get;
        protected set;
    }

    /// <summary>
    /// -1 marks "not yet summed", because 0 is a valid total.
    /// </summary>
    int m_totalLapCount = -1;
    public int TotalLapCount
    {
        get
        {
            if (m_totalLapCount == -1)
            {
                m_totalLapCount = 0;

                // TrackGoalCounts must be set before the first read. Example: "3/4/5" sums to 12.
                for (int i = 0; i < TrackGoalCounts.Length; ++i)
                {
                    m_totalLapCount += TrackGoalCounts[i];
                }
            }
            return m_totalLapCount;
        }
    }

    /// <summary>
    /// 성공/실패 기준
    /// 3성 기준 ~ 1성 기준
    /// 단위 = 초(s)
    /// </summary>
    public float[] GoalTimes
    {
        get;
        protected set;
    }

    /// <summary>
    /// 리워드 풀 ID
    /// 1~3성 보상
    /// </summary>
    public int[] RewardPoolIDs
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
        if (data != null)
        {
            TimeAttackTrackID = data.GetInt("TimeAttackTrackID");
            ElementalResistance = data.GetFloat("ElementalResistance");
            Next = data.GetInt("Next");

            // 트랙 랩수
            if (data.Get("TrackGoalCounts") != null)
            {
                string[] values = data.GetString("TrackGoalCounts").Split('/');
                TrackGoalCounts = new int[values.Length];
                // The reset makes the next TotalLapCount read sum the new counts.
                m_totalLapCount = -1;

                for (int i = 0; i < values.Length; ++i)
                {
                    int value = 0;
                    // A piece that is not an integer stays 0.
                    int.TryParse(values[i], out value);
                    TrackGoalCounts[i] = value;
                }
            }

            // 목표 시간
            if (data.Get("GoalTimes") != null)
            {
                string[] values = data.GetString("GoalTimes").Split('/');
                GoalTimes = new float[values.Length];

                for (int i = 0; i < values.Length; ++i)
                {
                    float value = 0;
                    // A bad piece stays 0 instead of throwing. The invariant culture keeps the dot
                    // as the decimal separator.
                    float.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    GoalTimes[i] = value;
                }
            }

            // 보상 풀 ID
            if (data.Get("RewardPoolIDs") != null)
            {
                string[] values = data.GetString("RewardPoolIDs").Split('/');
                RewardPoolIDs = new int[values.Length];

                for (int i = 0; i < values.Length; ++i)
                {
                    int value = 0;
                    int.TryParse(values[i], out value);
                    RewardPoolIDs[i] = value;
                }
            }
        }
    }

    public float GetGoalTimeSec(int index)
    {
        // An index at or past the end returns 0. A negative index is not guarded.
        if (GoalTimes.Length > index)
        {
            return GoalTimes[index];
        }
        return 0;
    }

    /// <summary>
    /// The loop keeps the last index whose time is not exceeded, or -1 when sec is above every
    /// time. Example: with GoalTimes [60, 90, 120], a time of 80 qualifies at indexes 1 and 2, so
    /// the method returns 2. A time of 130 returns -1.
    /// </summary>
    public int CheckSuccessGrade(float sec)
    {
        int ret = -1;
        for (int i = 0; i < GoalTimes.Length; ++i)
        {
            if (sec <= GoalTimes[i])
            {
                ret = i;
            }
        }
        return ret;
    }

    public int GetTrackGoalCount(int index)
    {
        // Same bounds rule as GetGoalTimeSec: an index at or past the end returns 0.
        if (TrackGoalCounts.Length > index)
        {
            return TrackGoalCounts[index];
        }
        return 0;
    }
}
