/// <summary>
/// Generic warning popup. WarningPopupData carries a description and a button caption, both
/// read-only from outside. SetPopupInfo copies both into their labels, skipping any label left
/// unassigned, then runs the base setup. Data of another type leaves both labels unchanged.
/// </summary>
public class WarningPopupData : PopupData
{
    public WarningPopupData(string desc, string buttonText)
    {
        this.desc = desc;
        this.buttonText = buttonText;
    }

    public string desc
    {
        get; protected set;
    }

    public string buttonText
    {
        get; protected set;
    }
}

public class WarningPopup : PopupUI
{
    #region MemberVariable
    public UILabel m_descLabel = null;
    public UILabel m_buttonLabel = null;
    #endregion

    #region OverrideMethod
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        var data = popupData as WarningPopupData;
        if (data)
        {
            if (this.m_descLabel)
            {
                this.m_descLabel.text = data.desc;
            }
            if (this.m_buttonLabel)
            {
                this.m_buttonLabel.text = data.buttonText;
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
    #endregion
}
