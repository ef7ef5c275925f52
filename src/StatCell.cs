/*
 * Animates a stat as a progress bar and a "next" bar, each with a label. Show sets the target
 * value and next value, and Update moves each displayed value toward its target over about
 * ANIMATION_SEC seconds. A reset starts from zero; otherwise the animation starts from the
 * previous target. A next value of -1 shows "MAX" and does not animate the next part, while 0
 * hides the next label, next bar and mid object.
 */
using UnityEngine;

public class StatCell : MonoBehaviour {
    public UIProgressBar    m_progressBar;
    public UILabel          m_titleLabel;
    public UILabel          m_valueLabel;
    public UILabel          m_nextValueLabel;
    public AlignTools       m_alignTools;

    public UISprite         m_nextBarSprite;

    public GameObject       m_midObject;
    public float            MinValue;

    public float            MaxValue    = 100.0f;
    public float            ViewRate    = 1f;
    public	Mode			mode		= Mode.None;
    public	string			formatInt	= "{0:0}";
    public	string			formatFloat	= "{0:0.#}";
    
    private bool			m_isAnimation;
    private float			m_value;
    private float			m_elValue;
    private float			m_increment;
    private float			value;

    private bool			m_isNextAnimation;
    private float			m_nextValue;
    private float			m_nextElValue;
    private float			m_nextIncrement;
    private float			nextValue;

    static float			ANIMATION_SEC = 0.3f;

    public enum	Mode {
        Int,
        Float,
        None
    }

    public void SetTitle(string s) {
        if (m_titleLabel) {
            m_titleLabel.text = s;
        }
    }

    public void Show(float value, float next, bool reset = true)
    {
        m_isAnimation		= true;

        if(reset)
        {
            // On a reset the bar starts at 0 and climbs the full value. For example, a value of 30
            // rises from 0 to 30 in 0.3 seconds.
            m_increment		= value;
            m_elValue		= 0f;

            m_nextIncrement	= next;
            m_nextElValue	= 0f;
        }
        else
        {
            // Without a reset the bar continues from the last target, so going from 30 to 40
            // starts at 30 with an increment of 10.
            m_elValue		= m_value;
            m_increment		= value - m_value;

            m_nextElValue	= m_nextValue;
            m_nextIncrement	= next - m_nextValue;
        }

        m_value				= value;

        m_nextValue			= next;
        // Any next value of -1 or lower stops the next animation, so Update never overwrites the
        // "MAX" text.
        m_isNextAnimation	= -1f < next;
        if( m_nextValueLabel && next == -1f) {
            m_nextValueLabel.text = "MAX" ;
        }

        // mid object
        if (m_midObject) {
            // Only 0 hides these parts. A value of -1 is nonzero, so they stay visible to show
            // "MAX".
            m_midObject.SetActive( next != 0f );
        }

        // next value
        if (m_nextValueLabel) {
            m_nextValueLabel.cachedGameObject.SetActive( next != 0f );	
        }

        // next bar
        if (m_nextBarSprite) {
            m_nextBarSprite.cachedGameObject.SetActive( next != 0f );	
        }
    }

    void Update ()
    {
        if( m_isAnimation )
        {
            // The speed is the increment divided by ANIMATION_SEC per second, so the target is
            // reached in about 0.3 seconds at any frame rate. For example, an increment of 30 at
            // 60 fps adds about 1.67 per frame.
            m_elValue	+= Time.deltaTime * m_increment * 1f / ANIMATION_SEC;

            if (m_progressBar) {
                // The bar fraction is (value - MinValue) / MaxValue. With MinValue 0 and MaxValue
                // 100, a value of 50 fills half the bar.
                m_progressBar.Set( ( m_elValue - MinValue ) / MaxValue, true );
            }

            // The animation stops when the target is reached or passed, and the label then shows
            // the exact target. A decrease or zero change meets this test on the first frame, so
            // the label jumps straight to the new value.
            if( m_value <= m_elValue )
            {
                m_isAnimation	= false;
                value			= m_value;
            }
            else
            {
                value			= m_elValue;
            }

            // ViewRate scales only the label and not the bar, so a ViewRate of 10 turns 3.5 into
            // 35.
            value *= ViewRate;
            if (m_valueLabel) {
                // Int mode floors the value before formatting. Float and None modes both use
                // formatFloat, and its default turns 3.46 into "3.5".
                m_valueLabel.text = mode == Mode.Int ? string.Format(formatInt, Mathf.FloorToInt(value)) : string.Format(formatFloat, value);
            }
        }

        // next value
        if( m_isNextAnimation )
        {
            m_nextElValue	+= Time.deltaTime * m_nextIncrement * 1f / ANIMATION_SEC;
            if (m_nextBarSprite) {
                m_nextBarSprite.fillAmount = ( m_nextElValue - MinValue ) / MaxValue ;
            }

            if( m_nextValue <= m_nextElValue )
            {
                m_isNextAnimation	= false;
                nextValue			= m_nextValue;
            }
            else
            {
                nextValue			= m_nextElValue;
            }
            nextValue *= ViewRate;
            if (m_nextValueLabel) {
                m_nextValueLabel.text = mode == Mode.Int ? string.Format(formatInt, Mathf.FloorToInt(nextValue)) : string.Format(formatFloat, nextValue);
            }
        }

        if (m_alignTools) {
            // Realigns every frame, because the label widths change while the numbers animate.
            m_alignTools.SetAllign();
        }
    }

}
