/*
 * Shop cell for real-money items. It adds an optional tag and, when the billing manager has a
 * product for the item's in-app id, shows that product's localized price on the button. A click
 * starts the purchase, and on success grants the item's reward pool once and shows a purchase
 * popup.
 */
using UnityEngine;

public class CashShopCell : ShopCell 
{
	[Header("Tag")]
	public GameObject m_tagObject;
	public UILabel m_tagLabel;

	public override void Show(ShopData data)
	{
		base.Show(data);

		if(m_tagObject)
		{
			// The tag is shown only when its text is longer than one character.
			m_tagObject.SetActive(data.TagText.Length > 1);
		}

		if(data.TagText.Length > 1 && m_tagLabel)
		{
			m_tagLabel.text = data.TagText;
		}


		if(data && m_button)
		{
			VoxelBusters.NativePlugins.BillingProduct p = BillingManager.GetProduct(data.InappID);

			// Without a product, the button keeps whatever base.Show put on it.
			if(p != null)
				m_button.SetValue(p.LocalizedPrice);
		}
	}

	#region event
	public override void onClick()
	{
		base.onClick();

		if(m_data)
		{
			VoxelBusters.DesignPatterns.SingletonPattern<BillingManager>.Instance.BuyItem(m_data, (bool success) =>
			{	
				if(success)
				{
					MRUtil.ReceiveRewardPool(m_data.RewardPoolData, 1, 0);

		        	RewardPopupData param = new RewardPopupData(m_data.RewardPoolData, LangPack.Get("PurchaseCompleteDesc"), "Purchase Complete", false);
					PopupUI.ShowPopup(PopupType.RewardPopup, param);
				}
			});
		}
		
		
	}
	#endregion
}
