/*
 * Lays the labels left to right with Margin between them, then shifts the row left by half its
 * span for Center or its whole span for Right.
 */
using UnityEngine;

public class dhHorizontalLabelAlign : MonoBehaviour {
	
	public enum Side
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
	
	public Side side;
	public UILabel[] m_labels;
	public float Margin;
	
	
	public void Set()
	{
		float pos = 0;
		
		for(int i = 0 ; i < m_labels.Length ; ++i)
		{
			Vector3 v = m_labels[i].cachedTransform.localPosition;
			v.x = pos;
			m_labels[i].cachedTransform.localPosition = v;
			
			pos += m_labels[i].width + Margin;
		}
		pos -= Margin;
		
		if(side != Side.Left)
		{
			
			for(int i = 0 ; i < m_labels.Length ; ++i)
			{
				Vector3 v = m_labels[i].cachedTransform.localPosition;
				// Example: widths 100 and 50 with margin 10 give a span of 160. Center (1) shifts
				// each label by 80, Right (2) by 160.
				v.x -= pos * 0.5f * (int)side;
				m_labels[i].cachedTransform.localPosition = v;
			}
		}
	}
}
