/*
 * Car guide icon cell. When given a flow list of car ids, Show lights one dot for each id that the
 * record manager lists as collected and sets icon brightness from the first id; without a list it
 * uses the car's own id. Refresh shows a badge while any of those collected cars still has an
 * unclaimed reward. Clicks play a sound and pass the cell to the owner's callback, which can then
 * call Select or Unselect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarGuideInventoryCell : MonoBehaviour 
{
	public UISprite m_iconSprite;
	public GameObject m_badgeObject;
	public GameObject m_selectObject;

	[Header("Dot")]
	public UISprite[] m_dotSprits;

	CarData m_data;
	List<int> m_flowList;
	public CarData CarData { get { return m_data; } }
	System.Action<CarGuideInventoryCell> m_onClickAction;

	const string DOT_ON_FILE_NAME = "guide_index_yellow_on";
	const string DOT_OFF_FILE_NAME = "guide_index_yellow_off";

	public void Show(CarData data, System.Action<CarGuideInventoryCell> onClickAction, List<int> flowList = null)
	{
		m_data = data;
		m_onClickAction = onClickAction;
		m_flowList = flowList;

		if(data)
		{
			MRUtil.SetCarSpriteAtlas(m_iconSprite, data.AtlasNum);
			Util.SetUISpriteFileName(m_iconSprite, data.IconFileName);
		}

		// e.g. flow list {5, 8, 12} with only 5 and 8 collected gives a bright icon and dots on,
		// on, off.
		if(flowList != null && 0 < flowList.Count)
		{
			for(int i = 0; i < flowList.Count; i++)
			{
				Collect carCollection = DH_Singleton<RecordManager>.Instance.GetCollectCar(flowList[i]);

				//카 아이콘 밝기 제어.
				if(i == 0 && m_iconSprite)
				{
					m_iconSprite.color = carCollection ? Color.white : new Color(0.1f, 0.1f, 0.1f);
				}
				
				//점 불 처리.
				m_dotSprits[i].spriteName = carCollection ? DOT_ON_FILE_NAME : DOT_OFF_FILE_NAME;
			}

		}
		else
		{
			// Without a flow list, data must not be null here because its id is read.
			Collect carCollection = DH_Singleton<RecordManager>.Instance.GetCollectCar(data.id);
			if(m_iconSprite)
			{
				m_iconSprite.color = carCollection ? Color.white : new Color(0.1f, 0.1f, 0.1f);
			}
		}

		Refresh();
	}

	#region event

	public void Refresh()
	{
		bool hasReward = false;

		if(m_flowList != null && 0 < m_flowList.Count)
		{
			for(int i = 0; i < m_flowList.Count; i++)
			{
				Collect carCollection = DH_Singleton<RecordManager>.Instance.GetCollectCar(m_flowList[i]);

				// One collected car with an unclaimed reward is enough, so the loop stops at the
				// first one.
				if(carCollection && !carCollection.IsGainReward)
				{
					hasReward = true;
					break;
				}
			}

		}
		else if(m_data)
		{
			Collect carCollection = DH_Singleton<RecordManager>.Instance.GetCollectCar(m_data.id);
			hasReward = carCollection && !carCollection.IsGainReward;
		}

		if(m_badgeObject)
		{
			// The badge is hidden when no car qualifies, including when there is neither a flow
			// list nor data.
			m_badgeObject.SetActive(hasReward);
		}
	}

	public void Select()
	{
		if(m_selectObject)
		{
			m_selectObject.SetActive(true);
		}
	}

	public void Unselect()
	{
		if(m_selectObject)
		{
			m_selectObject.SetActive(false);
		}
	}

	public void onClick()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		if(m_onClickAction != null)
		{
			m_onClickAction(this);
		}
	}
	#endregion
}
