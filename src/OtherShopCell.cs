/*
 * Drives one shop entry that is paid with gold, diamonds or cash, or by watching a rewarded video
 * ad. Show fills the description for ad entries and calls Refresh, which sets the button's look
 * and, for ad entries, checks whether the ad is available, restarting a countdown when it is not.
 * The timer's finish callback is set once in Start and calls Refresh again, so the button
 * re-enables itself when the cooldown ends. onClick plays the ad and grants the reward, opens a
 * purchase popup, or spends currency. When currency is short it opens an induce popup that leads
 * to the shop and refreshes the cell when the shop closes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.DesignPatterns;
using Firebase;
using Firebase.Analytics;


public class OtherShopCell : ShopCell
{
    /// <summary>
    /// Optional countdown shown while an ad entry is on cooldown; every use is guarded by a null
    /// check.
    /// </summary>
    public TimerUI m_timerUI;

    // Use this for initialization
    void Start()
    {
        if (m_timerUI)
        {
            m_timerUI.setTextType(TimerUI.TextType.MMSS);
            // Registered once; on expiry Refresh checks ValidAD again, which either re-enables the
            // button or restarts the timer.
            m_timerUI.setFinishedCallback(delegate {
                Refresh();
            });
        }
    }

    public override void Show(ShopData data)
    {
        base.Show(data);

        // Only ad entries get a computed description, and only when the first reward type is Gold
        // or TeamBadge; other entries keep the label as base.Show left it.
        if (data && m_data.priceType == PriceType.AD && m_descLabel)
        {
            if (data.RewardPoolData.RewardTypes [0] == RewardType.Gold)
            {
                // The gold amount is ten times the current car purchase price, e.g. a price of
                // 1500 shows 15000; onClick grants the same amount.
                m_descLabel.text = String.Format(LangPack.Get("ShopAdGoldDesc"), RecordManager.Instance.CarPurchasePrice * 10);
            }
            else if (data.RewardPoolData.RewardTypes [0] == RewardType.TeamBadge)
            {
                // Shown amount is base value × 2 × 2^floor(Level / 10). Example: base 5 at level
                // 23 gives floor 2, so 5 × 2 × 4 = 40; levels 0 to 9 just double the base.
                m_descLabel.text = String.Format(LangPack.Get("ShopAdTeamBadgeDesc"), data.RewardPoolData.RewardValues [0] * 2 * (Mathf.Pow(2, (Mathf.FloorToInt(MRUser.Instance.Level / 10)))));
            }
        }
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (m_data)
        {
            bool isEnable = true;
            if (m_data.priceType == PriceType.AD)
            {
                // Ad availability alone decides whether the button can be pressed.
                bool isValid = AdvertisementStorageManager.Instance.ValidAD(m_data.AdId);
                isEnable = isValid;
                if (m_timerUI)
                {
                    // The timer is stopped and reset on every refresh so an old countdown does not
                    // keep running; it restarts only while the ad is unavailable, counting toward
                    // the time GetDateTime reports for this ad.
                    m_timerUI.stopTimer();
                    m_timerUI.Reset();
                    if (isValid == false)
                        m_timerUI.startTimer(AdvertisementStorageManager.Instance.GetDateTime(m_data.AdId), 1);
                }
            }
            if (m_button)
            {
                // Ad entries use the yellow button and read FREE; all others use green and show
                // the numeric price.
                m_button.m_normalSpriteName = m_data.priceType == PriceType.AD ? "btn_yellow" : "btn_green";
                m_button.Enabled = isEnable;
                m_button.SetIconSpriteName(MRUtil.GetPriceIcon(m_data.priceType));
                m_button.SetValue(m_data.priceType == PriceType.AD ? "FREE" : string.Format("{0}", m_data.Price));
            }
        }
    }

    public override void onClick()
    {
        base.onClick();

        if (m_data)
        {
            if (m_data.priceType == PriceType.AD)
            {
                AdvertisementManager.Instance.ShowRewardBasedVideo(m_data.AdId, delegate(bool success) {

                    // ValidAD is checked again inside the callback because availability can change
                    // while the video plays; WatchAd then records the view with the entry's
                    // interval, and Refresh starts the cooldown timer.
                    if (success && AdvertisementStorageManager.Instance.ValidAD(m_data.AdId))
                    {
                        AdvertisementStorageManager.Instance.WatchAd(m_data.AdId, m_data.AdIntervalSec);
                        Refresh();

                        if (m_data.id == Config.CONST_TEAM_BADGE_AD)
                        {
                            // The third argument is the displayed amount minus the base value,
                            // e.g. 40 − 5 = 35 for base 5 at level 23, matching the figure Show
                            // put in the description.
                            List<RewardResult> resultList = MRUtil.ReceiveRewardPool(m_data.RewardPoolData,
                                                            1, ((int)(m_data.RewardPoolData.RewardValues [0] * 2 * (Mathf.Pow(2, (Mathf.FloorToInt(MRUser.Instance.Level / 10)))) - m_data.RewardPoolData.RewardValues [0])));
                            PopupUI.ShowPopup(PopupType.PurchaseResultPopup,
                                new PurchaseResultPopupData("TEAM BADGE BOX", resultList));
                        }
                        else if (m_data.RewardPoolData.RewardTypes [0] == RewardType.Gold)
                        {
                            int value = RecordManager.Instance.CarPurchasePrice * 10;
                            Wealth.Instance.AddGold(value);
                            PopupUI.ShowPopup(PopupType.RewardPopup,
                                new RewardPopupData(LangPack.Get("PurchaseCompleteDesc"), "quest_gold", value.ToString()) {
                                title = "Purchase Complete"
                            }
                            );
                        }
                        else
                        {
                            MRUtil.ReceiveRewardPool(m_data.RewardPoolData, 1, 0);
                            PopupUI.ShowPopup(PopupType.RewardPopup,
                                              new RewardPopupData(m_data.RewardPoolData, LangPack.Get("PurchaseCompleteDesc"), "Purchase Complete"));
                        }

                    }
                });
            }
            else if (m_data.id == Config.CONST_TEAM_BADGE_CASH)
            {
                // Cash-priced team badge entries hand off to the purchase popup instead of
                // spending currency here.
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main", false);
                PopupUI.ShowPopup(PopupType.PurchasePopup, new PurchasePopupData(m_data));
            }
            else
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy", false);
                // Only Diamond and Gold prices are handled in this branch; any other price type
                // just plays the buy sound.
                if (m_data.priceType == PriceType.Diamond)
                {
                    if (Wealth.Instance.UseDiamond(m_data.Price))
                    {
                        MRUtil.ReceiveRewardPool(m_data.RewardPoolData, 1, 0);
                        PopupUI.ShowPopup(PopupType.RewardPopup,
                                          new RewardPopupData(m_data.RewardPoolData, LangPack.Get("PurchaseCompleteDesc"), "Purchase Complete"));

                        // Super rare box analytics: a Firebase event when Firebase is enabled, and
                        // a daily count only while isValid allows it.
                        if (Config.IsFirebaseEnabled && m_data.id == Config.CONST_SUPER_RARE_BOX_SHOP_ID)
                        {
                            FirebaseAnalytics.LogEvent(String.Format("Larebox_buying"), "percent", 1.0f);
                        }

                        if (m_data.id == Config.CONST_SUPER_RARE_BOX_SHOP_ID && AnalyticsManager.Instance.isValid("cash_superrarebox"))
                        {
                            AnalyticsManager.Instance.Set(AnalyticsDateType.DailyCount, "cash_superrarebox", null);
                        }

                    }
                    else
                    {
                        // Not enough diamonds: the induce popup's callback opens the shop on the
                        // Cash tab, and closing that shop refreshes this cell.
                        PopupUI.ShowPopup(PopupType.ShopInducePopup, new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash")), delegate {
                            MRUtil.ShowShopPopup(new ShopPopupData(ShopTabMenu.Cash), delegate {
                                Refresh();
                            });
                        });
                    }


                }
                else if (m_data.priceType == PriceType.Gold)
                {
                    if (Wealth.Instance.UseGold(m_data.Price))
                    {
                        MRUtil.ReceiveRewardPool(m_data.RewardPoolData, 1, 0);
                        PopupUI.ShowPopup(PopupType.RewardPopup,
                                          new RewardPopupData(m_data.RewardPoolData, LangPack.Get("PurchaseCompleteDesc"), "Purchase Complete"));


                    }
                    else
                    {
                        // Same flow for gold, except the shop opens on the Other tab.
                        PopupUI.ShowPopup(PopupType.ShopInducePopup, new ShopInducePopupData(LangPack.Get("ShopInducePopupDescGold")), delegate {
                            MRUtil.ShowShopPopup(new ShopPopupData(ShopTabMenu.Other), delegate {
                                Refresh();
                            });
                        });
                    }
                }
            }
        }
    }


}
