/*
 * Popup for buying speed-up time with a rewarded ad or diamonds. Refresh redraws it from MRUser:
 * while a speed-up runs it shows the gauge, icon and a countdown to SpeedUpEndTime. When another
 * purchase is not allowed, it disables both buttons and schedules itself to run again. The
 * countdown's finish callback and the gauge animation hook also lead back to Refresh. m_isActive
 * records whether a purchase here started a speed-up from an inactive state, and OnDestroy uses it
 * to show the speed-up status effect.
 */
using System;
using UnityEngine;

public class SpeedUpPopup : PopupUI
{
    [Header("Depth")]
    public Spine.Unity.SkeletonAnimation[] m_decoSpines;

    [Header("Gauge")]
    public UISprite m_gaugeSprite;
    public TweenFill m_gaugeTweenFill;

    public TimerUI m_timerUI;

    public GameObject m_iconObject;

    [Header("Deco")]
    public Spine.Unity.SkeletonAnimation m_decoCharge;

    [Header("Button")]
    public dhUIButton m_adButton;
    public dhUIButton m_cashButton;

    /// <summary>
    /// Once set to true it stays true for the life of the popup, because each purchase ORs in its
    /// own result.
    /// </summary>
    bool m_isActive;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        for (int i = 0; i < m_decoSpines.Length; i++)
        {
            Util.SetSpineDepth(m_decoSpines[i], LowDepth + 1);
        }

        if (m_timerUI)
        {
            m_timerUI.setTextType(TimerUI.TextType.MMSS);
            m_timerUI.setFinishedCallback(() =>
            {
                Refresh();
            });
        }

        if (m_decoCharge)
        {
            m_decoCharge.Initialize(true);
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);

        // The speed sound plays one second after setup.
        Invoke(nameof(playSoundSpeed), 1.0f);
    }

    void playSoundSpeed()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "speed");
    }

    /// <summary>
    /// Plays the menu sound, then after 0.5 seconds plays the charge spine's "animation" once,
    /// without looping, on track 0.
    /// </summary>
    public void FinishedChargeTween()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "menu");
        Invoke(nameof(showDecoChargeAnimation), 0.5f);
    }

    void showDecoChargeAnimation()
    {
        if(m_decoCharge)
        {
            m_decoCharge.state.SetAnimation(0, "animation", false);
        }
    }

    public void FinishedGaugeAnimation()
    {
        ShowCurrentData();
    }

    void ShowCurrentData()
    {
        Refresh();
    }

    public override void Refresh()
    {
        // Cancelling first keeps scheduled refreshes from piling up, since this method can
        // schedule itself again below.
        CancelInvoke(nameof(Refresh));

        base.Refresh();

        bool is_visible = DH_Singleton<MRUser>.Instance.isSpeedUp();

        if(m_gaugeSprite)
        {
            m_gaugeSprite.cachedGameObject.SetActive(is_visible);
        }

        if(m_gaugeTweenFill
            && is_visible)
        {
            TimeSpan rem_time = DH_Singleton<MRUser>.Instance.SpeedUpEndTime - DateTime.Now;

            // The fill is the remaining time divided by the most speed-up time that can be held,
            // times a fixed factor. For example, with MAX_SPEED_UP_COUNT 3 and SPEED_UP_SEC 1800
            // the capacity is 5400. With 2700 seconds left, from is 0.5 x 0.8333334, about 0.417,
            // and the fill tweens down to 0.
            float from = (float)rem_time.TotalSeconds / (Config.MAX_SPEED_UP_COUNT * Config.SPEED_UP_SEC) * 0.8333334f;
            Debug.Log(from);

            m_gaugeTweenFill.from = from;
            m_gaugeTweenFill.to = 0.0f;
            // The tween lasts the remaining time, cut to whole seconds, so the gauge reaches empty
            // roughly when the speed-up ends.
            m_gaugeTweenFill.duration = (int)rem_time.TotalSeconds;
            m_gaugeTweenFill.ResetToBeginning();
            m_gaugeTweenFill.PlayForward();
        }

        if(m_timerUI)
        {
            m_timerUI.stopTimer();
            m_timerUI.Reset();

            if (is_visible)
            {
                m_timerUI.startTimer(DH_Singleton<MRUser>.Instance.SpeedUpEndTime, 1.0f);
            }
            else 
            {
                // With no speed-up running, the countdown shows a fixed zero instead of running.
                m_timerUI.SetValue("00:00");
            }
        }

        if(m_iconObject)
        {
            m_iconObject.SetActive(is_visible);
        }

        bool valid = DH_Singleton<MRUser>.Instance.validSpeedUp();

        if (!valid)
        {
            TimeSpan rem_time = DH_Singleton<MRUser>.Instance.SpeedUpEndTime - DateTime.Now;
            // The refresh is scheduled for when the remaining time falls to (MAX_SPEED_UP_COUNT -
            // 1) x SPEED_UP_SEC. For example, with 3 and 1800 and 4000 seconds left, 4000 - 3600
            // gives 400, so Refresh runs again in 400 seconds.
            int result_sec = Mathf.CeilToInt((int)rem_time.TotalSeconds - (Config.SPEED_UP_SEC * (Config.MAX_SPEED_UP_COUNT - 1)));
            Debug.Log(string.Format("speedup invoke: {0}", result_sec));
            Invoke(nameof(Refresh), result_sec);
        }

        if (m_adButton)
        {
            m_adButton.Enabled = valid;
        }

        if (m_cashButton)
        {
            m_cashButton.Enabled = valid;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy(); 
        
        if(m_isActive)
        {
            UI_Singleton<StatusEffectManger>.Instance.ShowSpeedUpEffect();
        }
    }

    public void onClickAD()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

        UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(2, (success) => 
        {
            if (success)
            {
                // The speed-up state is captured before time is added, so it records whether this
                // purchase started a speed-up from nothing.
                bool invalid = DH_Singleton<MRUser>.Instance.isSpeedUp() == false; 
                
                // Records, quests and achievements are updated only when AddSpeedUpTime accepts
                // the time. Refresh runs whatever the ad outcome.
                if(DH_Singleton<MRUser>.Instance.AddSpeedUpTime(Config.SPEED_UP_SEC))
                {
                    DH_Singleton<RecordManager>.Instance.Add(RecordType.WatchAD, 1);

                    m_isActive = m_isActive || invalid;

                    DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.SpeedUpPurchase, 1);
                    DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.SpeedUpPurchase, 1);
                }
            }

            Refresh();
        });
    }

    public void onClickCash()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

        // Diamonds are spent before the time is added.
        if (Wealth.Instance.UseDiamond(Config.SPEED_UP_CASH_PRICE))
        {
            bool invalid = DH_Singleton<MRUser>.Instance.isSpeedUp() == false;
            if (DH_Singleton<MRUser>.Instance.AddSpeedUpTime(Config.SPEED_UP_SEC))
            {
                Refresh();

                m_isActive = m_isActive || invalid;

                DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.SpeedUpPurchase, 1);
                DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.SpeedUpPurchase, 1);

                // The daily analytics count is recorded only when the manager reports the key as
                // valid.
                if (DH_Singleton<AnalyticsManager>.Instance.isValid("cash_speed"))
                {
                    DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.DailyCount, "cash_speed");
                }
            }
        }
        else
        {
            // When there are not enough diamonds, a shop-induce popup opens. Confirming it opens
            // the shop on the Cash tab, with Refresh passed as the shop's callback.
            ShopInducePopupData data = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash"));
            PopupUI.ShowPopup(PopupType.ShopInducePopup, data, () =>
            {
                ShopPopupData menu = new ShopPopupData(ShopTabMenu.Cash);
                MRUtil.ShowShopPopup(menu, () => { Refresh(); });
            });
        }
    }
}
