/*
 * Shows a pooled pop-up with a currency icon and amount at a world point, then plays its rise and
 * fade tweens. While status is Play, further Show calls are ignored until Hide returns the object
 * to Cache.
 */
using UnityEngine;

public class FinishEffectObject : RHMonoBehaviour {
	public AlignTools m_alignTools;
	public UISprite m_iconSprite;
	public UILabel m_valueLabel;
	public TweenAlpha[] m_tweenAlphas;
	public TweenPosition m_tweenPosition;

	public CommonStatus status = CommonStatus.Cache;

	/// <summary>
	/// 획득한 재화의 아이콘과 수치를 표시하는 이펙트
	/// </summary>
	/// <param name="type">WealthType</param>
	/// <param name="id">재화ID</param>
	/// <param name="v">증감한 수</param>
	/// <param name="additional"></param>
	/// <param name="pt"></param>
	public void Show (WealthType type, int id, int v, int additional, Vector3 pt)
	{
		if (status != CommonStatus.Play)
		{
			status = CommonStatus.Play;
			
			cacheGameObject.SetActive (true);
			cacheTransform.position = pt;

			Util.SetUISpriteFileName (m_iconSprite, MRUtil.GetWealthIcon(type, id), true);
			// With v 120 and additional 30 the label reads "120+30"; an additional of 0 or less
			// shows just "120".
			if (m_valueLabel)
			{
				//0보단 클 때
				m_valueLabel.text = 0 < additional
							? string.Format ("{0}+{1}", v, additional)
							: string.Format ("{0}", v);
			}

			//align시킨다.
			if (m_alignTools)
			{
				m_alignTools.SetAllign();
			}

			// move object
			if (m_tweenPosition) {
				// The pop-up rises from 30 to 80 units above the placed local position.
				m_tweenPosition.from = cacheTransform.localPosition + new Vector3(0, 30);
				m_tweenPosition.to = cacheTransform.localPosition + new Vector3(0, 80);
				m_tweenPosition.ResetToBeginning();
				m_tweenPosition.PlayForward();
			}
			
			// m_tweenAlphas must be assigned; each fade restarts from its beginning.
			for (int i = 0; i < m_tweenAlphas.Length; i++)
			{
				m_tweenAlphas [i].ResetToBeginning ();
				m_tweenAlphas [i].PlayForward ();
			}
		}
	}
	
	public void Hide ()
	{
		cacheGameObject.SetActive (false);
		status = CommonStatus.Cache;
	}
}
