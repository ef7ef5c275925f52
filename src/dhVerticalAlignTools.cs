/*
 * Stacks items downward from y = 0 in list order; with heights 100, 50 and margin 10, tops go to
 * 0, -110 and -170.
 */
using UnityEngine;
using System.Collections.Generic;

public static class dhVerticalAlignTools {
	
	public static void Set(List<dhVerticalAlignItem> items, float margin = 0f)
	{
		float pos = 0;
		
		for(int i = 0 ; i < items.Count ; ++i)
		{
			Vector3 v = items[i].cacheTransform.localPosition;
			v.y = -pos;
			items[i].cacheTransform.localPosition = v;
			
			pos += items[i].Height + margin;
		}
	}
}
