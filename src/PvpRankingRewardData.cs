/*
 * A PvP ranking reward row: a reward pool id plus two slash-separated lists parsed into rank
 * numbers and rank operators. Init and Update both route through setDatas.
 */
using UnityEngine;
using Lorneren;

public class PvpRankingRewardData : RHEntity
{
    // 생성자
    public PvpRankingRewardData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    /// <summary>
    /// 보상풀 아이디
    /// </summary>
    public int RewardPoolID { get; protected set; }
    public int[] Ranks { get; protected set; }
    public RankOperator[] RankOperators { get; protected set; }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(JSONObject data)
    {
        base.Init(data);
        setDatas(data);
    }
    /// <summary>
    /// 갱신
    /// </summary>
    public override void Update(JSONObject data)
    {
        base.Update(data);
        setDatas(data);
    }

    /// <summary>
    /// 데이터 설정
    /// </summary>
    /// <param name="data"></param>
    private void setDatas(JSONObject data)
    {
        RewardPoolID = data.GetInt("RewardPoolID");

        // Each list is replaced only when its key exists; otherwise the previous array stays, null
        // on a new object. The two lists are parsed independently, so nothing here makes their
        // lengths match.
        if (data.Get("Ranks") != null)
        {
            string[] strs = data.GetString("Ranks").Split('/');

            Ranks = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                // A token that does not parse is stored as 0.
                Ranks[i] = v;
            }
        }

        if (data.Get("RankOperators") != null)
        {
            string[] strs = data.GetString("RankOperators").Split('/');

            RankOperators = new RankOperator[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                // Each token is converted to a RankOperator value by Util.Parse.
                RankOperators[i] = Util.Parse<RankOperator>(strs[i]);
            }
        }
    }
}
