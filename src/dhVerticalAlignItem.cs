/*
 * Gives an object the height that dhVerticalAlignTools.Set stacks it by.
 */
using UnityEngine;

public class dhVerticalAlignItem : RHMonoBehaviour {
	public float Height = 100f;
}
