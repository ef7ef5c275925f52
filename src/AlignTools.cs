/*
 * Lays the active widgets out in a row, Margin apart, and centres the row on x 0; inactive or
 * missing widgets take no space.
 */
using UnityEngine;

public class AlignTools : RHMonoBehaviour {
	public UIWidget[] m_widgets;
	public float Margin;
	
	public void SetAllign()
	{
		float pos = 0;
		
		for(int i = 0 ; i < m_widgets.Length ; ++i)
		{
			if(!m_widgets[i] || !m_widgets[i].gameObject.activeSelf)
				continue;
			
			Vector3 v = m_widgets[i].transform.localPosition;
			v.x = pos + m_widgets[i].width * 0.5f;
			m_widgets[i].transform.localPosition = v;
			
			pos += m_widgets[i].width + Margin;
		}
		// Example: widths 100 and 50 with Margin 10 give centres 50 and 135 and a row width of
		// 160, which the second pass shifts to -30 and 55.
		pos -= Margin;
		
		for(int i = 0 ; i < m_widgets.Length ; ++i)
		{
			if(!m_widgets[i] || !m_widgets[i].gameObject.activeSelf)
				continue;
			
			Vector3 v = m_widgets[i].transform.localPosition;
			v.x -= pos * 0.5f;
			m_widgets[i].transform.localPosition = v;
		}
	}
}
