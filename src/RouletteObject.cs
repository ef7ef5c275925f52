/*
 * Roulette wheel that the player spins by dragging vertically. Show activates it, sets the centre
 * icon from the car list and disables the event system; Register re-enables input, and Pause
 * disables the event system on the next FixedUpdate. FixedUpdate turns the wheel around z by the
 * vertical pointer movement since the last step, scaled by m_speed and the UI ratio. TargetResult
 * picks a random car id from the list.
 */
using UnityEngine;

public class RouletteObject : RHMonoBehaviour 
{
	#region define
	static int[] ROULETTE_CAR_ID = new int[]{19, 21, 28, 34, 35, 36};		//Scarlett + Heroes
	#endregion

	#region property

	public UISprite m_iconSprite;
	public UnityEngine.EventSystems.EventSystem m_eventSystem;
	public float m_speed = 500.0f;
	#endregion

	#region main
	
	public void Show(bool heroOnly)
	{
		cacheGameObject.SetActive(true);

		// heroOnly false shows the first id's icon and true the second's.
		int index = 0;

		if(heroOnly == false)
		{
			index = 0;
		}
		else
		{
			index = 1;
		}
		
		if(m_iconSprite)
		{
			Util.SetUISpriteFileName(m_iconSprite, DH_Singleton<CarManager>.Instance.GetData(ROULETTE_CAR_ID[index]).IconFileName);
			m_iconSprite.cachedTransform.localScale = Vector3.one * DH_Singleton<CarManager>.Instance.GetData(ROULETTE_CAR_ID[index]).IconScale;
		}

		if(m_eventSystem)
		{
			m_eventSystem.enabled = false;
		}
	}
	
	public void Hide()
	{
	
	}

	public void Pause()
	{
		isPaused = true;
	}

	public void Register()
	{
		isPaused = false;

		if(m_eventSystem)
		{
			m_eventSystem.enabled = true;
		}
	}

	public int TargetResult()
	{
		// Random.Range with int bounds excludes the upper bound, so each id in the list is equally
		// likely.
		return ROULETTE_CAR_ID[Random.Range(0, ROULETTE_CAR_ID.Length)];
	}

	#endregion

	#region event

	Vector2 m_touchPoint = Vector2.zero;
	bool isPaused = false;
	public void FixedUpdate()
	{
		if(isPaused)
		{
			if(m_eventSystem)
			{
				m_eventSystem.enabled = false;
			}
			// The flag is consumed once, so the event system is turned off only in the first
			// FixedUpdate after Pause.
			isPaused = false;
		}

		if(Input.GetMouseButton(0))
		{
			Vector2 currTouchPoint;

			// With at most one touch the mouse position is used; with more, the first touch.
			if(Input.touches.Length <= 1)
			{
				currTouchPoint = Input.mousePosition;
			}
			else
			{
				currTouchPoint = Input.touches[0].position;
			}
		

			Quaternion rot = cacheTransform.localRotation;
			// e.g. a 10-pixel upward drag at fixedDeltaTime 0.02 and speed 500 turns 10 * 0.02 *
			// 500 * 0.1 = 10 degrees, times the UI ratio.
			rot *= Quaternion.Euler(0f, 0f, (currTouchPoint.y - m_touchPoint.y) * Time.fixedDeltaTime * m_speed * 0.1f * UI_Singleton<UIManager>.Instance.getRatioValue());
			cacheTransform.localRotation = rot;
			m_touchPoint = currTouchPoint;
		}
		else
		{
			if(Input.touches.Length <= 1)
			{
				// While not pressed, the stored point follows the pointer, so a new drag starts
				// with zero delta.
				m_touchPoint = Input.mousePosition;
			}
			else
			{
				m_touchPoint = Input.touches[0].position;
			}
		}

	}
	#endregion
}
