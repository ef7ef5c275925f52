/*
 * Lets the player set a nickname. On submit, the input is rejected with a warning if it contains
 * any word from the Slang text resource or any of a fixed set of characters. Otherwise the name is
 * sent to the server. A successful reply stores the returned nickname and closes the popup with
 * OK, and a 409 code shows the same warning. While a request is in flight, validSubmit blocks
 * further submits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NicknamePopup : PopupUI {
    public UIInput m_input;

	/// <summary>
	/// Each entry is a hexadecimal code point, and UnicodeToChar turns it into the string that is
	/// searched for in the input.
	/// </summary>
	private static string[] specialChars = new string[] { "0009", "000A", "000B", "000C", "000D", "0085", "00FF", "00A0", "00AD", "1680", "180E", "2000", "2001", "2002", "2003", "2004", "2005", "2006", "2007", "2008", "2009", "200A", "200B", "200C", "200D", "200E", "200F", "2028", "2029", "202F", "205F", "2060", "3000", "FEFF" };

    private string[] slangs;

    private bool validSubmit = true;

    void Start() {
        TextAsset bindata= Resources.Load("Slang", typeof(TextAsset)) as TextAsset;

        // The resource text is a pipe-separated list, so "abc|xyz" yields two entries. Matching is
        // by substring, so an entry found anywhere in the name rejects it.
        slangs = bindata.text.Split('|');
    }

    private bool isSlang(string s) {
        for(int i = 0; i < slangs.Length; i++) {
            if (s.Contains(slangs[i])) {
                return true;
            }
        }

        for (int i = 0; i < specialChars.Length; i++)
        {
            if (s.Contains(UnicodeToChar(specialChars[i])))
            {
                return true;
            }
        }

        return false;
    }

    private static string UnicodeToChar(string hex)
    {
        // Hex parsing turns each four-digit entry into an integer code point, and ConvertFromUtf32
        // makes that code point into a string.
        int dec = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        string ch = Char.ConvertFromUtf32(dec);

        return ch;
    }

    public void onClick() {
        if (m_input && validSubmit && 0 < m_input.value.Length) {
            if (isSlang(m_input.value))
            {
                UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("WarningCreateNickname"));
            }
            else
            {
                // The flag is cleared before sending so that repeated clicks cannot start a second
                // request. The callback sets it back whatever the outcome.
                validSubmit = false;

                MRWWW.instance.Send(Config.URL_SET_NICKNAME, new Dictionary<string, object>()
                {
                    {"nickName", m_input.value}
                }, (bool success, JSONObject json) => {
                    if (success && json != null)
                    {
                        if (json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null) {
                            JSONObject result = json.GetJSONObject("result");
                            if (result != null && result.Get("nickName") != null && result.GetString("nickName") != null) {
                                DH_Singleton<MRUser>.Instance.SetNickname(result.GetString("nickName"));
                                OnClickOK();
                            }
                        } else if (json.Get("code") != null && json.GetInt("code") == 409) {
                            // 중복닉네임 
                            UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("WarningCreateNickname"));
                        }
                    }

                    // This line runs on failure, on missing fields and on 409 alike, so the player
                    // can always retry.
                    validSubmit = true;
                });
            }   
        }
    }
}
