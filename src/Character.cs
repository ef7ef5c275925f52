/*
 * Models a character whose speed, cornering, gear and gold grow with its enchant level. Each stat
 * is the base value plus the enchant row's cumulative increase times a per-character rate.
 * calculates refreshes all four after every constructor, after SetEnchantLevel and after
 * OnEnchant. The Next* properties preview the same formula against the next row, and the price
 * properties read that row, with -1 meaning no preview or price. CurrentEnchantData caches the
 * current row until the level changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : Nullable
{
    #region MEMBER VARAIBLES

    #endregion

    #region SYSTEM
    private CharacterData m_data;

    private EnchantData m_currentEnchantData;

    public Character(CharacterData data, int enchantLevel = 0)
    {
        m_data = data;
        EnchantLevel = enchantLevel;

        // value
        calculates();
    }

    public Character(Dictionary<string, object> dict)
    {
        // Data is looked up before the level is read, so calculates has both when it runs.
        int id = (int)(long.Parse(dict["ID"].ToString()));

        m_data = CharacterTable.GetData(id);

        EnchantLevel = (int)(long.Parse(dict["EnchantLevel"].ToString()));

        // value
        calculates();
    }

    public CharacterData Data
    {
        get
        {
            return m_data;
        }
    }

    public Dictionary<string, object> getSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ID", Data.id);
        data.Add("EnchantLevel", EnchantLevel);

        return data;
    }

    

    public EnchantData CurrentEnchantData
    {
        get
        {
            // Reloads the row only when none is cached or its id differs from EnchantLevel.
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
    #endregion

    #region SAVE
    public int EnchantLevel
    {
        get;
        protected set;
    }

    /// <summary>
    /// The cap comes from ConfigTable, so it is the same for every character.
    /// </summary>
    public bool IsMax
    {
        get
        {
            return ConfigTable.MaxCharacterEnchant <= EnchantLevel;
        }
    }

    /// <summary>
    /// Sets the level directly and recomputes stats; unlike OnEnchant, it reports no quest or
    /// achievement progress.
    /// </summary>
    public void SetEnchantLevel(int level)
	{
		EnchantLevel = level;
		calculates();
	}

    #endregion

    #region FUNCTION
    private void calculates()
    {
        calculateSpeed();
        calculateCornering();
        calculateGear();
        calculateGold();
    }

    private void calculateSpeed()
    {
        // With BaseSpeed 10, a row total of 3 and IncreaseSpeedRate 2, Speed is 16; with no row
        // only the base counts, and without data it is 0.
        Speed = !Data ? 0 : Data.BaseSpeed + (CurrentEnchantData ? (CurrentEnchantData.TotalCharacterIncreaseSpeed * Data.IncreaseSpeedRate) : 0);
    }

    private void calculateCornering()
    {
        Cornering = !Data ? 0 : Data.BaseCornering + (CurrentEnchantData ? (CurrentEnchantData.TotalCharacterIncreaseCornering * Data.IncreaseCorneringRate) : 0);
    }

    private void calculateGear()
    {
        Gear = !Data ? 0 : Data.BaseGear + (CurrentEnchantData ? (CurrentEnchantData.TotalCharacterIncreaseGear * Data.IncreaseGearRate) : 0);
    }

    private void calculateGold()
    {
        Gold = !Data ? 0 : Data.BaseGold + (CurrentEnchantData ? (CurrentEnchantData.TotalCharacterIncreaseGold * Data.IncreaseGoldRate) : 0);
    }

    public float Speed
    {
        get;
        protected set;
    }

    public float Cornering
    {
        get;
        protected set;
    }

    public float Gear
    {
        get;
        protected set;
    }

    public float Gold
    {
        get;
        protected set;
    }

    public float NextSpeed
    {
        get
        {
            // -1 means no preview: at the cap, without data or without a next row.
            return IsMax || !Data || !NextEnchantData ? -1 : Data.BaseSpeed + (NextEnchantData.TotalCharacterIncreaseSpeed * Data.IncreaseSpeedRate);
        }
    }

    public float NextCornering
    {
        get
        {
            return IsMax || !Data || !NextEnchantData ? -1 : Data.BaseCornering + (NextEnchantData.TotalCharacterIncreaseCornering * Data.IncreaseCorneringRate);
        }
    }

    public float NextGear
    {
        get
        {
            return IsMax || !Data || !NextEnchantData ? -1 : Data.BaseGear + (NextEnchantData.TotalCharacterIncreaseGear * Data.IncreaseGearRate);
        }
    }

    public float NextGold
    {
        get
        {
            return IsMax || !Data || !NextEnchantData ? -1 : Data.BaseGold + (NextEnchantData.TotalCharacterIncreaseGold * Data.IncreaseGoldRate);
        }
    }

    public long EnchantGoldPrice
    {
        get
        {
            // Returns -1 only when there is no next row; IsMax is not consulted.
            return NextEnchantData ? NextEnchantData.CharacterEnchantGoldPrice : -1;
        }
    }

    public long EnchantTeamBadgePrice
    {
        get
        {
            return NextEnchantData ? NextEnchantData.CharacterEnchantTeamBadgePrice : -1;
        }
    }

    public void OnEnchant()
    {
        // The level-up depends only on a next row existing; no price is deducted here.
        if (NextEnchantData)
        {
            EnchantLevel++;

            calculates();

            DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.UpgradeCharacter, 1, Data.id);
            DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.UpgradeCharacter, 1, Data.id);
        }
    }
    #endregion

    #region EVENT
    #endregion
}
