/*
 * Holds an integer index on a GameObject, defaulting to -1.
 */
using UnityEngine;

public class dhIndexScript : MonoBehaviour {
	
	public int Index = -1;
	
}
