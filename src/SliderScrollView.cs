/*
 * Pages through MAX pages using two panels that slide in turn. On each arrow click the waiting
 * panel slides from one side to the centre while the visible one slides off the opposite side, and
 * then they swap roles. Dot sprites mark the current index, and the arrow buttons are enabled only
 * where a neighbouring page exists. OnChange fires before the tweens with the new index and the
 * incoming panel, while FinishedTween passes the current index to OnFInishedChange when it is
 * called from outside.
 */
using UnityEngine;

public class SliderScrollView : RHMonoBehaviour
{
	public System.Action<int, GameObject> OnChange;
	public System.Action<int> OnFInishedChange;

	public Transform m_rightTrans; //스크린 우측 끝.
	public TweenPosition[] m_tweenPositions;

	[Header("Arrows")]
	public dhUIButton m_leftArrowButton;
	public dhUIButton m_rightArrowButton;

	[Header("Dot")]
	public UISprite[] m_dotSprits;

	/// <summary>
	/// The panel that will come in on the next click; the other panel is the one on screen.
	/// </summary>
	TweenPosition m_selectTweenPosition;

	private const string DOT_ON_FILE_NAME = "guide_index_blue_on";
	private const string DOT_OFF_FILE_NAME = "guide_index_blue_off";


	private int m_index = 0;

	[Header("Config")]
	public int MAX = 5;

	void Start()
	{
		Reset();
	}

	/// <summary>
	/// e.g. with MAX 5, index 0 disables only the left arrow and index 4 disables only the right
	/// arrow.
	/// </summary>
	void updateArrow()
	{
		if (m_leftArrowButton)
			m_leftArrowButton.Enabled = m_index > 0;
		if (m_rightArrowButton)
			m_rightArrowButton.Enabled = (MAX - 1) > m_index;
	}


	/// <summary>
	/// Needs at least two tween positions and m_rightTrans set. Puts panel 0 in the centre at x = 0
	/// and panel 1 off screen, 300 units past the right edge, using panel 0's y and z.
	/// </summary>
	public void Reset()
	{
		setIndex(0);

		if (m_tweenPositions != null && 0 < m_tweenPositions.Length)
		{
			m_selectTweenPosition = m_tweenPositions[1];

			Vector3 pos = m_tweenPositions[0].cachedTransform.localPosition;
			pos.x = 0;
			m_tweenPositions[0].cachedTransform.localPosition = pos;
			pos.x = (m_rightTrans.localPosition.x + 300f);
			m_tweenPositions[1].cachedTransform.localPosition = pos;
		}
		updateArrow();
	}

	public void FinishedTween()
	{
		Debug.Log("FinishedTween");
		if (OnFInishedChange != null)
			OnFInishedChange(m_index);
	}

	/// <summary>
	/// The index is not clamped here; updateArrow's arrow enabling keeps clicks within 0 to MAX-1.
	/// If the index is outside the dot range, every dot shows as off.
	/// </summary>
	private void setIndex(int page)
	{
		m_index = page;
		for (int i = 0; i < m_dotSprits.Length; i++)
		{
			if (page == i)
			{
				m_dotSprits[i].spriteName = DOT_ON_FILE_NAME;
			}
			else
			{
				m_dotSprits[i].spriteName = DOT_OFF_FILE_NAME;
			}
		}
	}

	public void onClickLeft()
	{
		setIndex(m_index - 1);

		if (OnChange != null)
			OnChange(m_index, m_selectTweenPosition ? m_selectTweenPosition.gameObject : null);

		// The incoming panel starts 300 units past the mirrored right edge on the left side and
		// tweens to x = 0; e.g. with the right edge at 640 it goes from -940 to 0.
		if (m_selectTweenPosition && m_rightTrans)
		{
			Vector3 from = m_selectTweenPosition.cachedTransform.localPosition;
			from.x = -(m_rightTrans.localPosition.x) - 300f;
			m_selectTweenPosition.from = from;
			from.x = 0;
			m_selectTweenPosition.to = from;

			m_selectTweenPosition.ResetToBeginning();
			m_selectTweenPosition.PlayForward();
		}


		// Takes the first panel that is not the incoming one, which with two panels is the visible
		// one. It slides off to the right and becomes the next incoming panel.
		TweenPosition tp = null;
		for (int i = 0; i < m_tweenPositions.Length; i++)
		{
			if (m_selectTweenPosition != m_tweenPositions[i])
			{
				tp = m_tweenPositions[i];
				break;
			}
		}
		if (tp && m_rightTrans)
		{
			tp.from = tp.cachedTransform.localPosition;

			Vector3 to = tp.cachedTransform.localPosition;
			to.x = (m_rightTrans.localPosition.x) + 300f;
			tp.to = to;
			tp.ResetToBeginning();
			tp.PlayForward();
			m_selectTweenPosition = tp;
		}
		updateArrow();
	}

	public void onClickRight()
	{
		setIndex(m_index + 1);

		if (OnChange != null)
			OnChange(m_index, m_selectTweenPosition ? m_selectTweenPosition.gameObject : null);

		// Mirrors onClickLeft: the incoming panel enters from the right, e.g. from 940 when the
		// edge is at 640, and the outgoing one leaves to the left.
		if (m_selectTweenPosition && m_rightTrans)
		{
			Vector3 from = m_selectTweenPosition.cachedTransform.localPosition;
			from.x = (m_rightTrans.localPosition.x) + 300f;
			m_selectTweenPosition.from = from;
			from.x = 0;
			m_selectTweenPosition.to = from;

			m_selectTweenPosition.ResetToBeginning();
			m_selectTweenPosition.PlayForward();
		}


		TweenPosition tp = null;
		for (int i = 0; i < m_tweenPositions.Length; i++)
		{
			if (m_selectTweenPosition != m_tweenPositions[i])
			{
				tp = m_tweenPositions[i];
				break;
			}
		}
		if (tp && m_rightTrans)
		{
			tp.from = tp.cachedTransform.localPosition;

			Vector3 to = tp.cachedTransform.localPosition;
			to.x = -(m_rightTrans.localPosition.x) - 300f;
			tp.to = to;
			tp.ResetToBeginning();
			tp.PlayForward();
			m_selectTweenPosition = tp;
		}
		updateArrow();
	}
}
