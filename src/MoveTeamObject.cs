/*
 * Moves a team object leftwards on a repeating delay. While idle, m_delay counts down by the game
 * manager's deltaTime, and at zero move restarts the object from its Awake position. While playing
 * and not paused, it moves left at CONST_CAR_SPEED times m_timeScale and eases y toward m_endY.
 * Once x passes EndX, Refresh resets and deactivates it.
 */
using UnityEngine;

public class MoveTeamObject : MonoBehaviour 
{
	public float EndX = -1150;
	public float m_defaultDelay = 60;
	public float m_delay = 0.0f;
	public float m_zeroPointTime = 2.0f;
	public bool m_isPause = false;
	
	Vector3 m_defaultPosition;
    float m_endY;
	bool m_isPlaying = false;

   	public float m_timeScale = 1.0f;
    
	void Awake()
	{
		// Captured once, so every delayed restart begins from here.
		m_defaultPosition = transform.localPosition;
	}

	public void move(Vector3 pos,float endY)
	{
		gameObject.SetActive(true);
		transform.localPosition = pos;
        m_endY = endY;
		
		m_isPlaying = true;
	}

	public void Refresh()
	{
		// Re-arms the countdown to m_defaultDelay and clears the pause, so the next pass starts
		// after that delay.
		m_delay = m_defaultDelay;
     	m_isPause = false;
		m_isPlaying = false;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

   	public void Pause()
   	{
    	// Pause stops movement only, and it stays in effect until Refresh.
    	m_isPause = true;
   	}

	public bool isDelay()
	{
		return (0 < m_delay);
	}

	public bool isMoveZeroPointTime()
	{
		// True once the object has moved left at least m_zeroPointTime seconds' worth of base
		// speed, i.e. 2 * CONST_CAR_SPEED units with the default of 2.
		return m_defaultPosition.x - transform.localPosition.x >= m_zeroPointTime * MissionManager.CONST_CAR_SPEED;
	}

	public void Update()
	{
		if(!m_isPlaying && 0 < m_delay)
		{
			m_delay -= DH_Singleton<BaseGameManager>.Instance.deltaTime;

			if(m_delay<=0)
			{
				// The restart reuses the previous m_endY.
				move(new Vector3(m_defaultPosition.x, m_defaultPosition.y, m_defaultPosition.z), m_endY);
			}
		}

		if(m_isPlaying && m_isPause == false)
		{
			float speed = MissionManager.CONST_CAR_SPEED * m_timeScale;

            Vector3 pos = transform.localPosition;
            pos.x = transform.localPosition.x - (speed * DH_Singleton<BaseGameManager>.Instance.deltaTime);
            // A lerp factor of deltaTime * 1.5 closes a fraction of the gap each frame, e.g. 3% at
            // a deltaTime of 0.02.
            pos.y = Mathf.Lerp(transform.localPosition.y, m_endY, DH_Singleton<BaseGameManager>.Instance.deltaTime * 1.5f);
            transform.localPosition = pos;

			if(transform.localPosition.x<EndX)
			{
                Refresh();
			}
		}
	}
}
