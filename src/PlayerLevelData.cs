using Lorneren;

/// <summary>
/// One player level row: the experience value with its reward pool id and gold and cash reward
/// amounts.
/// </summary>
public class PlayerLevelData : RHEntity
{
    // 생성자
    public PlayerLevelData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    /// <summary>
    /// 경험치
    /// </summary>
    public int Exp { get; protected set; }
    /// <summary>
    /// 보상풀 아이디
    /// </summary>
    public int RewardPoolID { get; protected set; }
    /// <summary>
    /// 보상으로 주는 금화 양
    /// </summary>
    public int RewardGold { get; protected set; }
    /// <summary>
    /// 보상으로 주는 다이아 양
    /// </summary>
    public int RewardCash { get; protected set; }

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
        // Values are taken as the getters return them; nothing here checks their ranges or their
        // order across levels.
        Exp = data.GetInt("Exp");
        RewardPoolID = data.GetInt("RewardPoolID");
        RewardGold = data.GetInt("RewardGold");
        RewardCash = data.GetInt("RewardCash");
    }
}
