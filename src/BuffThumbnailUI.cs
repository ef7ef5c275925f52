/*
 * Shows a row of buff thumbnails: a gold cell and a gold effect that follow the user's double-gold
 * buff, plus one pooled cell for each active team buff, laid out by a grid. Refresh rebuilds the
 * row. It hides every pooled cell, then asks getBuffCell for a cell for each team buff, reusing
 * any cell in Cache status before creating a new one. ShowTeamBuff adds one cell without hiding
 * the others, and each OnChange handler just calls Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffThumbnailUI : UI_Singleton<BuffThumbnailUI>
{
	public UIGrid m_grid;
	public GameObject m_itemObject;
	[Header("Gold")]
	public GoldBuffThumbnailCell m_goldBuffThumbnailCell;

	public GameObject m_goldBuffEffectObject;

	/// <summary>
	/// Pool of team-buff cells; nothing in this class removes an entry, cells are only hidden and
	/// handed out again.
	/// </summary>
	List<BuffThumbnailCell> m_cells = new List<BuffThumbnailCell>();

	public void Init()
	{
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		if( m_goldBuffThumbnailCell )
		{
			if( DH_Singleton<MRUser>.Instance.isDoubleGoldBuff() )
			{
				m_goldBuffThumbnailCell.Show();
			}
			else
			{
				m_goldBuffThumbnailCell.Hide();
			}
		}

		if( m_goldBuffEffectObject )
		{
			// The previous state is kept so gold_double plays only when the effect goes from
			// hidden to shown, not on every refresh while it stays on.
			bool active = m_goldBuffEffectObject.activeSelf;

			// The effect needs both the double-gold buff and the user's EffectEnabled setting,
			// while the cell above needs only the buff.
			m_goldBuffEffectObject.SetActive(DH_Singleton<MRUser>.Instance.isDoubleGoldBuff() && DH_Singleton<MRUser>.Instance.EffectEnabled);

			if( !active && m_goldBuffEffectObject.activeSelf )
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "gold_double", false);
			}
		}

		// 기존데이터 숨기기
		for( int i = 0; i < m_cells.Count; i++ )
		{
			m_cells[i].Hide();
		}

		// 팀 버프
		List<TeamBuff> list = DH_Singleton<TeamBuffManager>.Instance.GetActiveTeamBuffs();
		// If getBuffCell returns null (no free cell and no grid or prefab to create one), that
		// buff is skipped.
		for( int i = 0; i < list.Count; i++ )
		{
			BuffThumbnailCell cell = getBuffCell();
			if( cell )
			{
				cell.Show(list[i]);
			}
		}

		if( m_grid )
		{
			m_grid.Reposition();
		}
	}

	/// <summary>
	/// Returns the first pooled cell whose Status is Cache; otherwise it instantiates m_itemObject
	/// under the grid, passing m_cells along, and returns null when either is unset.
	/// </summary>
	private BuffThumbnailCell getBuffCell()
	{
		for( int i = 0; i < m_cells.Count; i++ )
		{
			if( CommonStatus.Cache == m_cells[i].Status )
			{
				return m_cells[i];
			}
		}

		if( m_grid && m_itemObject )
		{
			return Util.CreateObject<BuffThumbnailCell>(m_grid.transform, m_itemObject, m_cells);
		}

		return null;
	}

	/// <summary>
	/// Adds one team-buff cell next to those already shown; unlike Refresh it hides nothing first.
	/// </summary>
	public void ShowTeamBuff(TeamBuff buff)
	{
		if( buff )
		{
			BuffThumbnailCell cell = getBuffCell();
			if( cell )
			{
				cell.Show(buff);
			}

			if( m_grid )
			{
				m_grid.Reposition();
			}
		}
	}

	/// <summary>
	/// Hides only the team-buff cells; the gold cell and gold effect keep their state.
	/// </summary>
	public void Clear()
	{
		for( int i = 0; i < m_cells.Count; i++ )
		{
			m_cells[i].Hide();
		}
	}

	private void OnChangeEffectEnabled()
	{
		Refresh();
	}

	private void OnChangeDoubleGoldBuff()
	{
		Refresh();
	}

	private void OnChangeSpeedUp()
	{
		Refresh();
	}

	private void OnChangeBuffUI()
	{
		Refresh();
	}
}
