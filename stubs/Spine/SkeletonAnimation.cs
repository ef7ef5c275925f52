// Stand-in for the Spine runtime's Unity side: SkeletonDataAsset and the SkeletonAnimation component, which plays its AnimationState on the frame loop and draws nothing.
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// A skeleton's animations, each a line "name duration [event@time ...]" (see SkeletonData). Resources.Load reads one from a
    /// text file *.spine with those lines, e.g. Resources/Merge/&lt;model&gt;/skeleton_SkeletonData.spine.
    /// </summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public string[] animations = new string[0];

        public SkeletonData GetSkeletonData(bool quiet)
        {
            SkeletonData data = new SkeletonData();
            foreach (string line in animations) data.Define(line);
            return data;
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Resources.Loaders[typeof(SkeletonDataAsset)] = file =>
                Path.GetExtension(file) == ".spine" ? new SkeletonDataAsset { animations = File.ReadAllLines(file) } : null;
        }
    }

    /// <summary>
    /// Plays animations: Initialize builds the skeleton (skin initialSkinName) and a new state (handlers of the old one are dropped),
    /// starting _animationName on track 0 when set. Its animations come from skeletonDataAsset, then from its own lines in animations.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        [SerializeField] string _animationName = string.Empty;
        public bool loop;
        public float timeScale = 1f;
        public string[] animations = new string[0];

        Spine.AnimationState m_state;
        Skeleton m_skeleton;

        public Spine.AnimationState state { get { if (m_state == null) Initialize(false); return m_state; } }
        public Skeleton skeleton { get { if (m_state == null) Initialize(false); return m_skeleton; } }

        void Awake() { Initialize(false); }

        public void Initialize(bool overwrite)
        {
            if (m_state != null && !overwrite) return;
            SkeletonData data = skeletonDataAsset ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
            foreach (string line in animations) data.Define(line);
            m_skeleton = new Skeleton(data);
            m_skeleton.SetSkin(initialSkinName);
            m_state = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName)) m_state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (m_state != null) m_state.Update(Time.deltaTime * timeScale);
        }
    }
}
