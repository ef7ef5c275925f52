/*
 * At Start, sets the object's world x to minus half, zero or plus half the main orthographic
 * camera's view width.
 */
using UnityEngine;

public class dhHorizontalAnchor : RHMonoBehaviour {
	
	public enum Side
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
	
	public Side side;
	private float width, height;
	
	void Start()
	{
		height = 2.0f * Camera.main.orthographicSize;
		// Example: orthographicSize 5 and aspect 1.6 give height 10 and width 16, so Left sets x
		// to -8.
		width = height * Camera.main.aspect;
		
		Set();
	}
	
	private void Set()
	{
		Vector3 v = cacheTransform.position;
		
		switch(side)
		{
		case Side.Left:
			v.x = width * -0.5f;
			break;
		case Side.Center:
			v.x = 0;
			break;
		case Side.Right:
			v.x = width * 0.5f;
			break;
		}
		
		cacheTransform.position = v;
	}
}
