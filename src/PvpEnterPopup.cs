/*
 * Entry screen for PVP. On open, it marks the first visit in PlayerPrefs and refreshes badges. It
 * then asks MRUtil.ValidPvpTime whether PVP is available and shows either the reset object or the
 * check-server object. Entering repeats the check with true and, only on success, stops the drone
 * sound and loads the PvpGameLayer scene behind a transition. The other buttons open an FAQ entry,
 * the ranking and the shop's gem tab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PvpEnterPopup : PopupUI {
    public GameObject m_resetObject;
    public GameObject m_checkServerObject;
    static System.Action ua;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "grandprix_popup");

        // The key is set to 1 the first time, so the badge refresh runs only on the first visit.
        if (PlayerPrefs.GetInt(Config.SAVE_PVP_ENTER_KEY, 0) == 0) {
            PlayerPrefs.SetInt(Config.SAVE_PVP_ENTER_KEY, 1);
            UI_Singleton<BadgeManager>.Instance.Refresh();
        }

        Refresh();

        MRUtil.ValidPvpTime(false, (bool success) => {
            // Exactly one of the two objects ends up active, and the check result decides which
            // one.
            if (m_resetObject)
            {
                m_resetObject.SetActive(success);
            }

            if (m_checkServerObject)
            {
                m_checkServerObject.SetActive(!success);
            }
        });

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

    void joinPvp() {
        // The drone sound is stopped only when sound effects are on and the drone is playing,
        // before the scene is left.
        if (PlayerPrefsManager.IsOnSFX() && UI_Singleton<DecorationManager>.Instance.m_droneObject && 
            UI_Singleton<DecorationManager>.Instance.m_droneObject.status == CommonStatus.Play)
        {
            SoundManager.instance.StopSound(SoundManager.SoundType.effect, "drone");
        }

        SceneTransitionManager.Instance.Show(delegate ()
        {
            // The scene is loaded inside the transition's callback, and the transition is hidden
            // after that call.
            SceneManager.LoadScene("PvpGameLayer");
            SceneTransitionManager.Instance.Hide();
        });
    }

    public void onClickEnter()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

        MRUtil.ValidPvpTime(true, (bool success) => {
            if (success)
            {
                joinPvp();
            }
        });
    }

    public void onClickInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        FaqDetailPopupData data = new FaqDetailPopupData(FaqTable.GetData(22));
        ShowPopup(PopupType.FaqDetailPopup, data);
    }

    public void onClickRanking()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        MRUtil.ShowPvpRankingPopup();
    }

    public void onClickShop()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        MRUtil.ShowShopPopup(new ShopPopupData(ShopTabMenu.Gem));
    }
}
