/*
 * Holds one achievement row read from JSON: its type, target ID, goal, goal increase and reward
 * value. The constructor calls Init, and both Init and Update pass the row to the base entity
 * first and then copy these five fields through setDatas.
 */
using UnityEngine;

public class AchievementData : RHEntity
{

	public AchievementData(JSONObject data = null)
		: base(null)
	{
		Init(data);
	}

	public AchievementType Type { get; protected set; }
	public int TargetID { get; protected set; }
	public int Goal { get; protected set; }
	public int GoalIncrease { get; protected set; }
	public int RewardValue { get; protected set; }



	public override void Init(JSONObject data)
	{
		base.Init (data);
		setDatas (data);
	}

	public override void Update(JSONObject data)
	{	
		base.Update (data);
		setDatas (data);
	}

	void setDatas(JSONObject data)
	{
		Type = Util.Parse<AchievementType>(data.GetString("Type"));
		TargetID = data.GetInt("TargetID");
		Goal = data.GetInt("Goal");
		GoalIncrease = data.GetInt("GoalIncrease");
		RewardValue = data.GetInt("RewardValue");
	}
}
