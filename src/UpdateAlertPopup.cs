/*
 * Tells the player a new version exists and sends them to the platform store. SetPopupInfo inserts
 * the version string into the localized description. The button plays a click sound and opens the
 * store page for iOS or Android; on other platforms nothing opens, and the popup stays open either
 * way.
 */
using System;
using UnityEngine;

public class UpdateAlertPopupData : PopupData
{
    public string version = null;

    public UpdateAlertPopupData(string version) { this.version = version; }
}

public class UpdateAlertPopup : PopupUI
{
    public UILabel m_descLabel = null;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        var data = popupData as UpdateAlertPopupData;
        // Without matching data or a label, the description keeps its prefab text.
        if (data && this.m_descLabel)
        {
            this.m_descLabel.text = string.Format(LangPack.Get("UpdateAlertPopup_desc_1"), data.version);
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    /// <summary>
    /// Only iPhone and Android players open a store page; other runtimes return without action.
    /// </summary>
    public void GoStore()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var url = "https://itunes.apple.com/app/idYOUR_APP_ID";//iOS
            Application.OpenURL(url);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            var url = "market://details?id=YOUR_PACKAGE_NAME";//android
            Application.OpenURL(url);
        }
    }

    #region CallBackMethod
    public void onClick()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

        this.GoStore();
    }
    #endregion
}
