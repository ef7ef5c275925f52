/*
 * Drives a numeric stepper with minus and plus buttons that wraps between Min and Max and shows
 * the count on a label. A press steps once immediately and schedules auto-repeat after 0.5
 * seconds; while repeating, Update steps whenever more than 0.03 seconds have accumulated. Any
 * left mouse release ends the repeat and cancels pending schedules. OnChange fires on button steps
 * but not on Set.
 */
using UnityEngine;

public class CountingButtonUI : MonoBehaviour
{
	[HideInInspector]
	public int Min = 1;
	[HideInInspector]
	public int Max = 999;
	[HideInInspector]
	public int Increment = 1;

	public UILabel m_label;

	public System.Action<int> OnChange;

	public System.Action OnPlayLoopSound;
	public System.Action OnStopLoopSound;

    #region MEMBER VARIABLES
    private int m_count;
    public int Count
    {
        get
        {
            return m_count;
        }
    }
    #endregion

    #region FUNCTION - Public
    public void Set(int v)
    {
		m_count = v;

		update();
    }
	#endregion

	#region FUNCTION - Private
	#endregion

	#region UNITY
	void Start()
	{
		Set(Min);
	}

	float timer = 0;
	bool isUp = false;
	bool isDown = false;
	void Update()
	{
		if (isUp || isDown)
		{
			timer += Time.deltaTime;
			// The timer resets to 0 rather than subtracting, so any leftover time is dropped.
			if (timer > 0.03f)
			{
				timer = 0;
				if (isUp) plus();
				if (isDown) minus();
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			onRelease();
		}
	}


	private void minus()
	{
		// Stepping below Min wraps to Max: with Min 1, count 1 and Increment 1, minus gives 999.
		if(Min > m_count - Increment) {
			m_count = Max;
		}else {
			m_count = Mathf.Max(Min, m_count - Increment);
		}
		update();
		if(OnChange != null)
			OnChange(m_count);
	}

	private void plus()
	{
		// Stepping above Max wraps to Min: with Max 999 and count 999, plus gives 1.
		if (Max < m_count + Increment)
		{
			m_count = Min;
		}
		else
		{
			m_count = Mathf.Min(Max, m_count + Increment);
		}
		update();
		if(OnChange != null)
			OnChange(m_count);
	}

	private void update()
	{
		if(m_label)
			m_label.text = string.Format("{0}", m_count);
	}

	public void onRelease()
	{
		isDown = false;
		isUp = false;
		timer = 0;
		// Cancels pending Invokes so a tap released within 0.5 seconds never starts repeating.
		CancelInvoke("onDown");
		CancelInvoke("onUp");

		if (OnStopLoopSound != null)
		{
			OnStopLoopSound();		
		}
	}

	void onUp()
	{
		isUp = true;

		if (OnPlayLoopSound != null)
		{
			OnPlayLoopSound();
		}
	}
	void onDown()
	{
		isDown = true;

		if (OnPlayLoopSound != null)
		{
			OnPlayLoopSound();
		}
	}

	public void onPressMinus()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "click_plus");

		// Invoke looks up onDown by name, so renaming that method would silently stop auto-repeat.
		Invoke("onDown", 0.5f);
		minus();
	}
	public void onReleaseMinus()
	{
		onRelease();
	}

	public void onPressPlus()
	{
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "click_plus");

		// Same schedule-then-step order as minus, using onUp by name.
		Invoke("onUp", 0.5f);
		plus();
	}
	public void onReleasePlus()
	{
		onRelease();
	}
	#endregion
}
