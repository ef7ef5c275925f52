/*
 * Fills the scroll grid with one OtherShopCell per Other-menu shop entry, repositions the grid,
 * then calls scrollAlign after 0.1 seconds.
 */
using System.Collections.Generic;

public class OtherShopLayer : ShopLayer 
{
	public ScrollViewGrid m_gird;

	void Start()
	{
		if(m_gird)
		{
			List<ShopData> marketList = ShopTable.GetData(ShopMenuType.Other);
			for (int i = 0; i < marketList.Count; i++) 
			{
				OtherShopCell cell = Util.CreateObject<OtherShopCell>(m_gird.cacheTransform, m_gird.scrollViewItem);
				if(cell)
				{
					cell.Show(marketList[i]);
				}
			}

			if(m_gird)
			{
				m_gird.reposition();
			}
		}

		Invoke("scrollAlign", 0.1f);
	}
}
