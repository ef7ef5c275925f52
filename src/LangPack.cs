/*
 * Keeps a static localization table. It reads a tab-separated text table whose first row is a
 * header holding "Key" and language names, and stores only the current language's column for each
 * key in mDictionary. Get and dictionary load it lazily. The chosen language is kept through
 * PlayerPrefsManager. Changing it reloads the table and broadcasts "OnChangeLang", the method name
 * LangPackUI and LangPackSpineUI implement. Fonts are loaded per language name from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

public static class LangPack {
	#region 외부사용
	/// <summary>
	/// Shared parsing state. _Header is set from row 0, read by Parse for every later row and
	/// cleared after each load.
	/// </summary>
	private static TextReader _reader = null;		// Opened file
	private static string[] _Header = null;		// To store Header, it always use to check Key and LangType

	static private Dictionary<string, string> _fontNames = new Dictionary<string, string> {
		{LangType.KOR.ToString(),		"NanumSquareB"},
		{LangType.ENG.ToString(),		"NotoSans-Bold"},
		{LangType.CHI_S.ToString(),		"NotoSans-Bold"},
		{LangType.CHI_T.ToString(),		"NotoSans-Bold"},
		{LangType.THA.ToString(),		"NotoSansThai-Bold"},
		{LangType.ESP.ToString(),		"NotoSans-Bold"},
		{LangType.ITA.ToString(),		"NotoSans-Bold"},
		{LangType.GER.ToString(),		"NotoSans-Bold"}
	};

	/// <summary>
	/// {0} is filled with a LangType name, e.g. "Lobby_Text_ENG".
	/// </summary>
	static public string[] atlasName = { "Lobby_Text_{0}" , "Ingame_Text_{0}"};

	static private Dictionary<string, Font> mFonts = new Dictionary<string, Font>();
	public static bool isLoadTable = false;
	static private Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	static private string mLanguage = string.Empty;

	public static LangType langType { get { return (LangType)PlayerPrefsManager.GetLang(); } }
	/// <summary>
	/// Both properties cast the same stored int, so LangCode members line up with LangType by
	/// position.
	/// </summary>
	public static LangCode langCode { get { return (LangCode)PlayerPrefsManager.GetLang(); } }

	public static Dictionary<string, Font> fonts { get { return mFonts; } }

	// read csv data in local file
	public static void LoadLocalData(string name)
	{
		StringBuilder path = new StringBuilder();
		path.Append (Application.temporaryCachePath);
		path.Append ("/Assets/");
		path.Append (name);

		TextAsset textAsset = Resources.Load (name, typeof(TextAsset)) as TextAsset;
		if (textAsset != null) {
			_reader = new StringReader (textAsset.text);
		}

		if (_reader == null) {
			Debug.LogError ("File not found or not readable");
		}

		// Row 0 is the header and goes to ParseData as lineCount 0.
		int lineCount = 0;
		string inputBuffer = _reader.ReadLine();
		while (inputBuffer != null) {
			string[] inputData = inputBuffer.Split ('\t');
			if (inputData.Length == 0)
				continue;
			ParseData (inputData, lineCount);
			inputBuffer = _reader.ReadLine ();
			lineCount++;
		}
		_reader.Dispose ();
		_reader = null;
	}
	// read csv data
	public static void LoadFile(string name)
	{
		StringBuilder path = new StringBuilder();
		path.Append (Application.temporaryCachePath);
		path.Append ("/Assets/");
		path.Append (name);

		// A copy under temporaryCachePath/Assets takes priority. Otherwise the Resources asset is
		// used.
		if (!File.Exists(path.ToString()))
		{
			TextAsset textAsset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
			if (textAsset != null) {
				_reader = new StringReader (textAsset.text);
			}
			if (_reader == null) {
				Debug.LogError ("File not found or not readable");
			}
		}
		else
		{
			FileInfo file = new FileInfo (path.ToString());
			if (file != null && file.Exists) { 
				_reader = file.OpenText ();
			}
		}

		int lineCount = 0;
		string inputBuffer = _reader.ReadLine();
		while (inputBuffer != null) {
			string[] inputData = inputBuffer.Split ('\t');
			if (inputData.Length == 0)
				continue;
			ParseData (inputData, lineCount);
			inputBuffer = _reader.ReadLine ();
			lineCount++;
		}
		_reader.Dispose ();
		_reader = null;
	}

	public static void ChangeLangType(LangType langType)
	{
		PlayerPrefsManager.SetLangType((int)langType);
		// Reloads from the Resources asset only, skipping any cached copy.
		LoadTable (true);

		UIRoot.Broadcast("OnChangeLang");
	}

	/// <summary>
	/// After toggling, unloads the text atlases of every language except the current one. With ENG
	/// current, that covers Lobby_Text_KOR, Ingame_Text_KOR and so on for each other language.
	/// </summary>
	public static void ChangeLangType()
	{
		PlayerPrefsManager.ToggleLang ();
        LoadTable(false);

		UIRoot.Broadcast("OnChangeLang");
		for(int i = 0; i < atlasName.Length; i++)
		{
			for (LangType lType = LangType.KOR; lType < LangType.OutOfIndex; ++lType)
			{
				if (langType != lType) {
					ResourcesManager.UnloadAtlasTexture(string.Format(atlasName[i], lType.ToString()));
				}
			}
		}
	}

	// 언어 리스트 데이터 읽기
	public static bool ParseData(string[] inputData, int lineCount)
	{
		if (lineCount == 0) {
			_Header = inputData;
			return true;
		}

		// Rows whose first cell is null or empty are skipped.
		if (!VarifyKey (inputData [0]))
			return false;

		Parse (inputData);
		return true;
	}

	public static void LoadTable(bool isLocal = false) {
		// mLanguage is set before loading. GetFont uses it as the font key.
		mLanguage = ((LangType)PlayerPrefsManager.GetLang ()).ToString ();

		if (isLocal) {
			LoadLocalTable ("Langs");
		} else {
			LoadTable ("Langs");
		}
	}

	public static void LoadFont() {
		mFonts.Clear ();
		foreach(KeyValuePair<string, string> name in _fontNames)
		{
			Font font = Resources.Load(name.Value, typeof(Font)) as Font;
			if (font != null) {
				mFonts.Add (name.Key, font);
			}
		}
	}

	public static void LoadLocalTable(string fileName) {
		// Fonts are loaded only on the first table load.
		if (isLoadTable == false) {
			LoadFont ();
		} 

		mDictionary.Clear ();
		LoadLocalData (fileName);
		_Header = null;

		isLoadTable = true;

		// When no preference exists, the system language is mapped to a LangType. Languages
		// without a case, German included, fall back to ENG. ChangeLangType then reloads through
		// LoadTable(true), which re-enters this method.
		if (PlayerPrefs.HasKey ("LangType")) {
			mLanguage = ((LangType)PlayerPrefsManager.GetLang ()).ToString ();
		} else {
			LangType langType = LangType.ENG;
			switch (Application.systemLanguage) {
			case SystemLanguage.Korean:
				langType = LangType.KOR;
				break;
			case SystemLanguage.English:
				langType = LangType.ENG;
				break;
			case SystemLanguage.Thai:
				langType = LangType.THA;
				break;
			case SystemLanguage.Spanish:
				langType = LangType.ESP;
				break;
			case SystemLanguage.Italian:
				langType = LangType.ITA;
				break;
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				langType = LangType.CHI_S;
				break;
			case SystemLanguage.ChineseTraditional:
				langType = LangType.CHI_T;
				break;
			default:
				langType = LangType.ENG;
				break;
			}
			ChangeLangType(langType);

		}
	}

	public static void LoadTable(string fileName) {
		if (isLoadTable == false) {
			LoadFont ();
		} 

		mDictionary.Clear ();
		LoadFile (fileName);
		_Header = null;

		isLoadTable = true;
	}


	public static void Parse(string[] inputData) {
		// Rows with fewer cells than the header are ignored.
		if (inputData.Length < _Header.Length)
			return;

		string key = string.Empty;
		// Slots are indexed by LangType. Each header name other than "Key" goes through Util.Parse
		// to pick the slot. The two-character sequence backslash-n in a cell becomes a real
		// newline.
		string[] desc = new string[(int)LangType.OutOfIndex];

		for (int i = 0; i < _Header.Length; i++){
			switch (_Header [i]) {
			case "Key":   
				key = inputData [i];
				break;
			default:
				LangType type = Util.Parse<LangType>(_Header [i]);
				desc [(int)type] = inputData [i].Replace ("\\n", "\n");				
				break;
			}
		}

		// The first row for a key wins. Only the current language's text is stored, so switching
		// language requires a reload.
		if (!mDictionary.ContainsKey (key))
			mDictionary.Add (key, desc [(int)langType]);
	}

	public static bool VarifyKey(string keyValue) {
		return keyValue != null && keyValue != string.Empty;
	}

	static public Dictionary<string, string> dictionary { 
		get { 
			if (!isLoadTable) LoadTable (false);
			return mDictionary; 
		} 
		set { 
			// Assigning null marks the table unloaded, so the next read reloads it.
			isLoadTable = (value != null);
			mDictionary = value; 
		} 
	}

	/// <summary>
	/// A missing key returns the key itself. Found text passes through Util.GetUTF16Encoding.
	/// </summary>
	static public string Get(string key){
		if (!isLoadTable) LoadTable (false);

		string str;
		if( mDictionary.TryGetValue(key, out str) )
		{
			return Util.GetUTF16Encoding(str);
		}
		return key;
	}

	static public bool ContainsKey(string key)
	{
		// Unlike Get, this does not trigger the lazy load.
		return mDictionary.ContainsKey (key);
	}

	static public Font GetFont() {
		Font ret = null;
		// Returns null when no font is stored under mLanguage.
		if (mFonts.TryGetValue(mLanguage, out ret))
		{
			return ret;
		}
		return ret;
	}
	#endregion

	/// <summary>
	/// Member order is used as an array index for parsed columns, per-language fonts and skin
	/// names. OutOfIndex is the count.
	/// </summary>
	public enum LangType
	{
		KOR,
		ENG,
		CHI_S,
		CHI_T,
		THA,
		ESP,
		ITA,
		GER,
		OutOfIndex,
	}

	public enum LangCode
	{
		ko,
		en,
		ch_s,
		ch_t,
		th,
		es,
		it,
		ge,
		OutOfIndex,
	}
}
