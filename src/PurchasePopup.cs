/*
 * Buys a quantity of a shop item with diamonds. Start sets the quantity to 1, makes each quantity
 * change show the total price on the button, and hooks the counting control's loop-sound
 * callbacks. SetPopupInfo stores the ShopData and shows its icon, name and description. On
 * purchase, price times count in diamonds is spent, the reward pool is drawn for that count and
 * the results go to a result popup. When the diamonds fall short, a popup offers the cash shop
 * instead.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

public class PurchasePopupData : PopupData
{
    public ShopData ShopData;
    public PurchasePopupData(ShopData data)
    {
        this.ShopData = data;
    }
}

public class PurchasePopup : PopupUI
{
    public CountingButtonUI m_countingUI;
    public dhUIButton m_button;
    public UILabel m_nameLabel;
    public UILabel m_descLabel;
    public UISprite m_iconSprite;

    private ShopData m_shopData;
    /// <summary>
    /// Guards against starting the looping click sound twice, and against stopping it when it is
    /// not playing.
    /// </summary>
    private bool isPlayLoopSound = false;
    // Use this for initialization
    void Start()
    {
        if (m_countingUI)
        {
            m_countingUI.Set(1);

            m_countingUI.OnChange = delegate (int v) {
                if (m_shopData && m_button)
                {
                    // The total price is the unit price times the count, so 3 at 50 shows 150.
                    m_button.SetValue(string.Format("{0}", m_shopData.Price * v));
                }
            };

            m_countingUI.OnPlayLoopSound = PlayLoopSound;
            m_countingUI.OnStopLoopSound = StopLoopSound;
        }
    }

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        PurchasePopupData data = popupData as PurchasePopupData;

        if (data && data.ShopData)
        {
            m_shopData = data.ShopData;

            Util.SetUISpriteFileName(m_iconSprite, data.ShopData.IconFileName, true);

            if (m_nameLabel) {
                m_nameLabel.text = data.ShopData.name_eng;
            }

            if (m_descLabel) {
                m_descLabel.text = LangPack.Get(data.ShopData.PurchasePopupDesc);
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public void PlayLoopSound() {
        if (!isPlayLoopSound) {
            isPlayLoopSound = true;
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "click_plus", true);
        }
    }

    public void StopLoopSound() {
        if (isPlayLoopSound) {
            SoundManager.instance.StopSound(SoundManager.SoundType.effect, "click_plus");
            isPlayLoopSound = false;
        }
    }

    public void onClickPurchase() {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

        if (m_shopData && m_countingUI)
        {
            // UseDiamond reports whether the spend succeeded, and the whole price times count is
            // charged in one call.
            if (Wealth.Instance.UseDiamond(m_shopData.Price * m_countingUI.Count))
            {
                List<RewardResult> results = MRUtil.ReceiveRewardPool(m_shopData.RewardPoolData, m_countingUI.Count);

                // The result title is a fixed string and is not taken from the ShopData.
                PurchaseResultPopupData data = new PurchaseResultPopupData("TEAM BADGE BOX", results);
                PopupUI.ShowPopup(PopupType.PurchaseResultPopup, data);

                if(DH_Singleton<AnalyticsManager>.Instance.isValid("cash_teambadgebox"))
                {
                    DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.DailyCount, "cash_teambadgebox");
                }

                HideUI();
            }
            else {
                ShopInducePopupData data = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash"));
                // The OK action opens the shop on its cash tab and then closes this popup.
                PopupUI.ShowPopup(PopupType.ShopInducePopup, data, delegate() {
                    ShopPopupData sData = new ShopPopupData(ShopTabMenu.Cash);
                    MRUtil.ShowShopPopup(sData);
                    HideUI();
                });
            }
        }
    }
}
