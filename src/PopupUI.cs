/*
 * Manages modal popups loaded from prefabs named after their type. A static stack tracks open
 * popups and sets each new popup's draw depth, and a queue holds popups that wait until no popup
 * is open. Each instance opens and closes with either a position tween or a scale-and-fade
 * animation run in Update. Closing goes through HideUI, which waits for the tween if there is one,
 * then _hideUI, which takes the popup off the stack, runs the pending callback and destroys the
 * object. OnDestroy then shows the next queued popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Empty base for the data ShowPopup and the queue pass along; the base SetPopupInfo does not read
/// it.
/// </summary>
public class PopupData : Nullable
{
}

public class PopupUI : MonoBehaviour
{
    public UIPanel[] popupPanel;
    public GameObject[] SequenceDepthObjects;

    [SerializeField] public Transform boxArea;
    [SerializeField] public UITexture backGround;
    [SerializeField] public UISprite backGroundSpirte;

    /// <summary>
    /// When assigned, opening and closing play this tween instead of the animation driven by
    /// Update.
    /// </summary>
    public TweenPosition movePosition;

    //
    // 창을 닫는 방식에 대해 수동으로 설정하고 싶다면 autoHide를 false로 지정하시면 됩니다.
    //
    public bool autoHide;

    protected PopupType mPopupType = PopupType.OutOfIndex;
    public PopupType popupType
    {
        get { return mPopupType; }
    }

    /// <summary>
    /// Open popups in push order. The last entry is the top one that HidePopup closes, and the
    /// count picks each new popup's depth band. CreateUI and HidePopup drop entries that compare
    /// equal to null.
    /// </summary>
    protected static List<PopupUI> s_popupStack = new List<PopupUI>();
    public static List<PopupUI> popupStack
    {
        get { return s_popupStack; }
    }

    /// <summary>
    /// Background alpha reached at the end of the opening. The closing fade starts from 0.7
    /// instead, and both fades stop at 0.1.
    /// </summary>
    public float minBgAlpha = 0.64f;
    /// <summary>
    /// The animation setup run by SetPopupInfo resets both durations to 0.3, replacing any earlier
    /// values.
    /// </summary>
    public float m_showAnimTime = 0.3f;
    public float m_hideAnimTime = 0.3f;
    protected int defaultDrawOrder = 200;

    public System.Action EndShowAnimate = () => { };
    protected System.Action m_okAction;
    protected System.Action m_cancelAction;
    /// <summary>
    /// The action _hideUI runs on close. OK and Cancel clicks set it to their own actions, and
    /// autoHide popups preset it to the OK action.
    /// </summary>
    protected System.Action m_callBack;
    protected bool m_showAnim;
    protected float m_showAnimTimer;
    protected bool m_hideAnim;
    protected float m_hideAnimTimer;

    public bool isAndroidBackButtonClose = true;

    public System.Action onDestoryCallback;
    /// <summary>
    /// Runs once, then is cleared, when a destroyed popup leaves both the stack and the queue
    /// empty.
    /// </summary>
    public static System.Action FinishQueuePopup = null;

    public int LowDepth { get; protected set; }

    /// <summary>
    /// Loads the prefab named after the type from MR/Popup, places it under parent and sets depths
    /// from the stack size. It does not push the popup; ShowPopup does that. Returns null if the
    /// prefab does not load.
    /// </summary>
    public static PopupUI CreateUI(PopupType popupType, Transform parent, Vector3 localPosition)
    {
        if (s_popupStack.Contains(null))
        {
            s_popupStack.RemoveAll(item => item == null);
        }

        GameObject loadPopup = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("MR/Popup/{0}", popupType.ToString()));
        if (loadPopup != null)
        {
            GameObject newObject = GameObject.Instantiate(loadPopup) as GameObject;
            newObject.transform.parent = parent;
            newObject.transform.localPosition = localPosition;
            newObject.transform.localScale = Vector3.one;

            PopupUI popupUI = newObject.GetComponent<PopupUI>();
            for (int i = 0; i < popupUI.popupPanel.Length; ++i)
            {
                if (popupUI.popupPanel[i] != null)
                {
                    // Example: with two popups on the stack, panel i gets depth 200 + 20 + i. This
                    // stays below the next popup's 230 while a popup uses fewer than 10 depths.
                    popupUI.popupPanel[i].depth = popupUI.defaultDrawOrder + 10 * popupStack.Count + i;
                    popupUI.popupPanel[i].sortingOrder = popupUI.defaultDrawOrder + 10 * popupStack.Count + i;
                }
            }

            for (int i = 0; i < popupUI.SequenceDepthObjects.Length; ++i)
            {
                var panel = popupUI.SequenceDepthObjects[i].GetComponent<UIPanel>();
                if (panel)
                {
                    // Sequence objects sit one above the matching panel slot. An object without a
                    // UIPanel gets the same depth through its SkeletonAnimation.
                    panel.depth = popupUI.defaultDrawOrder + 10 * popupStack.Count + 1 + i;
                    panel.sortingOrder = popupUI.defaultDrawOrder + 10 * popupStack.Count + 1 + i;
                }
                else
                {
                    Util.SetSpineDepth(popupUI.SequenceDepthObjects[i].GetComponent<Spine.Unity.SkeletonAnimation>(), popupUI.defaultDrawOrder + 10 * popupStack.Count + 1 + i);
                }
            }

            if (popupUI)
                popupUI.LowDepth = popupUI.defaultDrawOrder + 10 * popupStack.Count;

            return popupUI;
        }

        return null;
    }

    /// <summary>
    /// 팝업 화면을 띄운다.
    /// </summary>
    /// <param name="popupType">띄우고 싶은 팝업 화면의 타입.</param>
    /// <param name="popupData">팝업 화면에 넘겨주고 싶은 팝업 데이터.</param>
    /// <param name="okAction">예를 눌렀을 때 호출 할 함수.</param>
    /// <param name="cancelAction">NO를 눌렀을 때 호출 할 함수.</param>
    /// <param name="hideMainDropDownMenu">메인 디롭다운 메뉴 숨기기 여부. true : 숨김</param>
    /// <returns></returns>
    public static PopupUI ShowPopup(PopupType popupType, PopupData popupData = null, System.Action okAction = null, System.Action cancelAction = null, bool hideMainDropDownMenu = true)
    {
        // Depths were taken from the stack size before the push below, so each new popup lands one
        // band above the current top. The dropdown menu is hidden even when no popup was created.
        PopupUI newPopup = CreateUI(popupType, UIManager.Instance.uiParent, Vector3.zero);
        if (newPopup != null)
        {
            newPopup.SetPopupInfo(popupType, popupData, okAction, cancelAction);

            if (!s_popupStack.Contains(newPopup))
            {
                s_popupStack.Add(newPopup);
            }
        }

        if (hideMainDropDownMenu && GameUI.Instance)
            GameUI.Instance.HideDropDownMenu();

        return newPopup;
    }

    protected virtual void OnDestroy()
    {
        if (null != s_popupStack && s_popupStack.Contains(this))
        {
            s_popupStack.Remove(this);
        }

        // Called after the removal so that, once no popup is open, the next queued popup appears.
        // FinishQueuePopup fires only if nothing is then open or waiting.
        ShowQueuePopup();

        if (0 >= s_popupStack.Count && 0 >= m_popupQueue.Count)
        {
            if (FinishQueuePopup != null)
            {
                FinishQueuePopup();
                FinishQueuePopup = null;
            }
        }

        if (onDestoryCallback != null)
        {
            onDestoryCallback();
        }
    }

    protected virtual void OnApplicationQuit()
    {
        if (null != s_popupStack && s_popupStack.Contains(this))
        {
            s_popupStack.Remove(this);
        }
    }

    public virtual void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        mPopupType = popupType;
        m_okAction = okAction;
        m_cancelAction = cancelAction;

        // With a tween, the popup jumps to its fully shown state and the tween plays forward.
        // Otherwise the Update animation starts from zero scale.
        if (null != movePosition)
        {
            _EndShowAnim();
            movePosition.Play(true);
        }
        else
        {
            _StartShowAnim();
        }
    }

    private void _EndShowAnim()
    {
        m_showAnim = false;
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0.0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0.0f;
        m_hideAnimTime = 0.3f;

        if (null != backGround)
        {
            backGround.alpha = 1.0f;
        }

        if (backGroundSpirte)
        {
            backGroundSpirte.alpha = 1.0f;
        }

        // boxArea is used here without a null check, so a popup with a movePosition tween needs it
        // assigned.
        boxArea.localScale = Vector3.one;
        m_callBack = null;
    }

    private void _StartShowAnim()
    {
        m_showAnim = true;
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0.0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0.0f;
        m_hideAnimTime = 0.3f;

        if (null != backGround)
        {
            backGround.alpha = 0.1f;
        }

        if (backGroundSpirte)
        {
            backGroundSpirte.alpha = 0.1f;
        }

        if (null != boxArea)
        {
            boxArea.localScale = Vector3.zero;
        }

        // For autoHide popups the OK action is preset so the automatic close runs it in _hideUI.
        m_callBack = autoHide ? m_okAction : null;
    }

    protected virtual void Update()
    {
        if (m_showAnim)
        {
            m_showAnimTimer += RealTime.deltaTime;
            // Progress is elapsed time over duration, capped at 1. After 0.15 s of a 0.3 s
            // opening, value 0.5 feeds the cubic ease for scale and sets background alpha to
            // max(0.64 × 0.5, 0.1) = 0.32.
            float value = m_showAnimTimer / m_showAnimTime;
            value = value <= 1.0f ? value : 1.0f;
            if (null != boxArea)
            {
                boxArea.localScale = Vector3.one * Easing.EaseInOut(value, EasingType.Cubic);
            }

            if (null != backGround)
            {
                backGround.alpha = Mathf.Max(minBgAlpha * value, 0.1f);
            }

            if (backGroundSpirte)
            {
                backGroundSpirte.alpha = Mathf.Max(minBgAlpha * value, 0.1f);
            }

            if (m_showAnimTimer >= m_showAnimTime)
            {
                m_showAnim = false;
                EndShowAnimate();

                if (autoHide)
                {
                    m_hideAnim = true;
                }
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += RealTime.deltaTime;
            float value = m_hideAnimTimer / m_hideAnimTime;
            value = value <= 1.0f ? value : 1.0f;

            if (null != boxArea)
            {
                boxArea.localScale = Vector3.one * Easing.EaseInOut(1.0f - value, EasingType.Cubic);
            }

            if (null != backGround)
            {
                backGround.alpha = Mathf.Max(0.7f * (1.0f - value), 0.1f);
            }

            if (backGroundSpirte)
            {
                backGroundSpirte.alpha = Mathf.Max(0.7f * (1.0f - value), 0.1f);
            }

            // The popup is destroyed at 60% of the closing, 0.18 s of 0.3 s, before its scale
            // reaches zero.
            if (value >= 0.6)
            {
                _hideUI();
            }
        }
    }

    public virtual void Refresh()
    {
    }

    public virtual void SetData(PopupData popupData)
    {
    }

    public static void RefreshAll()
    {
        for (int i = 0; i < s_popupStack.Count; ++i)
        {
            s_popupStack[i].Refresh();
        }
    }

    public virtual void _hideUI()
    {
        // Removed before the callback runs, so a callback that opens or inspects popups no longer
        // sees this one on the stack.
        if (s_popupStack.Contains(this))
        {
            s_popupStack.Remove(this);
        }

        if (null != m_callBack)
        {
            m_callBack();
            m_callBack = null;
        }

        // DestroyImmediate runs OnDestroy at once, which may open the next queued popup before
        // this method returns.
        GameObject.DestroyImmediate(this.gameObject);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public virtual void HideUI()
    {
        if (null != movePosition)
        {
            // _hideUI is added to the tween's finish handlers and the tween plays backward, so the
            // popup is destroyed only when the closing tween ends.
            EventDelegate.Add(movePosition.onFinished, _hideUI);
            movePosition.Play(false);
        }
        else
        {
            _hideUI();
        }
    }

    public void PlaySoundHideUI()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        HideUI();
    }

    public static void HidePopup()
    {
        if (s_popupStack.Count > 0)
        {
            if (s_popupStack.Contains(null))
            {
                s_popupStack.RemoveAll(item => item == null);
            }

            s_popupStack[s_popupStack.Count - 1].HideUI();
        }
    }

    public static void HideAllPopup()
    {
        // Each _hideUI removes its popup, which is what lets the loop end; popups close at once,
        // oldest first, with no animation. When the last one closes, OnDestroy may open a queued
        // popup, and the loop closes that too, so the queue drains as well.
        while (s_popupStack.Count > 0)
        {
            s_popupStack[0]._hideUI();
        }
    }

    /// <summary>
    /// With the default 0.3 s, clicks during the first 0.24 s of opening are ignored. The tween
    /// path leaves m_showAnim false, so it never blocks there.
    /// </summary>
    public virtual void OnClickOK()
    {
        //열리는 도중에는 닫을 수 없다.
        if (m_showAnim && m_showAnimTimer < m_showAnimTime * 0.8f)
        {
            return;
        }

        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // Replaces any autoHide preset, so this click's action is the one _hideUI runs.
        m_callBack = m_okAction;
        HideUI();
    }

    public virtual void OnClickCancel()
    {
        //열리는 도중에는 닫을 수 없다.
        if (m_showAnim && m_showAnimTimer < m_showAnimTime * 0.8f)
        {
            return;
        }

        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        m_callBack = m_cancelAction;
        HideUI();
    }

    /// <summary>
    /// If the opening is still running, the close waits until it ends, because Update checks
    /// m_showAnim first.
    /// </summary>
    public void HideAnimation()
    {
        m_hideAnim = true;
    }

    private class PopupQueueData
    {
        public PopupType popupType;
        public PopupData popupData;
        public System.Action okAction;
        public System.Action cancelAction;

        public PopupQueueData(PopupType popupType, PopupData popupData, System.Action okAction, System.Action cancelAction)
        {
            this.popupType = popupType;
            this.popupData = popupData;
            this.okAction = okAction;
            this.cancelAction = cancelAction;
        }
    }

    /// <summary>
    /// Popups waiting for an empty stack, shown one at a time in arrival order.
    /// </summary>
    private static Queue<PopupQueueData> m_popupQueue = new Queue<PopupQueueData>();

    public static void ShowQueuePopup(PopupType popupType, PopupData popupData = null, System.Action okAction = null, System.Action cancelAction = null)
    {
        PopupQueueData data = new PopupQueueData(popupType, popupData, okAction, cancelAction);
        m_popupQueue.Enqueue(data);

        ShowQueuePopup();
    }

    public static void ShowQueuePopup()
    {
        // Shows at most one queued popup, and only when none is open. The next one waits until
        // that popup's OnDestroy calls this again.
        if (0 >= s_popupStack.Count && 0 < m_popupQueue.Count)
        {
            PopupQueueData data = m_popupQueue.Dequeue();
            ShowPopup(data.popupType, data.popupData, data.okAction, data.cancelAction);
        }
    }
}
