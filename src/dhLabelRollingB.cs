/*
 * Counts a UILabel's number from its old value to a new one over time seconds, formatted by
 * format.
 */
using UnityEngine;

public class dhLabelRollingB : MonoBehaviour {
	public float time = 0.5f;
	public string format = "{0:#,##0}";
	
	private UILabel m_label;
	private long m_from;
	private long m_to;
	private float m_currentTime = -1f;
	private bool m_isShow;
	
	public void Show(long value)
	{
		if(!m_label)
			m_label = GetComponent<UILabel>();
		
		// A second Show during a roll starts from the value on screen, not from the old target.
		m_from = m_isShow ? current : value;
		m_to = value;
		m_isShow = true;
		m_currentTime = 0f;
		
		// Equal values or an inactive object jump straight to the final text.
		if(m_from == m_to || !gameObject.activeInHierarchy)
			finish();
	}
	
	private long current
	{
		// Example: from 0 to 1000 with time 0.5, at 0.25 s this gives 500.
		get { return m_currentTime < 0 ? m_to : (long)Mathf.Lerp(m_from, m_to, m_currentTime / time); }
	}
	
	void Update()
	{
		if(m_currentTime < 0)
			return;
		
		m_currentTime += Time.deltaTime;
		if(m_currentTime < time)
			setText(current);
		else
			finish();
	}
	
	void OnDisable()
	{
		if(0 <= m_currentTime)
			finish();
	}
	
	private void finish()
	{
		m_currentTime = -1f;
		setText(m_to);
	}
	
	private void setText(long value)
	{
		if(m_label)
			m_label.text = string.Format(format, value);
	}
}
