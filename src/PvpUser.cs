/*
 * Describes a PvP opponent read from JSON, keeping the raw pvpInfo string, which GetDeck decodes
 * into a deck and a team buff on its first call and then caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpUser : Nullable {

	public PvpUser(JSONObject json)
	{
		if (json != null)
		{
			Score = json.GetInt("score");
			if (json.Get("nickName") != null)
				Nickname = json.GetString("nickName");
			if (json.Get("uid") != null)
				uid = json.GetString("uid");
			if (json.Get("pvpInfo") != null)
				PvpInfo = json.GetString("pvpInfo");
		}
		m_deck = null;
		
	}

	public int Score { get; protected set; }
	public string Nickname { get; protected set; }
	public string uid{get;protected set;}
	public string PvpInfo{get;protected set;}

	/// <summary>
	/// Stays null until GetDeck has been called.
	/// </summary>
	public TeamBuff TeamBuff
	{
		get { return m_teamBuff; }
	}
	private Dictionary<int, Car> m_deck;
	private TeamBuff m_teamBuff;
	

	/// <summary>
	/// Decodes only while m_deck is null and sets TeamBuff as a side effect; later calls return the
	/// cached dictionary.
	/// </summary>
	public Dictionary<int, Car> GetDeck()
	{
		if (m_deck == null)
		{
			m_teamBuff = null;
			m_deck = MRUtil.DeserializePvpInfoB(PvpInfo, true, out m_teamBuff);
		}
		return m_deck;
	}

}
