/*
 * Moves a car's transform along a chain of cubic Bezier segments supplied by a TrackObject,
 * running one coroutine per segment. Update starts GoByTheRoute whenever coroutineAllowed is true.
 * The coroutine clears that flag, advances tParam by speed times deltaTime each frame until it
 * reaches 1, then resets tParam, moves routeToGo to the next segment (wrapping to 0) and sets the
 * flag again, so the next Update starts the next segment. Play must supply the track and car
 * first. Listeners are told about segment changes, a one-shot position change and crossings of a
 * goal parameter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BezierFollow : RHMonoBehaviour
{
	/// <summary>
	/// Receives the CornerResistance of each segment as the car enters it.
	/// </summary>
	public Action<float> OnChangeTrackSection;
	public Action<int> OnChangeRoute;
	public Action OnChangePosition;

	/// <summary>
	/// Sums the raw per-frame t progress, so it counts in curve-parameter units rather than
	/// distance. Play resets it.
	/// </summary>
	private float m_mileage = 0f;
	public float Mileage { get { return m_mileage; } }

	private int routeToGo;      // A counter to count the number of the next curve
	private float tParam;       // This is the t parameter, with a value 0-1

	private Vector2 carPosition;
	private bool coroutineAllowed;

	private TrackObject m_trackObj;
	private Car m_car;

	private Action<int> m_onGoalInAction;
	private int m_goalInRouteNumber;
	private float m_goalInTparam;
	private int m_goalInCount;
	private float m_preTparam;
	/// <summary>
	/// Overshoot past t = 1. It is added to the next step, which is the first step of the following
	/// segment. For example, t 0.98 plus progress 0.05 gives 1.03, so m_remain becomes 0.03 and t
	/// is clamped to 1.
	/// </summary>
	private float m_remain;

	public void Set(TrackObject trackObj, Car car)
	{
		m_trackObj = trackObj;
		m_car = car;
	}

	public void Play(TrackObject trackObj, Car car, float tparam = 0f, int trackRoute = 0)
	{
		Set(trackObj, car);

		routeToGo = trackRoute; // initialize the curve
		tParam = tparam;
		m_preTparam = tparam;
		m_mileage = 0f;
		coroutineAllowed = true; // This value can be used to stop the couroutine when the last point has been reached.

		// Play drops any pending one-shot position callback.
		OnChangePosition = null;
	}

	public void Stop()
	{
		m_car = null;
		coroutineAllowed = false;
		StopAllCoroutines();
	}

	public bool isFinishRoute(int goalRouteIndex)
	{
		if (m_trackObj) {
			return routeToGo == m_trackObj.GetFinishLineRouteNumber(goalRouteIndex);
		} else {
			return false;
		}    
	}

	/// <summary>
	/// m_goalInCount restarts at 0 and is passed to the callback after each crossing, so the
	/// callback gets 1, 2, 3 and so on.
	/// </summary>
	public void SetGoalInAction(Action<int> OnGoalInAction, int goalInRouteNumber, float goalInTparam)
	{
		m_onGoalInAction = OnGoalInAction;
		m_goalInRouteNumber = goalInRouteNumber;
		m_goalInTparam = goalInTparam;
		m_goalInCount = 0;
	}

	public void ClearStopAction()
	{
		m_onGoalInAction = null;
	}

	/// <summary>
	/// StartCoroutine runs the body up to its first yield before returning. The callback assigned
	/// below is therefore first seen on the coroutine's second frame.
	/// </summary>
	public void WarpFinishLine(int goalRouteIndex, Action OnChangePosition)
	{
		if (m_trackObj) {
			StopAllCoroutines ();

			routeToGo = m_trackObj.GetFinishLineRouteNumber(goalRouteIndex);
			tParam = m_trackObj.GetFinishLineRouteParam(goalRouteIndex);
			StartCoroutine (GoByTheRoute (routeToGo));

			this.OnChangePosition = OnChangePosition;
		}
	}

	public void Dash(Action OnChangePosition)
	{
		// A running loop exits at its next condition check. The segment then ends, and the
		// callback fires on the first step of the following segment.
		tParam = 1f;
		this.OnChangePosition = OnChangePosition;
	}

	// Update is called once per frame
	private void Update()
	{
		// The coroutine clears the flag synchronously, so only one segment coroutine is started.
		// If the track or car is missing, the flag stays true and a new attempt is made every
		// frame.
		if (coroutineAllowed)
		{
			StartCoroutine(GoByTheRoute(routeToGo)); // start the coroutine on the current route
		}
	}

	/// <summary>
	/// Places the transform on the curve without touching routeToGo, the tParam field or the
	/// rotation. The tParam parameter shadows the field.
	/// </summary>
	public void SetPosition(int routeNumber, float tParam)
	{
		BezierRoute thisRoute = m_trackObj.Get (routeNumber);
		Vector2 p0 = thisRoute.GetPosition (0);
		Vector2 p1 = thisRoute.GetPosition (1);
		Vector2 p2 = thisRoute.GetPosition (2);
		Vector2 p3 = thisRoute.GetPosition (3);

		// Cubic Bezier B(t) = (1-t)^3 p0 + 3(1-t)^2 t p1 + 3(1-t) t^2 p2 + t^3 p3. At t = 0.5 the
		// weights are 0.125, 0.375, 0.375 and 0.125.
		carPosition = Mathf.Pow(1 - tParam, 3) * p0 + 3 * Mathf.Pow(1 - tParam, 2) * tParam * p1 + 3 * (1 - tParam) * Mathf.Pow(tParam, 2) * p2 + Mathf.Pow(tParam, 3) * p3;
		cacheTransform.position = carPosition;
	}

	private IEnumerator GoByTheRoute(int routeNumber)
	{
		if (m_trackObj && m_car) {
			coroutineAllowed = false;

			BezierRoute thisRoute = m_trackObj.Get(routeNumber);

			if (OnChangeTrackSection != null) {
				OnChangeTrackSection (thisRoute.CornerResistance);
			}

			if (OnChangeRoute != null) {
				OnChangeRoute (routeNumber);
			}

			Vector2 p0 = thisRoute.GetPosition (0);
			Vector2 p1 = thisRoute.GetPosition (1);
			Vector2 p2 = thisRoute.GetPosition (2);
			Vector2 p3 = thisRoute.GetPosition (3);

			// Speed is read once per segment, so changes to the car take effect from the next
			// segment.
			float speed = 0;
			if (m_car.isFixedStat) {
				speed = m_car.Speed;
			} else {
				speed = m_car.GetBezierRouteSpeed (thisRoute, m_trackObj.GetTrack(), false);
			}

			while (tParam < 1) {

				// A step that starts from exactly t = 0 skips the rotation, so the heading is not
				// taken from a transform position that may not yet lie on this segment.
				bool isStart = tParam == 0f;

				float progressValue = Time.deltaTime * speed;
				tParam += progressValue;

				m_mileage += progressValue;

				tParam += m_remain;
				if (1f < tParam) {
					m_remain = tParam - 1f;
				} else {
					m_remain = 0f;
				}

				tParam = Mathf.Min (tParam, 1f);

				carPosition = Mathf.Pow (1 - tParam, 3) * p0 + 3 * Mathf.Pow (1 - tParam, 2) * tParam * p1 + 3 * (1 - tParam) * Mathf.Pow (tParam, 2) * p2 + Mathf.Pow (tParam, 3) * p3;

				if (!isStart) {
					// The heading runs from the previous position to the new one. The sprite's z
					// rotation is that angle minus 90 degrees.
					float angle = Util.GetAngle (cacheTransform.position, carPosition);
					Vector3 t = Vector3.zero;
					t.z = angle - 90f;
					cacheTransform.rotation = Quaternion.Euler(t);
				}
				cacheTransform.position = carPosition;

				if (OnChangePosition != null) {
					OnChangePosition ();
					// The callback is cleared right after it is invoked, so it runs once.
					OnChangePosition = null;
				}

				// The goal fires on the step where t passes the goal value from below. For
				// example, with a goal of 0.5, a previous t of 0.48 and a current t of 0.52, the
				// count rises. m_preTparam is only updated on the goal segment, so on a later lap
				// it still holds the previous lap's last value.
				if (null != m_onGoalInAction && m_goalInRouteNumber == routeNumber) {
					if (m_goalInTparam > m_preTparam && tParam >= m_goalInTparam) {
						++m_goalInCount;
						m_onGoalInAction (m_goalInCount);
					}
					m_preTparam = tParam;
				}

				yield return new WaitForEndOfFrame();
			}

			tParam = 0;
			routeToGo++;
			// After the last segment, the index wraps back to 0 and the track loops.
			if (routeToGo > m_trackObj.GetRouteCount() - 1) {
				routeToGo = 0;
			}

			coroutineAllowed = true;
		}
	}
}
