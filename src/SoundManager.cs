/*
 * Lazily created singleton that plays background music on one AudioSource and effects on pooled
 * SoundObject instances. Clips are looked up by the key soundType/name, with the bgm and effect
 * enums preloaded at start-up and other keys loaded on demand and cached. Each effect clip gets an
 * ActiveSoundInfo holding up to five SoundObjects; further plays reuse them in turn, and each
 * object's end callback removes it from that list and returns it to the shared pool. On/off flags
 * come from PlayerPrefsManager and are reread by ChangeVolum and RefreshStatus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager s_instance;
    /// <summary>
    /// First access builds the object from a prefab; once it is destroyed, OnDestroy clears
    /// s_instance and the next access builds a new one.
    /// </summary>
    public static SoundManager instance
    {
        get
        {
            if ( s_instance == null )
            {
                CreateSoundManager(); 
            }
            return s_instance;
        }
    }

    protected Transform m_cachedTransform;
    public Transform cachedTransform
    {
        get
        {
            if ( m_cachedTransform == null )
            {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    public enum AudioSourceType
    {
        bgm,
        effect,
        loopEffect,
        character,
        hit,
        voice
    }

    public enum SoundType
    {
        bgm,
        character,
        effect,
        enemy,
        ingame,

        outofindex
    }

    public enum bgmSoundName
    {
        none = -1,
        bgm_main,
        bgm_ingame,
        bgm_speed,
        bgm_title,
        bgm_vs,
        intro,
        bgm_timeattack,

        outofindex
    }

    public enum effectSoundName
    {
        none = -1,
        btn_main,
        bgm_title,
        swim_basic,

        outofindex
    }

    public static void CreateSoundManager()
    {
        if ( s_instance == null )
        {
            // When the prefab is active, Instantiate runs Awake, so sounds are loaded before
            // s_instance is set below.
            GameObject obj = ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.None, "Sound/SoundManager" );
            GameObject o = GameObject.Instantiate( obj ) as GameObject;

            AudioListener[] audioListenerArray = GameObject.FindObjectsOfType( typeof( AudioListener ) ) as AudioListener[];
            // Adds an AudioListener only when the scene has none, since Unity expects a single
            // active listener.
            if ( audioListenerArray == null || audioListenerArray.Length == 0 )
            {
                o.AddComponent<AudioListener>();
            }

            // Null if the prefab has no SoundManager component.
            s_instance = o.GetComponent<SoundManager>();
        }
    }

    public GameObject soundSourcePool;
    public AudioSource bgmSource;

    private bool m_isInited = false;

    private Queue<SoundObject> m_soundObjectPool = new Queue<SoundObject>();

    /// <summary>
    /// Per-clip play state: index marks the object most recently started, and lastPlayTime feeds
    /// the 0.1 second throttle in PlaySound.
    /// </summary>
    public class ActiveSoundInfo
    {
        public int index;
        public float lastPlayTime;
        public List<SoundObject> activeSoundObjList = new List<SoundObject>();
    }

    /// <summary>
    /// Entries are created on a clip's first play and kept afterwards.
    /// </summary>
    private Dictionary<AudioClip, ActiveSoundInfo> m_activeSoundInfo = new Dictionary<AudioClip, ActiveSoundInfo>();

    /// <summary>
    /// Clips by key such as bgm/bgm_main; LoadSound fills the enum names and _GetAudioClip adds
    /// others.
    /// </summary>
    private Dictionary<string, AudioClip> m_sounds = new Dictionary<string, AudioClip>();

    private bool m_bgmOn;
    private bool m_effectOn;
    private float m_bgmVolume;
    private float m_effectVolume;

    private string m_prevBgm = string.Empty;

    /// <summary>
    /// Survives scene loads, so the flags, pool and clip cache persist across scenes.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad( gameObject );
        _init();
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    public void init()
    {
        _init();
    }

    private void _init()
    {
        // Guard so Awake and init together load sounds only once.
        if (m_isInited == false)
        {
            m_bgmVolume = 1.0f;
            m_effectVolume = 1.0f;

            m_bgmOn = PlayerPrefsManager.IsOnMusic();
            m_effectOn = PlayerPrefsManager.IsOnSFX();

            LoadSound();
            m_isInited = true;
        }
    }

    /// <summary>
    /// Volumes return to 1; music is stopped when switched off, or started on the current clip if
    /// switched on and not playing, and the effects flag only affects later plays.
    /// </summary>
    public void ChangeVolum()
    {
        m_bgmVolume = 1.0f;
        m_effectVolume = 1.0f;

        m_bgmOn = PlayerPrefsManager.IsOnMusic();
        if (m_bgmOn == false)
        {
            StopBgm();
        }
        else
        {
            if (bgmSource.isPlaying == false)
            {
                PlayBgm();
            }
        }

        m_effectOn = PlayerPrefsManager.IsOnSFX();
    }

    /// <summary>
    /// Both overloads move the manager under the target at its local origin.
    /// </summary>
    public void setParent( Transform parent )
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
    }

    public void setParent( Camera camera )
    {
        transform.parent = camera.transform;
        transform.localPosition = Vector3.zero;
    }

    public void SoundClear()
    {
        m_sounds.Clear();
    }

    public void LoadSound()
    {
        m_sounds.Clear();

        string path = string.Empty;
        AudioClip temp = null;

        // Walks the enum from its first real value up to outofindex, so a name added before
        // outofindex joins the preload.
        for ( bgmSoundName type = SoundManager.bgmSoundName.bgm_main; type < bgmSoundName.outofindex; ++type )
        {
            // Builds keys like bgm/bgm_title in the same format _GetAudioClip uses, so later
            // lookups find these preloads.
            path = string.Format( "{0}/{1}", SoundType.bgm.ToString(), type.ToString() );
            temp = ResourcesManager.LoadAsset<AudioClip>(AssetManager.AssetBundleType.None, path );
            // Missing clips are skipped and left for _GetAudioClip to try again.
            if ( temp != null )
            {
                m_sounds.Add( path, temp );
            }
        }

        for ( effectSoundName type = SoundManager.effectSoundName.btn_main; type < effectSoundName.outofindex; ++type )
        {
            path = string.Format( "{0}/{1}", SoundType.effect.ToString(), type.ToString() );
            temp = ResourcesManager.LoadAsset<AudioClip>( AssetManager.AssetBundleType.None, path );
            if ( temp != null )
            {
                m_sounds.Add( path, temp );
            }
        }
    }

    public void StopBgm()
    {
        bgmSource.Stop();
    }

    public void PlayBgm()
    {
        bgmSource.Play();
    }

    /// <summary>
    /// A new name swaps the clip and plays it only when both the cached m_bgmOn and the stored
    /// music setting are on; the same name as before just calls Play again if music is on.
    /// </summary>
    public void PlayBgm( SoundType soundType, string name, float volume = 1 )
    {
        if ( m_prevBgm != name )
        {
            AudioClip clip = _GetAudioClip( soundType, name );
            if ( clip != null )
            {
                bgmSource.clip = clip;

                if ( m_bgmOn == true )
                {
                    bgmSource.volume = m_bgmVolume * volume;
                    bgmSource.loop = true;

                    bgmSource.pitch = 1;

                    if ( PlayerPrefsManager.IsOnMusic() )
                    {
                        bgmSource.Play();
                    }
                }
            }

            // Recorded even when no clip was found, so a repeat call with this name skips the
            // lookup.
            m_prevBgm = name;
        }
        else
        {
            if ( PlayerPrefsManager.IsOnMusic() == true )
            {
                PlayBgm();
            }
        }
    }

    public string GetPreBgmName()
    {
        return m_prevBgm;
    }

    /// <summary>
    /// Pooled objects are reused first; new ones are parented under soundSourcePool.
    /// </summary>
    private SoundObject GetSoundObject()
    {
        if ( m_soundObjectPool.Count > 0 )
        {
            return m_soundObjectPool.Dequeue();
        }

        GameObject obj = ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.None, "Sound/SoundObject" );
        GameObject o = GameObject.Instantiate( obj ) as GameObject;
        o.transform.parent = soundSourcePool.transform;
        o.transform.localPosition = Vector3.zero;

        return o.GetComponent<SoundObject>();
    }

    public void StopSound( SoundType soundType, string name )
    {
        AudioClip clip = _GetAudioClip( soundType, name );

        if ( clip != null && m_activeSoundInfo.ContainsKey( clip ) == true )
        {
            ActiveSoundInfo info = m_activeSoundInfo[clip];
            if ( info.activeSoundObjList.Count > 0 )
            {
                // Stops only the most recently started object for this clip; its end callback then
                // removes it from the list.
                info.activeSoundObjList[info.index].StopSound();
            }
        }
    }

    /// <summary>
    /// Same as PlaySound without the 0.1 second repeat throttle.
    /// </summary>
    public void PlayUISound( SoundType soundType, string name, bool isLoop = false )
    {
        if ( m_effectOn == false )
        {
            return;
        }

        AudioClip clip = _GetAudioClip( soundType, name );

        if ( clip != null )
        {
            ActiveSoundInfo activeInfo = null;
            if ( m_activeSoundInfo.ContainsKey( clip ) == true )
            {
                activeInfo = m_activeSoundInfo[clip];
            }
            else
            {
                activeInfo = new ActiveSoundInfo();
                m_activeSoundInfo.Add( clip, activeInfo );
            }

            // With five objects already in use, the next one in turn is restarted; SoundObject
            // replaces its end action, so it stays in the list.
            if ( activeInfo.activeSoundObjList.Count >= 5 )
            {
                activeInfo.index = ( activeInfo.index + 1 ) % 5;
            }
            else
            {
                activeInfo.activeSoundObjList.Add( GetSoundObject() );
                activeInfo.index = activeInfo.activeSoundObjList.Count - 1;
            }

            activeInfo.lastPlayTime = RealTime.time;
            SoundObject soundObj = activeInfo.activeSoundObjList[activeInfo.index];
            soundObj.PlaySound( clip, () =>
            {
                // Keeps index on the same object after removal: with list A, B, C and index 2, A
                // finishing gives index 1, still pointing at C.
                if ( activeInfo.activeSoundObjList.IndexOf( soundObj ) <= activeInfo.index && activeInfo.index > 0 )
                {
                    --activeInfo.index;
                }
                activeInfo.activeSoundObjList.Remove( soundObj );
                m_soundObjectPool.Enqueue( soundObj );
            }, m_effectVolume, isLoop );
        }
    }

    public void PlaySound( SoundType soundType, string name, bool isLoop = false )
    {
        if ( m_effectOn == false )
        {
            return;
        }

        AudioClip clip = _GetAudioClip( soundType, name );

        if ( clip != null )
        {
            ActiveSoundInfo activeInfo = null;
            if ( m_activeSoundInfo.ContainsKey( clip ) == true )
            {
                activeInfo = m_activeSoundInfo[clip];
                // A repeat of the same clip within 0.1 seconds of its last start is dropped.
                if ( activeInfo.lastPlayTime + 0.1f > RealTime.time )
                {
                    return;
                }
            }
            else
            {
                activeInfo = new ActiveSoundInfo();
                m_activeSoundInfo.Add( clip, activeInfo );
            }

            if ( activeInfo.activeSoundObjList.Count >= 5 )
            {
                activeInfo.index = ( activeInfo.index + 1 ) % 5;
            }
            else
            {
                activeInfo.activeSoundObjList.Add( GetSoundObject() );
                activeInfo.index = activeInfo.activeSoundObjList.Count - 1;
            }

            activeInfo.lastPlayTime = RealTime.time;
            SoundObject soundObj = activeInfo.activeSoundObjList[activeInfo.index];
            soundObj.PlaySound( clip, () =>
            {
                if ( activeInfo.activeSoundObjList.IndexOf( soundObj ) <= activeInfo.index && activeInfo.index > 0 )
                {
                    --activeInfo.index;
                }
                activeInfo.activeSoundObjList.Remove( soundObj );
                m_soundObjectPool.Enqueue( soundObj );
            }, m_effectVolume, isLoop );
        }
    }

    private AudioClip _GetAudioClip( SoundType soundType, string name )
    {
        string keyString = string.Format( "{0}/{1}", soundType.ToString(), name );
        AudioClip clip = null;

        if ( m_sounds.ContainsKey( keyString ) == true )
        {
            clip = m_sounds[keyString];
        }
        else
        {
            // Fallback loads use the Sound bundle type, unlike the preloads; failed loads are not
            // cached, so each call retries.
            clip = ResourcesManager.LoadAsset<AudioClip>( AssetManager.AssetBundleType.Sound, keyString );
            if ( clip != null )
            {
                m_sounds.Add( keyString, clip );
            }
        }

        return clip;
    }

    /// <summary>
    /// Rereads both flags without starting or stopping the current music.
    /// </summary>
    public void RefreshStatus()
    {
        m_bgmOn = PlayerPrefsManager.IsOnMusic();
        m_effectOn = PlayerPrefsManager.IsOnSFX();
    }
}
