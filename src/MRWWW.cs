/*
 * Handles the game's HTTP traffic through one component that lives across scene loads. Callers use
 * SendReceipt, SendReceiptApple, GetServerTime or Send, which check network reachability and the
 * Config.USE_WWW switch, show the busy indicator and make sure the local game-services user is
 * signed in before handing off to _send. _send adds the game name and user id, serialises the
 * parameters to JSON, AES-encrypts and Base64-encodes them, and starts the sendRequest coroutine.
 * That coroutine posts the body, hides the indicator, tries several ways to decode the reply and
 * passes a JSONObject to the callback. SendVersion skips the sign-in step, and GetGeoIP makes a
 * plain unencrypted GET.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public class MRWWW : MonoBehaviour
{
	bool isInit = false;

	/// <summary>
	/// The single shared component, assigned by CreateInstance from the instantiated prefab.
	/// </summary>
	static MRWWW s_instance;

	/// <summary>
	/// Creates the instance on first access, so callers do not have to call CreateInstance
	/// beforehand.
	/// </summary>
	public static MRWWW instance
	{
		get
		{
			if (s_instance == null)
			{
				MRWWW.CreateInstance();
			}
			return s_instance;
		}
	}

	public static void CreateInstance()
	{
		if (s_instance == null)
		{
			// Loads the "MR/MRWWW" prefab and takes its MRWWW component; the prefab must carry
			// that component or s_instance stays null.
			GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "MR/MRWWW");
			GameObject go = GameObject.Instantiate(prefab);
			s_instance = go.GetComponent<MRWWW>();
		}
	}

	void Awake()
	{
		// Keeps the object across scene loads so the singleton stays valid and running request
		// coroutines are not stopped.
		DontDestroyOnLoad(this.gameObject);
	}
	/// <summary>
	/// Only the first call flips isInit; later calls do nothing.
	/// </summary>
	public void init()
	{
		if (!isInit)
		{
			isInit = true;

		}
	}

	public void SendReceipt(string productId, string token, string receipt, string payloadId, int price, Action<bool, JSONObject> callback)
	{
		Dictionary<string, object> paramData = new Dictionary<string, object>();
		paramData.Add("productId", productId);
		paramData.Add("token", token);
		paramData.Add("receipt", receipt);
		paramData.Add("payloadId", payloadId);
		// The price goes out as a string, e.g. 1200 becomes "1200".
		paramData.Add("price", price.ToString());
		Send(Config.URL_RECEIPT_GOOGLE, paramData, callback);
	}

	public void SendReceiptApple(string productId, string receipt,int price,  Action<bool, JSONObject> callback)
	{
		Dictionary<string, object> paramData = new Dictionary<string, object>();
		paramData.Add("productId", productId);
		paramData.Add("receipt", receipt);
        paramData.Add("price", price.ToString());
		Send(Config.URL_RECEIPT_APPLE, paramData, callback);
	}

	/// <summary>
	/// Makes the same reachability and USE_WWW checks as Send but calls _send directly, without
	/// needing a signed-in game-services user.
	/// </summary>
	public void SendVersion(Action<bool, JSONObject> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			UI_Singleton<AlertManager>.Instance.Show(AlertType.Normal, LangPack.Get("WarningNetworkConnectDesc"));
			if (callback != null)
				callback(false, null);
			return;
		}

		if (!Config.USE_WWW)
		{
			if (callback != null)
				callback(false, null);
			return;
		}

		CommonIndicatorManager.Show();
		_send(Config.URL_VERSION, null, callback);
	}

	/// <summary>
	/// Returns true when a request has started or sign-in is pending. Returns false when it is
	/// blocked by no network, by USE_WWW being off or by unavailable game services, and in each of
	/// those cases the callback first receives (false, null).
	/// </summary>
	public bool Send(string URL, Dictionary<string, object> paramData, Action<bool, JSONObject> callback = null)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			UI_Singleton<AlertManager>.Instance.Show(AlertType.Normal, LangPack.Get("WarningNetworkConnectDesc"));
			if (callback != null)
				callback(false, null);
			return false;
		}

		if (!Config.USE_WWW)
		{
			if (callback != null)
				callback(false, null);
			return false;
		}

        // The indicator shown here is hidden in sendRequest once the response arrives, or in the
        // sign-in failure and unavailable branches below.
        CommonIndicatorManager.Show();

		if (NPBinding.GameServices.IsAvailable() )
		{

				// If the user is already signed in the request goes out at once; otherwise sign-in
				// runs first and the request is sent only if it succeeds.
				if (NPBinding.GameServices.LocalUser.IsAuthenticated)
				{
					_send(URL, paramData, callback);

				}
				else
				{
					NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
					{
						if (_success)
						{
							Debug.Log("Sign-In Successfully");
							Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser.ToString());

							_send(URL, paramData, callback);
						}
						else
						{
							Debug.Log("Sign-In Failed with error " + _error);
							CommonIndicatorManager.Hide(1);
							if (callback != null)
								callback(false, null);
						}
						NPBinding.GameServices.LocalUser.Authenticate(null);
					});
				}

			return true;
		}
		else
		{
			CommonIndicatorManager.Hide(1);
			if (callback != null)
				callback(false, null);
			return false;
		}
	}

	/// <summary>
	/// Changes the caller's dictionary in place by adding "game" and possibly "uid". Because "game"
	/// is added with Add, the dictionary must not already contain that key.
	/// </summary>
	private void _send(string URL, Dictionary<string, object> paramData, Action<bool, JSONObject> callback)
	{
		if (paramData == null)
			paramData = new Dictionary<string, object>();

		paramData.Add("game", Config.GAME_NAME);

		// A uid supplied by the caller is kept; otherwise the signed-in user's identifier is used,
		// and if nobody is signed in no uid is sent.
		if (!paramData.ContainsKey("uid"))
		{
			if (NPBinding.GameServices.LocalUser.IsAuthenticated)
				paramData.Add("uid", NPBinding.GameServices.LocalUser.Identifier);
		}

		string json = JSONObject.Serialize(paramData);

		// The body sent is the UTF-8 bytes of the Base64 text of the encrypted JSON, not the JSON
		// itself.
		byte[] data = new byte[0];
		if (json != string.Empty)
			data = Encoding.UTF8.GetBytes(json);

		data = Encoding.UTF8.GetBytes(Convert.ToBase64String(Aes.Encrypt(data, Aes.Type.Default)));

		StartCoroutine(sendRequest(URL, data, callback));
	}

	IEnumerator sendRequest(string URL, byte[] data, Action<bool, JSONObject> callback)
	{
		WWWForm _httpForm = new WWWForm();

		Dictionary<string, string> headers = new Dictionary<string, string> ();

		// Replaces the empty dictionary with the form's default headers, then forces the
		// Content-Type.
		headers = _httpForm.headers;

		headers ["Content-Type"] = "application/json";	

		WWW web = new WWW(Config.BASE_URL + URL, data, headers);

		// Waits one frame at a time until the request has finished.
		do
		{
			yield return null;
		}
		while (!web.isDone);

		CommonIndicatorManager.Hide(1);

		// On a transport error the callback receives (false, null) and the connection alert is
		// scheduled through Invoke with no delay.
		if (web.error != null)
		{
			Debug.LogError("web.error=" + web.error);

			web.Dispose();
			if (callback != null)
				callback(false, null);

			Invoke("AlertServerConnectError", 0f);
			yield break;
		}

		byte[] decryptResult = null;
		// The text is read before Dispose releases the request.
		string text = web.text;
		web.Dispose();
		// Decoding falls back in order: AES with the Default key type, then AES with Simple, then
		// a plain Base64 decode. Every step needs valid Base64, and if all of them fail the raw
		// text is parsed as JSON.
		bool isBase64String = Util.IsValidBase64String(text);
		try
		{
			if (!isBase64String)
				throw new Exception();
			if (!isBase64String || !Aes.Decrypt(Convert.FromBase64String(text), Aes.Type.Default, out decryptResult))
				throw new Exception();
			text = Encoding.UTF8.GetString(decryptResult);
		}
		catch
		{
			try
			{

				if (!isBase64String)
					throw new Exception();
				if (!isBase64String || !Aes.Decrypt(Convert.FromBase64String(text), Aes.Type.Simple, out decryptResult))
					throw new Exception();
				text = Encoding.UTF8.GetString(decryptResult);

			}
			catch
			{
				try
				{
					if (!isBase64String)
						throw new Exception();

					text = Util.Base64Decode(text, Encoding.UTF8);

				}
				catch
				{
					
				}

			}	

		}

		// The callback receives true whenever the HTTP request itself succeeded, even if decoding
		// failed, so callers inspect the JSON contents.
		JSONObject json = new JSONObject(text);
		
		if (callback != null)
			callback(true, json);
	}
	
	/// <summary>
	/// Cancels any still-pending scheduled call of itself before showing the warning.
	/// </summary>
	public void AlertServerConnectError()
	{
		if (IsInvoking("AlertServerConnectError"))
			CancelInvoke("AlertServerConnectError");
        UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, "서버와 연결 상태를 확인해주세요.");
	}

	/// <summary>
	/// Reads the timestamp as seconds since the Unix epoch, e.g. 86400 gives 1970-01-02 00:00. The
	/// DateTime has Unspecified kind, which ToLocalTime treats as UTC before converting.
	/// </summary>
	public static DateTime ToDateTime(double timestamp)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp).ToLocalTime();
	}

	/// <summary>
	/// Reports true only when the reply has success set to true and contains result.timeStamp,
	/// which is then stored in Timef.timestamp; every other path reports false.
	/// </summary>
	public void GetServerTime(Action<bool> callback)
	{
		Send(Config.URL_GET_SERVER_TIME, null, (success, json) =>
		{
			if (success)
			{
				if (json != null && json.Get("success") != null && json.GetBoolean("success"))
				{
					if (json.Get("result") != null)
					{
						JSONObject result = json.GetJSONObject("result");
						if (result != null && result.Get("timeStamp") != null)
						{
							Timef.timestamp = result.GetLong("timeStamp");
							if (callback != null)
								callback(true);		
							return;
						}
					}
				}
			}
			if (callback != null)
				callback(false);		
		});
	}

	public void GetGeoIP(Action<bool,string> callback)
	{
		StartCoroutine(getGeoIP(callback));
	}

	IEnumerator getGeoIP(Action<bool, string> callback)
	{
		WWW www = new WWW(Config.GEOIP_URL);
		while (!www.isDone)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (callback != null)
			callback(www.text.Length > 1, www.text);
		www.Dispose();
	}
}
