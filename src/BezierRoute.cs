/*
 * Holds one cubic Bezier track segment defined by four control Transforms. GetPosition feeds those
 * points to BezierFollow. Init approximates the arc length by summing chord lengths, storing
 * Distance and its reciprocal. OnDrawGizmos draws sampled curve points and the two control handles
 * in the editor.
 */
using UnityEngine;

public class BezierRoute : RHMonoBehaviour
{
	/// <summary>
	/// Needs at least four entries, because Init and OnDrawGizmos index 0 to 3 directly.
	/// </summary>
	[SerializeField] private Transform[] controlPoints;
	public float CornerResistance = 1f;

	private Vector2 gizmosPosition;

	[HideInInspector]
	public float Distance;
	[HideInInspector]
	public float DistanceRate;

	/// <summary>
	/// An index at or past the array length returns the zero vector instead of throwing.
	/// </summary>
	public Vector3 GetPosition(int index) {
		if (controlPoints.Length > index) {
			return controlPoints [index].position;
		} else {
			return Vector3.zero;
		}
	}

	public float Init()
	{
		Vector2 prev = controlPoints[0].position;
		Vector2 target = Vector2.zero;
		float routeLength = 0f;

		// Roughly 200 chords. The first sample equals controlPoints[0] and adds nothing. Float
		// accumulation means t may stop just short of 1.
		for (float t = 0f; t <= 1; t += 0.005f) {
			target = Mathf.Pow(1 - t, 3) * controlPoints[0].position + 3 * Mathf.Pow(1 - t, 2) * t * controlPoints[1].position + 3 * (1 - t) * Mathf.Pow(t, 2) * controlPoints[2].position + Mathf.Pow(t, 3) * controlPoints[3].position;
			routeLength += Vector2.Distance (prev, target);
			prev = target;
		}

		Distance = routeLength;
		// The reciprocal of the length, e.g. a length of 4 gives 0.25. A zero-length curve makes
		// it positive infinity.
		DistanceRate = 1f / routeLength;

		return routeLength;
	}
	private void OnDrawGizmos()
	{
		for (float t = 0; t <= 1; t += 0.05f)
		{
			gizmosPosition = Mathf.Pow(1 - t, 3) * controlPoints[0].position + 3 * Mathf.Pow(1 - t, 2) * t * controlPoints[1].position + 3 * (1 - t) * Mathf.Pow(t, 2) * controlPoints[2].position + Mathf.Pow(t, 3) * controlPoints[3].position;
			Gizmos.DrawSphere(gizmosPosition, 0.005f);
		}

		// The handles run from p0 to p1 and from p2 to p3.
		Gizmos.DrawLine(new Vector2(controlPoints[0].position.x, controlPoints[0].position.y), new Vector2(controlPoints[1].position.x, controlPoints[1].position.y));
		Gizmos.DrawLine(new Vector2(controlPoints[2].position.x, controlPoints[2].position.y), new Vector2(controlPoints[3].position.x, controlPoints[3].position.y));
	}
}
