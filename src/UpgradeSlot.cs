/*
 * Drop target in the upgrade area with a lock marker, an empty/reward toggle and a one-second
 * alert. Show places and scales it; SetEmpty shows exactly one of the empty and reward groups;
 * ShowAlert restarts its hide timer on each call, so the alert stays up for one second after the
 * latest message.
 */
using UnityEngine;

public class UpgradeSlot : DragSpot 
{
	public int SlotIndex;
	public GameObject m_lockObject;

	[Header("Empty")]
	public GameObject m_emptyObject;
	public GameObject m_emptyCarSprite;

	[Header("Reward")]
	public GameObject m_rewardObject;
	public GameObject m_rewardCarSprite;

	[Header("Alert")]
	public GameObject m_alertObject;
	public UILabel m_alertLabel;

	public void Show(Vector2 pt, Vector3 scale, bool isLock)
	{
		cacheGameObject.SetActive(true);
		// The 2D point is placed with z forced to 0.
		cacheTransform.localPosition = new Vector3(pt.x, pt.y, 0);
		cacheTransform.localScale = scale;

		if(m_lockObject)
		{
			m_lockObject.SetActive(isLock);
		}
	}

	public void SetEmpty(bool b)
	{
		if(m_emptyObject)
		{
			m_emptyObject.SetActive(b);
		}

		if(m_rewardObject)
		{
			m_rewardObject.SetActive(!b);
		}
	}

	public void ShowAlert(string s)
	{
		// Cancelling first keeps an earlier alert's timer from hiding this one early.
		if(IsInvoking("HideAlert")) CancelInvoke("HideAlert");

		if(m_alertLabel)
		{
			m_alertLabel.text = s;
		}

		if(m_alertObject)
		{
			m_alertObject.SetActive(true);
		}

		Invoke("HideAlert", 1.0f);
	}

	public void HideAlert()
	{
		if(IsInvoking("HideAlert")) CancelInvoke("HideAlert");

		if(m_alertObject)
		{
			m_alertObject.SetActive(false);
		}
	}

	#region event

	/// <summary>
	/// A click only writes a log line.
	/// </summary>
	public void onClick()
	{
		Debug.Log("UpgradeSlot.onClick");
	}

	#endregion
}
