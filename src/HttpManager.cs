/*
 * Runs HTTP requests one at a time: the static Post and Get calls queue a request and call
 * doRequest, which starts a coroutine unless one is already loading. Each finished request calls
 * doRequest again, and once the queue is empty the component destroys its GameObject and clears
 * the instance, so the next call creates a new one. Requests carry the stored cookie and a JSON
 * content type; a Set-Cookie header in a successful response is stored. Failures are mapped to
 * HttpStatus by searching the error text for status codes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HttpManager : MonoBehaviour {

	#region CONSTANT

	/// <summary>
	/// In milliseconds: _download compares it with DateTime ticks divided by 10000, so 40000 means
	/// 40 seconds from the start of the request.
	/// </summary>
	public const int HttpTimeout = 40000;

	#endregion //CONSTANT

	#region DEFINE
	public const string TAG = "HttpManager";
	public delegate void CallbackByte(HttpStatus status, byte[] data);
	public delegate void CallbackString(HttpStatus status, string data);
	public enum HttpStatus : int {
		Ok = 200,			// 정상
		BadRequest = 400,	// 잘못된 요청
		Forbidden = 403,	// 금지된 요청
		NotFound = 404,		// Not Found
		ServerException = 500, // 서버에러
		Unknown = 9999,		// 알수 없는 에러
		Timeout = 10000		// Timeout
	}

	public enum Method : int {
		Get,
		Post,
	}
	#endregion //DEFINE

	private static HttpManager m_instance;

	private static string cookieInfo = string.Empty;

	private bool m_isInit = false;

	#region Queue

	private Queue<HttpQueue> m_downloadQueue;

	/// <summary>
	/// One queued request. The two constructors fill either a raw byte body or string parameters,
	/// and record when the request was created.
	/// </summary>
	private class HttpQueue {
		private string m_url;
		private Method m_method;
		private CallbackByte m_callBackByte;
		private CallbackString m_callBackString;
		private Dictionary<string, string> m_param;
		private Dictionary<string, byte[]> m_paramBytes;
		private byte[] m_bytes;
		public long loadTime;
		public DateTime createTime;
		public HttpQueue(string url, byte[] param, Method method, CallbackByte callback)
		{
			m_url = url;
			m_bytes = param;
			m_method = method;
			m_callBackByte = callback;
			createTime = System.DateTime.Now;
			loadTime = 0;
		}

		public HttpQueue(string url, Dictionary<string, string> param, Method method, CallbackByte callback)
		{
			m_url = url;
			m_param = param;
			m_method = method;
			m_callBackByte = callback;
			createTime = System.DateTime.Now;
			loadTime = 0;
		}
		
		public string url {
			get {
				return m_url;
			}
		}
		
		public Method Method {
			get {
				return m_method;
			}
		}
		
		public CallbackByte callBackByte {
			get {
				return m_callBackByte;
			}
		}

		public CallbackString callBackString {
			get {
				return m_callBackString;
			}
		}

		public Dictionary<string, string> param {
			get {
				return m_param;
			}
		}

		public Dictionary<string, byte[]> paramBytes {
			get {
				return m_paramBytes;
			}
		}

		public byte[] bytes {
			get {
				return m_bytes;
			}
		}
	}
	#endregion //Queue

	/// <summary>
	/// The Unity null check also treats a destroyed instance as missing, so a new object is created
	/// after doRequest has destroyed the old one.
	/// </summary>
	public static HttpManager Instance {
		get {
			if (!m_instance) {
				m_instance = new GameObject(TAG).AddComponent<HttpManager>();
				DontDestroyOnLoad(m_instance);
				m_instance._init ();
			}
			return m_instance;
		}
	}

	public static void Post(string url, byte[] data, CallbackByte callback)
	{
		Instance.Enqueue (new HttpQueue(url, data, Method.Post, callback));
		Instance.doRequest ();			
	}

	public static void Post(string url, Dictionary<string, string> param, CallbackByte callback)
	{
		Instance.Enqueue(new HttpQueue(url, param, Method.Post, callback));
		Instance.doRequest();	
	}

	public static void Get(string url, Dictionary<string, string> param, CallbackByte callback)
	{
		Instance.Enqueue(new HttpQueue(url, param, Method.Get, callback));
		Instance.doRequest();
	}

	/// <summary>
	/// The cookie is added only when PlayerPrefsManager reports a valid one. Form posts replace the
	/// JSON content type.
	/// </summary>
	protected virtual Dictionary<string, string> GetHeader() {
		Dictionary<string, string> header = new Dictionary<string, string>();

		if (PlayerPrefsManager.isValidCookieInfo()) {
			header.Add("COOKIE", PlayerPrefsManager.GetCookieInfo());
		}
		header.Add("Content-Type", "application/json");

		return header;
	}

	private void Enqueue(HttpQueue httpQueue)
	{
		m_downloadQueue.Enqueue (httpQueue);
	}

	private HttpQueue m_currentQueue;

	private bool m_isLoading;
	private bool isLoading {
		get {
			return m_isLoading;
		}
		set {
			m_isLoading = value;
		}
	}

	/// <summary>
	/// A call made while loading returns at once; the running coroutine calls back here when it
	/// finishes. An empty queue destroys this object and clears the instance.
	/// </summary>
	private void doRequest()
	{
		lock (this) {
			if (isLoading) {
				return;			
			}
			if (0 < m_downloadQueue.Count ) {
				m_currentQueue = m_downloadQueue.Dequeue ();
				StartCoroutine (_download (m_currentQueue));
			} else {
				Destroy(this.gameObject);
				
				m_instance = null;
			}
		}
	}

    private IEnumerator _download(HttpQueue queue)
    {
        queue.loadTime = DateTime.Now.Ticks / 10000;
        string url = queue.url;
        isLoading = true;
        HttpStatus status = HttpStatus.Ok;
        WWWForm wwwForm;
        WWW www;

        // A body is sent only for Post with params or bytes. Get, or Post with neither, goes
        // through the query-string branch.
        if (Method.Post == queue.Method && (null != queue.param || null != queue.paramBytes || null != queue.bytes))
        {
            wwwForm = new WWWForm();
            if (null != queue.paramBytes)
            {
                foreach (KeyValuePair<string, byte[]> pair in queue.paramBytes)
                {
                    wwwForm.AddBinaryData(pair.Key, pair.Value);
                }
            }
            if (null != queue.param)
            {
                foreach (KeyValuePair<string, string> pair in queue.param)
                {
                    wwwForm.AddField(pair.Key, pair.Value);
                }
            }

            if (null != queue.bytes)
            {
                // An empty byte array sends a plain request to the URL without the extra headers;
                // a non-empty one is sent as the raw body with GetHeader's headers.
                if (0 == queue.bytes.Length)
                {
                    www = new WWW(url);
                }
                else
                {
                    www = new WWW(url, queue.bytes, GetHeader());
                }
            }
            else
            {
                Log.i(Log.Category.Http, "[HttpManager->_download_7] queue:" + queue + " wwwForm.data : " + wwwForm.data);
                Dictionary<string, string> header = GetHeader();
                // The form's own content type replaces "application/json", so the encoded form
                // data is labelled correctly.
                header["Content-Type"] = wwwForm.headers["Content-Type"];
                www = new WWW(url, wwwForm.data, header);
            }
        }
        else
        {
            if (null != queue.param)
            {
                foreach (KeyValuePair<string, string> pair in queue.param)
                {
                    // Each pair is escaped and appended, e.g. "a/b" with x=1 and y=2 becomes
                    // "a/b?x=1&y=2".
                    url += (url.Contains("?") ? "&" : "?") + WWW.EscapeURL(pair.Key) + "=" + WWW.EscapeURL(pair.Value);
                }
            }
            www = new WWW(url, (byte[])null, GetHeader());
        }

        bool isTimeout = false;
        long now = 0;
        // The wait ends when the request is done or when more than HttpTimeout milliseconds have
        // passed since loadTime.
        while (!isTimeout && !www.isDone)
        {
            now = DateTime.Now.Ticks / 10000;
            if ((now - queue.loadTime) > HttpTimeout)
            {
                isTimeout = true;
            }
            yield return null;
        }

        bool error = false;
        // www 에러인지 체크
        if (isTimeout || null != www.error)
        {
            error = true;
            // On timeout the text is "Unknown", which holds no status code, so the isTimeout
            // branch sets Timeout. Otherwise codes are checked in the order 404, 400, 403, 500.
            string strError = isTimeout ? HttpStatus.Unknown.ToString() : www.error.ToString();
            if (strError.Contains(((int)HttpStatus.NotFound).ToString()))
            {
                status = HttpStatus.NotFound;
            }
            else if (strError.Contains(((int)HttpStatus.BadRequest).ToString()))
            {
                status = HttpStatus.BadRequest;
            }
            else if (strError.Contains(((int)HttpStatus.Forbidden).ToString()))
            {
                status = HttpStatus.Forbidden;
            }
            else if (strError.Contains(((int)HttpStatus.ServerException).ToString()))
            {
                status = HttpStatus.ServerException;
            }
            else if (isTimeout)
            {
                status = HttpStatus.Timeout;
            }
            else
            {
                status = HttpStatus.Unknown;
            }
        }
        else
        {
            // The cookie is stored only for responses without an error.
            if (null != www.responseHeaders && www.responseHeaders.ContainsKey("SET-COOKIE"))
            {
                PlayerPrefsManager.SetCookieInfo(www.responseHeaders["SET-COOKIE"]);
            }
        }

        // 콜백
        object result = null;
        // The byte callback gets the response bytes even when there is an error. The string
        // callback gets null text on error.
        if (null != queue.callBackByte)
        {
            result = www.bytes;
            queue.callBackByte(status, (byte[])result);
        }
        else if (null != queue.callBackString)
        {
            if(!error)
                result = www.text;
           
            queue.callBackString(status, (string)result);
        }


        // The WWW is released and the loading flag cleared before chaining, so doRequest can start
        // the next request or tear this object down.
        www.Dispose();
        isLoading = false;
        doRequest();
    }

	/// <summary>
	/// Inits
	/// </summary>
	private void _init() 
	{
		// The guard keeps Awake and Instance, which both call this, from replacing a queue that
		// already holds requests.
		if (!m_isInit) {
			m_isInit = true;
			m_downloadQueue = new Queue<HttpQueue>();
		}
	}

	private void Awake() {
		_init ();
	}

	public static void log(string prefix, string type, string log) {
	}
}
