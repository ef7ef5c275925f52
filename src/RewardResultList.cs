/*
 * Collects rewards and merges entries that share the same type and id.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardResultList : MonoBehaviour
{
	List<RewardResult> m_list = new List<RewardResult>();

	public List<RewardResult> List
	{
		get { return m_list; }
	}

	public void Clear()
	{
		m_list.Clear();
	}

	/// <summary>
	/// e.g. adding type T with id 1 and value 100, then again with value 50, leaves one entry with
	/// Value 150; a different type or id adds a new entry.
	/// </summary>
	public void Add(RewardType type, int id, int value)
	{
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i].RewardType == type &&
	        m_list[i].ID == id)
			{
				m_list[i].Value += value;
				return;
			}
		}
		m_list.Add(new RewardResult(type, id, value));
	}
}
