/*
 * Runs a paged help guide whose pages are the m_layers objects. The slider's page-change callback
 * is set in Start and shows only the layer at the current index. When the guide opens with first
 * set, the close button stays hidden until the last page is reached. Guide start and end events
 * are then logged through Firebase Analytics when the popup opens and when it is destroyed. The
 * end event also goes to AnalyticsManager when that manager reports the key as valid.
 */
using UnityEngine;
using Firebase.Analytics;

public class HelpPopupData : PopupData
{
    public bool first;
    public HelpPopupData(bool first)
    {
        this.first = first;
    }
}

public class HelpPopup : PopupUI {
    public GameObject[] m_layers;
    public SliderScrollView m_sliderScrollView;
    public GameObject m_closeButtonObject;
    private bool m_first;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        HelpPopupData data = popupData as HelpPopupData;
        // Null data, or data of another type, counts as not first, so the guide can be closed from
        // the first page.
        m_first = data && data.first;

        if (m_closeButtonObject) {
            m_closeButtonObject.SetActive(!m_first);
        }

        if (m_sliderScrollView) {
            m_sliderScrollView.cacheGameObject.SetActive(true);
        }
        
        if (Config.IsFirebaseEnabled && m_first)
        {
            FirebaseAnalytics.LogEvent("guide_start", "percent", 1.0);
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    void Start()
    {
        if (m_sliderScrollView) {
            m_sliderScrollView.OnChange = (int index, GameObject obj) => {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

                SetIndex(index);
            };
        }
    }

    private void SetIndex(int index) {
        for(int i = 0; i < m_layers.Length; i++) {
            m_layers[i].SetActive(index == i);
        }

        if (m_closeButtonObject) {
            // For a first-time guide with three layers, the close button appears only at index 2.
            // In every other case it stays visible.
            m_closeButtonObject.SetActive(!m_first || index == m_layers.Length - 1);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Config.IsFirebaseEnabled && m_first)
        {
            FirebaseAnalytics.LogEvent("guide_end", "percent", 1.0);
        }

        if (DH_Singleton<AnalyticsManager>.Instance.isValid("guide_end"))
        {
            DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.One, "guide_end");
        }
    }
}
