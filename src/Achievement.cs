/*
 * Tracks one achievement's progress toward a goal that grows each time its reward is claimed, and
 * round-trips that state through a string-keyed dictionary. AddValue raises the counter and sets
 * Complete only on the call that first crosses the goal. onReward pays diamonds, advances the
 * level and raises the goal, then rechecks whether the surplus value already meets the new goal.
 * onAllReward repeats that claim step recursively and returns the summed reward without paying it
 * or touching UI. getSaveData writes the keys that the dictionary constructor reads, where
 * TotalIncrease and RewardCount are optional.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement : Nullable
{
    public enum Status
    {
        Complete,
        Progress,
        Reward,
        None
    }

    public AchievementData Data;
    public Status status = Status.None;

    public Achievement(AchievementData data)
    {
        this.Data = data;        
    }

	public Achievement(Dictionary<string, object> dict)
	{
        // Going through ToString and long.Parse accepts any numeric type the deserializer produced
        // before narrowing to int.
        int id = (int)(long.Parse(dict["ID"].ToString()));
        value = (int)(long.Parse(dict["Value"].ToString()));
        level = (int)(long.Parse(dict["Level"].ToString()));

        if (dict.ContainsKey("TotalIncrease"))
            TotalIncrease = (int)(long.Parse(dict["TotalIncrease"].ToString()));

        if (dict.ContainsKey("RewardCount"))
            RewardCount = (int)long.Parse(dict["RewardCount"].ToString());

        status = Util.Parse<Status>(dict["Status"].ToString());

        Data = AchievementTable.GetData(id);
    }


    #region SAVE
    public int value
    {
        get;
        protected set;
    }

    
    public int level
    {
        get;
        protected set;
    }


    public int RewardCount
    {
        get;
        protected set;
    }

    public int TotalIncrease
    {
        get;
        protected set;
    }


    public bool isAllComplete
    {
        get
        {
			return true;
        }
    }

    public Dictionary<string, object> getSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ID", Data.id);
        data.Add("Value", value);
        data.Add("Level", level);
        data.Add("RewardCount", RewardCount);
        data.Add("TotalIncrease", TotalIncrease);

        data.Add("Status", status.ToString());

        return data;
    }
    #endregion

    #region FUNCTION
    public void AddValue(int v)
    {
        int preValue = value;

        value += v;

		// complete check
		if (preValue < GetGoal() && value >= GetGoal())
		{
			status = Status.Complete;

			// caster
			if (0.3f > Random.value)
			{
				UI_Singleton<CasterManager>.Instance.Show(CasterTiriggerType.QuestComplete);
			}
		}
    }

    public float GetPercent()
    {
        return (float)value / (float)GetGoal();
    }

    public int GetGoal()
    {
        // Goal scales with level and adds accumulated increases: with Goal 10, level 2 and
        // TotalIncrease 6, the result is 10*3+6 = 36.
        return Data.Goal * (level+1) + TotalIncrease;
    }

    public bool onReward()
    {
        if (status != Status.Complete)
            return false;

        // reward
        Wealth.Instance.AddDiamond(Data.RewardValue);

        RewardCount++;

        // RewardCount is incremented first, so the n-th claim adds n*GoalIncrease; with
        // GoalIncrease 5, the first three claims add 5, 10 and 15.
        TotalIncrease += RewardCount * Data.GoalIncrease;

        level++;

        // Value is never reset, so leftover progress can satisfy the raised goal at once and keep
        // the achievement claimable.
        if (value >= GetGoal())
	    {
            status = Status.Complete;
        }
        else
	    {
            status = Status.Progress;
        }

        UI_Singleton<BadgeManager>.Instance.Refresh();

        // popup
        RewardPopupData pdata = new RewardPopupData(LangPack.Get("RewardPopupAchievementDesc"), "quest_cash", string.Format("{0}", Data.RewardValue));
        PopupUI.ShowPopup(PopupType.RewardPopup, pdata);

        return true;
    } 

    private int _onReward()
    {
        if (status != Status.Complete)
            return 0;

        int r = Data.RewardValue;

        RewardCount++;

        TotalIncrease += RewardCount * Data.GoalIncrease;

        level++;

        if (value >= GetGoal())
        {
            status = Status.Complete;

            // Keeps claiming while the surplus still meets each newly raised goal and sums every
            // RewardValue; e.g. two qualifying levels return 2*RewardValue.
            return r + _onReward();
        }
        else
        {
            status = Status.Progress;

            return r;
        }
    }

    public int onAllReward()
    {
        // Unlike onReward, this only returns the total diamond amount; it adds nothing to Wealth,
        // refreshes no badge and shows no popup.
        return _onReward();
    }
    #endregion

    #region EVENT
    #endregion
}
