/*
 * Shows one day of an attendance reward table. Show displays only the first entry of the reward
 * pool, dims the icon and shows the cover when cover is true, and shows the claim button when
 * select is true. A click grants the pool once, opens the reward popup and notifies the attendance
 * manager. It then switches the cell to its claimed look.
 */
using UnityEngine;

public class AttendanceCell : MonoBehaviour 
{
	public System.Action OnReward;

	public UILabel m_dayLabel;
	public GameObject m_coverObject;
	public GameObject m_buttonObject;

	[Header("Reward")]
	public UISprite m_rewardIconSprite;
	public UILabel m_rewardNameLabel;
	public UILabel m_rewardValueLabel;

	RewardPoolData m_data;
	int m_day;

	public void Show(RewardPoolData data, int day, bool cover, bool select)
	{
		m_data = data;
		m_day = day;

		if(data)
		{
			// Car rewards use the car atlas at 0.35 scale; every other reward type uses the lobby
			// atlas at 0.6.
			if(data.RewardTypes[0] == RewardType.Car)
			{
				m_rewardIconSprite.atlas = ResourcesManager.LoadAtlas("Car_Atlas");
				m_rewardIconSprite.cachedTransform.localScale = Vector3.one * 0.35f;
			}
			else
			{
				m_rewardIconSprite.atlas = ResourcesManager.LoadAtlas("Lobby_Atlas");
				m_rewardIconSprite.cachedTransform.localScale = Vector3.one * 0.6f;
			}

			Util.SetUISpriteFileName(m_rewardIconSprite, MRUtil.GetRewardIcon(data.RewardTypes[0], data.RewardIDs[0]));
			if(m_rewardIconSprite)
			{
				m_rewardIconSprite.color = cover ? new Color(0.2f, 0.2f, 0.2f) : Color.white;
			}

			if(m_rewardNameLabel)
			{
				m_rewardNameLabel.text = MRUtil.GetRewardName(data.RewardTypes[0], data.RewardIDs[0]);
			}
			if(m_rewardValueLabel)
			{
				// Thousands separators with no decimals, e.g. 12500 shows "12,500".
				m_rewardValueLabel.text = string.Format("{0:#,##0}", data.RewardValues[0]);
			}
		}

		if(m_dayLabel)
		{
			m_dayLabel.text = string.Format("Day {0}", day);
		}

		if(m_coverObject)
		{
			m_coverObject.SetActive(cover);
		}
		if(m_buttonObject)
		{
			m_buttonObject.SetActive(select);
		}
	}

	#region event
	public void onClick()
	{
		if(m_data)
		{
			MRUtil.ReceiveRewardPool(m_data, 1, 0);

			RewardPopupData param = new RewardPopupData(m_data, LangPack.Get("RewardPopupDescAttendance"), "REWARD", true);
			PopupUI.ShowPopup(PopupType.RewardPopup, param);

			// After granting, the cell hides the button, shows the cover and dims the icon itself,
			// which matches Show with cover true and select false without a new Show call.
			DH_Singleton<AttendanceManager>.Instance.OnReward();

			if(m_buttonObject)
			{
				m_buttonObject.SetActive(false);
			}
			if(m_coverObject)
			{
				m_coverObject.SetActive(true);
			}
			if(m_rewardIconSprite)
			{
				m_rewardIconSprite.color = new Color(0.2f, 0.2f, 0.2f);
			}
		}
	}
	#endregion
}
