using UnityEngine;

/// <summary>
/// Skill row. Unlike the other rows here, setDatas tolerates null, so new SkillData() yields
/// default values.
/// </summary>
public class SkillData : RHEntity {
    public SkillData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 캐릭터 아이콘
    /// </summary>
    public string EffectCharacterIconFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 이펙트 프레임 배경
    /// </summary>
    public string EffectFrameBGFileName
    {
        get;
        protected set;
    }

    /// <summary>
    /// 이펙트 프레임 장식 1
    /// </summary>
    public string EffectFrameDecoFileName1
    {
        get;
        protected set;
    }

    /// <summary>
    /// 이펙트 프레임 장식 2
    /// </summary>
    public string EffectFrameDecoFileName2
    {
        get;
        protected set;
    }

    /// <summary>
    /// 캐릭터 이펙트 등장 연출 속도
    /// </summary>
    public float ViewAnimationRate
    {
        get;
        protected set;
    }

    /// <summary>
    /// 스킬 타입
    /// </summary>
    public SkillType SkillType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 스킬 기본 발동 수치 (%, 수치)
    /// </summary>
    public float SkillBaseTriggerRate
    {
        get;
        protected set;
    }

    /// <summary>
    /// 스킬 기본 증감 수치 (%, 수치)
    /// </summary>
    public float SkillBaseIncreaseValue
    {
        get;
        protected set;
    }

    /// <summary>
    /// 기본 스킬 지속횟수
    /// </summary>
    public int SkillBaseSkillCount
    {
        get;
        protected set;
    }

    /// <summary>
    /// 스킬에 쓰여지는 스텟(지식, 지혜, 용기) 표현 타입
    /// </summary>
    public SkillDescType SkillDescType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 스킬 설명
    /// </summary>
    public string Descript
    {
        // The text key is "Desc_" plus the SkillType name. Rates are scaled by 100, e.g. 0.15
        // shows as 15. Any other SkillDescType gives an empty string.
        get
        {
            switch (SkillDescType)
            {
                // 발동 포맷 {0} %
                case SkillDescType.Trigger:
                    return string.Format(LangPack.Get(string.Format("Desc_{0}", SkillType)), (SkillBaseTriggerRate * 100));
                // 증감 포맷 {0} %
                case SkillDescType.Increase:
                    return string.Format(LangPack.Get(string.Format("Desc_{0}", SkillType)), (SkillBaseIncreaseValue * 100));
                // 발동+증감 포맷
                // 변신구슬, {0}% 확률로 {1}% 행운 증가,
                // 변신 구슬은 스킬 발동 스탯 증가 한계가 고정 300%
                case SkillDescType.TriggerIncrease:
                    // TransformationBall always shows 300 as its second value, whatever
                    // SkillBaseIncreaseValue holds.
                    if (SkillType == SkillType.TransformationBall)
                    {
                        return string.Format(LangPack.Get(string.Format("Desc_{0}", SkillType)), (SkillBaseTriggerRate * 100), 300);
                    }
                    return string.Format(LangPack.Get(string.Format("Desc_{0}", SkillType)), (SkillBaseTriggerRate * 100), (SkillBaseIncreaseValue * 100));
            }
            return string.Empty;
        }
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

    private void setDatas(JSONObject data)
    {
        // With null data every field keeps its current value, so Update(null) changes nothing in
        // this class.
        if (data != null)
        {
            EffectCharacterIconFileName = data.GetString("EffectCharacterIconFileName");
            EffectFrameBGFileName = data.GetString("EffectFrameBGFileName");
            EffectFrameDecoFileName1 = data.GetString("EffectFrameDecoFileName1");
            EffectFrameDecoFileName2 = data.GetString("EffectFrameDecoFileName2");
            ViewAnimationRate = data.GetFloat("ViewAnimationRate");
            SkillType = Util.Parse<SkillType>(data.GetString("SkillType"));
            SkillBaseTriggerRate = data.GetFloat("SkillBaseTriggerRate");
            SkillBaseIncreaseValue = data.GetFloat("SkillBaseIncreaseValue");
            SkillBaseSkillCount = data.GetInt("SkillBaseSkillCount");
            SkillDescType = Util.Parse<SkillDescType>(data.GetString("SkillDescType"));
        }
    }
}
