/*
 * Small view that shows a value label and an optional icon, activating itself on Show and
 * deactivating on Hide; the two-argument Show sets the icon and then defers to the one-argument
 * Show.
 */
using UnityEngine;

public class PurchaseResultCell : RHMonoBehaviour
{
    public UISprite m_iconSprite;
    public UILabel m_valueLabel;

    public void Show( string icon, string value )
    {
        Util.SetUISpriteFileName( m_iconSprite, icon );
        Show( value );
    }

    public void Show(string value)
    {
        cacheGameObject.SetActive(true);

        if( m_valueLabel ) {
            m_valueLabel.text = value;
        }
    }

    public void Hide()
    {
        cacheGameObject.SetActive(false);
    }

}
