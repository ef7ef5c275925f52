/*
 * A skill that can trigger, made of a type, a trigger chance, an increase value and a count. It is
 * built from table data, from explicit values or from a saved dictionary. getSaveData writes the
 * dictionary that the third constructor reads back, and CheckRate rolls the chance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : Nullable
{

	private SkillData m_data;

	private SkillType m_skillType = global::SkillType.None;
	public SkillType SkillType
	{
		get { return m_skillType; }
	}

	//확률
	public float Rate { get; protected set; }

	//추가확률 주는 값
	public float IncreaseRate { get; protected set; }

	//카운트
	public int Count { get; protected set; }

	public SkillData Data
	{
		get { return m_data; }
	}

	public Skill(SkillData data)
	{
		m_data = data;
		// With null data only m_data is set, so the type stays None and the numbers stay zero.
		if (data)
		{
			m_skillType = data.SkillType;
			Rate = data.SkillBaseTriggerRate;
			IncreaseRate = data.SkillBaseIncreaseValue;
			Count = data.SkillBaseSkillCount;
		}
	}

	public Skill(SkillType type, float rate, float increase = 0f, int count = 1)
	{
		m_skillType = type;
		Rate = rate;
		IncreaseRate = increase;
		Count = count;
	}

	/// <summary>
	/// Expects the keys SkillType, Rate, IncreaseRate and Count, with Count boxed as long, as after
	/// JSON deserialisation. A Rate or IncreaseRate that fails to parse becomes 0, and SkillID is
	/// optional.
	/// </summary>
	public Skill(Dictionary<string, object> dict)
	{
		m_skillType = Util.Parse<SkillType>((string)dict["SkillType"]);
		float value = 0;
		float.TryParse(dict["Rate"].ToString(), out value);
		Rate = value;
		value = 0;
		float.TryParse(dict["IncreaseRate"].ToString(), out value);
		IncreaseRate = value;
		Count = (int)(long)dict["Count"];

		if (dict.ContainsKey("SkillID"))
			m_data = SkillTable.GetData((int)(long)dict["SkillID"]);
	}

	public Dictionary<string, object> getSaveData()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict.Add("SkillType", SkillType.ToString());
		// The floats are stored as strings to match the TryParse calls in the dictionary
		// constructor.
		dict.Add("Rate", Rate.ToString());
		dict.Add("IncreaseRate", IncreaseRate.ToString());
		dict.Add("Count", Count);
		if (Data)
			dict.Add("SkillID", Data.id);
		
		return dict;
	}

	/// <summary>
	/// Random.value lies in 0 to 1, so a rate of 0.3 succeeds about 30% of the time, and about 15%
	/// in the time-attack scene, where the rate is halved.
	/// </summary>
	public bool CheckRate()
	{	
		if(MRUser.Scene == Scene.TimeAttackGame)
		{
		return Rate * 0.5f > UnityEngine.Random.value;
		}
		else
		{
		return Rate > UnityEngine.Random.value;	
		}
	}

}
