/*
 * Shows only the object at the selected index; Select also raises OnChange, but only when the
 * index changes.
 */
using UnityEngine;

public class dhToggleButtonsB : MonoBehaviour {
	public GameObject[] m_selectObjects;
	
	[System.NonSerialized]
	public System.Action<int> OnChange;
	
	/// <summary>
	/// Starts at -1, so the first Select of any index from 0 goes through.
	/// </summary>
	private int m_selectIndex = -1;
	
	public int SelectIndex
	{
		get { return m_selectIndex; }
	}
	
	public void SetSelectIndex(int index)
	{
		m_selectIndex = index;
		
		for(int i = 0 ; i < m_selectObjects.Length ; ++i)
		{
			if(m_selectObjects[i])
				m_selectObjects[i].SetActive(i == index);
		}
	}
	
	public void Select(int index)
	{
		if(m_selectIndex == index)
			return;
		
		SetSelectIndex(index);
		
		if(OnChange != null)
			OnChange(index);
	}
}
