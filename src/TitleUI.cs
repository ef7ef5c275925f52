/*
 * Runs the title screen. It sets up frame rate, music, logging, sleep timeout, analytics, the
 * social SDK and notifications, and checks the app version with the server. The tap handler loads
 * the Game scene only once valid is true. valid is set when the device is offline, when the
 * request fails, or from the version comparison. Until the server reply arrives, taps do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class TitleUI : MonoBehaviour
{
	private bool valid;

	PopupUI m_updateAlertPopup;

	void Start()
	{
		Application.targetFrameRate = 60;

		MRUser.Scene = Scene.Title;

		SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.bgm_title.ToString(), 1f);

		// Unity logging is turned off here, so the Debug.Log calls in the version callback print
		// nothing.
		Debug.logger.logEnabled = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			valid = true;
		}
		else
		{
			MRWWW.instance.SendVersion((success, json) =>
			{
				if (success)
				{
					// On success, valid is set to true first, so a reply without usable fields
					// still lets the player in. Only a full result can overturn it through
					// CheckVersion.
					valid = true;
					if (json != null
						&& json.Get("success") != null
						&& json.GetBoolean("success")
						&& json.Get("result") != null)
					{
						var result = json.GetJSONObject("result");
						if (result != null)
						{
							string enableVersion = null;

							// The editor follows the Android fields. On any other platform,
							// enableVersion stays null when it is passed to CheckVersion.
							if ( Application.platform == RuntimePlatform.Android  || Application.platform == RuntimePlatform.WindowsEditor)
							{
								if (result.Get("androidNewVersion") != null)
								{
									Debug.Log(result.GetString("androidNewVersion"));
								}

								if (result.Get("androidEnableVersion") != null)
								{
									Debug.Log(result.GetString("androidEnableVersion"));
									enableVersion = result.GetString("androidEnableVersion");
								}
							}
							else if (Application.platform == RuntimePlatform.IPhonePlayer)
							{
								if (result.Get("iosNewVersion") != null)
								{
									Debug.Log(result.GetString("iosNewVersion"));
								}

								if (result.Get("iosEnableVersion") != null)
								{
									Debug.Log(result.GetString("iosEnableVersion"));
									enableVersion = result.GetString("iosEnableVersion");
								}
							}

							valid = MRUtil.CheckVersion(Config.CURRENT_GAME_VERSION, enableVersion);
							if (!valid)
							{
								//업데이트 팝업 보내야함
								showUpdatePopup(enableVersion);
							}
						}
					}
				}
				else
				{
					valid = true;
				}
			});
		}

		if (Config.IsFirebaseEnabled)
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent("title_start", "percent", 1d);
		}

		FB.Init();
		DH_Singleton<NotificationManager>.Instance.Init_Notification();
	}

	void showUpdatePopup(string version)
	{
		// At most one update popup is open at a time. Its destroy callback clears the field, so a
		// later failed check can open it again.
		if (!m_updateAlertPopup)
		{
			UpdateAlertPopupData data = new UpdateAlertPopupData(version);
			m_updateAlertPopup = PopupUI.ShowPopup(PopupType.UpdateAlertPopup, data);
			m_updateAlertPopup.onDestoryCallback = () =>
			{
				m_updateAlertPopup = null;
			};
		}
	}

	public void onClick()
	{
		// Any open update popup is closed on every tap, even when the tap cannot proceed.
		if (m_updateAlertPopup)
		{
			m_updateAlertPopup.HideUI();
		}

		if (valid)
		{
			AdBrixRmManager.login();

			if (Config.IsFirebaseEnabled)
			{
				Firebase.Analytics.FirebaseAnalytics.LogEvent("title_end", "percent", 1d);
			}
			if (DH_Singleton<AnalyticsManager>.Instance.isValid("title_end"))
			{
				DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.One, "title_end");
			}

			// The Game scene is loaded before isEnterGame is set.
			SceneManager.LoadScene("Game");
			
			MRUser.isEnterGame = true;
		}
	}
}
