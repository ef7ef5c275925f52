using UnityEngine;

/// <summary>
/// Pooled row for a race record showing store name, user name and a level icon; Show marks it Play
/// and activates it, and its record must not be null.
/// </summary>
public class RunningRaceCell : RHMonoBehaviour 
{
	public UILabel m_ownerLabel;
	public UILabel m_userLabel;

	public UISprite m_portraitSprite;
	public UISprite m_levelSprite;

	public UISprite m_buttonNormalSprite;
	public UISprite m_buttonSelectSprite;
	
   	public CommonStatus Status = CommonStatus.Cache;
	
	public void Show(Record record)
	{
		cacheGameObject.SetActive(true);

		Status = CommonStatus.Play;

		if(m_ownerLabel)
		{
			m_ownerLabel.text = record.StoreName;
		}

		if(m_userLabel)
		{
			m_userLabel.text = record.UserName;
		}

        	if(m_levelSprite)
        	{
           		// The level icon's sprite name is derived from the user's level.
           		Util.SetUISpriteFileName(m_levelSprite, MRUtil.GetCharacterLevelIconSpriteName(record.UserLevel));
        	}
	}
}
