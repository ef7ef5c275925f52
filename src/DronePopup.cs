/*
 * Offers a double-gold buff whose length is picked at random when the popup opens. It can be paid
 * for by watching a rewarded ad or by spending 10 diamonds. A player without enough diamonds is
 * led to the cash tab of the shop instead.
 */
using UnityEngine;

public class DronePopup : PopupUI
{
	public UILabel m_secLabel;
	/// <summary>
	/// Stays 60 when the roll lands in no bucket, which happens only if the rates add up to less
	/// than the roll.
	/// </summary>
	int m_timeSec = 60;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "sponsor_title", false);

		// Weighted pick: each rate is subtracted until the roll falls under one. With rates 0.5,
		// 0.3, 0.2 and a roll of 0.6, the first check fails and leaves 0.1, which is under 0.3, so
		// the second time is chosen.
		var rand = Random.value;
		for (int i = 0; i < ConfigTable.DroneGoldBuffTimeRates.Length; i++) {
			if (rand < ConfigTable.DroneGoldBuffTimeRates [i]) {
				m_timeSec = ConfigTable.DroneGoldBuffTimes [i];
				break;
			} else {
				rand -= ConfigTable.DroneGoldBuffTimeRates [i];
			}
		}
		if (m_secLabel)
			m_secLabel.text = string.Format ("{0} SEC", m_timeSec);

		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}

	public void onClickAd ()
	{
		// The buff and the ad record are added only when the video reports success; on failure the
		// popup stays open.
		AdvertisementManager.Instance.ShowRewardBasedVideo (1, delegate (bool success) {
			if (success) {
				MRUser.Instance.AddDoubleGoldBuffTime (m_timeSec);
				RecordManager.Instance.Add (RecordType.WatchAD, 1);

				OnClickOK ();
			}
		});
	}

	public void onClickPay ()
	{
		// UseDiamond returning false grants nothing and leads to the shop prompt below.
		if (Wealth.Instance.UseDiamond (10)) {
			if (AnalyticsManager.Instance.isValid ("cash_dronbonus"))
				AnalyticsManager.Instance.Set (AnalyticsDateType.DailyCount, "cash_dronbonus", null);

			MRUser.Instance.AddDoubleGoldBuffTime (m_timeSec);
			OnClickOK ();
		} else {
			ShopInducePopupData popupData = new ShopInducePopupData (LangPack.Get ("ShopInducePopupDescCash"));
			// Pressing OK on the prompt opens the shop at the cash tab, and this popup refreshes
			// when the shop closes.
			PopupUI.ShowPopup (PopupType.ShopInducePopup, popupData, delegate {
				ShopPopupData shopPopupData = new ShopPopupData (ShopTabMenu.Cash);
				MRUtil.ShowShopPopup (shopPopupData, delegate {
					Refresh ();
				});
			}, null, true);
		}
	}
}
