/*
 * Plays a TweenTransform in two legs, from m_startTrans to m_midTrans and then, after waitTimeSec,
 * from m_midTrans to m_endTrans, and hides the object when the second leg ends.
 * FinishedTweenPosition is the finish callback for both legs, and m_isStartAction tells them
 * apart.
 */
using UnityEngine;

//====================================================================================
// 참조 MapMarkerTweenState 
//====================================================================================

public class dhDoubleTweenTransform : RHMonoBehaviour
{ 
    public TweenTransform m_tweenTransform = null; 

    public Transform m_startTrans = null;
    public Transform m_midTrans = null;
    public Transform m_endTrans = null; 

    public float waitTimeSec = 0f;

    bool m_isStartAction = true;

    public void Play()
    {
        m_isStartAction = true;

        if (m_tweenTransform)
        { 
            // The tween is disabled while its endpoints are swapped, and ResetToBeginning makes a
            // replay start again from m_startTrans.
            m_tweenTransform.enabled = false;
            m_tweenTransform.from = m_startTrans;
            m_tweenTransform.to = m_midTrans;
            m_tweenTransform.ResetToBeginning();
            m_tweenTransform.PlayForward();
        }

        cacheGameObject.SetActive(true);
    }

    public void Hide()
    { 
        cacheGameObject.SetActive(false);
    }

    void playSecond()
    { 
        // Cancels any further queued call so the second leg is not started twice.
        if (IsInvoking("playSecond"))
        {
            CancelInvoke("playSecond");
        }

        if (m_tweenTransform)  
        {
            m_tweenTransform.from = m_midTrans;
            m_tweenTransform.to = m_endTrans;
            m_tweenTransform.ResetToBeginning();
            m_tweenTransform.PlayForward();  
        }
    }

    // TweenTransform.cs에서 호출함.
    public void FinishedTweenPosition() 
    {
        if (m_isStartAction)
        {
            m_isStartAction = false;
            Invoke("playSecond", waitTimeSec);
        }
        else
        {
            Hide();
        }
    }
}
