// Stand-in for the Unity engine's Resources and TextAsset: assets read from files under a root folder that is a setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>The folder that plays the part of the game's Resources folders.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly HashSet<string> textExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { ".txt", ".json", ".tsv", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml", ".fnt" };

        /// <summary>How each asset type is read: given the full path of a file whose name matches, return the asset or null (not this kind of file).</summary>
        public static readonly Dictionary<Type, Func<string, Object>> Loaders = new Dictionary<Type, Func<string, Object>>
        {
            [typeof(TextAsset)] = file => textExtensions.Contains(Path.GetExtension(file)) ? new TextAsset(File.ReadAllBytes(file)) : null,
            [typeof(GameObject)] = file => Path.GetExtension(file) == ".prefab" ? Prefabs.Read(Path.GetFileNameWithoutExtension(file), File.ReadAllLines(file)) : null,
        };

        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<(string, Type), Object> fileCache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            var files = Candidates(path);
            foreach (var loader in Loaders.ToArray())
            {
                if (!systemTypeInstance.IsAssignableFrom(loader.Key)) continue;
                foreach (var file in files)
                {
                    if (!fileCache.TryGetValue((file, loader.Key), out var asset) || !asset)
                    {
                        asset = loader.Value(file);
                        if (asset is null || !systemTypeInstance.IsInstanceOfType(asset)) continue;
                        if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileNameWithoutExtension(file);
                        fileCache[(file, loader.Key)] = asset;
                    }
                    return cache[key] = asset;
                }
            }
            return null;
        }

        // Files whose name without extension is the last part of the path (exact case first, then any case).
        static string[] Candidates(string path)
        {
            var dir = Root;
            var name = Path.GetFileName(path);
            foreach (var part in (Path.GetDirectoryName(path) ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(dir)) break;
                var sub = Path.Combine(dir, part);
                dir = Directory.Exists(sub) ? sub : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) ?? sub;
            }
            if (!Directory.Exists(dir) || name.Length == 0) return new string[0];
            var all = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            var exact = all.Where(f => Path.GetFileNameWithoutExtension(f) == name).ToArray();
            return exact.Length > 0 ? exact : all.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        /// <summary>For asset readers: a GameObject that lives outside the scene (no life cycle, not found by FindObjectOfType), as a prefab does; give a parent to build its children.</summary>
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            var g = new GameObject(name, true);
            if (!(parent is null)) g.transform.Attach(parent, false);
            return g;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(k);
            foreach (var k in fileCache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) fileCache.Remove(k);
        }
        public static void UnloadUnusedAssets() { cache.Clear(); fileCache.Clear(); }
    }
}
