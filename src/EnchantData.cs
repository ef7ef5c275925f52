using Lorneren;

/// <summary>
/// Enchant row with per-step increases, totals and prices for characters, tracks and buffs, each
/// read from the JSON key named after the property.
/// </summary>
public class EnchantData : RHEntity
{
    // 생성자
    public EnchantData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    /// <summary>
    /// 캐릭터 증가 속도
    /// </summary>
    public float CharacterIncreaseSpeed { get; protected set; }
    /// <summary>
    /// 캐릭터 증가 코너링
    /// </summary>
    public float CharacterIncreaseCornering { get; protected set; }
    /// <summary>
    /// 캐릭터 증가 변속
    /// </summary>
    public float CharacterIncreaseGear { get; protected set; }
    /// <summary>
    /// 캐릭터 증가 골드보정     
    /// </summary>
    public float CharacterIncreaseGold { get; protected set; }

    /// <summary>
    /// The Total values come from their own keys and are not summed from the per-step increases
    /// here, so the two sets agree only if the data does.
    /// </summary>
    public float TotalCharacterIncreaseSpeed { get; protected set; }
    public float TotalCharacterIncreaseCornering { get; protected set; }
    public float TotalCharacterIncreaseGear { get; protected set; }
    public float TotalCharacterIncreaseGold { get; protected set; }

    /// <summary>
    /// 캐릭터 강화 골드 가격
    /// </summary>
    public long CharacterEnchantGoldPrice { get; protected set; }
    /// <summary>
    /// 캐릭터 강화 뱃지 가격
    /// </summary>
    public long CharacterEnchantTeamBadgePrice { get; protected set; }

    /// <summary>
    /// 트랙 증가 골드 보상
    /// </summary>
    public int TrackIncreaseGold { get; protected set; }
    /// <summary>
    /// 트랙 증가 뱃지 보상
    /// </summary>
    public int TrackIncreaseTeamBadge { get; protected set; }    
    /// <summary>
    /// 트랙 강화 골드 가격
    /// </summary>
    public int TrackEnchantGoldPrice { get; protected set; }
    /// <summary>
    /// 트랙 강화 뱃지 가격
    /// </summary>
    public int TrackEnchantTeamBadgePrice { get; protected set; }

    /// <summary>
    /// 팀뱃지 부스터 증가 퍼센트
    /// </summary>
    public float TeamBuffEnchantIncrease { get; protected set; }
    public float TotalTeamBuffEnchantIncrease { get; protected set; }
    /// <summary>
    /// 골드 부스터 증가 퍼센트
    /// </summary>
    public float OtherBuffEnchantIncrease { get; protected set; }
    /// <summary>
    /// 주행드론 충전 증가 시간(초)
    /// </summary>
    public int BatteryBuffEnchantIncrease { get; protected set; }

    public float TotalOtherBuffEnchantIncrease { get; protected set; }
    public int TotalBatteryBuffEnchantIncrease { get; protected set; }
    
    /// <summary>
    /// 배틀드론 버프 강화 금화 가격
    /// </summary>
    public int OtherBuffEnchantPrice { get; protected set; }
    /// <summary>
    /// 배틀드론 버프 강화 다이아 가격
    /// </summary>
    public int PartsBuffEnchantDiaPrice { get; protected set; }


    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(JSONObject data)
    {
        // Base entity first, then the fields below; Update repeats this order so every field is
        // rewritten on refresh.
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
        // Each getter result is stored as it is, with no range or default checks here.
        CharacterIncreaseSpeed = data.GetFloat("CharacterIncreaseSpeed");
        CharacterIncreaseCornering = data.GetFloat("CharacterIncreaseCornering");
        CharacterIncreaseGear = data.GetFloat("CharacterIncreaseGear");
        CharacterIncreaseGold = data.GetFloat("CharacterIncreaseGold");

        TotalCharacterIncreaseSpeed = data.GetFloat("TotalCharacterIncreaseSpeed");
        TotalCharacterIncreaseCornering = data.GetFloat("TotalCharacterIncreaseCornering");
        TotalCharacterIncreaseGear = data.GetFloat("TotalCharacterIncreaseGear");
        TotalCharacterIncreaseGold = data.GetFloat("TotalCharacterIncreaseGold");

        // Character prices are read as long while track and buff prices are int; keep the getter
        // matching the property type when adding a field.
        CharacterEnchantGoldPrice = data.GetLong("CharacterEnchantGoldPrice");
        CharacterEnchantTeamBadgePrice = data.GetLong("CharacterEnchantTeamBadgePrice");

        TrackIncreaseGold = data.GetInt("TrackIncreaseGold");
        TrackIncreaseTeamBadge = data.GetInt("TrackIncreaseTeamBadge");
        TrackEnchantGoldPrice = data.GetInt("TrackEnchantGoldPrice");
        TrackEnchantTeamBadgePrice = data.GetInt("TrackEnchantTeamBadgePrice");
        
        TeamBuffEnchantIncrease = data.GetFloat("TeamBuffEnchantIncrease");
        TotalTeamBuffEnchantIncrease = data.GetFloat("TotalTeamBuffEnchantIncrease");
        OtherBuffEnchantIncrease = data.GetFloat("OtherBuffEnchantIncrease");
        // The battery increase and its total are whole seconds held as int, unlike the float
        // percentage buffs.
        BatteryBuffEnchantIncrease = data.GetInt("BatteryBuffEnchantIncrease");
        TotalOtherBuffEnchantIncrease = data.GetFloat("TotalOtherBuffEnchantIncrease");
        TotalBatteryBuffEnchantIncrease = data.GetInt("TotalBatteryBuffEnchantIncrease");

        OtherBuffEnchantPrice = data.GetInt("OtherBuffEnchantPrice");
        PartsBuffEnchantDiaPrice = data.GetInt("PartsBuffEnchantDiaPrice");
    }
}
