/*
 * Displays a shop entry. Show keeps the ShopData and fills the icon, name and description. Refresh
 * and onClick are empty virtual hooks for subclasses.
 */
using UnityEngine;

public class ShopCell : MonoBehaviour {
    public UISprite m_iconSprite;

    public UILabel m_nameLabel;

    public UILabel m_descLabel;

    public dhUIButton m_button;

    protected ShopData m_data;

    public virtual void Show(ShopData data)
    {
        m_data = data;
        Util.SetUISpriteFileName(m_iconSprite, data.IconFileName, true);
        if (m_iconSprite) {
            // The icon is scaled evenly on all three axes, so an IconScale of 1.5 gives (1.5, 1.5,
            // 1.5).
            m_iconSprite.cachedTransform.localScale = Vector3.one * data.IconScale;
        }

        if (m_nameLabel) {
            m_nameLabel.text = data.name_eng;
        }

        if (m_descLabel) {
            m_descLabel.text = data.descript;
        }
    }

    public virtual void	Refresh() {
    }

    public virtual void onClick() {
    }
}
