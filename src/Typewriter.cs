/*
 * Reveals a string on a UILabel one character at a time from Update, then calls an optional
 * callback once the whole string is shown. Show sets the text and starts, Stop pauses, Skip jumps
 * to the end and Reset clears progress; Show does not reset progress itself.
 */
using UnityEngine;
using System;

public class Typewriter : MonoBehaviour
{
    float waitTimer;

    int currentIndex;

    bool isPlay;

    System.Action m_finishedCallback;

    public UILabel m_label;
    public bool isStarting;
    public float Delay;

    string wholeText = string.Empty;
    private string typewriterText = string.Empty;
    float delayTime = 0.05f;

    // Use this for initialization
    void Start()
    {
        if ( isStarting )
        {
            Invoke( "play", Delay );
        }
    }

    /// <summary>
    /// Uses the label's current text as the string to reveal and blanks the label so the reveal
    /// starts empty.
    /// </summary>
    void play()
    {
        if ( isStarting && m_label )
        {
            Show( m_label.text, null, 0.05f );

            m_label.text = string.Empty;
        }
    }

    public void Show(string s, System.Action finishedCallback, float delayTime = 0.05f)
    {
        m_finishedCallback = finishedCallback;
        wholeText = s;
        this.delayTime = delayTime;
        isPlay = true;
    }
    public void Stop()
    {
        isPlay = false;
    }
    public void Skip()
    {
        if ( m_label )
        {
            m_label.text = wholeText;
        }
        currentIndex = wholeText.Length;
    }
    public void Reset()
    {
        waitTimer = 0;
        currentIndex = 0;
        if ( m_label )
        {
            m_label.text = string.Empty;
        }
        typewriterText = string.Empty;
    }

    void Update()
    {
        if ( isPlay )
        {
            waitTimer += Time.deltaTime;
            // At most one character per frame: with delay 0.05 and frames of about 0.017 seconds,
            // a character appears about every fourth frame.
            if ( waitTimer > delayTime )
            {
                if ( currentIndex < wholeText.Length )
                {
                    typewriterText += wholeText[currentIndex];
                    if ( m_label )
                    {
                        m_label.text = typewriterText;
                    }
                    waitTimer = 0;
                    currentIndex += 1;
                }
            }
            // Also reached on the first frame for an empty string, or after Skip while playing, so
            // the callback still fires once.
            if ( currentIndex >= wholeText.Length )
            {
                isPlay = false;

                if ( m_finishedCallback != null )
                {
                    m_finishedCallback();
                }
            }
        }
    }
}
