/*
 * A FAQ row carrying one flag, set through setDatas from both Init and Update.
 */
using UnityEngine;
using Lorneren;

public class FaqData : RHEntity
{
    // 생성자
    public FaqData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    public bool ViewBuffObject { get; protected set; }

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

    private void setDatas(JSONObject data)
    {
        // True only when the stored value is exactly 1; 0, 2 or any other value gives false.
        ViewBuffObject = 1 == data.GetInt("ViewBuffObject");
    }
}
