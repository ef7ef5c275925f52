/*
 * Holds game-wide tuning values as static properties, filled from a single config record.
 * loadDatas hands the table name to the base loader, and InsertData copies each field of a parsed
 * JSON object into the statics, splitting slash-separated strings into int or float arrays. The
 * static pickers read those arrays, so they need InsertData to have run first; until then every
 * array property is null. Each pair of an id (or grade) array and a rate array is walked together:
 * one Unity random value in [0,1) is tested against each rate in turn, subtracting as it goes.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Lorneren;

public class ConfigTable : DataTableSingle
{   
    /// <summary>
    /// Name of the local table passed to LoadLocalFile.
    /// </summary>
    private const string tableName = "Config";

    // -- 프로퍼티 -- //
    public static int[] MergeRareCarIds { get; protected set; }
    /// <summary>
    /// MergeRareCarRates is parallel to MergeRareCarIds: rate i is the chance of returning id i in
    /// GetMergeRareCarID.
    /// </summary>
    public static float[] MergeRareCarRates { get; protected set; }
    /// <summary>
    /// Used in place of the MergeRareCar pair only for the first roll recorded in PlayerPrefs.
    /// </summary>
    public static int[] FirstMergeRareCarIds { get; protected set; }
    public static float[] FirstMergeRareCarRates { get; protected set; }
    public static float DropCarBoxNormalRate { get; protected set; }
    public static float DropCarBoxRareRate { get; protected set; }
    public static int[] RareGarageSlotGoldPrices { get; protected set; }
    public static int NormalGarageSlotDiaPrice { get; protected set; }
    public static int RareGarageSlotDiaPrice { get; protected set; }
    public static int TrackSlotPrice { get; protected set; }
    public static int MaxTrackGoldEnchant { get; protected set; }
    public static int MaxTrackTeamBadgeEnchant { get; protected set; }
    public static int MaxCharacterEnchant { get; protected set; }
    /// <summary>
    /// DroneGoldBuffTimes and DroneGoldBuffTimeRates are read from separate slash lists with the
    /// same parsing as the other arrays.
    /// </summary>
    public static int[] DroneGoldBuffTimes { get; protected set; }
    public static float[] DroneGoldBuffTimeRates { get; protected set; }
    public static int[] SponsorLowDropCarIds { get; protected set; }
    public static float[] SponsorLowDropCarRates { get; protected set; }
    public static int[] SponsorHighDropCarIds { get; protected set; }
    public static float[] SponsorHighDropCarRates { get; protected set; }
    public static int[] AttendanceRewardPoolIds { get; protected set; }
    public static int BaseCarPurchasePrice { get; protected set; }
    public static int QuickMergeButtonOpenLevel { get; protected set; }
    public static int QuickMergeAdDelayTimeSec { get; protected set; }
    /// <summary>
    /// PurchaseCarPriceRanges holds thresholds and PurchaseCarIncrementPrices the increment for
    /// each bracket; GetPurchaseCarIncrementPrice relies on the thresholds being ascending.
    /// </summary>
    public static int[] PurchaseCarPriceRanges { get; protected set; }
    public static int[] PurchaseCarIncrementPrices { get; protected set; }
    public static float TimeAttackTicketIntervalHour { get; protected set; }
    public static int TimeAttackTicketResetDayLimit { get; protected set; }
    public static int TimeAttackTicketResetPrice { get; protected set; }
    /// <summary>
    /// Grade list and rate list for the single-argument GetMergeRareRandomStatGrade, indexed
    /// together.
    /// </summary>
    public static int[] MergeRareRandomStatGrades { get; protected set; }
    public static float[] MergeRareRandomStatGradeRates { get; protected set; }
    public static float PvpTicketIntervalHour { get; protected set; }
    public static int[] PvpMatchScores { get; protected set; }
    public static int PvpWinningStreakRewardBadge { get; protected set; }
    public static int PvpMaxWinningStreakRewardCount { get; protected set; }
    public static int PvpRewardNightmareTeamBadgeWin { get; protected set; }
    public static int PvpRewardNightmareTeamBadgeLose { get; protected set; }

    // -- 함수 -- //
    /// <summary>
    /// 데이터 로드
    /// </summary>
    public void loadDatas()
    {
        LoadLocalFile(tableName, true);
    }

    /// <summary>
    /// Null data returns at once and leaves every static unchanged. An array field is only replaced
    /// when its key is present, so a missing key keeps the array from an earlier call. Scalar
    /// fields are read without a presence check and are overwritten on every call.
    /// </summary>
    public override void InsertData(JSONObject data)
    {
        if (data == null) return;

        if (data.Get("MergeRareCarIds") != null)
        {
            // For example "101/102/103" gives three entries; "101//103" still gives three, with
            // the empty middle token stored as 0.
            string[] strs = data.GetString("MergeRareCarIds").Split('/');

            MergeRareCarIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                // A token that does not parse leaves v at 0, so bad entries become 0 instead of
                // throwing.
                int.TryParse(strs[i], out v);
                MergeRareCarIds[i] = v;
            }
        }

        if (data.Get("MergeRareCarRates") != null)
        {
            string[] strs = data.GetString("MergeRareCarRates").Split('/');

            MergeRareCarRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                // Floats are parsed with the invariant culture, so "0.25" reads as a quarter even
                // on a device whose locale uses a comma as the decimal separator.
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                MergeRareCarRates[i] = v;
            }
        }



        if (data.Get("FirstMergeRareCarIds") != null)
        {
            string[] strs = data.GetString("FirstMergeRareCarIds").Split('/');

            FirstMergeRareCarIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                FirstMergeRareCarIds[i] = v;
            }
        }

        if (data.Get("FirstMergeRareCarRates") != null)
        {
            string[] strs = data.GetString("FirstMergeRareCarRates").Split('/');

            FirstMergeRareCarRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                FirstMergeRareCarRates[i] = v;
            }
        }


        // Scalar reads: whatever GetFloat and GetInt return for the key replaces the previous
        // value.
        DropCarBoxNormalRate = data.GetFloat("DropCarBoxNormalRate");
        DropCarBoxRareRate = data.GetFloat("DropCarBoxRareRate");

        if (data.Get("RareGarageSlotGoldPrices") != null)
        {
            string[] strs = data.GetString("RareGarageSlotGoldPrices").Split('/');

            RareGarageSlotGoldPrices = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                RareGarageSlotGoldPrices[i] = v;
            }
        }

        NormalGarageSlotDiaPrice = data.GetInt("NormalGarageSlotDiaPrice");
        RareGarageSlotDiaPrice = data.GetInt("RareGarageSlotDiaPrice");
        TrackSlotPrice = data.GetInt("TrackSlotPrice");
        MaxTrackGoldEnchant = data.GetInt("MaxTrackGoldEnchant");
        MaxTrackTeamBadgeEnchant = data.GetInt("MaxTrackTeamBadgeEnchant");
        MaxCharacterEnchant = data.GetInt("MaxCharacterEnchant");

        if (data.Get("DroneGoldBuffTimes") != null)
        {
            string[] strs = data.GetString("DroneGoldBuffTimes").Split('/');

            DroneGoldBuffTimes = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                DroneGoldBuffTimes[i] = v;
            }
        }

        if (data.Get("DroneGoldBuffTimeRates") != null)
        {
            string[] strs = data.GetString("DroneGoldBuffTimeRates").Split('/');

            DroneGoldBuffTimeRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                DroneGoldBuffTimeRates[i] = v;
            }
        }

        if (data.Get("SponsorLowDropCarIds") != null)
        {
            string[] strs = data.GetString("SponsorLowDropCarIds").Split('/');

            SponsorLowDropCarIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                SponsorLowDropCarIds[i] = v;
            }
        }

        if (data.Get("SponsorLowDropCarRates") != null)
        {
            string[] strs = data.GetString("SponsorLowDropCarRates").Split('/');

            SponsorLowDropCarRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                SponsorLowDropCarRates[i] = v;
            }
        }

        if (data.Get("SponsorHighDropCarIds") != null)
        {
            string[] strs = data.GetString("SponsorHighDropCarIds").Split('/');

            SponsorHighDropCarIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                SponsorHighDropCarIds[i] = v;
            }
        }

        if (data.Get("SponsorHighDropCarRates") != null)
        {
            string[] strs = data.GetString("SponsorHighDropCarRates").Split('/');

            SponsorHighDropCarRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                SponsorHighDropCarRates[i] = v;
            }
        }

        if (data.Get("AttendanceRewardPoolIds") != null)
        {
            string[] strs = data.GetString("AttendanceRewardPoolIds").Split('/');

            AttendanceRewardPoolIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                AttendanceRewardPoolIds[i] = v;
            }
        }

        BaseCarPurchasePrice = data.GetInt("BaseCarPurchasePrice");
        QuickMergeButtonOpenLevel = data.GetInt("QuickMergeButtonOpenLevel");
        QuickMergeAdDelayTimeSec = data.GetInt("QuickMergeAdDelayTimeSec");

        if (data.Get("PurchaseCarPriceRanges") != null)
        {
            string[] strs = data.GetString("PurchaseCarPriceRanges").Split('/');

            PurchaseCarPriceRanges = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                PurchaseCarPriceRanges[i] = v;
            }
        }

        if (data.Get("PurchaseCarIncrementPrices") != null)
        {
            string[] strs = data.GetString("PurchaseCarIncrementPrices").Split('/');

            PurchaseCarIncrementPrices = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                PurchaseCarIncrementPrices[i] = v;
            }
        }

        TimeAttackTicketIntervalHour = data.GetFloat("TimeAttackTicketIntervalHour");
        TimeAttackTicketResetDayLimit = data.GetInt("TimeAttackTicketResetDayLimit");
        TimeAttackTicketResetPrice = data.GetInt("TimeAttackTicketResetPrice");

        if (data.Get("MergeRareRandomStatGrades") != null)
        {
            string[] strs = data.GetString("MergeRareRandomStatGrades").Split('/');

            MergeRareRandomStatGrades = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                MergeRareRandomStatGrades[i] = v;
            }
        }

        if (data.Get("MergeRareRandomStatGradeRates") != null)
        {
            string[] strs = data.GetString("MergeRareRandomStatGradeRates").Split('/');

            MergeRareRandomStatGradeRates = new float[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                float v = 0;
                float.TryParse(strs[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                MergeRareRandomStatGradeRates[i] = v;
            }
        }

        // The dictionary is emptied first because Dictionary.Add below throws on a key that
        // already exists, which a second InsertData call would otherwise hit.
        MergeStatGradeRates.Clear();
        // Each of the seven keys in m_mergeStatGradeRateStrs is tried; a key missing from the data
        // leaves a gap in the stage numbers.
        for (int i = 0; i < m_mergeStatGradeRateStrs.Length; i++)
        {
            if (data.Get(m_mergeStatGradeRateStrs[i]) != null)
            {
                string[] strs = data.GetString(m_mergeStatGradeRateStrs[i]).Split('/');

                float[] rets = new float[strs.Length];
                for (int j = 0; j < strs.Length; j++)
                {
                    float v = 0;
                    float.TryParse(strs[j], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
                    rets[j] = v;
                }

                // The stage key is the index plus one, so "MergeStatGrade_1" becomes stage 1 and
                // "MergeStatGrade_7" stage 7.
                MergeStatGradeRates.Add(i + 1, rets);
            }
        }

        PvpTicketIntervalHour = data.GetFloat("PvpTicketIntervalHour");

        if (data.Get("PvpMatchScores") != null)
        {
            string[] strs = data.GetString("PvpMatchScores").Split('/');

            PvpMatchScores = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                PvpMatchScores[i] = v;
            }
        }

        PvpWinningStreakRewardBadge = data.GetInt("PvpWinningStreakRewardBadge");
        PvpMaxWinningStreakRewardCount = data.GetInt("PvpMaxWinningStreakRewardCount");

        PvpRewardNightmareTeamBadgeWin = data.GetInt("PvpRewardNightmareTeamBadgeWin");
        PvpRewardNightmareTeamBadgeLose = data.GetInt("PvpRewardNightmareTeamBadgeLose");
    }

    /// <summary>
    /// 구매 가격 인상폭을 가져온다.
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int GetPurchaseCarIncrementPrice(int v)
    {
        int index = 0;
        bool isFound = false;
        // Finds the first threshold strictly greater than v and uses the bracket before it. With
        // ranges 0/10/20 and increments 5/10/15, v = 12 first fails at i = 2, so index 1 returns
        // 10.
        for (int i = 0; i < PurchaseCarPriceRanges.Length; i++)
        {
            if (v < PurchaseCarPriceRanges[i])
            {
                index = i - 1;
                isFound = true;
                break;
            }
        }

        if (isFound)
        {
            return PurchaseCarIncrementPrices[index];
        }

        // Reached when v is at or above every threshold, e.g. v = 25 in the example above, giving
        // no increment.
        return 0;
    }

    /// <summary>
    /// 합성희귀 아이디 리턴
    /// </summary>
    /// <returns></returns>
    public static int GetMergeRareCarID()
    {
        //0-1
        float v = UnityEngine.Random.value;

        // The first-merge flag is stored in PlayerPrefs and set to 1 before the roll, so the
        // first-merge table is used once per saved preferences.
        if (PlayerPrefs.GetInt(Config.SAVE_FIRST_CAR_MERGE_KEY, 0) != 1)
        {
            // The Firebase event is sent only when Config enables Firebase; the AnalyticsManager
            // event is gated separately by its own isValid check.
            if (Config.IsFirebaseEnabled)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("Lare_car", "percent", 1d);
            }
            if (AnalyticsManager.Instance.isValid("Lare_car"))
            {
                AnalyticsManager.Instance.Set(AnalyticsDateType.One, "Lare_car", null);
            }
            PlayerPrefs.SetInt(Config.SAVE_FIRST_CAR_MERGE_KEY, 1);

            //첫 합성 레어
            for (int i = 0; i < FirstMergeRareCarRates.Length; i++)
            {
                // Cumulative pick: with rates 0.5/0.3/0.2 and v = 0.65, 0.65 is not below 0.5, v
                // becomes 0.15, which is below 0.3, so id index 1 is returned.
                if (v < FirstMergeRareCarRates[i])
                {
                    return FirstMergeRareCarIds[i];
                }
                v -= FirstMergeRareCarRates[i];
            }
        }
        else
        {
            //합성희귀
            for (int i = 0; i < MergeRareCarRates.Length; i++)
            {
                // Same cumulative walk over the regular merge rates.
                if (v < MergeRareCarRates[i])
                {
                    return MergeRareCarIds[i];
                }
                v -= MergeRareCarRates[i];
            }
        }

        // Returned when v is not consumed by the rates, i.e. their sum is at most v, or when the
        // rate array is empty.
        return 0;
    }

    /// <summary>
    /// Rolls a stat grade from MergeRareRandomStatGrades with the same subtract-and-compare walk; 0
    /// when the rates do not cover the roll.
    /// </summary>
    public static int GetMergeRareRandomStatGrade()
    {
        float v = UnityEngine.Random.value;

        for (int i = 0; i < MergeRareRandomStatGradeRates.Length; i++)
        {
            if (v < MergeRareRandomStatGradeRates[i])
            {
                return MergeRareRandomStatGrades[i];
            }
            v -= MergeRareRandomStatGradeRates[i];
        }

        return 0;
    }

    /// <summary>
    /// The stage is the grade gap plus one and results start at the lower grade. For grades 3 and
    /// 5, stage 3 and minGrade 3; with stage 3 rates 0.6/0.3/0.1 and v = 0.7, the walk stops at i =
    /// 1 and returns 4.
    /// </summary>
    public static int GetMergeRareRandomStatGrade(int grade1, int grade2)
    {
        int stage = Mathf.Abs(grade1 - grade2) + 1;
        int minGrade = Mathf.Min(grade1, grade2);

        if (MergeStatGradeRates.ContainsKey(stage))
        {
            float v = UnityEngine.Random.value;

            float[] rates = MergeStatGradeRates[stage];

            for (int i = 0; i < rates.Length; i++)
            {
                if (v < rates[i])
                {
                    return minGrade + i;
                }
                v -= rates[i];
            }
        }

        // Also returned when the stage has no entry, such as a gap of 7 or more, since only stages
        // 1 to 7 can be loaded.
        return 0;
    }

    /// <summary>
    /// Config keys for the merge stat stages; the position in this array plus one becomes the stage
    /// key.
    /// </summary>
    private static string[] m_mergeStatGradeRateStrs = new string[] { "MergeStatGrade_1", "MergeStatGrade_2", "MergeStatGrade_3", "MergeStatGrade_4", "MergeStatGrade_5", "MergeStatGrade_6", "MergeStatGrade_7" };
    /// <summary>
    /// Filled by InsertData and read by the two-argument GetMergeRareRandomStatGrade.
    /// </summary>
    public static Dictionary<int, float[]> MergeStatGradeRates = new Dictionary<int, float[]>();
}
