/*
 * Drives a button's background, value label and icon; each setter skips a part left unassigned,
 * and Enabled swaps the background sprite only when the matching sprite name is set.
 */
using UnityEngine;

public class dhUIButton : RHMonoBehaviour {
	public UISprite m_bgSprite;
	public string m_normalSpriteName;
	public string m_disableSpriteName;
	public UILabel m_valueLabel;
	public UISprite m_iconSprite;

	private bool m_enabled = true;

	public bool Enabled
	{
		get { return m_enabled; }
		set
		{
			m_enabled = value;
			
			if(m_bgSprite)
			{
				string spriteName = value ? m_normalSpriteName : m_disableSpriteName;
				if(!string.IsNullOrEmpty(spriteName))
					m_bgSprite.spriteName = spriteName;
			}
		}
	}
	
	public void SetValue(string value)
	{
		if(m_valueLabel)
			m_valueLabel.text = value;
	}
	
	public void SetIconSpriteName(string spriteName)
	{
		if(m_iconSprite)
			m_iconSprite.spriteName = spriteName;
	}
}
