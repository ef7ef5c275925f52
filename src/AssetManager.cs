/*
 * Downloads or reuses cached asset bundles and tables one request at a time, records each bundle
 * by name and loads or unloads it on demand. LoadAsset stores the callbacks on the AssetBundleRef
 * and queues it; DownRequestProgress starts downloadAssetBundle only while no other download runs,
 * and each successful run starts the next queued request. A file is cached under the temporary
 * cache folder and kept only while its MD5 equals the version given by the caller; otherwise it is
 * deleted and fetched again. The "prefab_unit" zip is extracted, and each bundle inside becomes
 * its own entry in a separate unit dictionary, which GetUnitAsset reads just as GetAsset reads the
 * main one.
 */
using UnityEngine;

using System.IO;
using System.IO.Compression;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class AssetManager : MonoBehaviour 
{
	public enum AssetType
	{
		Table,		// 테이블
		AssetBundle	// 에셋 번들
	}
	
	public enum AssetBundleType
	{
		None = 0,
		Sound,
		Particle,
		Prefab,
		Prefab_Unit,
		Texture,
		Texture_Thumbnail,
		Texture_Skill,
		Texture_Stage,
		OutOfIndex,
	}
	/// <summary>
	/// One downloadable item: its URL, the expected MD5 version, the local file path once
	/// downloadAssetBundle sets it, and the bundle loaded from that file.
	/// </summary>
	public class AssetBundleRef
	{
		public AssetBundle assetBundle = null;
		public string path;
		public CallBack progress;
		public CallBack complete;

		public AssetBundleRef(AssetType assetType, string assetName, string strUrl, string version)
		{
			this.assetType = assetType;
			this.assetName = assetName;
			this.strUrl = strUrl;
			this.version = version;
		}

		public AssetType		assetType	{ get;set; }
		public string			assetName	{ get;set; }
		public string			version		{ get; private set; }
		public string			strUrl		{ get; private set; }
		/// <summary>
		/// Derived from assetBundle, so UnloadAssetBundle setting the field to null is what marks
		/// the entry as not loaded.
		/// </summary>
		public bool				loaded		{ get{ return assetBundle != null; } }

		/// <summary>
		/// Reads the whole file at path into memory and loads the bundle from those bytes on the
		/// first call only; later calls return the same bundle until UnloadAssetBundle clears it.
		/// path must already be set, or File.OpenRead throws.
		/// </summary>
		public AssetBundle LoadAssetBundle()
		{
			if (!loaded)
			{
				using (FileStream fs = File.OpenRead(path))
				{
					byte[] BytesFromFs = new byte[fs.Length];
					fs.Read(BytesFromFs , 0, (int)fs.Length);


					assetBundle = AssetBundle.LoadFromMemory(BytesFromFs);
				}
			}
			return assetBundle;
		}

		public void UnloadAssetBundle(bool unloadAllLoadedObjects = false)
		{
			if (loaded)
			{
				assetBundle.Unload(unloadAllLoadedObjects);
				assetBundle = null;	
			}
		}
	}

	public static bool			useEncrypt		= true;

	private static AssetManager m_instance;
	/// <summary>
	/// Reuses a scene component if one exists, else creates a new GameObject; OnDestroy and
	/// OnApplicationQuit clear the cached reference so the next access looks again.
	/// </summary>
	public static AssetManager	Instance		
	{ 
		get 
		{
			if(m_instance == null) 
			{
				m_instance = FindObjectOfType(typeof(AssetManager)) as AssetManager;
				if (m_instance == null)
				{
					m_instance = new GameObject("AssetManager").AddComponent<AssetManager>();
				}
			}
			return m_instance;
		} 
	}

	private string  m_assetPath;

	/// <summary>
	/// True from the start to the end of downloadAssetBundle; DownRequestProgress checks it so only
	/// one download coroutine runs at a time.
	/// </summary>
	private bool    m_isDownloading = false;
	/// <summary>
	/// Keyed by the asset name as given; only non-unit bundles are stored here, never tables.
	/// </summary>
	private Dictionary<string, AssetBundleRef> m_assets = new Dictionary<string, AssetBundleRef>();
	/// <summary>
	/// Keyed by the part of each extracted file name before its first dot, filled only from the
	/// "prefab_unit" archive.
	/// </summary>
	private Dictionary<string, AssetBundleRef> m_unitAssets = new Dictionary<string, AssetBundleRef>();
	private Queue<AssetBundleRef> 	 m_assetDownQueue = new Queue<AssetBundleRef>();

	public delegate void CallBack(object result);


	private void Awake()
	{
		DontDestroyOnLoad(this);

        // Every cached download and the extracted unit folder live under this folder.
        m_assetPath = Application.temporaryCachePath  + "/Assets/";
        if (!Directory.Exists(m_assetPath))
             Directory.CreateDirectory(m_assetPath);
	}

	/// <summary>
	/// A name already in m_assets completes at once with 1 and starts no download. Tables and
	/// "prefab_unit" are never added to m_assets, so they always go through downloadAssetBundle,
	/// which may still reuse a matching local file. waitingTime is how many seconds progress may
	/// stall before timing out.
	/// </summary>
	public static void LoadAsset(AssetBundleRef assetBundleRef, CallBack progress, CallBack complete, float waitingTime = 30)
	{
		assetBundleRef.progress = progress;
		assetBundleRef.complete = complete;
		if (Instance.m_assets.ContainsKey(assetBundleRef.assetName))
		{
			if (assetBundleRef.complete != null)
				complete(1);
		}
		else
		{
	        Instance.m_assetDownQueue.Enqueue(assetBundleRef);
	        Instance.DownRequestProgress(waitingTime);
		}
	}

    /// <summary>
    /// Starts at most one request. If a download is running, the new request stays queued until
    /// that run succeeds and calls this again.
    /// </summary>
    public void DownRequestProgress(float waitingTime)
    {
        lock (this)
        {
            if (!m_isDownloading && m_assetDownQueue.Count > 0)
            { 
                AssetBundleRef assetRef = m_assetDownQueue.Dequeue();
                StartCoroutine(downloadAssetBundle(assetRef, waitingTime));
            }
        }
    }
    
    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();
    }
    
    public IEnumerator downloadAssetBundle(AssetBundleRef assetRef, float waitingTime)
    {
        m_isDownloading = true;
        float prevProgress = 0f;
        float waitingTimer = 0f;
        bool timeOut = false;

        // 1 is success, 0 is fail, -1 is waitingTime Over
        int successStatus = 0;

        bool loadLocalData = true;
        StringBuilder fullPath = new StringBuilder();
        fullPath.Append(m_assetPath);
        fullPath.Append(assetRef.assetName);

        // "lang" is always treated as a table, so its file gets no extension and is never recorded
        // in a dictionary.
        if (assetRef.assetName == "lang")
        {
            assetRef.assetType = AssetType.Table;
        }

        // Picks the cache file name, e.g. bundle "sound" gives the cache folder plus
        // "sound.unity3d", and any name containing "prefab_unit" gets ".zip". Tables keep the bare
        // name.
        if (assetRef.assetType == AssetType.AssetBundle)
        {
            if (assetRef.assetName.Contains("prefab_unit") == false)
                fullPath.Append(".unity3d");
            else
                fullPath.Append(".zip");
        }

        // The local copy is reused only when it exists and its MD5 matches assetRef.version; a
        // mismatch deletes it and forces a download.
        if (!File.Exists(fullPath.ToString()))
        {
            loadLocalData = false;
        }
        else if (Util.MD5File(fullPath.ToString()) != assetRef.version)		// 서버와 버전이 다르면 파일을 다시 다운로드.
        {
            File.Delete(fullPath.ToString());

            // For the unit archive, the unzip flag and the extracted files are cleared too, so no
            // bundles from the old archive remain after the new download.
            if (assetRef.assetName == "prefab_unit")
            {
                PlayerPrefsManager.IsUnzipUnitAsset = false;

                string unpackingPath = Path.Combine(m_assetPath, assetRef.assetName);

                if(Directory.Exists(unpackingPath))
                {
                    string[] assetFiles = Directory.GetFiles(unpackingPath);
                    for(int i = 0 ; i < assetFiles.Length ; i++)
                    {
                        File.Delete(assetFiles[i]);
                    }
                }
            }

            loadLocalData = false;
        }

        if (!loadLocalData)		
        {
            // A random query value makes every request URL different, using "&" when the URL
            // already has a query string and "?" otherwise.
            string url = assetRef.strUrl;
            if (url.Contains("?"))
                url += "&rnd=" + Util.Rand();
            else
                url += "?rnd=" + Util.Rand();

            using (WWW www = new WWW(url))
            {
                // The timeout counts only time in which progress does not change, and any change
                // resets the timer. With waitingTime 30, progress stuck at 0.4 for more than 30
                // seconds of frame time breaks the loop with timeOut set.
                while (!www.isDone)
                {
                    if(assetRef.progress != null)
                        assetRef.progress(www.progress);

                    if (prevProgress != www.progress)
                    {
                        prevProgress = www.progress;
                        waitingTimer = 0f;
                    }
                    else
                    {
                        waitingTimer += Time.deltaTime;
                        if (waitingTimer > waitingTime)
                        {
                            timeOut = true;
                            break;
                        }
                    }
                    yield return null;
                }

                // A WWW error gives 0 and a stall gives -1; only otherwise is the file written and
                // the status set to 1. A downloaded table is written to disk but not recorded.
                if (www.error != null)
                    successStatus = 0;
                else if (timeOut)
                    successStatus = -1;
                else
                {
                    // 파일저장, 파일 경로 저장
                    assetRef.path = fullPath.ToString();

                    FileStream stream;
                    BinaryWriter writer;

                    // FileMode.Create overwrites any earlier file at the same path.
                    stream = File.Open(fullPath.ToString(), FileMode.Create);
                    writer = new BinaryWriter(stream);

                    writer.Write(www.bytes);

                    writer.Close();
                    stream.Close();

                    if (assetRef.assetType == AssetType.AssetBundle)
                    {
                        if ("prefab_unit" == assetRef.assetName)
                        {
                            string unpackingPath = Path.Combine(m_assetPath, assetRef.assetName);
                            // Extraction overwrites existing files, and the flag is set only after
                            // it returns, so an exception here leaves IsUnzipUnitAsset false and
                            // the next run extracts again.
                            ZipFile.ExtractToDirectory(fullPath.ToString(), unpackingPath, true);
                            PlayerPrefsManager.IsUnzipUnitAsset = true;

                            string[] assetFiles = Directory.GetFiles(unpackingPath);
                            foreach (string assetFile in assetFiles)
                            {
                                // Each extracted file whose name contains "unity3d" becomes an
                                // entry named by the text before its first dot, e.g.
                                // ".../prefab_unit/knight.unity3d" becomes "knight". A repeated
                                // name replaces the earlier entry.
                                if (Path.GetFileName(assetFile).Contains("unity3d"))
                                {
                                    string[] temp = assetFile.Split(new char[] { '\\', '/' });
                                    string[] assetName = temp[temp.Length - 1].Split(new char[] { '.' });
                                    if (assetName.Length > 1)
                                        temp[temp.Length - 1] = assetName[0]; // 캐릭터 이름으로 바꾼다.;

                                    AssetBundleRef item = new AssetBundleRef(AssetType.AssetBundle, temp[temp.Length - 1], string.Empty, string.Empty);
                                    item.path = assetFile;

                                    if (m_unitAssets.ContainsKey(item.assetName))
                                        m_unitAssets[item.assetName] = item;
                                    else
                                        m_unitAssets.Add(item.assetName, item);
                                }
                            }
                        }
                        else
                        {
                            if (m_assets.ContainsKey(assetRef.assetName))
                                m_assets[assetRef.assetName] = assetRef;
                            else
                                m_assets.Add(assetRef.assetName, assetRef);
                        }
                    }
                    successStatus = 1;
                }

                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
		else
		{
			// A valid local file is recorded the same way as a fresh download, but the unit
			// archive is extracted again only when the flag says it was not unzipped or the folder
			// is missing.
			if (assetRef.assetType == AssetType.AssetBundle)
			{
				if ("prefab_unit" == assetRef.assetName)
				{
					string unpackingPath = Path.Combine(m_assetPath, assetRef.assetName);
					
					if(PlayerPrefsManager.IsUnzipUnitAsset == false || !Directory.Exists(unpackingPath))
					{
						//언패킹된 게 없다면 삭제해야됨
						if(Directory.Exists(unpackingPath))
						{
							// Stale extracted files are removed before extracting, so no bundle
							// from an earlier archive stays recorded.
							string[] assetFiles = Directory.GetFiles(unpackingPath);
							for(int i = 0 ; i < assetFiles.Length ; i++)
							{
								File.Delete(assetFiles[i]);
							}
						}
						
						ZipFile.ExtractToDirectory(fullPath.ToString(), unpackingPath, true);
						PlayerPrefsManager.IsUnzipUnitAsset = true;
					}
					
					string[] assets = Directory.GetFiles(unpackingPath);
					foreach (string assetFile in assets)
					{
						if (Path.GetFileName(assetFile).Contains("unity3d"))
						{
							string[] temp = assetFile.Split(new char[] { '\\', '/' });
							string[] assetName = temp[temp.Length - 1].Split(new char[] { '.' });
							if (assetName.Length > 1)
								temp[temp.Length - 1] = assetName[0]; // 캐릭터 이름으로 바꾼다.;
							
							AssetBundleRef item = new AssetBundleRef(AssetType.AssetBundle, temp[temp.Length - 1], string.Empty, string.Empty);
							item.path = assetFile;
							
							if (m_unitAssets.ContainsKey(item.assetName))
								m_unitAssets[item.assetName] = item;
							else
								m_unitAssets.Add(item.assetName, item);
						}
					}
				}
				else
				{
					// A reused local file still needs path set here, because LoadAssetBundle opens
					// it from path.
					assetRef.path = fullPath.ToString();
					
					if (m_assets.ContainsKey(assetRef.assetName))
						m_assets[assetRef.assetName] = assetRef;
					else
						m_assets.Add(assetRef.assetName, assetRef);
				}
			}

            // Reusing a local file always reports success, tables included.
            successStatus = 1;
		}
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // The flag is cleared before chaining and before the callback, so DownRequestProgress and
        // any LoadAsset made inside the callback can start a new download.
        m_isDownloading = false;

        // Only success starts the next queued request. After 0 or -1 the queue waits until another
        // LoadAsset call.
        if(successStatus == 1)
            DownRequestProgress(waitingTime);

        // complete receives 1 for success, 0 for a WWW error or -1 for a stall timeout.
        if (assetRef.complete != null)
            assetRef.complete(successStatus);
	}

    /// <summary>
    /// The key is lowercased before lookup, so an entry is found only if its asset name was
    /// recorded in lowercase.
    /// </summary>
    public static AssetBundle LoadAssetBundle(string key)
    {
        AssetBundleRef assetBundle = null;
        if (Instance.m_assets.TryGetValue(key.ToLower(), out assetBundle))
        {
            return assetBundle.LoadAssetBundle();
        }
        return null;
    }

    public static void UnloadAssetBundle(string key, bool unloadAllLoadedObjects = false)
    {
        AssetBundleRef assetBundle = null;
        if (Instance.m_assets.TryGetValue(key.ToLower(), out assetBundle))
        {
            assetBundle.UnloadAssetBundle(unloadAllLoadedObjects);
        }
    }

    /// <summary>
    /// Unit names are lowercased the same way as in LoadAssetBundle before lookup.
    /// </summary>
    public static AssetBundle LoadUnitAssetBundle(string unitName)
    {
        AssetBundleRef assetBundle = null;
        if (Instance.m_unitAssets.TryGetValue(unitName.ToLower(), out assetBundle))
        {
            return assetBundle.LoadAssetBundle();
        }
        return null;
    }

    /// <summary>
    /// Unloads every extracted unit bundle; entries stay recorded and load again from their files
    /// when asked.
    /// </summary>
    public static void UnloadUnitAssetBundle(bool unloadAllLoadedObjects = false)
    {
        foreach(var item in Instance.m_unitAssets.Values)
            item.UnloadAssetBundle(unloadAllLoadedObjects);
    }

    public static void DebugPrint()
    {
    }

    /// <summary>
    /// Maps the type to a half-open range [es, ee) of enum values and unloads each by its name.
    /// Particle unloads only Particle, Prefab unloads Prefab and Prefab_Unit, Texture unloads the
    /// four texture types, and None unloads every value from None to Texture_Stage. Texture_Stage
    /// and all other types unload just themselves.
    /// </summary>
    public static void UnloadAssetBundle(AssetBundleType assetType, bool unloadAllLoadedObjects = false)
    {
        AssetBundleType es = AssetBundleType.None;
        AssetBundleType ee = AssetBundleType.None;
        switch (assetType)
        {
            case AssetBundleType.Particle:
                es = AssetBundleType.Particle;
                ee = AssetBundleType.Prefab;
                break;
            case AssetBundleType.Prefab:
                es = AssetBundleType.Prefab;
                ee = AssetBundleType.Texture;
                break;
            case AssetBundleType.Texture:
                es = AssetBundleType.Texture;
                ee = AssetBundleType.OutOfIndex;
                break;
            case AssetBundleType.None:
                es = AssetBundleType.None;
                ee = AssetBundleType.OutOfIndex;
                break;
            case AssetBundleType.Texture_Stage:
                es = AssetBundleType.Texture_Stage;
                ee = AssetBundleType.Texture_Stage;
                break;
            default:
                es = assetType;
                ee = assetType;
                break;
        }

        // A single type is unloaded directly. Prefab_Unit always goes to the unit dictionary,
        // since it has no entry in m_assets.
        if (es == ee)
        {
            if (es == AssetBundleType.Prefab_Unit)
                UnloadUnitAssetBundle(unloadAllLoadedObjects);
            else
                UnloadAssetBundle(es.ToString(), unloadAllLoadedObjects);
        }
        else
        {
            // ee is excluded, so OutOfIndex itself is never unloaded.
            for (AssetBundleType i = es; i < ee; i++)
            {
                if (i == AssetBundleType.Prefab_Unit)
                    UnloadUnitAssetBundle(unloadAllLoadedObjects);
                else
                    UnloadAssetBundle(i.ToString(), unloadAllLoadedObjects);
            }
        }
    }

	/// <summary>
	/// Loads an asset from the bundle named after the enum, lowercased by LoadAssetBundle, after
	/// turning backslashes in the path into slashes. A material gets its shader looked up again by
	/// name, and a GameObject goes through Util.RefreshShader. Any exception in the try is ignored,
	/// and whatever result holds is returned.
	/// </summary>
	public static T GetAsset<T>(AssetBundleType key, string assetName)
	{
		assetName = assetName.Replace('\\', '/');
        
		object result = null;
		try
		{
            AssetBundle assetBundle = LoadAssetBundle(key.ToString());
            if(assetBundle != null)
            {
                result = assetBundle.LoadAsset(assetName, typeof(T));	
                if (typeof(T) == typeof(Material))
                {
                    (result as Material).shader = Shader.Find((result as Material).shader.name);
                }
                else if (result != null && result is GameObject)
                {
                    Util.RefreshShader((GameObject)result);
                }
            }			
		}
		catch 
		{
		}
		return (T)result;
	}

	/// <summary>
	/// Same as GetAsset, but reads the unit bundle registered under unitName from the extracted
	/// archive.
	/// </summary>
	public static T GetUnitAsset<T>(string unitName, string assetName)
	{
		assetName = assetName.Replace('\\', '/');
		
		object result = null;
		try
		{
			AssetBundle assetBundle = LoadUnitAssetBundle(unitName);
			if(assetBundle != null)
			{
				result = assetBundle.LoadAsset(assetName, typeof(T));	
				if (typeof(T) == typeof(Material))
				{
					(result as Material).shader = Shader.Find((result as Material).shader.name);
				}
				else if (result != null && result is GameObject)
				{
					Util.RefreshShader((GameObject)result);
				}
			}			
		}
		catch 
		{
		}
		return (T)result;
	}

	/// <summary>
	/// Clears the cached reference so Instance does not return a destroyed component.
	/// </summary>
	void OnDestroy()
	{
		m_instance = null;
	}

	void OnApplicationQuit()
	{
		m_instance = null;

        // Clears ResourcesManager's cache for all types, then unloads every main bundle together
        // with the objects loaded from it. Unit bundles are not unloaded here.
        ResourcesManager.CleanCached(AssetBundleType.None);
        // 모든 assetBundleRef을 unload한다.
        foreach (var assetBundleRef in m_assets.Values)
        {
            assetBundleRef.UnloadAssetBundle(true);
        }
	}
}
