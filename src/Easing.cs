/*
 * Clamps progress to 0..1; Cubic eases in and out, so 0.25 gives 0.0625 and 0.75 gives 0.9375.
 */
using UnityEngine;

public enum EasingType
{
	Linear,
	Cubic,
}

public static class Easing {
	public static float EaseInOut(double linearStep, EasingType type) {
		float t = Mathf.Clamp01((float)linearStep);

		if( type == EasingType.Cubic ) {
			return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) * 0.5f;
		}

		return t;
	}
}
