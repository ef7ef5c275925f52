/*
 * Fills the cells with the diamond shop entries in table order, one entry per cell, so the array
 * must hold at least that many, then runs scrollAlign after 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CashShopLayer : ShopLayer 
{
	// ===========================================================
	// Fields
	// ===========================================================
	public CashShopCell[] m_cells;

	// ===========================================================
	// Methods
	// ===========================================================
	void Start()
	{      
		List<ShopData> list = ShopTable.GetData( ShopMenuType.Diamond );
		for( int i = 0; i < list.Count; ++i )
		{
			m_cells[ i ].Show( list[ i ] );
		}

		Invoke( "scrollAlign", 0.1f );
	}
}
