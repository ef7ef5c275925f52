/*
 * Holds one PvP ranking entry read from JSON: rank and score, plus nickname and uid when present.
 * A null JSON leaves the defaults, and the deck stays null until SetDecks fills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpRank : Nullable {

	public Dictionary<int, Car> Decks;

	public PvpRank(JSONObject json)
	{
		if (json != null)
		{
			Rank = json.GetInt("rank");
			Score = json.GetInt("score");

			if (json.Get("nickName") != null)
				Nickname = json.GetString("nickName");
			if (json.Get("uid") != null)
				uid = json.GetString("uid");
		}
		Decks = null;
		
	}

	public int Rank { get; protected set; }
	public int Score { get; protected set; }
	public string Nickname { get; protected set; }
	public string uid {get;protected set;}
	public bool My {get;protected set;}

	/// <summary>
	/// Overrides the nickname and marks this entry as the local player's.
	/// </summary>
	public void SetMyNickname(string s)
	{
		Nickname = s;
		My = true;
	}

	/// <summary>
	/// Null info leaves Decks unchanged, and the team buff decoded alongside the deck is discarded.
	/// </summary>
	public void SetDecks(string pvpinfo)
	{
		if (pvpinfo != null)
		{
			TeamBuff teambuff;
			Decks = MRUtil.DeserializePvpInfoB(pvpinfo, true, out teambuff);
		}
	}

}
