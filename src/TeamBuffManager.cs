/*
 * Holds one TeamBuff per team ID, loaded from and saved to PlayerPrefs as a MiniJSON list, and
 * adds from TeamTable any teams the saved data lacks. Callers set skill data by count, read buffs
 * and enchant them. An enchant saves and asks GameLayer to recheck team buffs only when it
 * succeeds.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TeamBuffManager : DH_Singleton<TeamBuffManager>
{
	Dictionary<int, TeamBuff> m_teamBuffs = new Dictionary<int, TeamBuff>();

	//획득형질효과
	public void ProcessingData (int teamID, int cnt)
	{
		// Unknown team IDs are ignored.
		if (m_teamBuffs.ContainsKey(teamID))
		{
			m_teamBuffs[teamID].SetSkillData(cnt);
		}
	}
	
	public void Clear ()
	{
		// Sets every buff's skill data to 0 without saving.
		foreach (KeyValuePair<int, TeamBuff> iter in m_teamBuffs)
		{
			iter.Value.SetSkillData (0);
		}
	}

	public void LoadTeamBuffDatas ()
	{
		m_teamBuffs.Clear();

		string json = PlayerPrefs.GetString (Config.SAVE_TEAM_BUFF_KEY, string.Empty);

		if (0 < json.Length)
		{
			List<object> jsonList = Json.Deserialize (json) as List<object>;
			foreach (Dictionary<string, object> pair in jsonList)
			{
				TeamBuff teamBuff = new TeamBuff(pair);
				// Dictionary.Add throws if the saved list holds the same ID twice.
				m_teamBuffs.Add (teamBuff.ID, teamBuff);
			}
		}

		// Only the counts are compared; when they differ, every table team without a saved entry
		// is added with 0 and the result is saved at once.
		if (TeamTable.Datas.Count != m_teamBuffs.Count)
		{
			List<TeamData> teams = TeamTable.Datas;
			for (int i = 0; i < teams.Count; i++)
			{
				if (!m_teamBuffs.ContainsKey (teams[i].id))
				{
					m_teamBuffs.Add (teams[i].id, new TeamBuff (teams[i], 0));
				}
			}
			
			SaveTeamBuffDatas();
		}
	}

	public void SaveTeamBuffDatas ()
	{
		List<Dictionary<string, object>> jsonList = new List<Dictionary<string, object>>();
		
		foreach (KeyValuePair<int, TeamBuff> pair in m_teamBuffs)
		{
			jsonList.Add (pair.Value.getSaveData(false));
		}
		
		string json = Json.Serialize (jsonList);
		
		PlayerPrefs.SetString (Config.SAVE_TEAM_BUFF_KEY, json);
	}

	public TeamBuff GetTeamBuff (int teamID)
	{
		if (m_teamBuffs.ContainsKey(teamID))
		{
			return m_teamBuffs[teamID];
		}
		
		return null;
	}

	public Skill GetTeamBuffSkill (int teamID, int cnt)
	{
		if (m_teamBuffs.ContainsKey(teamID))
		{
			return m_teamBuffs[teamID].Skill;
		}
		
		return null;
	}

	public List<TeamBuff> GetActiveTeamBuffs ()
	{
		List<TeamBuff> actives = new List<TeamBuff>();
		
		foreach (KeyValuePair<int, TeamBuff> pair in m_teamBuffs)
		{
			if (pair.Value.IsActive)
			{
				actives.Add (pair.Value);
			}
		}
		
		return actives;
	}

	public bool OnEnchantTeamBuff (int teamID)
	{
		if (m_teamBuffs.ContainsKey (teamID))
		{
			if (m_teamBuffs[teamID].OnEnchant())
			{
				SaveTeamBuffDatas();

				UI_Singleton<GameLayer>.Instance.CheckTeamBuff();
				
				return true;
			}
		}
		
		return false;
	}
}
