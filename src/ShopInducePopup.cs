/*
 * Shows a warning popup that points the player to the shop. ShopInducePopupData carries the
 * message text, and SetPopupInfo plays a warning sound, puts the text into the label and then
 * hands off to the base popup setup.
 */
using System;
using UnityEngine;

public class ShopInducePopupData : PopupData
{
    public string desc { get; protected set; }
    public ShopInducePopupData(string desc)
    {
        this.desc = desc;
    }
}

public class ShopInducePopup : PopupUI
{
    public UILabel m_descLabel;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "warning");
        // Null or any other data type leaves the label with its authored text.
        ShopInducePopupData shopInducePopupData = popupData as ShopInducePopupData;

        if(shopInducePopupData
            && m_descLabel)
        {
            m_descLabel.text = shopInducePopupData.desc;
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
}
