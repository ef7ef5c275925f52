/*
 * Sends the typed coupon code to the coupon URL, grants each reward in the reply, shows the first
 * one in a reward popup and closes itself; a server error code is shown as a translated warning.
 * validSubmit blocks a second request while one is still pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class CouponPopup : PopupUI
{
	public UIInput m_input;

	private bool validSubmit = true;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}

	public void onClick ()
	{
		if (m_input && validSubmit) {
			if (0 < m_input.value.Length) {
				// The flag is cleared before sending and set back at the end of the callback on
				// every path, failed requests included.
				validSubmit = false;
				MRWWW.instance.Send (Config.URL_COUPON, new Dictionary<string, object> () {
					{ "code", m_input.value }
				}, delegate(bool success, JSONObject json) {
					if (success && json != null) {
						// A reply without success set to true, or without a result, goes to the
						// error branch, which reads its "code" field.
						if (json.Get ("success") != null && json.GetBoolean ("success") && json.Get ("result") != null) {
							
							JSONObject result = json.GetJSONObject ("result");
							if (result != null && result.Get ("item") != null) {
								string item = result.GetString ("item");
								// The result's "item" field is itself a JSON string, parsed a
								// second time; its own "item" key holds the reward list.
								JSONObject itemJsonObject = new JSONObject (item);
								if (itemJsonObject != null) {
									List<JSONObject> itemList = itemJsonObject.GetJSONList ("item");
									List<RewardResult> results = new List<RewardResult> ();
									for (int i = 0; i < itemList.Count; i++) {
										RewardResult rewardResult = new RewardResult (itemList [i]);
										results.Add (rewardResult);
										// Each reward is granted as soon as it is parsed, before
										// any popup appears.
										MRUtil.ReceiveReward (rewardResult);
									}

									if (0 < results.Count) {
										// Only the first reward's icon and value are shown, even
										// when several were granted.
										RewardPopupData popupData = new RewardPopupData (LangPack.Get ("CompleteCouponRewardDesc"), MRUtil.GetRewardIcon (results [0].RewardType, results [0].ID), results [0].Value.ToString (), false);
										popupData.title = "Reward";
										PopupUI.ShowPopup (PopupType.RewardPopup, popupData, null, null, true);
									}

									// Closes once the item JSON parses, even when the list held no
									// rewards.
									HideUI ();
								}
							}
						} else {
							int errorCode = json.GetInt ("code");

							// The error code picks the text key: code 3 reads CouponError_3.
							AlertManager.Instance.Show (AlertType.Warning, LangPack.Get (string.Format ("CouponError_{0}", errorCode)));
						}
					}
					validSubmit = true;
				});
			}
		}
	}
}
