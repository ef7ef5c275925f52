using UnityEngine;

/// <summary>
/// Quest row built from one JSON object; its fields are set only through Init and Update.
/// </summary>
public class QuestData : RHEntity
{
    public QuestData(JSONObject data = null) : base(null)
    {
        // data must not be null here: setDatas reads it without a check.
        Init(data);
    }

    /// <summary>
    /// 퀘스트 타입
    /// </summary>
    public QuestType QuestType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 퀘스트 보상풀 ID
    /// </summary>
    public int RewardPoolID
    {
        get;
        protected set;
    }

    /// <summary>
    /// 퀘스트 목표
    /// 진행도
    /// </summary>
    public int Goal
    {
        get;
        protected set;
    }

    /// <summary>
    /// 연관된 ID
    /// ex) 트랙 ID, 캐릭터 ID 등
    /// </summary>
    public int TargetID
    {
        get;
        protected set;
    }

    /// <summary>
    /// 다음 퀘스트 ID
    /// </summary>
    public int NextQuestID
    {
        get;
        protected set;
    }

    /// <summary>
    ///  퀘스트 클리어 여부
    /// </summary>
    public bool Pass
    {
        get;
        protected set;
    }

    /// <summary>
    /// 바로가기 기능 유무
    /// </summary>
    public bool ShortCut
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

    /// <summary>
    /// Init and Update both rewrite every field from data.
    /// </summary>
    private void setDatas(JSONObject data)
    {
        QuestType = Util.Parse<QuestType>(data.GetString("QuestType"));
        RewardPoolID = data.GetInt("RewardPoolID");
        Goal = data.GetInt("Goal");
        TargetID = data.GetInt("TargetID");
        NextQuestID = data.GetInt("NextQuestID");
        // Only the value 1 counts as true; 0 or 2 give false. ShortCut follows the same rule.
        Pass = data.GetInt("Pass") == 1;
        ShortCut = data.GetInt("ShortCut") == 1;
    }
}
