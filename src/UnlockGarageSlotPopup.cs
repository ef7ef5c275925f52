/*
 * Sells one garage slot. The data object carries the garage type, a team id and a callback to run
 * after payment. SetPopupInfo picks the team's spine animation and a price by garage type, and
 * shows the price with a currency icon based on m_wealthType. onClickBuy spends that currency; on
 * success it hides the popup and invokes the caller's callback, and on failure it offers the shop
 * and keeps the popup open.
 */
using System;
using UnityEngine;

public class UnlockGarageSlotPopupData : PopupData
{
    /// <summary>
    /// Runs only after a successful payment, after the popup has hidden.
    /// </summary>
    public System.Action OnClick = null;    

    public UnlockGarageSlotPopupData(System.Action onClick, GarageType type, int teamID)
    {
        this.OnClick = onClick;
        this.GarageType = type;
        this.TeamID = teamID;
    }

    public GarageType GarageType { get; protected set; }
    public int TeamID { get; protected set; }
}

public class UnlockGarageSlotPopup : PopupUI
{
    #region MemberVariable
    public Spine.Unity.SkeletonAnimation m_iconSpine = null;
    public dhUIButton m_buyButton = null;
    

    private UnlockGarageSlotPopupData m_popupData = null;
    /// <summary>
    /// Price chosen in SetPopupInfo from the garage type and reused by onClickBuy.
    /// </summary>
    private int m_price = 0;
    /// <summary>
    /// Currency used for both the button icon and the payment; it starts as Dia.
    /// </summary>
    private WealthType m_wealthType = WealthType.Dia;
    #endregion

    #region OverrideMethod
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "popup_open");

        var data = popupData as UnlockGarageSlotPopupData;
        // Stored even when the cast yields null, so onClickBuy checks it before invoking the
        // callback.
        this.m_popupData = data;                
        if (data)
        {
            var teamData = TeamTable.GetData(data.TeamID);
            if (this.m_iconSpine)
            {
                this.m_iconSpine.Initialize(true);
                // The animation name is the team's English name in lower case. When no team is
                // found, "normal" is used.
                this.m_iconSpine.state.SetAnimation(0, teamData ? teamData.name_eng.ToLower() : "normal", true);
            }
            if (this.m_buyButton)
            {
                // Normal garages use NormalGarageSlotDiaPrice; every other type uses
                // RareGarageSlotDiaPrice.
                if (data.GarageType == GarageType.Normal)
                {
                    this.m_price = ConfigTable.NormalGarageSlotDiaPrice;
                }
                else
                {
                    this.m_price = ConfigTable.RareGarageSlotDiaPrice;
                }

                this.m_buyButton.SetValue(string.Format("{0}", this.m_price));
                // Gold shows icon_gold; any other currency shows icon_bill.
                this.m_buyButton.SetIconSpriteName((this.m_wealthType == WealthType.Gold) ? "icon_gold" : "icon_bill");
            }                 
        }
        
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
    #endregion

    #region CallBackMethod
    public void onClickBuy()
    {
        switch (this.m_wealthType)
        {
            case WealthType.Gold:
                if (Wealth.Instance.UseGold(this.m_price) == false)
                {
                    ShopInducePopupData shopInducePopupData = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescGold"));
                    ShowPopup(PopupType.ShopInducePopup, shopInducePopupData,
                              okAction: () =>
                              {
                                  ShopPopupData shopPopupData = new ShopPopupData(ShopTabMenu.Other);
                                  MRUtil.ShowShopPopup(shopPopupData, () =>
                                  {
                                      this.Refresh();
                                  });
                              });

                    // Returning here skips HideUI and the callback, so the popup stays open after
                    // a failed payment.
                    return;
                }
                break;
            case WealthType.Dia:
                if (Wealth.Instance.UseDiamond(this.m_price) == false)
                {
                    ShopInducePopupData shopInducePopupData = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash"));
                    ShowPopup(PopupType.ShopInducePopup, shopInducePopupData,
                              okAction: () =>
                              {
                                  ShopPopupData shopPopupData = new ShopPopupData(ShopTabMenu.Cash);
                                  MRUtil.ShowShopPopup(shopPopupData, () =>
                                  {
                                      this.Refresh();
                                  });
                              });

                    return;
                }
                break;
            // Currencies other than Gold and Dia do nothing.
            default:
                return;
        }

        this.HideUI();
        if (this.m_popupData && this.m_popupData.OnClick != null)
        {
            this.m_popupData.OnClick();
        }
    }
    #endregion
}
