/*
 * Lights the stage flags in front of the current stage and moves a pivot to the current flag.
 */
using UnityEngine;

public class StageProgressUI : RHMonoBehaviour
{
	const string OFF_FILE_NAME = "time_attack_flag_off";
	const string ON_FILE_NAME = "time_attack_flag_on";

	public UISprite[] m_iconSprites;
	public Transform m_pivotTrans;

	public void Show(int index)
	{
		// The argument is 1-based. For Show(3), index becomes 2: icons 0 and 1 use the "on"
		// sprite, and the pivot moves to icon 2's x position. For Show(1), no icon is on, and the
		// pivot moves to icon 0.
		index-=1;
		UISprite currentSprite = null;
		for (int i = 0; i < m_iconSprites.Length; i++)
		{
			Util.SetUISpriteFileName(m_iconSprites[i], i < index ? ON_FILE_NAME : OFF_FILE_NAME, true);
			if (i == index)
			{
				currentSprite=m_iconSprites[i];
			}
		}
		if (currentSprite && m_pivotTrans)
		{
			Vector3 pivotPos=m_pivotTrans.position;
			pivotPos.x=currentSprite.cachedTransform.position.x;
			m_pivotTrans.position=pivotPos;
		}
	}
}
