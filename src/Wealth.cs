/*
 * Holds the player's currencies and tickets in one lazily created shared object, loading each from
 * PlayerPrefs on first access and writing each back after a change made through its Use or Add
 * method. Gold, diamonds and gems share one pattern: a wrapped long read through Get and written
 * through Set, a Load that parses a saved string, a Save that raises a change event and then
 * stores the string, and Use and Add methods that save after changing the value. Team badges are a
 * per-team dictionary stored as a single JSON string. Time-attack and PvP tickets also store when
 * the current recharge interval began, and both Load and Use run Refresh first so tickets earned
 * while away are counted.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using Random = UnityEngine.Random;


public class Wealth
{
	static Wealth _instance;
	public static Wealth Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Wealth();
				_instance.LoadLocalDatas();
			}
			return _instance;
		}
	}

	#region Wealth common
	/// <summary>
	/// The ticket loads end by running their refresh, which may add a ticket and save immediately;
	/// LoadTeamBadges reads TeamTable.Datas, so that table's contents at first access decide which
	/// teams get zero entries.
	/// </summary>
	public void LoadLocalDatas()
	{
		LoadGoldData();
		LoadDiamondData();
		LoadTeamBadges();
		LoadTimeAttackTicketData();
		LoadTicketResetCount();
		LoadPvpTicketData();

		LoadGemData();
	}

	//제화 상품에서 사용
	// rewardtable의 구매 상품에서 사용
	public bool Use(WealthType type, int id, int v)
	{
		// id is read only for team badges; the other types ignore it, and a type not listed
		// returns false without spending anything.
		switch (type)
		{
			case WealthType.Gold:
				return UseGold(v);
			case WealthType.Dia:
				return UseDiamond(v);
			case WealthType.TeamBadge:
				return UseTeamBadge(id, v);
			case WealthType.TimeAttackTicket:
				return UseTimeAttackTicket(v);
			case WealthType.PvpTicket:
				return UsePvpTicket(v);
			case WealthType.Gem:
				return UseGem(v);
			default:
				return false;
		}
	}
	#endregion

	#region Gold
	protected CytaVan.CSecureVar<long> se_gold = new CytaVan.CSecureVar<long>(0);
	public long Gold
	{
		get
		{
			return se_gold.Get();
		}

		set
		{
			se_gold.Set(value);
		}
	}

	public event Action ChangeGold;

	public void LoadGoldData()
	{
		// A missing key means a fresh install, which starts with 5000 gold; a stored value that
		// fails to parse leaves tmp at 0.
		if (PlayerPrefs.HasKey(Config.SAVE_GOLD_KEY))
		{
			long tmp = 0;
			long.TryParse(PlayerPrefs.GetString(Config.SAVE_GOLD_KEY, DEFAULT_GOLD), out tmp);
			Gold = tmp;
		}
		else
		{
			Gold = 5000;
		}
	}

	/// <summary>
	/// The event fires before the write but after the property already holds the new value, so
	/// handlers read the updated amount.
	/// </summary>
	public void SaveGoldData()
	{
		if (ChangeGold != null)
			ChangeGold();

		PlayerPrefs.SetString(Config.SAVE_GOLD_KEY, Gold.ToString());
	}

	/// <summary>
	/// Spends only when the balance covers v; otherwise nothing changes and false is returned.
	/// </summary>
	public bool UseGold(long v)
	{
		if (Gold >= v)
		{
			Gold -= v;
			SaveGoldData();
			return true;
		}
		return false;
	}

	public void AddGold(long v)
	{
		Gold += v;
		SaveGoldData();
		// The quest counter receives v cast to int, so a gain beyond the int range is reported
		// truncated.
		DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.GainGold, (int)v);
	}
	#endregion

	#region Diamond
	private const string DEFAULT_GOLD = "0";
	private const string DEFAULT_DIAMOND = "0";

	protected CytaVan.CSecureVar<long> se_diamond = new CytaVan.CSecureVar<long>(0);
	public long Diamond
	{
		get
		{
			return se_diamond.Get();
		}

		set
		{
			se_diamond.Set(value);
		}
	}

	public event Action ChangeDiamond;

	public void LoadDiamondData()
	{
		// Unlike gold, a missing key starts diamonds at zero.
		if (PlayerPrefs.HasKey(Config.SAVE_CASH_KEY))
		{
			long tmp = 0;
			long.TryParse(PlayerPrefs.GetString(Config.SAVE_CASH_KEY, DEFAULT_DIAMOND), out tmp);
			Diamond = tmp;
		}
		else
		{
			Diamond = 0;
		}
	}

	public void SaveDiamondData()
	{
		if (ChangeDiamond != null)
			ChangeDiamond();

		PlayerPrefs.SetString(Config.SAVE_CASH_KEY, Diamond.ToString());
	}

	public bool UseDiamond(int v)
	{
		if (Diamond >= v)
		{
			Diamond -= v;
			SaveDiamondData();
			return true;
		}
		return false;
	}

	public void AddDiamond(int v)
	{
		Diamond += v;
		SaveDiamondData();
	}
	#endregion

	#region Gem
	private const string DEFAULT_GEM = "0";

	protected CytaVan.CSecureVar<long> se_gem = new CytaVan.CSecureVar<long>(0);
	public long Gem
	{
		get
		{
			return se_gem.Get();
		}

		set
		{
			se_gem.Set(value);
		}
	}

	public event Action ChangeGem;

	public void LoadGemData()
	{
		if (PlayerPrefs.HasKey(Config.SAVE_GEM_KEY))
		{
			long tmp = 0;
			long.TryParse(PlayerPrefs.GetString(Config.SAVE_GEM_KEY, DEFAULT_GEM), out tmp);
			Gem = tmp;
		}
		else
		{
			Gem = 0;
		}
	}

	public void SaveGemData()
	{
		if (ChangeGem != null)
			ChangeGem();

		PlayerPrefs.SetString(Config.SAVE_GEM_KEY, Gem.ToString());
	}

	public bool UseGem(long v)
	{
		if (Gem >= v)
		{
			Gem -= v;
			SaveGemData();
			return true;
		}
		return false;
	}

	public void AddGem(long v)
	{
		Gem += v;
		SaveGemData();
	}
	#endregion

	#region TimeAttack Ticket
	private const string DEFAULT_TIME_ATTACK_TICKET = "0";

	/// <summary>
	/// Reads the stored count without running RefreshTimeAttackTicket, so a ticket that has
	/// recharged since the last refresh is not yet counted.
	/// </summary>
	public bool ValidTimeAttackTicket
	{
		get
		{
			return 0 < TimeAttackTicket;
		}
	}

	protected CytaVan.CSecureVar<long> se_timeAttackTicket = new CytaVan.CSecureVar<long>(0);
	public long TimeAttackTicket
	{
		get
		{
			return se_timeAttackTicket.Get();
		}

		set
		{
			se_timeAttackTicket.Set(value);
		}
	}

	public event Action ChangeTimeAttackTicket;

	/// <summary>
	/// Start of the current recharge interval; it stays DateTime.MinValue when nothing is saved, so
	/// the first refresh treats the interval as long overdue.
	/// </summary>
	DateTime m_lastUseTimeAttackTicketTime = DateTime.MinValue;
	public DateTime LastUseTimeAttackTicketTime { get { return m_lastUseTimeAttackTicketTime; } }

	public void LoadTimeAttackTicketData()
	{
		if (PlayerPrefs.HasKey(Config.SAVE_TIME_ATTACK_TICKET_KEY))
		{
			long tmp = 0;
			long.TryParse(PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, DEFAULT_TIME_ATTACK_TICKET), out tmp);
			TimeAttackTicket = tmp;
		}
		else
		{
			TimeAttackTicket = 1;
		}


		// DateTime.TryParse sets the field to DateTime.MinValue if the saved text fails to parse.
		if (PlayerPrefs.HasKey(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY))
		{
			DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY), out m_lastUseTimeAttackTicketTime);
		}

		RefreshTimeAttackTicket();
	}

	/// <summary>
	/// Adds at most one ticket per call, and only while below Config.CONST_MAX_TIME_ATTACK_TICKET,
	/// then moves the interval start forward by exactly one interval rather than to now, so
	/// leftover time carries over. Example with a 2-hour interval: start 10:00, now 15:00 gives 5
	/// hours, so one ticket is added and the start becomes 12:00; a second call adds another and
	/// sets 14:00, leaving 1 hour toward the next.
	/// </summary>
	public void RefreshTimeAttackTicket()
	{
		if (Config.CONST_MAX_TIME_ATTACK_TICKET > TimeAttackTicket)
		{
			TimeSpan term = DateTime.Now - m_lastUseTimeAttackTicketTime;
			if (ConfigTable.TimeAttackTicketIntervalHour <= term.TotalHours)
			{
				AddTimeAttackTicket(1);
				m_lastUseTimeAttackTicketTime = m_lastUseTimeAttackTicketTime.AddHours(ConfigTable.TimeAttackTicketIntervalHour);
				SaveTimeAttackTicketData();
			}
		}
	}

	public void SaveTimeAttackTicketData()
	{
		if (ChangeTimeAttackTicket != null)
			ChangeTimeAttackTicket();

		PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, TimeAttackTicket.ToString());
		PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, m_lastUseTimeAttackTicketTime.ToString());
	}

	public bool UseTimeAttackTicket(int v)
	{
		// Refreshing first lets a ticket that recharged while idle be spent in this same call.
		RefreshTimeAttackTicket();
		if (TimeAttackTicket >= v)
		{
			TimeAttackTicket -= v;
			// Only when the count lands exactly one below the maximum does the recharge interval
			// restart from now; at lower counts the running interval start is kept so progress
			// toward the next ticket is not lost.
			if (Config.CONST_MAX_TIME_ATTACK_TICKET - 1 == TimeAttackTicket)
				m_lastUseTimeAttackTicketTime = DateTime.Now;
			SaveTimeAttackTicketData();
			return true;
		}
		return false;
	}

	public void AddTimeAttackTicket(int v)
	{
		TimeAttackTicket += v;
		SaveTimeAttackTicketData();
	}

	public int TicketResetCount { get; protected set; }
	/// <summary>
	/// Charges ConfigTable.TimeAttackTicketResetPrice diamonds through UseDiamond and counts the
	/// reset; the ticket count is left unchanged here, and nothing is counted when diamonds are
	/// short.
	/// </summary>
	public bool ResetTimeAttackTicket()
	{
		if (Instance.UseDiamond(ConfigTable.TimeAttackTicketResetPrice))
		{
			++TicketResetCount;
			SaveTicketResetCount();
			return true;
		}
		return false;
	}

	public void ClearTicketResetCount()
	{
		TicketResetCount = 0;
		SaveTicketResetCount();
	}

	public void LoadTicketResetCount()
	{
		TicketResetCount = PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, 0);
	}

	public void SaveTicketResetCount()
	{
		PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, TicketResetCount);
	}
	#endregion

	#region Team Badge
	public event Action<int> OnChangeTeamBadge;
	private Dictionary<int, CytaVan.CSecureVar<long>> m_teamBadges = new Dictionary<int, CytaVan.CSecureVar<long>>();
	public void LoadTeamBadges()
	{
		m_teamBadges.Clear();
		if (PlayerPrefs.HasKey(Config.SAVE_TEAM_BADGE_KEY))
		{
			var jsonState = PlayerPrefs.GetString(Config.SAVE_TEAM_BADGE_KEY, string.Empty);
			if (0 < jsonState.Length)
			{
				// MiniJSON returns whole numbers as long, hence the (int)(long) cast on ID, while
				// Value was saved as a string and is parsed back so a long survives the round
				// trip; a repeated ID throws from Dictionary.Add.
				List<object> items = Json.Deserialize(jsonState) as List<object>;
				foreach (Dictionary<string, object> item in items)
				{
					long value = 0;
					long.TryParse((string)item["Value"], out value);

					m_teamBadges.Add((int)(long)item["ID"], new CytaVan.CSecureVar<long>(value));
				}

				// Teams present in TeamTable.Datas but absent from the save get a zero entry.
				if (m_teamBadges.Count < TeamTable.Datas.Count)
				{
					List<TeamData> datas = TeamTable.Datas;
					for (int i = 0; i < datas.Count; i++)
					{
						if (!m_teamBadges.ContainsKey(datas[i].id))
							m_teamBadges.Add(datas[i].id, new CytaVan.CSecureVar<long>(0));
					}
				}
			}
		}
		else
		{
			List<TeamData> datas = TeamTable.Datas;
			for (int i = 0; i < datas.Count; i++)
			{
				m_teamBadges.Add(datas[i].id, new CytaVan.CSecureVar<long>(0));
			}
		}

		//테스트용..
		printTeamBadge();
	}

	/// <summary>
	/// IDs are written as ints and values as strings, matching the parsing in LoadTeamBadges.
	/// </summary>
	public void SaveTeamBadges()
	{
		var datas = new List<Dictionary<string, object>>();
		foreach (var item in m_teamBadges)
		{
			var data = new Dictionary<string, object>();
			data.Add("ID", item.Key);
			data.Add("Value", item.Value.Get().ToString());
			datas.Add(data);
		}

		string jsonState = Json.Serialize(datas);

		PlayerPrefs.SetString(Config.SAVE_TEAM_BADGE_KEY, jsonState);
	}

	public long GetTeamBadge(int id)
	{
		if (m_teamBadges.ContainsKey(id))
		{
			return m_teamBadges[id].Get();
		}
		return 0;
	}

	public bool UseTeamBadge(int id, long v)
	{
		// Fails without change for an unknown id or when fewer than v badges are held.
		if (m_teamBadges.ContainsKey(id) && v <= m_teamBadges[id].Get())
		{
			m_teamBadges[id].Set(m_teamBadges[id].Get() - v);
			SaveTeamBadges();

			//테스트용..
			printTeamBadge();

			if (OnChangeTeamBadge != null)
				OnChangeTeamBadge(id);
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Quest progress is reported before the balance changes, an id not yet in the dictionary gets
	/// a new entry holding v, and listeners are notified before the save, the reverse of
	/// UseTeamBadge.
	/// </summary>
	public void AddTeamBadge(int id, int v)
	{
		DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.GainTeamBadge, v, id);

		if (m_teamBadges.ContainsKey(id))
		{
			m_teamBadges[id].Set(m_teamBadges[id].Get() + v);
		}
		else
		{
			m_teamBadges.Add(id, new CytaVan.CSecureVar<long>(v));
		}

		if (OnChangeTeamBadge != null)
			OnChangeTeamBadge(id);

		SaveTeamBadges();
	}

	void printTeamBadge()
	{
	}
	#endregion

	#region Pvp Ticket
	private const string DEFAULT_PVP_TICKET = "0";
	public bool ValidPvpTicket
	{
		get
		{
			return 0 < PvpTicket;
		}
	}

	protected CytaVan.CSecureVar<long> se_pvpTicket = new CytaVan.CSecureVar<long>(0);
	public long PvpTicket
	{
		get
		{
			return se_pvpTicket.Get();
		}

		set
		{
			se_pvpTicket.Set(value);
		}
	}

	public event Action ChangePvpTicket;

	DateTime m_lastUsePvpTicketTime = DateTime.MinValue;
	public DateTime LastUsePvpTicketTime { get { return m_lastUsePvpTicketTime; } }

	public void LoadPvpTicketData()
	{
		if (PlayerPrefs.HasKey(Config.SAVE_PVP_TICKET_KEY))
		{
			long tmp = 0;
			long.TryParse(PlayerPrefs.GetString(Config.SAVE_PVP_TICKET_KEY, DEFAULT_PVP_TICKET), out tmp);
			PvpTicket = tmp;
		}
		else
		{
			PvpTicket = 1;
		}


		if (PlayerPrefs.HasKey(Config.SAVE_USE_PVP_TICKET_TIME_KEY))
		{
			DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY), out m_lastUsePvpTicketTime);
		}

		RefreshPvpTicket();
	}

	/// <summary>
	/// Same one-ticket-per-call recharge rule as RefreshTimeAttackTicket, using
	/// Config.CONST_MAX_PVP_TICKET and ConfigTable.PvpTicketIntervalHour.
	/// </summary>
	public void RefreshPvpTicket()
	{
		if (Config.CONST_MAX_PVP_TICKET > PvpTicket)
		{
			TimeSpan term = DateTime.Now - m_lastUsePvpTicketTime;
			if (ConfigTable.PvpTicketIntervalHour <= term.TotalHours)
			{
				AddPvpTicket(1);
				m_lastUsePvpTicketTime = m_lastUsePvpTicketTime.AddHours(ConfigTable.PvpTicketIntervalHour);
				SavePvpTicketData();
			}
		}
	}

	public void SavePvpTicketData()
	{
		if (ChangePvpTicket != null)
			ChangePvpTicket();

		PlayerPrefs.SetString(Config.SAVE_PVP_TICKET_KEY, PvpTicket.ToString());
		PlayerPrefs.SetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY, m_lastUsePvpTicketTime.ToString());
	}

	public bool UsePvpTicket(int v = 1)
	{
		RefreshPvpTicket();
		if (PvpTicket >= v)
		{
			PvpTicket -= v;
			if (Config.CONST_MAX_PVP_TICKET - 1 == PvpTicket)
			{
				// 충전을 시작한다.
				m_lastUsePvpTicketTime = DateTime.Now;
			}
			SavePvpTicketData();
			return true;
		}
		return false;
	}

	public void AddPvpTicket(int v)
	{
		PvpTicket += v;
		SavePvpTicketData();
	}
	#endregion


}
