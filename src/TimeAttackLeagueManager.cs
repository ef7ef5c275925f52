/*
 * Records time attack league results per floor and persists them in PlayerPrefs. Each
 * TimeAttackLeagueStorage holds a floor's status, goal grade and the car IDs it used. The manager
 * keys these records by floor, marks cars used on completed floors as unusable, and finds the
 * highest completed floor to pick the next one. A saved last-enter time triggers a full reset once
 * the calendar day has changed.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TimeAttackLeagueStorage : Nullable
{
	private CommonMissionStatus		m_status = CommonMissionStatus.None;			//< 상태
	private List<float>			m_lapTimes = new List<float>();				//< 기록들(랩타임)
	private List<int>			m_useCarIds = new List<int>();				//< 사용한 자동차들

	public TimeAttackLeagueStorage(int id, CommonMissionStatus status, List<int> carIds)
	{
		this.id = id;
		// -1 means no grade yet; Finish sets the real one.
		GoalGrade = -1;
		m_status = status;
		// Keeps the caller's list object itself, so later changes to that list reach this record
		// and its saves.
		m_useCarIds = carIds;
	}
	
	public TimeAttackLeagueStorage (Dictionary<string, object> dict)
	{
		id = (int)(long)dict["ID"];
		GoalGrade = (int)(long)dict["GoalGrade"];
		// The key "Staus" must match the one getSaveData writes; the status is stored as its enum
		// name.
		m_status = Util.Parse<CommonMissionStatus>((string)dict["Staus"]);

		// A value that is not a list leaves the car list empty, but the key itself must be
		// present.
		List<object> useCarList = dict["UseCarIds"] as List<object>;
		if(useCarList != null)
		{
			m_useCarIds.Clear();
			for(int i = 0; i < useCarList.Count; i++)
			{
				m_useCarIds.Add((int)(long)useCarList[i]);
			}
		}
	}

	//층
	public int id { get; protected set; }

	//목표 등수
	public int GoalGrade { get; protected set; }

	//했는지 어땠는지 유무
	public CommonMissionStatus Status
	{
		get { return m_status; }
	}

	//사용한 차ID
	public List<int> UserCarIds
	{
		get { return m_useCarIds; }
	}

	//나의 데이터
	public Dictionary<string, object> getSaveData ()
	{	
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add ("ID", id);
		dict.Add ("GoalGrade", GoalGrade);
		dict.Add ("Staus", m_status.ToString());
		dict.Add ("UseCarIds", m_useCarIds);
		return dict;
	}

	//끝났을때
	public void Finish(int successGrade, CommonMissionStatus status)
	{
		GoalGrade = successGrade;
		m_status  = status;
	}
}

public class TimeAttackLeagueManager : DH_Singleton<TimeAttackLeagueManager>
{	
	Dictionary<int, TimeAttackLeagueStorage>	m_timeAttacks			= new Dictionary<int, TimeAttackLeagueStorage>();		//< 각 층 데이터
	Dictionary<int, bool>						m_unvalidCarIds			= new Dictionary<int, bool>();							//< A/S 가 필요한 차량 ID 들
	DateTime									m_lastEnterTime			= DateTime.MinValue;									//< 최후로 시작한 시간
	
	public void Reset()
	{
		m_unvalidCarIds.Clear();
		m_timeAttacks.Clear();
		SaveTimeAttackData();
	}
	
	// 계산하고, 고칠 수 있는 자동차(A/S 가능한 자동차)
	public void CalculateValidCars()
	{
		// Example: if floor 1 is Complete with cars [7, 9] and floor 2 is not Complete with [4],
		// only 7 and 9 are flagged, so ValidCar(7) is false and ValidCar(4) is true.
		m_unvalidCarIds.Clear();

		foreach(KeyValuePair<int, TimeAttackLeagueStorage> pair in m_timeAttacks)
		{
			if(pair.Value.Status != CommonMissionStatus.Complete)
				continue;

			for(int i = 0; i < pair.Value.UserCarIds.Count; i++)
			{
				if(m_unvalidCarIds.ContainsKey(pair.Value.UserCarIds[i]))
				{
					m_unvalidCarIds[pair.Value.UserCarIds[i]] = true;
				}
				else
				{
					m_unvalidCarIds.Add(pair.Value.UserCarIds[i], true);
				}
			}
		}
	}

	// 가능/불가능 체크하기
	public bool ValidCar(int carID)
	{
		if(m_unvalidCarIds.ContainsKey(carID))
		{			
			return !m_unvalidCarIds[carID];
		}
		return true;
	}

	// 클리어한 층 중에 젤 최고 마지막
	public int GetCompleteLastFloorID()
	{
		// Starting at 0 means that with no completed floor the result is 0, and
		// GetProgressFloorData then asks for floor 1. Completed floors 1, 2 and 4 yield 4 even if
		// floor 3 is still open.
		int floorID = 0;
		
		// 가장 높은 floor를 가져오기	
		foreach(KeyValuePair<int, TimeAttackLeagueStorage> item in m_timeAttacks)
		{
			if(floorID < item.Key && item.Value.Status == CommonMissionStatus.Complete)
				floorID = item.Key;
		}

		return floorID;
	}

	// 클리어한 층 중에 젤 최고 마지막, 데이터 가져오기
	public TimeAttackLeagueData GetCompleteLastFloorData()
	{
		return TimeAttackLeagueTable.GetData(GetCompleteLastFloorID());
	}

	// 가장 높은 Floor의 다음 데이터
	public TimeAttackLeagueData GetProgressFloorData()
	{
		return TimeAttackLeagueTable.GetData(GetCompleteLastFloorID() + 1);
	}
	
	public void Add (TimeAttackLeagueStorage tals)
	{
		if (tals)
		{
			//받은 데이터를 m_timeAttacks에 넣어준다.
			if (m_timeAttacks.ContainsKey(tals.id))
			{
				//ID는 층(floor)를 의미
				m_timeAttacks[tals.id] = tals;
			}
			else
			{
				m_timeAttacks.Add (tals.id, tals);
			}
		}
		// Saves even when tals is null.
		SaveTimeAttackData();
	}

	public void Finish (int floor, int successGrade, CommonMissionStatus status)
	{
		//내 딕셔너리에 있는지 체크해본다.
		if (m_timeAttacks.ContainsKey(floor))
		{
			// A floor that was never added is ignored and nothing is saved.
			m_timeAttacks[floor].Finish (successGrade, status);

			SaveTimeAttackData();
		}
	}
	
	public void LoadTimeAttackData ()
	{
		m_timeAttacks.Clear();
		
		string json = PlayerPrefs.GetString (Config.SAVE_TIME_ATTACK_LEAGUE_KEY, string.Empty);
		
		if (0 < json.Length)
		{
			List<object> jsonList = Json.Deserialize (json) as List<object>;
			foreach (Dictionary<string, object> pair in jsonList)
			{
				TimeAttackLeagueStorage storage = new TimeAttackLeagueStorage(pair);
				m_timeAttacks.Add (storage.id, storage);
			}
		}
	}
	
	public void SaveTimeAttackData ()
	{
		List<Dictionary<string, object>> jsonList = new List<Dictionary<string, object>>();
		
		foreach (KeyValuePair<int, TimeAttackLeagueStorage> pair in m_timeAttacks)
		{
			jsonList.Add (pair.Value.getSaveData ());
		}
		
		string json = Json.Serialize (jsonList);
		
		PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY, json);
	}

	//최후로 입장한 시간 체크
	public DateTime LastEnterTime
	{
		get { return m_lastEnterTime; }
	}

	//게임 입장시 초기화
	public void EnterTimeAttack()
	{
		m_lastEnterTime = DateTime.Now; 
		SaveLastEnterTime();
	}

	//게임 입장시 초기화
	public void LoadLastEnterTime()
	{
		if(PlayerPrefs.HasKey(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY))
		{
			// DateTime parsing
			DateTime.TryParse(PlayerPrefs.GetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY), out m_lastEnterTime);
		
			CheckReset();
		}
	}

	public void SaveLastEnterTime()
	{
		PlayerPrefs.SetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY, m_lastEnterTime.ToString());
	}

	public void CheckReset()
	{
		// Only dates are compared: entering at 23:59 and checking at 00:01 the next day triggers a
		// reset. Reset clears floors and car flags, then a new enter time is saved and the ticket
		// reset count is cleared.
		if(m_lastEnterTime.Date < DateTime.Now.Date)
		{
			Reset();
			EnterTimeAttack();
			Wealth.Instance.ClearTicketResetCount();
		}
	}
}
