// Stand-in for the Unity engine's asset and rendering types: they hold the values the game sets; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}

namespace UnityEngine
{
    public class Font : Object { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
        public Object LoadAsset(string name, System.Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly System.Collections.Generic.List<AnimationState> m_states = new System.Collections.Generic.List<AnimationState>();

        public System.Collections.IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = m_states.Find(s => s.name == name);
            return state != null ? state.clip : null;
        }
    }

    public class ParticleSystem : Component { }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        public int[] triangles = new int[0];
        public int vertexCount;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider { }

    public class MeshCollider : Collider { }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
    }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }
}
