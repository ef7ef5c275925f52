/*
 * Shows a single shop package. The popup hands its ShopData to the embedded package cell and sets
 * the cell's completion callback to hide the popup, so the popup closes when the cell signals
 * completion.
 */
using System;
using UnityEngine;

public class PackagePopupData : PopupData
{
    public ShopData shopData;
    public PackagePopupData(ShopData shopData)
    {
        this.shopData = shopData;
    }
}

public class PackagePopup : PopupUI {
    public PackageShopCell m_packageCell;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        PackagePopupData data = popupData as PackagePopupData;
        // If the data or the cell is missing, no callback is set and only the base setup runs.
        if (data && m_packageCell) {
            m_packageCell.OnComplete = delegate() { 
                HideUI();
            };

            m_packageCell.Show(data.shopData);
        }
        
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
}
