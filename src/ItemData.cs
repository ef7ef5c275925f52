using Lorneren;

/// <summary>
/// Item row holding an icon file name and a reward pool id, read from the JSON keys of the same
/// names.
/// </summary>
public class ItemData : RHEntity
{
    // 생성자
    public ItemData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    /// <summary>
    /// 아이템 아이콘 파일이름
    /// </summary>
    public string IconFileName { get; protected set; }
    /// <summary>
    /// 보상풀 아이디
    /// </summary>
    public int RewardPoolID { get; protected set; }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(JSONObject data)
    {
        // Base entity before the item fields, here and in Update.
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
        IconFileName = data.GetString("IconFileName");
        RewardPoolID = data.GetInt("RewardPoolID");
    }
}
