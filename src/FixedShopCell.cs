/*
 * Shop button bound to the ShopID set in the inspector, with its price set in Start. A click goes
 * on only when the Rare garage has an empty slot for the team Config.CONST_NIGHTMARE_TEAM_ID. For
 * gem-priced items it spends the gems, grants the reward pool, and for each granted reward opens a
 * gacha result popup, followed by a car info popup when that result popup is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedShopCell : MonoBehaviour 
{
	public int ShopID;
	public dhUIButton m_button;

	ShopData m_shopData;

	void Start()
	{
		// Loads from the table only when no data was set before Start.
		if(m_shopData == null)
		{
			m_shopData = ShopTable.GetData(ShopID);
		}

		if(m_shopData && m_button)
		{
			m_button.SetValue(string.Format("{0}", m_shopData.Price));
		}
	}

	#region event

	public void onClick()
	{
		if(m_shopData)
		{
			if(DH_Singleton<CarManager>.Instance.GetEmptySlot(GarageType.Rare, Config.CONST_NIGHTMARE_TEAM_ID, true, true) != -1)
			{
				if(m_shopData.priceType == PriceType.Gem)
				{
					if(Wealth.Instance.Use(WealthType.Gem, m_shopData.PriceTargetID, m_shopData.Price))
					{
						// Read before rewards are granted, so isFirst is true when the team's
						// characters were not yet owned before this purchase.
						bool isFirst = DH_Singleton<CharacterManager>.Instance.IsTeamCharacers(TeamTable.GetData(Config.CONST_NIGHTMARE_TEAM_ID)) == false;
						List<RewardResult> rewardResults = MRUtil.ReceiveRewardPool(m_shopData.RewardPoolData, 1, 0);

						for(int i = 0; i < rewardResults.Count; i++)
						{
							Car gainCar = DH_Singleton<CarManager>.Instance.GetHighUniqueKeyOneCar(rewardResults[i].ID);

							// The second flag is true only for the two random nightmare gacha shop
							// ids.
							GachaResultPopupData param = new GachaResultPopupData(gainCar, (Config.CONST_RANDOM_GEM_NIGHTMARE_GACHA_SHOP_ID == m_shopData.id || Config.CONST_RANDOM_GEM_NIGHTMARE_GACHA_S_SHOP_ID == m_shopData.id));
							PopupUI resultPopup = PopupUI.ShowPopup(PopupType.GachaResultPopup, param);
							
							// Each closure captures its own gainCar, so each result popup leads to
							// the info popup for that same car.
							resultPopup.onDestoryCallback = delegate()
							{
								CarInfoPopupData carInfoPopupData = new CarInfoPopupData(gainCar, isFirst);
								PopupUI.ShowPopup(PopupType.CarInfoPopup, carInfoPopupData);
							};
						}
					}
					else
					{
						UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningLackGem"));
					}
				}
			}
		}
	}
	#endregion
}
