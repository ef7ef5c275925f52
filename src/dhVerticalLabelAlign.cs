/*
 * Stacks labels downward by height plus Margin, then raises the column by its height for Bottom or
 * by half of it for Center.
 */
using UnityEngine;

public class dhVerticalLabelAlign : MonoBehaviour {
	
	public enum Side
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
	}
	
	public Side side;
	public UILabel[] m_labels;
	public float Margin;
	
	
	public void Set()
	{
		float pos = 0;
		
		for(int i = 0 ; i < m_labels.Length ; ++i)
		{
			Vector3 v = m_labels[i].transform.localPosition;
			v.y = -pos;
			m_labels[i].transform.localPosition = v;
			
			pos += m_labels[i].height + Margin;
		}
		// No margin after the last label: heights 40 and 60 with Margin 10 give 110.
		pos -= Margin;
		
		if(side != Side.Top)
		{
			float offset = side == Side.Center ? pos * 0.5f : pos;
			
			for(int i = 0 ; i < m_labels.Length ; ++i)
			{
				Vector3 v = m_labels[i].transform.localPosition;
				v.y += offset;
				m_labels[i].transform.localPosition = v;
			}
		}
	}
}
