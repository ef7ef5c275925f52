using UnityEngine;
using System;

public class TimerUI : MonoBehaviour {
#region 캐시
	private Transform m_cacheTransform;
	public new Transform cacheTransform {
		get {
			if(!m_cacheTransform) {
				m_cacheTransform = transform;
			}

			return m_cacheTransform;
		} protected set {
			m_cacheTransform = value;
		}
	}

	private GameObject m_cacheGameObject;
	public new GameObject cacheGameObject {
		get {
			if(!m_cacheGameObject) {
				m_cacheGameObject = gameObject;
			}

			return m_cacheGameObject;
		} protected set {
			m_cacheGameObject = value;
		}
	}

#endregion 캐시

	public enum Type {
		EndDateTime,
		None
	}

	public enum Mode {
		Real,
		Game
	}

	public System.Action<float> ChangeTimerCallback;
	
	public delegate void FinishedCallback();
	public delegate long TimeDelegate(float dt);
	private TimeDelegate m_timeFunc;
	private FinishedCallback m_finishedCallback;
	public UILabel m_timerLabel;
	
	private DateTime m_endDateTime;

	/// <summary>
	/// setTimeLabelContent divides the time by this before formatting; 1 means seconds.
	/// </summary>
	private float m_timeRate;	// 시간 간격.
	private float m_time = 0.0f;	
	private bool m_isFinish = false;	// 타이머 종료 판단 유무.
	private bool m_isPlay = false;		// 타이머가 동작 유무
	private bool isPause = false;
	private Type type = Type.None;

	TextType m_textType;
	string m_format;
	public enum TextType
	{
		HHMMSS,
		HHMM,
		MMSS,
		SS,
	}

	private Mode m_mode = Mode.Game;

	public bool isPlay {
		get { return m_isPlay; }
	}

	// 시간의 흐름 모드
	public void SetMode(Mode mode)
	{
		m_mode = mode;
	}

	/// <summary>
	/// 표시하는 방식을 설정한다.
	/// </summary>
	/// <param name="type"></param>
	public void setTextType(TextType type)
	{
		m_textType = type;
	}
	/// <summary>
	/// 시.분.초의 표시할 포맷을 설정한다.
	/// </summary>
	/// <param name="s"></param>
	public void SetStringFormat(string s)
	{
		m_format = s;
	}

	/// <summary>
	/// 라벨에 표시할 값을 직접 설정한다.
	/// </summary>
	/// <param name="s"></param>
	public void SetValue(string s)
	{
		if(m_timerLabel)
			m_timerLabel.text = s;
	}

	/// <summary>
	/// 남은 시간 또는 현재 시간 정보를 보여준다.
	/// </summary>
	/// <param name="timeFunc">시간 흐름 함수</param>
	/// <param name="timeRate">시간 간격. 기본 1초.</param>
	public void startTimer(TimeDelegate timeFunc, float timeRate = 1000f) {
		m_isPlay = true;
		m_isFinish = false;
		m_timeFunc = timeFunc;
		m_timeRate = timeRate;
		type = Type.None;
	}
	
	/// <summary>
	/// 남은 시간 또는 현재 시간 정보를 보여준다.
	/// </summary>
	/// <param name="time">시간</param>
	/// <param name="timeRate">시간 간격</param>
	public void startTimer(float time, float timeRate = 1f) {
		m_isPlay = true;
		m_isFinish = false;
		m_time = time;
		m_timeRate = timeRate;
		// Without a delegate, Update counts m_time down by the frame delta.
		m_timeFunc = null;
		type = Type.None;
	}
	
	/// <summary>
	/// 남은 시간 또는 현재 시간 정보를 보여준다.
	/// </summary>
	/// <param name="endDt">끝나는 시간</param>
	/// <param name="timeRate">시간 간격</param>
	public void startTimer(DateTime endDt, float timeRate = 1f) {
		m_endDateTime = endDt;
		m_isPlay = true;
		m_isFinish = false;
		m_timeRate = timeRate;
		// m_timeFunc is kept, but the EndDateTime type takes precedence in Update.
		type = Type.EndDateTime;
	}
	
	/// <summary>
	/// 타이머를 멈춘다.
	/// </summary>
	public void stopTimer() {
		m_isPlay = false;
		isPause = false;
		// m_isFinish set here keeps resumeTimer from restarting; only Reset or a start overload
		// clears it.
		m_isFinish = true;
	}

	/// <summary>
	/// 타이머를 일시정지 한다(재개를 염두).
	/// </summary>
	public void pauseTimer() {
		m_isPlay = false;
		isPause = true;
	}

	/// <summary>
	/// 타이머를 다시 시작한다.
	/// </summary>
	public void resumeTimer() {
		if( isPause && !m_isFinish ) {
			m_isPlay = true;
		}

		isPause = false;
	}
	
	/// <summary>
	/// 진행 중인 타이머를 초기화.
	/// </summary>
	public void Reset() {
		// Time, type, format and callbacks are kept; the label is not cleared.
		m_isPlay = false;
		m_isFinish = false;
		isPause = false;
	}
	
	private void Update() {
		if(true == m_isPlay && false == m_isFinish) {
			
			if(type == Type.EndDateTime) {
				// Remaining seconds are measured against the device clock.
				TimeSpan timespan = (m_endDateTime - DateTime.Now);

				m_time = (float)timespan.TotalSeconds;

			} else {			
				if(null != m_timeFunc) {
					if(Mode.Game == m_mode)
					{
						// Game mode follows Time.deltaTime, so it scales with Time.timeScale and
						// stalls when that is 0.
						m_time = m_timeFunc(Time.deltaTime);
					}
					else if(Mode.Real == m_mode)
					{
						m_time = m_timeFunc(RealTime.deltaTime);
					}
				} else {
					if(Mode.Game == m_mode)
					{
						m_time -= Time.deltaTime;
					}
					else if(Mode.Real == m_mode)
					{
						m_time -= RealTime.deltaTime;
					}
				}
			}
			
			setTimeLabelContent(m_time);

			if(ChangeTimerCallback != null)
			{
				// Fires every playing frame with the raw value, including the first negative one,
				// before Finish.
				ChangeTimerCallback(m_time);
			}
			
			// Finishes only below zero, so 0 is shown for a frame before the callback.
			if(0f > m_time && !m_isFinish) {
				Finish();
			}
		}
	}
	
	/// <summary>
	/// 타이머 종료 이벤트 처리.
	/// </summary>
	/// <param name="callback"></param>
	public void setFinishedCallback(FinishedCallback callback) {
		m_finishedCallback = callback;
	}
	
	private void Finish() {
		if(false == m_isFinish) {
			m_isFinish = true;
			
			// Stopped before the callback so a timer restarted inside the callback is not undone.
			stopTimer();
			
			if(null != m_finishedCallback) {
				m_finishedCallback();
			}
		}
	}


	/// <summary>
	/// 타임레이블에 값을 설정한다.
	/// </summary>
	/// <param name="time"></param>
	public void setTimeLabelContent(float time) {
		// In HHMMSS, 3725 seconds show as 01:02:05.
		time /= m_timeRate;
		
		if(null != m_timerLabel) {
			switch(m_textType)
			{
			case TextType.HHMMSS:
				{
			
					// A custom format gets the same arguments in order: hours, minutes, seconds.
					m_timerLabel.text = string.Format(m_format != null && 0 < m_format.Length ? m_format : "{0:D2}:{1:D2}:{2:D2}",
								  (int)Mathf.Floor(time / 3600.0f),
								  (int)Mathf.Floor((time % 3600.0f) / 60.0f),
								  (int)Mathf.Floor((time % 3600.0f) % 60.0f));
				}
				break;
			case TextType.HHMM:
				{
			
					m_timerLabel.text = string.Format(m_format != null && 0 < m_format.Length ? m_format : "{0:D2} : {1:D2}",
								  (int)Mathf.Floor(time / 3600.0f),
								  (int)Mathf.Floor((time % 3600.0f) / 60.0f));
				}
				break;
			case TextType.MMSS:
				{
					
					// Whole hours are dropped: 3725 seconds show as 02:05.
					m_timerLabel.text = string.Format(m_format != null && 0 < m_format.Length ? m_format : "{0:D2}:{1:D2}",
								  (int)Mathf.Floor((time % 3600.0f) / 60.0f),
								  (int)Mathf.Floor((time % 3600.0f) % 60.0f));
				}
				break;
				case TextType.SS:
				// Only seconds within the minute are shown (75 shows 15); negative values leave
				// the label unchanged.
				if(0 <= time)
                    m_timerLabel.text = string.Format(m_format != null && 0 < m_format.Length ? m_format : "{0}", (int)Mathf.Floor((time % 3600.0f) % 60.0f));
				break;
			}
		}
	}
}
