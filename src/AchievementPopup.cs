/*
 * Lists achievements in a recycled list view, completed ones first and then by ascending data id,
 * and enables the claim-all button only while the manager reports a reward that can be claimed.
 * SetPopupInfo sorts the data, hands the list view its item and count callbacks, schedules a
 * scroll alignment and refreshes. Each cell and the claim-all click call Refresh again, so the
 * button follows every claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPopup : PopupUI
{
	public UIScrollView m_scrollView;
	public dhUIButton m_allButton;
	public CUIListView m_ListView;

	List<Achievement> m_data;

	public void OnUpdateItem (int index, GameObject go)
	{
		AchievementCell cell = go.GetComponent<AchievementCell> ();
		// Each cell gets Refresh as its callback, so claiming a single reward also re-checks the
		// claim-all button.
		if (cell)
			cell.Show (m_data [index], LowDepth + 4, Refresh);
	}

	public int OnGetItemCount ()
	{
		return m_data.Count;
	}

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		m_data = AchievementManager.Instance.Datas;
		// Completed entries sort before all others, and ties in status fall back to ascending
		// Data.id: a completed id 7 comes before an incomplete id 2, and incomplete id 2 before
		// incomplete id 5.
		m_data.Sort (delegate (Achievement xx, Achievement yy) {
			if (xx.status == Achievement.Status.Complete && yy.status != Achievement.Status.Complete)
				return -1;
			else if (xx.status != Achievement.Status.Complete && yy.status == Achievement.Status.Complete)
				return 1;
			
			if (xx.Data.id > yy.Data.id)
				return 1;
			else if (xx.Data.id < yy.Data.id)
				return -1;
			else
				return 0;
		});	

		if (m_ListView != null) {
			m_ListView.OnUpdateItem = OnUpdateItem;
			m_ListView.OnGetItemCount = OnGetItemCount;
			m_ListView.Init ();
		}

		// Invoke finds the method by its name string, so renaming scrollAlign stops the alignment
		// without any error; it runs 0.1 seconds later.
		Invoke ("scrollAlign", 0.1f);

		Refresh ();

		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}

	public override void Refresh ()
	{
		base.Refresh ();

		if (m_allButton)
			m_allButton.Enabled = AchievementManager.Instance.IsRewardAchievement ();
	}

	private void scrollAlign ()
	{
		if (m_scrollView)
			m_scrollView.RestrictWithinBounds (false, false, true);
	}

	public void onClickOnAllReward ()
	{
		AchievementManager.Instance.OnAllRewardAchievements ();

		// The list view is redrawn first so the cells show their new state, and then the button
		// state is re-checked.
		m_ListView.Refresh ();
		Refresh ();
	}
}
