// Stand-in for the Unity engine's asset and rendering types: they hold the values the game sets; nothing is drawn.
using System.Linq;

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
        /// <summary>
        /// Gives a new Shader for any name, even one that no shader has, unlike Unity, which
        /// returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Always gives null here, and LoadAsset below does too, unlike Unity, which builds a
        /// bundle from the bytes and loads assets from it.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
        public Object LoadAsset(string name, System.Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>An orthographic 2D camera looking down +z: world points map to screen pixels of its rect on Screen.</summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        public float orthographicSize = 5f;
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }

        /// <summary>The first enabled camera tagged "MainCamera", as in Unity.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        int pixelWidth => (int)(Screen.width * rect.width);
        int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Maps points orthographically from orthographicSize and ignores projectionMatrix,
            // unlike Unity, which uses the camera's projection; e.g. with a 720x1280 screen, a
            // full rect and size 5, a point 5 units above the camera lands at screen y (5/10 +
            // 0.5) * 1280 = 1280.
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth + rect.x * Screen.width,
                (p.y / (2f * orthographicSize) + 0.5f) * pixelHeight + rect.y * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = new Vector3(((position.x - rect.x * Screen.width) / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
                ((position.y - rect.y * Screen.height) / pixelHeight - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3((rect.x + position.x * rect.width) * Screen.width, (rect.y + position.y * rect.height) * Screen.height, position.z));
        }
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

    /// <summary>Plays for duration seconds of game time (one particle "alive" meanwhile); nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        [SerializeField] float m_duration = 5f;
        double m_startedAt = double.NegativeInfinity;

        public float duration => m_duration;
        public int particleCount => Alive && gameObject.activeInHierarchy && Time.now < m_startedAt + m_duration ? 1 : 0;
        public void Play() { m_startedAt = Time.now; }
    }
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
        [SerializeField] bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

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
