using System.Collections.Generic;
using UnityEngine;

public static class ResourcesManager
{
    static Dictionary<string, Object> m_atlases = new Dictionary<string, Object>();

    public static T LoadAsset<T>( AssetManager.AssetBundleType type, string path ) where T : Object
    {
        return Resources.Load<T>( path );
    }

    public static void UnloadAtlasTexture( string name )
    {
        m_atlases.Remove( name );
    }

    public static void CleanCached( AssetManager.AssetBundleType type )
    {
        m_atlases.Clear();
        Resources.UnloadUnusedAssets();
    }
}
