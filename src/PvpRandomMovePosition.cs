/*
 * Moves the object endlessly between random local positions inside the box from MinPosition to
 * MaxPosition, at 2 units per second, picking a new target on arrival.
 */
using UnityEngine;

public class PvpRandomMovePosition : RHMonoBehaviour {

	public Vector3 MinPosition = Vector3.zero;
	public Vector3 MaxPosition = Vector3.zero;

	private Vector3 direction = Vector3.zero;
	private Vector3 m_targetPosition = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		m_targetPosition = randomPosition();
	}
	
	// Update is called once per frame
	void Update()
	{
		cacheTransform.localPosition = Vector3.MoveTowards(cacheTransform.localPosition, m_targetPosition, Time.deltaTime * 2f);
		// MoveTowards lands exactly on the target, so this check picks a new target on the frame
		// the object arrives.
		if (Vector3.Distance(cacheTransform.localPosition, m_targetPosition) < 0.001f)
		{
			m_targetPosition = randomPosition();
		}
	}

	Vector3 randomPosition()
	{
		// Only x and y are randomised; z is 0, so every target lies on the local z = 0 plane.
		return new Vector3(Random.Range(MinPosition.x, MaxPosition.x), Random.Range(MinPosition.y, MaxPosition.y));
	}

}
