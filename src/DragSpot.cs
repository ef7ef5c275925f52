/*
 * Adds no members of its own; it is an empty component type that can be attached to objects.
 */
using UnityEngine;

public class DragSpot : RHMonoBehaviour
{
    #region MEMBER VARIABLES
    #endregion

    #region FUNCTION - Public
	#endregion

    #region FUNCTION - Private
	#endregion

    #region UNITY
    #endregion

    #region EVENT
	#endregion
}
