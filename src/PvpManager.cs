/*
 * Holds the PvP score, the winning streak and a cached ranking fetched from the server.
 * GetPvpRanking answers from the cache if both the player's rank and the list exist and were
 * refreshed within 180 seconds. Otherwise it requests fresh data. Either way, the stored callback
 * runs once data is available.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class PvpManager : DH_Singleton<PvpManager>
{
	public static event System.Action OnChangePvpScore;

	static int m_pvpscore = 0;
	public static int PVP_SCORE {
		get {
			return m_pvpscore;
		}
		set {
			// The score is clamped at zero, and listeners are notified on every set, even when the
			// value does not change.
			m_pvpscore = Mathf.Max (0, value);
			if (null != OnChangePvpScore) {
				OnChangePvpScore ();
			}
		}
	}

	public static int WINNIG_STREAK = 0;

	public PvpRank MyPvpRank =null;
	public List<PvpRank> Ranking = new List<PvpRank>();

	System.DateTime m_updateRankingTime = System.DateTime.MinValue;
	const int UPDATE_RANKING_INTERVAL_SEC = 180;

	/// <summary>
	/// Linear search on the Rank field; returns null when no entry has that rank.
	/// </summary>
	public PvpRank GetRanking (int rank)
	{
		for (int i=0; i < Ranking.Count; ++i) {
			if (Ranking [i].Rank == rank) {
				return Ranking [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Only the latest callback is kept, so a second call made before the server answers replaces
	/// the first.
	/// </summary>
	System.Action m_finishedGetRanking;
	public void GetPvpRanking (System.Action finishedCallback)
	{
		m_finishedGetRanking = finishedCallback;

		// ランキングデータがあってランキングの更新から一定時間以内なら、サーバに問い合わせない
		if (MyPvpRank != null && 0 < Ranking.Count) {
			var timeSpan = System.DateTime.Now - m_updateRankingTime;
			if (UPDATE_RANKING_INTERVAL_SEC < timeSpan.TotalSeconds) {
				getServerPvpRanking ();
			} else {
				if (null != m_finishedGetRanking) {
					m_finishedGetRanking ();
				}
			}			
		} else {
			getServerPvpRanking ();
		}
	}

	void getServerPvpRanking ()
	{
		MRWWW.instance.Send (Config.URL_PVP_RANKING, null, (success, json) => {
			if (success) {
				// A successful request clears the cache before parsing, so a malformed reply
				// leaves MyPvpRank null and Ranking empty. A failed request keeps the old data.
				// The callback runs in every case.
				Ranking.Clear ();
				MyPvpRank = null;
				if (json != null && json.Get ("success") != null && json.GetBoolean ("success") && json.Get ("result") != null) {
					JSONObject result = json.GetJSONObject ("result");
					if (result != null) {
						if (result.Get ("myRanking") != null) {
							MyPvpRank = new PvpRank (result.GetJSONObject ("myRanking"));
							if (MyPvpRank) {								
								MyPvpRank.SetMyNickname (DH_Singleton<MRUser>.Instance.Nickname);
							}
						}					
						if (result.Get ("ranking") != null) {
							List<JSONObject> rankingList = result.GetJSONList ("ranking");
							for (int i=0; i < rankingList.Count; ++i) {
								Ranking.Add (new PvpRank (rankingList [i]));
							}
						}
						// The refresh time is stamped only after a result object is read, so a
						// reply without one makes the next call ask the server again.
						m_updateRankingTime = System.DateTime.Now;
					}
				} else {
					// Error
				}
			}

			if (null != m_finishedGetRanking) {
				m_finishedGetRanking ();
			}
		});
	}
}
