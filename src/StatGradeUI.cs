/*
 * Shows a grade label with the given text, or hides the whole object.
 */
using UnityEngine;

public class StatGradeUI : RHMonoBehaviour
{
	public UILabel m_textLabel;

	public void Show(string s)
	{
		cacheGameObject.SetActive(true);
		if (m_textLabel)
		{
			m_textLabel.text = s;
		}
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
	}
}
