/*
 * Shows the car won from a gacha draw. When the popup data carries a car, the popup chooses one of
 * two particle effects by the isBlue flag, shows the car icon from its atlas and plays a ready
 * sound, and then the base popup setup runs. A tween end callback, FinishedTween, then plays the
 * result sound and hides the popup one second later.
 */
using UnityEngine;
using Spine.Unity;
public class GachaResultPopup : PopupUI
{
    public GameObject m_particleObject;
    public GameObject m_particleObjectGreen;
    public UISprite m_carSprite;
    public SkeletonAnimation m_characterSpine;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        GachaResultPopupData data = popupData as GachaResultPopupData;
        if (data && data.car)
        {
            if (m_particleObject)
            {
                // Exactly one of the two particle objects ends up active, and isBlue decides which
                // one.
                m_particleObject.SetActive(data.isBlue);
            }

            if (m_particleObjectGreen)
            {
                m_particleObjectGreen.SetActive(!data.isBlue);
            }

            if (m_carSprite)
            {
                m_carSprite.cachedGameObject.SetActive(true);
            }

            MRUtil.SetCarSpriteAtlas(m_carSprite, data.car.Data.AtlasNum);
            Util.SetUISpriteFileName(m_carSprite, data.car.Data.IconFileName, true);
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "gacha_ready");
        }
        
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public void FinishedTween() {
        // Invoke finds HideUI by its string name, so renaming that method would stop the popup
        // from closing without any compile error.
        Invoke("HideUI", 1.0f );
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "gacha_result");
    }
}
