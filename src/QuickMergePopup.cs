/*
 * Offers quick-merge time for either a rewarded video or 10 diamonds. Refresh checks the ad
 * cooldown. While the cooldown runs, the button is disabled and the timer counts toward the stored
 * time. When the timer finishes it calls Refresh again, which enables the button once the ad is
 * valid. Watching an ad starts a new cooldown of ConfigTable.QuickMergeAdDelayTimeSec.
 */
using UnityEngine;

public class QuickMergePopup : PopupUI
{
    public TimerUI m_timerUI;
    public dhUIButton m_button;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        if (m_timerUI)
        {
            // Registered before the first Refresh, so a countdown started there already reports
            // back when it ends.
            m_timerUI.setFinishedCallback(() => 
            {
                Refresh();
            });
        }


        Refresh();

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public override void Refresh()
    {
        base.Refresh();

        bool valid = DH_Singleton<AdvertisementStorageManager>.Instance.ValidAD(Config.AD_STORAGE_QUICK_MERGE_ID);

        if(m_timerUI)
        {
            // Stops and resets the timer on every refresh, so each refresh starts the countdown
            // from a clean state.
            m_timerUI.stopTimer();
            m_timerUI.Reset();
            if(!valid)
            {
                m_timerUI.startTimer(DH_Singleton<AdvertisementStorageManager>.Instance.GetDateTime(Config.AD_STORAGE_QUICK_MERGE_ID));
            }
        }

        if(m_button)
        {
            m_button.Enabled = valid;
        }
    }

    public void onClickAD()
    {
        UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(3, (bool success) => {
            if (success)
            {
                // Grants the time first, then stores the cooldown, updates the game HUD, closes,
                // and counts one watched ad.
                DH_Singleton<MRUser>.Instance.PurchaseQuickMergeTime();
                DH_Singleton<AdvertisementStorageManager>.Instance.WatchAd(Config.AD_STORAGE_QUICK_MERGE_ID, ConfigTable.QuickMergeAdDelayTimeSec);

                UI_Singleton<GameUI>.Instance.UpdageQuickMerge();
                HideUI();

                DH_Singleton<RecordManager>.Instance.Add(RecordType.WatchAD, 1);
            }
        });
    }

    public void onClickPay()
    {
        // If spending 10 diamonds fails, the player is led toward the cash shop instead.
        if (Wealth.Instance.UseDiamond(10))
        {
            DH_Singleton<MRUser>.Instance.PurchaseQuickMergeTime();
            UI_Singleton<GameUI>.Instance.UpdageQuickMerge();

            if (DH_Singleton<AnalyticsManager>.Instance.isValid("cash_quickmerge"))
            {
                DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.DailyCount, "cash_quickmerge", null);
            }

            HideUI();
        }
        else
        {
            ShopInducePopupData popupData = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash"));
            // Confirming the prompt opens the shop on its cash tab, and this popup refreshes from
            // the shop's callback.
            PopupUI.ShowPopup(PopupType.ShopInducePopup, popupData, () =>
            {
                ShopPopupData popupdata = new ShopPopupData(ShopTabMenu.Cash);
                MRUtil.ShowShopPopup(popupdata, () =>
                {
                    Refresh();
                });
            }
            );
        }
    }
}
