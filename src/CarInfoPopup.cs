/*
 * Shows car details from either an owned Car or plain CarData, and on close either chains into an
 * unlock popup or goes straight to the time attack and PvP open popups. Each CarInfoPopupData
 * constructor sets only one of Car or CarData, and isViewUnlockUI decides which closing path runs.
 */
using UnityEngine;

public class CarInfoPopupData : PopupData
{
	public CarData CarData;
	public bool isViewUnlockUI = false;
	public Car Car;

	public CarInfoPopupData (CarData data, bool isViewUnlockUI)
	{
		this.CarData = data;
		this.isViewUnlockUI = isViewUnlockUI;
	}

	public CarInfoPopupData (Car car, bool isViewUnlockUI)
	{
		this.Car = car;
		this.isViewUnlockUI = isViewUnlockUI;
	}
}

public class CarInfoPopup : PopupUI
{
	public CarInfoUI m_carInfoUI;
	CarInfoPopupData m_data;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		CarInfoPopupData data = popupData as CarInfoPopupData;
		m_data = data;

		if (data != null && m_carInfoUI) {
			// When both are set, the owned Car wins over CarData.
			if (data.Car != null)
				m_carInfoUI.Show (data.Car);
			else
				m_carInfoUI.Show (data.CarData);
		}
		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (m_data != null && m_data.isViewUnlockUI) {
			// Uses the owned car's Data when both the car and its Data exist, and otherwise falls
			// back to CarData.
			UnlockCarInfoPopupData popupData = new UnlockCarInfoPopupData (m_data.Car != null && m_data.Car.Data != null ? m_data.Car.Data : m_data.CarData);
			// A car whose TeamID equals the nightmare team constant gets the limited variant of
			// the unlock popup.
			PopupUI popupUI = PopupUI.ShowPopup (popupData.cardata != null && popupData.cardata.TeamID == Config.CONST_NIGHTMARE_TEAM_ID ? PopupType.UnlockCarInfoLimitedPopup : PopupType.UnlockCarInfoPopup, popupData, null, null, true);
			// The open popups wait until the unlock popup is destroyed, so they come after it
			// instead of opening at the same time.
			popupUI.onDestoryCallback = delegate {
				MRUtil.ShowTimeAttackOpenPopup ();
				MRUtil.ShowPvpOpenPopup ();
			};
		} else {
			MRUtil.ShowTimeAttackOpenPopup ();
			MRUtil.ShowPvpOpenPopup ();
		}
	}
}
