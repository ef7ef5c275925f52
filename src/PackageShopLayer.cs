/*
 * Builds the package shop by creating one cell per Package entry in ascending Index order. It
 * skips entries whose PurchaseLimitType is 0 when ShopStorageManager rejects them, stacks the
 * cells vertically, updates the panel anchors and aligns the scroll.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class PackageShopLayer : ShopLayer 
{
	public ScrollViewGrid m_gird;
	public GameObject[] m_packageCellItems;

	void Start()
	{
		List<dhVerticalAlignItem> verticalAlignlist = new List<dhVerticalAlignItem>();

		if (m_gird)
		{
			List<ShopData> marketList = ShopTable.GetData(ShopMenuType.Package);
			marketList.Sort((ShopData xx, ShopData yy) =>
			{ return xx.Index < yy.Index ? -1 : xx.Index > yy.Index ? 1 : 0; });

			for (int i = 0; i < marketList.Count; i++)
			{
				if ((int)marketList[i].PurchaseLimitType == 0 && !ShopStorageManager.Instance.Valid(marketList[i]))
					continue;

				// The numeric value of CellType indexes m_packageCellItems, so each cell type
				// needs a prefab at that position.
				PackageShopCell cell = Util.CreateObject<PackageShopCell>(m_gird.cacheTransform, m_packageCellItems[(int)marketList[i].CellType]);
				if (cell)
				{
					cell.Show(marketList[i]);
					verticalAlignlist.Add(cell);
				}
			}

			dhVerticalAlignTools.Set(verticalAlignlist);
		}

		m_scrollView.panel.UpdateAnchors();
		scrollAlign();
	}
}
