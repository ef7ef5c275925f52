// Stand-in for the Spine runtime's Unity component: it plays nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
    }
}
