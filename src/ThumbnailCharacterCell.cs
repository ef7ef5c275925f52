/*
 * Draws a small team-member thumbnail. Show picks the sprite "upgrade_team_cha_{id}" when
 * CharacterManager.isCharacter is true for the id, and the off sprite otherwise; id 7, for
 * example, gives "upgrade_team_cha_7". onClick opens the character info popup only for ids that
 * pass the same check.
 */
using UnityEngine;

public class ThumbnailCharacterCell : RHMonoBehaviour {
    public UISprite m_iconSprite;

    private int m_characterID;

    public void Show(int charID, bool view) {
        // The id is stored even when the cell is hidden, and onClick uses it later.
        m_characterID = charID;
        if (view) {
            Util.SetUISpriteFileName(m_iconSprite, ( CharacterManager.Instance.isCharacter(charID) ? string.Format("upgrade_team_cha_{0}", charID) : string.Format("upgrade_team_cha_off") ), true);
        }

        // The sprite is set only when the cell is visible, so a hidden cell keeps its old sprite.
        cacheGameObject.SetActive(view);
    }

    public void onClick() {
        SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main", false );

        if (CharacterManager.Instance.isCharacter(m_characterID)) {
            CharacterData charData		= CharacterTable.GetData(m_characterID);
            if (charData) {
                CharacterInfoPopupData popupData	= new CharacterInfoPopupData(charData);
                PopupUI.ShowPopup(PopupType.CharacterInfoPopup, popupData, null, null, true);
            }
        }
    }
}
