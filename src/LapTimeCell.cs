/*
 * Pooled lap-time row. Show fills the lap number and time and marks the row Play, Play slides it
 * at its current height, and Hide returns it to Cache.
 */
using UnityEngine;

public class LapTimeCell : RHMonoBehaviour 
{
	public UILabel m_titleLabel;
	public UILabel m_timeLabel;

	public TweenPosition m_tweenPosition;

   	public CommonStatus Status = CommonStatus.Cache;

	public void Show(int lap, float time)
	{
		Status = CommonStatus.Play;
		cacheGameObject.SetActive(true);

		if(m_titleLabel)
		{
			m_titleLabel.text = string.Format("{0} LAP", lap);
		}

		// e.g. 83.4567 seconds gives minute 1 and second 23.4567, shown as "01:23.457".
		int minute = (int)(time / 60.0f);
		float second = time % 60.0f;

		if(m_timeLabel)
		{
			m_timeLabel.text = string.Format("{0:00}:{1:00.000}", minute, second);
		}
	}

	public void Play()
	{
		if(m_tweenPosition)
		{
			// Both tween ends take the cell's current y, so the slide keeps the row's height and
			// moves only in x and z.
			Vector3 trans = m_tweenPosition.from;
			trans.y = cacheTransform.localPosition.y;
			m_tweenPosition.from = trans;

			trans = m_tweenPosition.to;
			trans.y = cacheTransform.localPosition.y;
			m_tweenPosition.to = trans;

			m_tweenPosition.ResetToBeginning();
			m_tweenPosition.PlayForward();
		}
	}

	public void Hide()
	{
		Status = CommonStatus.Cache;
		cacheGameObject.SetActive(false);
	}
}
