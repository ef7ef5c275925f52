/*
 * Fills the standby-mode description labels once in Start. Each label gets the
 * StandbyModeRewardRateUp buff's value times its data's ViewRate, formatted into a localized
 * string. Both labels show the same number, and without that buff both keep their authored text.
 */
using UnityEngine;

public class StandbyModePopup : PopupUI
{
    public UILabel m_goldRateLabel;
    public UILabel m_teamBadgeRateLabel;

    void Start()
    {
        Buff buffData = DH_Singleton<BuffManager>.Instance.GetBuff(SkillType.StandbyModeRewardRateUp);

        if(buffData)
        {
            if(m_goldRateLabel)
            {
                m_goldRateLabel.text = string.Format(LangPack.Get("StandbyModePopupDesc_5"), buffData.Value * buffData.Data.ViewRate);
            }

            if(m_teamBadgeRateLabel)
            {
                m_teamBadgeRateLabel.text = string.Format(LangPack.Get("StandbyModePopupDesc_7"), buffData.Value * buffData.Data.ViewRate);
            }
        }
    }
}
