/*
 * Runs the intro: a row of full-screen layers that the player steps through by tapping, then a
 * switch to the title scene. Each tap in onClickNext slides the current layer from the center
 * anchor to the left and the next one from the right anchor to the center. The validTouch flag
 * blocks further taps until the outgoing slide finishes. Reaching the end, or pressing skip, calls
 * complete(), which stores the finished flag in PlayerPrefs and loads "Title".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroUI : MonoBehaviour {
    public TweenTransform[] m_layers;
    public Transform m_leftTrans;
    public Transform m_centerTrans;
    public Transform m_rightTrans;

    public GameObject m_skipObject;

    /// <summary>
    /// Index of the layer now at the center; it only grows, so each layer leaves the center at most
    /// once and gets one finish callback.
    /// </summary>
    private int m_index = 0;
    private bool validTouch = true;

    private void complete()
    {
        PlayerPrefs.SetInt(Config.SAVE_INTRO_COMPLETE_KEY, 1);
        SceneManager.LoadScene("Title");

        if (Config.IsFirebaseEnabled)
        {
           Firebase.Analytics.FirebaseAnalytics.LogEvent("intro_end", "percent", 1d);
        }
    }

    void Start()
    {
        MRUser.Scene = Scene.Intro;
        LangPack.LoadLocalTable("Langs");

        if (Config.IsFirebaseEnabled)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("intro_start", "percent", 1d);
        }

        if (AnalyticsManager.Instance.isValid("intro_start"))
        {
            AnalyticsManager.Instance.Set(AnalyticsDateType.One, "intro_start");
        }

        if (PlayerPrefsManager.IsOnMusic())
        {
            SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.intro.ToString());
        }
    }

    public void onClickNext()
    {
        // The click sound plays on every tap, even while the tap is ignored.
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "wheel_out");

        if (validTouch)
        {
            // The flag stays false after complete(), so a second tap cannot load the scene twice.
            validTouch = false;

            ++m_index;

            if(m_index == m_layers.Length)
            {
                complete();
            }
            else
            {
                m_layers[m_index - 1].from = m_centerTrans;
                m_layers[m_index - 1].to = m_leftTrans;
                m_layers[m_index - 1].PlayForward();
                m_layers[m_index - 1].ResetToBeginning();
                // The callback reads m_index when the slide ends; taps are blocked until then, so
                // it still names the incoming layer. For example, when layer 6 arrives it plays
                // "menu".
                m_layers[m_index - 1].AddOnFinished(()=>{ m_layers[m_index - 1].gameObject.SetActive(false); validTouch = true;
                                                            if (m_index == 6)
                                                            {
                                                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "menu");
                                                            }
                                                            else if (m_index == 7)
                                                            {
                                                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_1");
                                                            }else if (m_index == 8)
                                                            {
                                                                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_start");
                                                            }
                                                        } );

                m_layers[m_index].gameObject.SetActive(true);
                m_layers[m_index].from = m_rightTrans;
                m_layers[m_index].to = m_centerTrans;
                m_layers[m_index].PlayForward();
            }

            if(m_skipObject)
            {
                // The skip button is hidden once the last layer is showing; with 5 layers, it
                // hides when m_index reaches 4.
                m_skipObject.SetActive(m_index < m_layers.Length - 1);
            }
        }
    }

    public void onClickSkip()
    {
        complete();
    }
}
