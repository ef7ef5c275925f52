/*
 * Shows one achievement row. Show stores the achievement and a callback, sets the title and reward
 * text, then calls Refresh, which updates the progress text and bar and enables the button only
 * while the status is Complete. A click that the achievement accepts as a reward saves all
 * achievements, redraws the row, plays the reward Spine effect and runs the callback so the owner
 * can update its list.
 */
using UnityEngine;
using Spine.Unity;

public class AchievementCell : MonoBehaviour 
{
	public UILabel m_titleLabel;
	public UILabel m_valueLabel;
	public UIProgressBar m_progressBar;
	public dhUIButton m_button;
	public SkeletonAnimation m_rewardEffect;

	Achievement m_data;
	System.Action m_refreshCallback;

	/// <summary>
	/// -1 means the Spine effect's depth has not been set yet, so only the first Show call applies
	/// its depth and later calls keep it.
	/// </summary>
	int m_preDepth = -1;

	public void Show(Achievement data, int depth, System.Action refreshCallback)
	{
		m_data = data;
		m_refreshCallback = refreshCallback;

		if(m_preDepth == -1)
		{
			m_preDepth = depth;
			Util.SetSpineDepth(m_rewardEffect, depth);
		}

		if(data)
		{
			if(m_titleLabel)
			{
				m_titleLabel.text = data.Data.name;
			}

			if(m_button)
			{
				m_button.SetValue(string.Format("{0}", data.Data.RewardValue));
			}
		}

		Refresh();
	}

	public void Refresh()
	{
		if(m_data)
		{
			if(m_valueLabel)
			{
				// e.g. value 3 with goal 10 reads "3/10".
				m_valueLabel.text = string.Format("{0}/{1}", m_data.value, m_data.GetGoal());
			}

			if(m_progressBar)
			{
				m_progressBar.Set(m_data.GetPercent());
			}

			if(m_button)
			{
				m_button.Enabled = m_data.status == Achievement.Status.Complete;
			}
		}
	}

	#region event

	public void onClick()
	{
		Debug.Log("OnClick");

		// Saving, effects and the callback run only when onReward returns true, so a rejected
		// claim changes nothing.
		if(m_data && m_data.onReward())
		{
			DH_Singleton<AchievementManager>.Instance.saveAchievements();
			Refresh();

			if(m_rewardEffect)
			{
				m_rewardEffect.gameObject.SetActive(true);
				m_rewardEffect.Initialize(true);
				m_rewardEffect.state.SetAnimation(0, "animation", false);
			}

			if(m_refreshCallback != null)
			{
				m_refreshCallback();
			}
		}
	}

	#endregion
}
