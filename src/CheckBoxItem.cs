/*
 * A toggle that shows or hides a highlight object when checked, and routes start-up and click
 * selection through the linked CheckBoxTools rather than changing its own state.
 */
using UnityEngine;

public class CheckBoxItem : MonoBehaviour {
    public GameObject m_selectGameObject;
    
    public CheckBoxTools m_checkBoxTools;

    public bool isCheck;

    public bool isStartCheck;

    public int Index = -1;

	// Use this for initialization
	void Start () {
		if(isStartCheck && m_checkBoxTools)
        {
            m_checkBoxTools.onSelect( this );
        }
	}
	
    public void Select()
    {
		// Returning early makes a repeated select harmless, so the highlight is only switched on a
		// real transition.
		if(isCheck)
		{
			return;
		}

        isCheck = true;

        if(m_selectGameObject)
        {
            m_selectGameObject.SetActive(true);
        }
    }
    public void Unselect()
    {
		if(!isCheck)
		{
			return;
		}

        isCheck = false;

        if(m_selectGameObject)
        {
            m_selectGameObject.SetActive(false);
        }
    }

    public void onClickButton()
    {
        SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main", false );

        if( m_checkBoxTools )
        {
            m_checkBoxTools.onSelect( this );
        }
    }
}
