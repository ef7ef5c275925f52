/*
 * Runs the settings popup. Start reads stored preferences into the toggles, language buttons and
 * labels, then gives each control a callback that saves a change and applies it at once to sound,
 * notifications, effects or language. Refresh rewrites the user ID label from the game-services
 * sign-in state, and it runs again after sign-in attempts and data operations. The cloud-download
 * button is gated by a cooldown kept in DestoryTimeStorageManager under
 * Config.AD_DESTORY_STORAGE_DATA_LOAD_ID: RefreshDataLoadButton disables the button and runs a
 * countdown, and the countdown's finish re-enables it. The other methods are button handlers for
 * the leaderboard, store review, contact mail, backup upload and download, credits, coupon, intro
 * and copying the user ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class SettingPopup : PopupUI
{
    public ToggleSwitch m_bgmToggle;
    public ToggleSwitch m_soundToggle;
    public ToggleSwitch m_pushToggle;
    public ToggleSwitch m_effectToggle;
    /// <summary>
    /// The button index is cast to and from LangPack.LangType, so the button order has to follow
    /// that enum's order.
    /// </summary>
    public dhToggleButtonsB m_langButtons;
    public UILabel m_versionLabel;
    public GameObject m_creditLayerObject;
    public UILabel m_userIDLabel;

    [Header("Other")]
    public dhUIButton m_dataLoadButton;
    /// <summary>
    /// Shows the time left before the data download is allowed again; RefreshDataLoadButton
    /// restarts it.
    /// </summary>
    public TimerUI m_dataLoadTimer;
    public GameObject m_couponObject;
    public UISprite m_rakingIconSprite;

    #region IView
    /// <summary>
    /// Every control is null-checked, so a prefab may leave any of them unassigned. Each toggle is
    /// first set from saved state, then given a callback that plays the click sound, updates its
    /// own visual and saves the new value.
    /// </summary>
    private void Start()
    {
        if (m_bgmToggle)
        {
            m_bgmToggle.setStatus(PlayerPrefsManager.IsOnMusic());
            m_bgmToggle.onClickCallback = (isOn) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
                m_bgmToggle.setStatus(isOn);
                PlayerPrefsManager.SetMusicOn(isOn);

                // The sound manager is refreshed after the new setting is saved. The branch below
                // then rereads the saved value, which matches isOn at that point.
                SoundManager.instance.RefreshStatus();
                if (!PlayerPrefsManager.IsOnMusic())
                {
                    SoundManager.instance.StopBgm(); 
                }
                else
                {
                    SoundManager.instance.PlayBgm();
                }
            };
        }

        if (m_soundToggle)
        {
            m_soundToggle.setStatus(PlayerPrefsManager.IsOnSFX());
            m_soundToggle.onClickCallback = (isOn) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
                m_soundToggle.setStatus(isOn);
                PlayerPrefsManager.SetSFXOn(isOn);

                SoundManager.instance.RefreshStatus();
                // Turning effect sounds off also stops the drone's effect sound by name, but only
                // while the decoration drone exists and its status is Play. Turning sounds back on
                // does not restart it.
                if (isOn == false)
                {
                    if (UI_Singleton<DecorationManager>.Instance.m_droneObject
                        && UI_Singleton<DecorationManager>.Instance.m_droneObject.status == CommonStatus.Play)
                    {
                        SoundManager.instance.StopSound(SoundManager.SoundType.effect, "drone");
                    }
                }
            };
        }

        if (m_pushToggle)
        {
            m_pushToggle.setStatus(PlayerPrefsManager.IsOnServerPush());
            m_pushToggle.onClickCallback = (isOn) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
                m_pushToggle.setStatus(isOn);
                PlayerPrefsManager.SetServerPush(isOn);

                // Disabling push cancels every scheduled local notification. Enabling it only
                // saves the flag and schedules nothing here.
                if (isOn == false)
                {
                    DH_Singleton<NotificationManager>.Instance.CancelAllLocalNotification();
                }
            };            
        }

        if (m_effectToggle)
        {
            m_effectToggle.setStatus(DH_Singleton<MRUser>.Instance.EffectEnabled);
            m_effectToggle.onClickCallback = (isOn) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
                m_effectToggle.setStatus(isOn);
                // This flag is stored on MRUser rather than through PlayerPrefsManager. The
                // broadcast sends OnChangeEffectEnabled to objects under the UI root so they can
                // apply it.
                DH_Singleton<MRUser>.Instance.EffectEnabled = isOn;
                UIRoot.Broadcast("OnChangeEffectEnabled");
            };
        }

        if(m_langButtons)
        {
			// The current language code selects a button, and a chosen index is cast back to
			// LangType. For example, button 1 selects whichever language has enum value 1.
			m_langButtons.SetSelectIndex((int)LangPack.langCode);
			m_langButtons.OnChange = (index) =>
			{
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
                LangPack.ChangeLangType((LangPack.LangType)index);
            };
        }

        if (m_versionLabel)
        {
            m_versionLabel.text = string.Format("VER.{0}", Config.CURRENT_GAME_VERSION);
        }

        if(m_dataLoadTimer)
        {
            // The timer shows minutes and seconds and starts idle. When a countdown ends,
            // RefreshDataLoadButton rechecks the cooldown and can enable the button again.
            m_dataLoadTimer.setTextType(TimerUI.TextType.MMSS);
            m_dataLoadTimer.stopTimer();
            m_dataLoadTimer.Reset();
            m_dataLoadTimer.setFinishedCallback(() => {

                RefreshDataLoadButton();
            });
        }

        if (m_couponObject)
        {
            // The coupon entry is hidden only on iPhone builds; it stays visible on every other
            // platform, including the editor.
            m_couponObject.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
        }

        // The first sprite name is used only on iPhone; any other platform gets the second name.
        Util.SetUISpriteFileName(m_rakingIconSprite, (Application.platform == RuntimePlatform.IPhonePlayer) ? "icon_ranking_apple" : "icon_ranking_google");

        // Both calls set the initial button, timer and label state once wiring is done.
        RefreshDataLoadButton();
        Refresh();
    }

    /// <summary>
    /// The label shows the signed-in user's identifier, or a localized placeholder when no user is
    /// authenticated, so it has to be rerun whenever the sign-in state or the language changes.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        if(m_userIDLabel)
        {
            m_userIDLabel.text = string.Format("[0ffffc]USER ID:[-] {0}", NPBinding.GameServices.LocalUser.IsAuthenticated ? NPBinding.GameServices.LocalUser.Identifier : LangPack.Get("SettingPopupUserIdEmptyDesc"));
        }
    }

    /// <summary>
    /// Reruns Refresh so the localized placeholder in the user ID label picks up the new language.
    /// </summary>
    void OnChangeLang()
    {
        Refresh();
    }
    #endregion

    #region Public Method
    /// <summary>
    /// valid is true when the stored cooldown for the data-load key has passed. The timer is
    /// stopped and reset on every call so an old countdown does not keep running. A new countdown
    /// to the stored end time starts only while the cooldown is still active, and the button is
    /// enabled exactly when valid is true.
    /// </summary>
    public void RefreshDataLoadButton()
    {
        bool valid = DH_Singleton<DestoryTimeStorageManager>.Instance.ValidAD(Config.AD_DESTORY_STORAGE_DATA_LOAD_ID);

        if (m_dataLoadTimer)
        {
            m_dataLoadTimer.stopTimer();
            m_dataLoadTimer.Reset();

            if (valid == false)
            {
                m_dataLoadTimer.startTimer(DH_Singleton<DestoryTimeStorageManager>.Instance.GetDateTime(Config.AD_DESTORY_STORAGE_DATA_LOAD_ID), 1.0f);
            }
        }
        if (m_dataLoadButton)
        {
            m_dataLoadButton.Enabled = valid;
        }
    }
    #endregion

    #region Button Events
    /// <summary>
    /// The loading indicator is shown first and every branch hides it. If services are unavailable,
    /// it is hidden right away. If sign-in fails, it is hidden in the callback. Otherwise
    /// reportScore hides it once the score report returns.
    /// </summary>
    public void onClickRanking()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        CommonIndicatorManager.Show();

        if (NPBinding.GameServices.IsAvailable())
        {
            if (NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                reportScore();
            }
            else
            {
                NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
                {
                    if (_success)
                    {
                        Debug.Log("Sign-In Successfully");
                        Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser.ToString());

                        reportScore();
                    }
                    else
                    {
                        Debug.Log("Sign-In Failed with error " + _error);

                        CommonIndicatorManager.Hide();
                    }

                    // Runs after either sign-in outcome so the user ID label reflects the new
                    // state.
                    Refresh();

                    NPBinding.GameServices.LocalUser.Authenticate(null);
                });
            }
        }
        else
        {
            CommonIndicatorManager.Hide();
        }
    }

    void reportScore()
    {
        // Sends the player's FusionCar record as the score to Config.LEADERBOARD_ID. Only on
        // success does it open that leaderboard's view with today's scope. The indicator is hidden
        // whether the report succeeds or fails.
        NPBinding.GameServices.ReportScoreWithGlobalID(Config.LEADERBOARD_ID, DH_Singleton<RecordManager>.Instance.Get(RecordType.FusionCar), (_success, _error) => 
        {
            if (_success)
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", Config.LEADERBOARD_ID));

                NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(Config.LEADERBOARD_ID, eLeaderboardTimeScope.TODAY, (_errorShow) => 
                {
                    Debug.Log("Leaderboard view dismissed.");
                    Debug.Log(string.Format("Error= {0}.", _errorShow.GetPrintableString()));
                });
            }
            else
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", Config.LEADERBOARD_ID));
                Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
            }

            CommonIndicatorManager.Hide();
        });
    }

    /// <summary>
    /// Opens the store page that matches the running platform; on platforms other than iPhone and
    /// Android the button does nothing.
    /// </summary>
    public void onClickReview()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
        }
    }

    public void onClickGameCenter()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
    }

    public void onClickContact()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // Hands a mailto link to the OS so the default mail app opens with the address filled in.
        Application.OpenURL("mailto:support@studio.example");
	}

	public void onClickLoadData()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // While the cooldown is still running, the click does nothing beyond the sound.
        if (DH_Singleton<DestoryTimeStorageManager>.Instance.ValidAD(Config.AD_DESTORY_STORAGE_DATA_LOAD_ID))
        {
            CommonYesNoPopupData data = new CommonYesNoPopupData("download", LangPack.Get("DataDownloadDesc_1"), LangPack.Get("DataDownloadDesc_2"));
            PopupUI.ShowPopup(PopupType.CommonYesNoPopup, data, () => 
            {
                MRWWW.instance.Send(Config.URL_DATA_LOAD, null, (success, json) => {

                    // Any response without a result object that has a data entry leaves local data
                    // untouched, and only Refresh runs.
                    if (success
                        && json != null
                        && json.Get("result") != null)
                    {
                        JSONObject result = json.GetJSONObject("result");

                        if (result.Get("data") != null)
                        {
                            // The cooldown of Config.CONST_DATA_LOAD_INTERVAL_SEC is recorded
                            // before the wipe. The serialized cooldown data is then read out.
                            DH_Singleton<DestoryTimeStorageManager>.Instance.WatchAd(Config.AD_DESTORY_STORAGE_DATA_LOAD_ID, Config.CONST_DATA_LOAD_INTERVAL_SEC);

                            string destoryTimeData = DH_Singleton<DestoryTimeStorageManager>.Instance.GetSaveDatas();

                            // DeleteAll erases every PlayerPrefs key. The cooldown data saved just
                            // before is written back afterwards, so the cooldown outlives the wipe
                            // while everything else is replaced by the downloaded backup.
                            PlayerPrefs.DeleteAll();

                            DH_Singleton<DestoryTimeStorageManager>.Instance.SetSaveDatas(destoryTimeData);

                            MRUtil.LoadBackupData(result.GetString("data"));

                            // After restoring, the game returns to the Title scene behind a scene
                            // transition, and the transition is hidden once LoadScene has been
                            // called.
                            SceneTransitionManager.Instance.Show(() => {

                                SceneManager.LoadScene("Title");
                                SceneTransitionManager.Instance.Hide();
                            }, false);
                        }
                    }

                    Refresh();
                });
            });
        }
    }

	/// <summary>
	/// After the player confirms, this uploads the result of MRUtil.GetDataBackUp under the "data"
	/// key. Success only requires a success flag and a non-null json; the result contents are not
	/// checked, and uploads have no cooldown.
	/// </summary>
	public void onClickSaveData()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        CommonYesNoPopupData data = new CommonYesNoPopupData("upload", LangPack.Get("DataUploadDesc_1"), LangPack.Get("DataUploadDesc_2"));
        PopupUI.ShowPopup(PopupType.CommonYesNoPopup, data, () => 
        {
            MRWWW.instance.Send(Config.URL_DATA_BACKUP, new Dictionary<string, object> {
                { "data", MRUtil.GetDataBackUp() }
            }, (success, json) => {                
                if (success && json != null)
                {
                    UI_Singleton<AlertManager>.Instance.Show(AlertType.Normal, LangPack.Get("SaveDataComplete"));
                    Refresh();
                }
                else
                {
                    UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("SaveDataFail"));
                }
            });
        });
    }

    public void onClickCredit()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        PopupUI.ShowPopup(PopupType.CreditPopup);
    }

    public void onClickCoupon()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        PopupUI.ShowPopup(PopupType.CouponPopup);
    }

    public void onClickIntro()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // Loads the Intro scene directly, without the scene transition used after a data download.
        SceneManager.LoadScene("Intro");
    }

    /// <summary>
    /// No click sound plays here. If the player is not signed in, it signs in first and copies the
    /// identifier only on success. A failed sign-in is only logged. The indicator is hidden and the
    /// label refreshed after either outcome.
    /// </summary>
    public void onClickCopyUserID()
    {
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            UniClipboard.SetText(NPBinding.GameServices.LocalUser.Identifier);
            UI_Singleton<AlertManager>.Instance.Show(AlertType.Normal, LangPack.Get("CompleteCopy"));
        }
        else 
        {
            CommonIndicatorManager.Show();

            NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
            {
                if (_success)
                {
                    Debug.Log("Sign-In Successfully");
                    Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser.ToString());

                    UniClipboard.SetText(NPBinding.GameServices.LocalUser.Identifier);
                    UI_Singleton<AlertManager>.Instance.Show(AlertType.Normal, LangPack.Get("CompleteCopy"));
                }
                else
                {
                    Debug.Log("Sign-In Failed with error " + _error);
                }

                CommonIndicatorManager.Hide();
                Refresh();

                NPBinding.GameServices.LocalUser.Authenticate(null);
            });
        }
    }
    #endregion
}
