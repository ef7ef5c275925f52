using UnityEngine;

/// <summary>
/// Team row. setDatas reads data without a null check, so data must be present.
/// </summary>
public class TeamData : RHEntity
{
    public TeamData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 아이콘 파일명
    /// </summary>
    public string IconFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 아이콘 큰버전 파일명
    /// </summary>
    public string IconFileNameLarge
    {
        get;
        protected set;
    }

    /// <summary>
    /// 뱃지 아이콘 파일명
    /// </summary>
    public string BadgeIconFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 버프 아이콘 파일명
    /// </summary>
    public string BuffIconFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 텍스트 색깔
    /// </summary>
    public string Color
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 사칙 버프
    /// </summary>
    public SkillType SkillType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 팀 버프 수치
    /// </summary>
    public float BaseTeamBuffValue
    {
        get;
        protected set;
    }

    /// <summary>
    /// 추가 팀 버프 수치
    /// </summary>
    public float AdditionalTeamBuffValue
    {
        get;
        protected set;
    }

    /// <summary>
    /// 증강 레벨 당 증가
    /// </summary>
    public float EnchantIncrementLevel
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 증강 비용
    /// </summary>
    public int BaseEnchantPrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 증강당 증가
    /// </summary>
    public int IncrementEnchantPrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀에 속해있는 캐릭터 ID들
    /// </summary>
    public int[] TeamCharacterIDs
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 선택시 재생되는 사운드
    /// </summary>
    public string Sound
    {
        get;
        protected set;
    }

    public bool isUpgrade { get; protected set; }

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
        IconFileName = data.GetString("IconFileName");
        IconFileNameLarge = data.GetString("IconFileNameLarge");
        BadgeIconFileName = data.GetString("BadgeIconFileName");
        BuffIconFileName = data.GetString("BuffIconFileName");
        Color = data.GetString("Color");
        SkillType = Util.Parse<SkillType>(data.GetString("SkillType"));
        BaseTeamBuffValue = data.GetFloat("BaseTeamBuffValue");
        AdditionalTeamBuffValue = data.GetFloat("AdditionalTeamBuffValue");
        EnchantIncrementLevel = data.GetFloat("EnchantIncrementLevel");
        BaseEnchantPrice = data.GetInt("BaseEnchantPrice");
        IncrementEnchantPrice = data.GetInt("IncrementEnchantPrice");

        // 캐릭터
        if (data.Get("TeamCharacterIDs") != null)
        {
            // Split on '/': "3/7/12" gives [3, 7, 12]. Unparsable pieces become 0, so "3//x" gives
            // [3, 0, 0].
            string[] ids = data.GetString("TeamCharacterIDs").Split('/');
            TeamCharacterIDs = new int[ids.Length];

            for (int i = 0; i < ids.Length; ++i)
            {
                int id = 0;
                int.TryParse(ids[i], out id);
                TeamCharacterIDs[i] = id;
            }
        }
        Sound = data.GetString("Sound");

        // Only 1 marks a team as upgradable; GetUpgradeDatas filters on this flag.
        isUpgrade = 1 == data.GetInt("isUpgrade");
    }
}
