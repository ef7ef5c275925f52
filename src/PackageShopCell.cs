/*
 * Displays one real-money package: name, image, sale tag, reward list, the store's localized price
 * and the purchase-limit text. Show fills the fixed parts and calls Refresh, which asks
 * ShopStorageManager whether the package can still be bought and how many were bought, to set the
 * button and the limit text. onClick starts a billing purchase. On success it calls OnComplete,
 * grants rewards with a result popup, records the purchase and refreshes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.DesignPatterns;

public class PackageShopCell : dhVerticalAlignItem
{
    public UILabel m_nameLabel;
    public UILabel m_descLabel;
    public UISprite m_imageSprite;
    public UILabel m_saleLabel;
    public dhUIButton m_button;
    public GameObject m_renewalObject;

    [Header("Rewards")]
    public PackageRewardObject[] m_rewardObjects;
    public UIGrid m_grid;

    [HideInInspector]
    public System.Action OnComplete;

    ShopData m_shopData;

    public void Show(ShopData shopData)
    {
        m_shopData = shopData;

        if (shopData)
        {
            if (m_nameLabel)
            {
                m_nameLabel.text = shopData.name_eng;
            }
            Util.SetUISpriteFileName(m_imageSprite, shopData.IconFileName);

            if (m_saleLabel)
            {
                m_saleLabel.text = shopData.TagText;
            }

            if (shopData.RewardPoolData)
            {
                for (int i = 0; i < m_rewardObjects.Length; ++i)
                {
                    if (i < shopData.RewardPoolData.RewardTypes.Length)
                    {
                        // RewardIDs and RewardValues are read at the same index as RewardTypes, so
                        // they need at least as many entries.
                        m_rewardObjects[i].Show(shopData.RewardPoolData.RewardTypes[i],
                                                shopData.RewardPoolData.RewardIDs[i],
                                                shopData.RewardPoolData.RewardValues[i]);
                    }
                    else
                    {
                        m_rewardObjects[i].cacheGameObject.SetActive(false);
                    }
                }
                if (m_grid)
                {
                    // Reposition after toggling slots so the visible ones close up.
                    m_grid.Reposition();
                }
            }

            if (m_button)
            {
                VoxelBusters.NativePlugins.BillingProduct product = BillingManager.GetProduct(shopData.InappID);
                // If the store has no product for InappID, the button value is left as it was.
                if (null != product)
                {
                    m_button.SetValue(product.LocalizedPrice);
                }
            }
        }

        Refresh();
    }

    public void Refresh()
    {
        if (m_shopData)
        {
            bool isEnable = ShopStorageManager.Instance.Valid(m_shopData);

            if (m_button)
            {
                m_button.Enabled = isEnable;
            }

            ShopStorageData shopStorageData = ShopStorageManager.Instance.Get(m_shopData);
            if (m_descLabel)
            {
                // The format key is PurchaseLimit_ followed by the limit type; its arguments are
                // the limit value and the count bought so far, or 0 when there is no storage
                // record.
                m_descLabel.text = string.Format(LangPack.Get(string.Format("PurchaseLimit_{0}", m_shopData.PurchaseLimitType)),
                                                 m_shopData.PurchaseLimitValue,
                                                 shopStorageData ? shopStorageData.count : 0);
            }
        }

        if (m_renewalObject)
        {
            // The renewal marker shows only for data flagged Renewal; null data hides it.
            m_renewalObject.SetActive(m_shopData && m_shopData.Renewal);
        }
    }

    public void onClick()
    {
        // The buy sound plays even when there is no data.
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy", false);

        if (m_shopData)
        {

            BillingManager.Instance.BuyItem(m_shopData, delegate(bool success) {
                if (success)
                {
                    if(null != OnComplete)
                    {
                        OnComplete();
                    }

                    // Rewards are granted only for the PurchaseResultPopup and RewardPopup result
                    // types; any other type grants nothing here.
                    if (m_shopData.ResultPopupType == PopupType.PurchaseResultPopup)
                    {
                        List<RewardResult> resultList = MRUtil.ReceiveRewardPool(m_shopData.RewardPoolData, 1, 0);
                        PopupUI.ShowPopup(PopupType.PurchaseResultPopup,
                            new PurchaseResultPopupData(m_shopData.name_eng, resultList));
                    }
                    else if (m_shopData.ResultPopupType == PopupType.RewardPopup)
                    {
                        List<RewardResult> resultList = MRUtil.ReceiveRewardPool(m_shopData.RewardPoolData, 1, 0);
                        PopupUI.ShowPopup(PopupType.RewardPopup,
                            new RewardPopupData(m_shopData.RewardPoolData, LangPack.Get("PurchaseCompleteDesc"), "Purchase Complete"));
                    }

                    // The purchase is recorded after the rewards, and Refresh then re-evaluates
                    // Valid and the bought count shown in the limit text.
                    ShopStorageManager.Instance.Purchase(m_shopData);
                    Refresh();
                }
            });
        }
    }
}
