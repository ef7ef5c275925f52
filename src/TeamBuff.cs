/*
 * Works out a team buff's strength from its team table row and enchant level, and the skill it
 * grants once enough of the team's cars are fielded. calculateValue adds the enchant table's
 * cumulative increase, scaled by the team's EnchantIncrementLevel, to the base value. SetSkillData
 * turns Value and the car count into a Skill, and OnEnchant raises the level and recalculates.
 * getSaveData and the dictionary constructor store and restore the ID, the level and, optionally,
 * the car count.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamBuff : Nullable
{
	/// <summary>
	/// Cached enchant row for EnchantLevel, reloaded by CurrentEnchantData when the level changes.
	/// </summary>
	EnchantData m_currentEnchantData;
	Skill m_skill;
	TeamData m_teamData;
	int m_count;
	/// <summary>
	/// Taken from TeamData on the first SetSkillData call that activates the buff; later calls
	/// reuse it.
	/// </summary>
	SkillType m_skillType = SkillType.None;

	public TeamBuff(TeamData	data,
		            int enchant = 0	
		            )
	{
		m_teamData = data;
		if (data)
			ID = data.id;
		EnchantLevel = enchant;
		calculateValue();
	}

	/// <summary>
	/// ID, EnchantLevel and CarCount must be boxed as long. TeamData is looked up lazily by ID
	/// during calculateValue.
	/// </summary>
	public TeamBuff(Dictionary<string, object> dict)
	{
		ID = (int)(long)dict["ID"];
		EnchantLevel = (int)(long)dict["EnchantLevel"];
		calculateValue();
		if (dict.ContainsKey("CarCount"))
			SetSkillData((int)((long)dict["CarCount"]));
	}

	public int ID { get; protected set; }
	public int EnchantLevel { get; protected set; }
	public float Value { get; protected set; }

	public bool IsMax { get { return EnchantLevel >= Config.MAX_TEAM_BUFF_ENCHANT; } }
	/// <summary>
	/// Stays false until SetSkillData has received a count of at least TEAMBUFF_ACTIVE_CAR_COUNT.
	/// </summary>
	public bool IsActive { get { return Config.TEAMBUFF_ACTIVE_CAR_COUNT <= m_count; } }

	public EnchantData CurrentEnchantData
	{
		get
		{
			// Reloads when nothing is cached or when the cached row's id no longer matches the
			// level, so the level is used directly as the enchant table key.
			if (!m_currentEnchantData || m_currentEnchantData.id != EnchantLevel)
				m_currentEnchantData = EnchantTable.GetData(EnchantLevel);
			return m_currentEnchantData;
		}
	}

	public EnchantData NextEnchantData
	{
		get { return EnchantTable.GetData(EnchantLevel + 1); }
	}

	public Skill Skill
	{
		get { return m_skill; }
	}

	public TeamData TeamData
	{
		get
		{
			if (m_teamData == null)
				m_teamData = TeamTable.GetData(ID);
			return m_teamData;
		}

	}

	/// <summary>
	/// Clears the skill first, so a count below the threshold removes any earlier skill. e.g. with
	/// threshold 3, Value 0.1 and AdditionalTeamBuffValue 0.02, a count of 5 gives a rate of 0.1 +
	/// 0.02 × 2 = 0.14.
	/// </summary>
	public void SetSkillData(int cnt)
	{	
		m_skill = null;
		m_count = cnt;
		if (Config.TEAMBUFF_ACTIVE_CAR_COUNT <= cnt && TeamData)
		{
			if (m_skillType == SkillType.None)
				m_skillType = this.TeamData.SkillType;

			m_skill = new Skill(m_skillType, this.Value + this.TeamData.AdditionalTeamBuffValue * (cnt - Config.TEAMBUFF_ACTIVE_CAR_COUNT), 0, 1);
		}
	}

	public Dictionary<string, object> getSaveData(bool isCount = false)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict.Add("ID", ID);
		dict.Add("EnchantLevel", EnchantLevel);
		if (isCount)
			dict.Add("CarCount", m_count);

		return dict;
	}

	void calculateValue()
	{	
		// Zero without team data, and only the base value without an enchant row; e.g. base 0.1,
		// cumulative increase 0.05 and increment level 2 give 0.2.
		Value = TeamData ? TeamData.BaseTeamBuffValue + (CurrentEnchantData ? (CurrentEnchantData.TotalTeamBuffEnchantIncrease * TeamData.EnchantIncrementLevel) : 0) : 0;
	}

	public string GetDesc()
	{
		return LangPack.Get(string.Format("{0}_desc", TeamData.SkillType));
	}

	public string GetSubDesc()
	{
		// Shows the additional value as a percentage, e.g. 0.02 is formatted as 2.
		return string.Format(LangPack.Get("TeamBuffAdditionalDesc"), TeamData.AdditionalTeamBuffValue * 100);
	}

	/// <summary>
	/// The price grows linearly with the level and is floored; e.g. base 100, increment 50 and
	/// level 2 give 200. Returns -1 at max level or without team data.
	/// </summary>
	public int GetEnchantPrice()
	{
		if (TeamData && EnchantLevel < Config.MAX_TEAM_BUFF_ENCHANT)
			return Mathf.FloorToInt(TeamData.BaseEnchantPrice + (TeamData.IncrementEnchantPrice * EnchantLevel));
		return -1;
	}

	/// <summary>
	/// Adds only the next row's single-step increase, whereas Value uses the cumulative total;
	/// returns -1 when no further enchant is possible.
	/// </summary>
	public float GetEnchantNextValue()
	{
		if (TeamData && NextEnchantData && EnchantLevel < Config.MAX_TEAM_BUFF_ENCHANT)
			return Value + (NextEnchantData.TeamBuffEnchantIncrease * TeamData.EnchantIncrementLevel);
		return -1;
	}

	/// <summary>
	/// Recalculates Value but leaves an existing Skill unchanged, so SetSkillData must be called
	/// again for the new value to reach it; it also reports the upgrade to quests and achievements.
	/// </summary>
	public bool OnEnchant()
	{	
		if (TeamData && NextEnchantData && EnchantLevel < Config.MAX_TEAM_BUFF_ENCHANT)
		{
			++EnchantLevel;
			calculateValue();

			DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.UpgradeTeam, 1, TeamData.id);
			DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.UpgradeTeam, 1, this.TeamData.id);
			UnityEngine.Debug.Log(EnchantLevel);
			UnityEngine.Debug.Log(Value);
			return true;
		}
		return false;
	}
}
