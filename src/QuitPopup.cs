/*
 * Quit prompt whose install button plays a click, opens the configured cross-promotion URL and
 * closes the popup.
 */
using UnityEngine;

public class QuitPopup : PopupUI
{
    public void onClickInstall()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
        Application.OpenURL(Config.CROSS_URL);

        HideUI();
    }
}
