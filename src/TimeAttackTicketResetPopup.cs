/*
 * Shows how many time-attack ticket resets remain today and lets the player buy one. Refresh
 * builds the description and the price button from ConfigTable limits and the Wealth reset
 * counter, and disables the button once the daily limit is reached. onClick checks the same limit
 * again, attempts the reset through Wealth, and on success logs analytics, resets the time-attack
 * league and closes as OK. If the reset fails, it offers the cash shop and refreshes when the shop
 * closes.
 */
using Firebase.Analytics;
using UnityEngine;

public class TimeAttackTicketResetPopup : PopupUI
{
    #region MemberVariable
    public UILabel m_descLabel = null;
    public dhUIButton m_button = null;
    #endregion

    #region UnityMethod
    void Start()
    {        
        this.Refresh();                
    }
    #endregion

    #region Method
    public override void Refresh()
    {
        base.Refresh();

        if (m_descLabel)
        {
            // The format receives the day limit twice, with the used count between them, so the
            // localized text can show both the cap and the usage.
            m_descLabel.text = string.Format(LangPack.Get("TimeAttackTicketResetPopupDesc_2"), ConfigTable.TimeAttackTicketResetDayLimit,
                                                                                               Wealth.Instance.TicketResetCount,
                                                                                               ConfigTable.TimeAttackTicketResetDayLimit);
        }

        if (m_button)
        {
            m_button.SetValue(string.Format("{0}", ConfigTable.TimeAttackTicketResetPrice));
            // Example: with a limit of 3, a count of 2 keeps the button enabled, and a count of 3
            // disables it.
            m_button.Enabled = Wealth.Instance.TicketResetCount < ConfigTable.TimeAttackTicketResetDayLimit;
        }
    }
    #endregion

    #region CallBackMethod
    public void onClick()
    {        
        // The limit is checked again here rather than relying on the button state alone, so clicks
        // made while the button's Enabled state is stale do nothing at the cap.
        if (Wealth.Instance.TicketResetCount < ConfigTable.TimeAttackTicketResetDayLimit)
        {
            // Analytics, the league reset and closing all happen only when Wealth reports a
            // successful reset.
            if (Wealth.Instance.ResetTimeAttackTicket())
            {                
                if (Config.IsFirebaseEnabled)
                    FirebaseAnalytics.LogEvent("timeattack_reset", "percent", 1.0);

                if (DH_Singleton<AnalyticsManager>.Instance.isValid("cash_timeattack_reset"))
                    DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.DailyCount, "cash_timeattack_reset");

                DH_Singleton<TimeAttackLeagueManager>.Instance.Reset();

                this.OnClickOK();
            }
            else
            {
                // A failed reset sends the player toward the cash tab. Refresh runs after the shop
                // closes so the button reflects any new balance.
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
            }
        }        
    }
    #endregion    
}
