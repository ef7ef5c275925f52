/*
 * Runs the event shop's nightmare gacha: Start loads its shop entry, Refresh shows the team-badge
 * price, and a click checks for a free rare-garage slot, spends badges, grants one car and opens
 * result popups. A saved purchase counter in PlayerPrefs drives the price, the sale marker and the
 * purchase path, so only the first purchase is discounted.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Firebase.Analytics;

public class EventShopLayer : ShopLayer 
{
	public ScrollViewGrid m_gird;

	[Header("Nightmare")]
	public dhUIButton m_nightmareGachaButton;
	public GameObject m_saleObject;

	ShopData m_nightmareGachaShopData;

	void Start()
	{
		if (m_nightmareGachaShopData == null)
		{
			m_nightmareGachaShopData = ShopTable.GetData(Config.CONST_NIGHTMARE_SHOP_GACHA_ID);
		}
		this.Refresh();
	}
	
	int getNightmarePrice()
	{
		// The first purchase costs a tenth of Price, truncated: Price 500 gives 50 and Price 15
		// gives 1. After any purchase it is the full Price.
		return PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, 0) == 0 ? (int)(m_nightmareGachaShopData.Price * 0.1f) : m_nightmareGachaShopData.Price;
	}

	public void Refresh()
	{
		if (m_nightmareGachaButton && m_nightmareGachaShopData)
		{	
			bool isEnable = (PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, 0) == 0);
			// The price is shown with thousands separators, so 1234 becomes "1,234". The sale
			// marker is active only while no purchase is saved.
			m_nightmareGachaButton.SetValue(string.Format("{0:#,##0}", getNightmarePrice()));
			if (m_saleObject)
			{
				m_saleObject.SetActive(isEnable);
			}
		}
	}

	public void onClickNightmareGacha()
	{
		if (m_nightmareGachaShopData && m_nightmareGachaShopData.priceType == PriceType.TeamBadge)
		{
			// -1 means the nightmare team has no empty rare slot, so the purchase stops before any
			// badges are spent.
			if (CarManager.Instance.GetEmptySlot(GarageType.Rare, Config.CONST_NIGHTMARE_TEAM_ID, true) == -1)
			{
				AlertManager.Instance.Show(AlertType.Warning, LangPack.Get(("AlertWarningRareGarageSlot")));
				return;
			}

			if (Wealth.Instance.UseTeamBadge(m_nightmareGachaShopData.PriceTargetID, getNightmarePrice()))
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy");
				
				// The counter is raised after the charge, so a first purchase is still charged the
				// discounted price.
				PlayerPrefs.SetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, 0) + 1);

				// This is read before the reward is granted, so it reflects the team as it was
				// before this purchase.
				bool isFirst = !CharacterManager.Instance.IsTeamCharacers(TeamTable.GetData(Config.CONST_NIGHTMARE_TEAM_ID));
				List<RewardResult> gainCarList = MRUtil.ReceiveRewardPool(m_nightmareGachaShopData.RewardPoolData, 1);	
				for (int i = 0; i < gainCarList.Count; i++)
				{
					Car gainCar = CarManager.Instance.GetHighUniqueKeyOneCar(gainCarList[i].ID);
					GachaResultPopupData resultPopupData = new GachaResultPopupData(gainCar);
					PopupUI openPopup = PopupUI.ShowPopup(PopupType.GachaResultPopup, resultPopupData);
					// The car info popup opens only after the gacha result popup is destroyed.
					openPopup.onDestoryCallback = delegate()
					{
						CarInfoPopupData carInfoPopupData = new CarInfoPopupData(gainCar, isFirst);			
						PopupUI.ShowPopup(PopupType.CarInfoPopup, carInfoPopupData);
					};
				}
				Refresh();
				
				if(Config.IsFirebaseEnabled)
				{
					FirebaseAnalytics.LogEvent("nightmare_gacha", "percent", 1d);
				}

				if(AnalyticsManager.Instance.isValid("nightmare_gacha_user"))
				{
					AnalyticsManager.Instance.Set(AnalyticsDateType.Daily, "nightmare_gacha_user");
				}

				if(AnalyticsManager.Instance.isValid("nightmare_gacha"))
				{
					AnalyticsManager.Instance.Set(AnalyticsDateType.DailyCount, "nightmare_gacha");
				}
			}
			else
			{
				// With too few badges, the prompt leads to the Other shop tab, and Refresh runs
				// when that shop popup calls back.
				ShopInducePopupData shopInducePopupData = new ShopInducePopupData(LangPack.Get(("ShopInducePopupDescTeamBadge")));
				PopupUI.ShowPopup(PopupType.ShopInducePopup, shopInducePopupData, delegate ()
				{
					ShopPopupData data = new ShopPopupData(ShopTabMenu.Other);
					MRUtil.ShowShopPopup(data, delegate ()
					{
						Refresh();
					});
				});
			}
		}
	}
	public void onClickInfo()
	{
		PopupUI.ShowPopup(PopupType.StatGradeInfoPopup);
	}
}
