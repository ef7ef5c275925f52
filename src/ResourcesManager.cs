/*
 * Loads assets from Resources and caches NGUI atlases by name; these methods do not use their
 * bundle type arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ResourcesManager
{
    const string ATLAS_PATH = "Atlas/";

    static Dictionary<string, Object> m_atlases = new Dictionary<string, Object>();

    public static T LoadAsset<T>( AssetManager.AssetBundleType type, string path ) where T : Object
    {
        return Resources.Load<T>( path );
    }

    // the NGUI atlas prefab Resources/Atlas/<name>; a blank atlas of that name when there is none (missing art)
    public static UIAtlas LoadAtlas( string name )
    {
        Object cached;
        // Unity's truth test also rejects a cached atlas that has been destroyed, so that atlas is
        // loaded again.
        if ( m_atlases.TryGetValue( name, out cached ) && cached )
        {
            return cached as UIAtlas;
        }

        UIAtlas atlas = null;
        GameObject prefab = Resources.Load<GameObject>( ATLAS_PATH + name );
        if ( prefab )
        {
            atlas = prefab.GetComponent<UIAtlas>();
        }
        if ( !atlas )
        {
            atlas = new GameObject( name ).AddComponent<UIAtlas>();
        }

        // A blank atlas is cached as well, so later calls return the same object.
        m_atlases[name] = atlas;
        return atlas;
    }

    public static void UnloadAtlasTexture( string name )
    {
        // Only forgets the cached entry; the atlas object itself is left alone.
        m_atlases.Remove( name );
    }

    public static void CleanCached( AssetManager.AssetBundleType type )
    {
        m_atlases.Clear();
        Resources.UnloadUnusedAssets();
    }
}
