/*
 * Builds a grid of selectable cars for one team. Rare cars are reduced to one per Data.id and
 * sorted by character, then grade. Each gets a cell wired to the caller's selection callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectMinicarLayer : RHMonoBehaviour
{
	public int TeamID;
	public ScrollViewGrid m_grid;
	public GameObject m_emptyObject;

	protected List<Car> m_datas = null;
	protected List<SelectMinicarInventoryCell> m_cells = new List<SelectMinicarInventoryCell>();

	public virtual void Init(System.Action<SelectMinicarInventoryCell> selectCallback)
	{
		List<Car> list = DH_Singleton<CarManager>.Instance.GetCars(GarageType.Rare, TeamID);

		//악몽팀은 최고 등급만 표기 
		if (Config.CONST_NIGHTMARE_TEAM_ID == TeamID)
		{
			// Sorting by StatGrade descending puts the highest graded car first for each Data.id,
			// so the duplicate check below keeps it; other teams keep the first in manager order.
			list.Sort((xx, yy) =>
			{
				if (xx.StatGrade < yy.StatGrade) return 1;
				if (xx.StatGrade > yy.StatGrade) return -1;
				return 0;
			});

		}
		//중복 캐릭터는 삭제 

		//별도의 중복체크용 Dict
		Dictionary<int, Car> dict = new Dictionary<int, Car>();

		for (int i = 0; i < list.Count; i++)
		{
			if (dict.ContainsKey(list[i].Data.id) == false)
				dict.Add(list[i].Data.id, list[i]);
		}

		list.Clear();

		m_datas = new List<Car>(dict.Values);

		// Ascending by CharacterID, then by Grade.
		m_datas.Sort((xx, yy) =>
		{
			if (xx.Data.CharacterID < yy.Data.CharacterID) return -1;
			if (xx.Data.CharacterID > yy.Data.CharacterID) return 1;

			if (xx.Data.Grade < yy.Data.Grade) return -1;
			if (xx.Data.Grade > yy.Data.Grade) return 1;

			return 0;
		});


		for (int i = 0; i < m_datas.Count; i++)
		{
			var cell = Util.CreateObject<SelectMinicarInventoryCell>(m_grid.cacheTransform, m_grid.scrollViewItem, m_cells);

			if (cell)
			{
				cell.Show(m_datas[i], selectCallback);
			}
		}

		m_grid.reposition();
	}

	public virtual void Show()
	{
		cacheGameObject.SetActive(true);

		if (m_emptyObject)
		{
			// The empty-state object shows only when no cars were found; Init must run first.
			m_emptyObject.SetActive(0 >= m_datas.Count);
		}
	}

	public virtual void Hide()
	{
		cacheGameObject.SetActive(false);
	}

	/// <summary>
	/// Returns every cell whose car has the given character ID, possibly none.
	/// </summary>
	public List<SelectMinicarInventoryCell> GetCells(int characterID)
	{
		List<SelectMinicarInventoryCell> cells = new List<SelectMinicarInventoryCell>();

		for(int i = 0; i < m_cells.Count; i++)
		{
			if(m_cells[i].Car.Data.CharacterID == characterID)
			{
				cells.Add(m_cells[i]);
			}
		}

		return cells;
	}
}
