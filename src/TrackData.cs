using UnityEngine;

/// <summary>
/// Track row built from one JSON object. The constructor hands the base null, then Init fills the
/// base and own fields from data.
/// </summary>
public class TrackData : RHEntity
{
    public TrackData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 트랙 저항 아이콘
    /// </summary>
    public string TrackResistanceIconName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 이미지 파일명
    /// </summary>
    public string ImageFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 ID
    /// </summary>
    public int TeamID
    {
        // TrackTable.GetDataWithTeamID looks tracks up by this value and returns only the first
        // match.
        get;
        protected set;
    }

    /// <summary>
    /// 재화 업그레이드 타입
    /// </summary>
    public WealthType UpgradeWealthType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 최대 정제가능 골드(원)
    /// </summary>
    public int MaxGainGold
    {
        get;
        protected set;
    }
    
    /// <summary>
    /// 최대 획득가능 배지
    /// </summary>
    public int MaxGainTeamBadge
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 정제 골드(원)
    /// </summary>
    public int BaseGainGold
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 획득 팀 뱃지 수
    /// </summary>
    public int BaseGainTeamBadge
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 팀 뱃지 획득 수
    /// </summary>
    public float BaseGainTeamBadgeRate
    {
        get;
        protected set;
    }

    /// <summary>
    /// 정제량 증강 레벨 당 증가
    /// </summary>
    public float EnchantGoldLevel
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 뱃지 획득량 증가량 증강 레벨 당 증가
    /// </summary>
    public float EnchantTeamBadgeLevel
    {
        get;
        protected set;
    }

    /// <summary>
    /// 골드 기본 증강 가격
    /// </summary>
    public int EnchantGoldBasePrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 골드 증강 당 증가
    /// </summary>
    public int EnchantGoldIncrementPrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 뱃지 기본 증강 가격
    /// </summary>
    public int EnchantBadgeBasePrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 팀 뱃지 증강 당 증가
    /// </summary>
    public int EnchantBadgeIncrementPrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 슬롯 확장 비용
    /// </summary>
    public int SlotPrice
    {
        get;
        protected set;
    }

    /// <summary>
    /// 해금시킬 트랙의 레벨
    /// 41 = TOP HIGH
    /// </summary>
    public int UnlockLevel
    {
        get;
        protected set;
    }

    /// <summary>
    /// TrackBuff
    /// </summary>
    public TrackBuffType TrackBuffType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 특성
    /// </summary>
    public Elemental Elemental
    {
        get;
        protected set;
    }

    /// <summary>
    /// 특성 배율 증가
    /// </summary>
    public float ElementalResistance
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 슬롯 개수
    /// </summary>
    public int BaseSlotCount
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
    /// data must not be null; there is no check here. Every property is overwritten on each Init
    /// and Update, so an update replaces the whole row, not just the keys that changed.
    /// </summary>
    private void setDatas(JSONObject data)
    {
        TrackResistanceIconName = data.GetString("TrackResistanceIconName");
        ImageFileName = data.GetString("ImageFileName");
        TeamID = data.GetInt("TeamID");
        UpgradeWealthType = Util.Parse<WealthType>(data.GetString("UpgradeWealthType"));
        MaxGainGold = data.GetInt("MaxGainGold");
        MaxGainTeamBadge = data.GetInt("MaxGainTeamBadge");
        BaseGainGold = data.GetInt("BaseGainGold");
        BaseGainTeamBadge = data.GetInt("BaseGainTeamBadge");
        BaseGainTeamBadgeRate = data.GetFloat("BaseGainTeamBadgeRate");
        EnchantGoldLevel = data.GetFloat("EnchantGoldLevel");
        EnchantTeamBadgeLevel = data.GetFloat("EnchantTeamBadgeLevel");
        EnchantGoldBasePrice = data.GetInt("EnchantGoldBasePrice");
        EnchantGoldIncrementPrice = data.GetInt("EnchantGoldIncrementPrice");
        EnchantBadgeBasePrice = data.GetInt("EnchantBadgeBasePrice");
        EnchantBadgeIncrementPrice = data.GetInt("EnchantBadgeIncrementPrice");
        SlotPrice = data.GetInt("SlotPrice");
        UnlockLevel = data.GetInt("UnlockLevel");
        TrackBuffType = Util.Parse<TrackBuffType>(data.GetString("TrackBuffType"));
        Elemental = Util.Parse<Elemental>(data.GetString("Elemental"));
        ElementalResistance = data.GetFloat("ElementalResistance");
        BaseSlotCount = data.GetInt("BaseSlotCount");
    }
}
