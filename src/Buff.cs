/*
 * Holds one buff's table data and enchant level and derives its effective Value from the enchant
 * table. Both constructors end in calculateValue, and OnEnchant recomputes it after raising the
 * level, so Value follows the current level. CurrentEnchantData caches the table row and reloads
 * it whenever its id no longer matches the level. OnEnchant also saves all buffs, reports quest
 * and achievement progress and notifies the UI, and GetEnchantPrice chooses between a linear price
 * and a table-driven one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Buff : Nullable
{
    private BuffData m_data;

    private EnchantData m_currentEnchantData;


    public Buff(BuffData data, int enchantLevel = 0)
    {
        m_data = data;
        EnchantLevel = enchantLevel;

        // value
        calculateValue();        
    }

    public Buff(Dictionary<string, object> dict)
    {
        // Without an ID key m_data stays null, and calculateValue then sets Value to 0.
        if (dict.ContainsKey("ID"))
        {
            int id = int.Parse(dict["ID"].ToString());
            m_data = BuffTable.GetData(id);
        }

        EnchantLevel = (int)(long.Parse(dict["EnchantLevel"].ToString()));

        float v = 0;
        float.TryParse(dict["Rate"].ToString(), out v);

        // value
        calculateValue();
    }


    public BuffData Data
    {
        get
        {
            return m_data;
        }
    }

    
    public int EnchantLevel
    {
        get;
        protected set;
    }

    public float Value
    {
        get;
        protected set;
    }


    public bool isMax
	{
		get
		{
            // Without data, isMax reports false.
            if (Data && Data.MaxEnchant <= EnchantLevel)
                return true;

            return false;
		}
	}


    private void calculateValue()
    {
        // The increase is the enchant row's cumulative total for the buff's category scaled by
        // EnchantIncrementLevel; Battery buffs use the battery total and every other type uses the
        // other-buff total, and MRUtil.Operator combines it with BaseValue.
        if (Data)
        {
            if (Data.SkillType == SkillType.Battery)
                Value = MRUtil.Operator(Data.Operator, Data.BaseValue, CurrentEnchantData ? (CurrentEnchantData.TotalBatteryBuffEnchantIncrease * Data.EnchantIncrementLevel) : 0);
            else
                Value = MRUtil.Operator(Data.Operator, Data.BaseValue, CurrentEnchantData ? (CurrentEnchantData.TotalOtherBuffEnchantIncrease * Data.EnchantIncrementLevel) : 0);
        }
        else
            Value = 0;
    }

    public Dictionary<string, object> getSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        if (Data)
            data.Add("ID", Data.id);

        data.Add("EnchantLevel", EnchantLevel);

        data.Add("Rate", Value.ToString());

        return data;
    }

    public EnchantData CurrentEnchantData
    {
        get
        {
            // Reloads the row only when no row is cached or the cached id differs from the level,
            // so repeated reads at one level hit the table once.
            if (!m_currentEnchantData || m_currentEnchantData.id != EnchantLevel)
                m_currentEnchantData = EnchantTable.GetData(EnchantLevel);

            return m_currentEnchantData;
        }
    }


    public EnchantData NextEnchantData
    {
        get
        {
            return EnchantTable.GetData(EnchantLevel + 1);
        }
    }

    public int GetEnchantPrice()
    {
        if (Data && EnchantLevel < Data.MaxEnchant)
        {
            // A non-negative IncrementEnchantPrice selects linear pricing: base 100, increment 20
            // and level 3 give 160.
            if (Data.IncrementEnchantPrice > -1)
                return Mathf.FloorToInt(Data.BaseEnchantPrice + (EnchantLevel * Data.IncrementEnchantPrice));
            else
            {
                // Otherwise the price comes from the next level's row, either a flat diamond price
                // or BaseEnchantPrice times a multiplier; -1 is returned at max level, without
                // data or without a next row.
                if (NextEnchantData)
                {
                    if (Data.enchantData == BuffData.EnchantData.PartsBuffEnchantDiaPrice)
                        return Mathf.FloorToInt(NextEnchantData.PartsBuffEnchantDiaPrice);
                    else
                        return Mathf.FloorToInt(Data.BaseEnchantPrice * NextEnchantData.OtherBuffEnchantPrice);
                }
            }
        }

        return -1;
    }

    public bool OnEnchant()
    {
        // A level-up needs a next row in the enchant table as well as a level below MaxEnchant.
        if (Data && NextEnchantData && EnchantLevel < Data.MaxEnchant)
        {
            EnchantLevel++;

            // Recomputes before saving so the stored Rate reflects the new level.
            calculateValue();

            DH_Singleton<BuffManager>.Instance.SaveBuffDatas();

            DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.UpgradeOther, 1, Data.id);
            DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.UpgradeOther, 1, Data.id);

			if(Data.SkillType == SkillType.AutoFusion)
			{
				UIRoot.Broadcast ("OnChangeAutoMergeBuff");
			}

            UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();

            return true;
        }

        return false;
    }
}
