/*
 * Reads and writes the player's settings in PlayerPrefs: language, music, sound effects, server
 * push and whether unit assets were unzipped. Each flag is stored as 1 or 0.
 */
using UnityEngine;

public static class PlayerPrefsManager
{
    const string LANG_TYPE_KEY = "LangType";
    const string MUSIC_KEY = "IsOnMusic";
    const string SFX_KEY = "IsOnSFX";
    const string SERVER_PUSH_KEY = "IsOnServerPush";
    const string UNZIP_UNIT_ASSET_KEY = "IsUnzipUnitAsset";

    public static int GetLang()
    {
        return PlayerPrefs.GetInt( LANG_TYPE_KEY, (int)LangPack.LangType.ENG );
    }

    public static void SetLangType( int langType )
    {
        PlayerPrefs.SetInt( LANG_TYPE_KEY, langType );
    }

    public static void ToggleLang()
    {
        // Cycles through the languages and wraps the last one back to 0; with OutOfIndex 3, for
        // example, 2 becomes 0.
        SetLangType( ( GetLang() + 1 ) % (int)LangPack.LangType.OutOfIndex );
    }

    public static bool IsOnMusic()
    {
        // Music, sound effects and push default to on; any stored value other than 1 reads as off.
        return 1 == PlayerPrefs.GetInt( MUSIC_KEY, 1 );
    }

    public static void SetMusicOn( bool isOn )
    {
        PlayerPrefs.SetInt( MUSIC_KEY, isOn ? 1 : 0 );
    }

    public static bool IsOnSFX()
    {
        return 1 == PlayerPrefs.GetInt( SFX_KEY, 1 );
    }

    public static void SetSFXOn( bool isOn )
    {
        PlayerPrefs.SetInt( SFX_KEY, isOn ? 1 : 0 );
    }

    public static bool IsOnServerPush()
    {
        return 1 == PlayerPrefs.GetInt( SERVER_PUSH_KEY, 1 );
    }

    public static void SetServerPush( bool isOn )
    {
        PlayerPrefs.SetInt( SERVER_PUSH_KEY, isOn ? 1 : 0 );
    }

    public static bool IsUnzipUnitAsset
    {
        // Defaults to false until it is set.
        get { return 1 == PlayerPrefs.GetInt( UNZIP_UNIT_ASSET_KEY, 0 ); }
        set { PlayerPrefs.SetInt( UNZIP_UNIT_ASSET_KEY, value ? 1 : 0 ); }
    }
}
