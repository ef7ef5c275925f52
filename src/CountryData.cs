using Lorneren;

/// <summary>
/// One country row; every field below comes from the JSON key of the same name.
/// </summary>
public class CountryData : RHEntity
{
    // 생성자
    public CountryData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    /// <summary>
    /// 대륙 코드 
    /// </summary>
    public ContinentCode ContinentCode { get; protected set; }
    /// <summary>
    /// 2글자 국가 코드
    /// </summary>
    public string TwoCountryCode { get; protected set; }
    /// <summary>
    /// 3글자 국가 코드
    /// </summary>
    public string ThreeCountryCode { get; protected set; }
    /// <summary>
    /// 극가 숫자 코드    
    /// </summary>
    public int CountryNum { get; protected set; }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(JSONObject data)
    {
        // The base entity is set up before this type's fields, and Update keeps the same order so
        // a refresh rewrites every country field.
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
        ContinentCode = Util.Parse<ContinentCode>(data.GetString("ContinentCode"));
        TwoCountryCode = data.GetString("TwoCountryCode");
        ThreeCountryCode = data.GetString("ThreeCountryCode");
        CountryNum = data.GetInt("CountryNum");
    }
}
