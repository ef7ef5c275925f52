/*
 * Empty cell type with only what RHMonoBehaviour provides.
 */
using UnityEngine;

public class MissionCell : RHMonoBehaviour 
{
}
