/*
 * Holds one track's upgrade state: slot counts split into free and paid, and gold and team badge
 * enchant levels with the gain values reached so far. A new track starts from its TrackData base
 * values. A saved one is rebuilt from a dictionary using the keys getSaveData writes. Slot
 * purchases are capped per kind by Config limits. Each enchant reads the next level's EnchantData
 * row, raises level and value together, saves through TrackManager and reports quest and
 * achievement progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class Track : Nullable
{
	private TrackData m_data;

	public Track(TrackData data)
	{
		m_data = data;
		if( data )
		{
			FreeTrackSlotCount = data.BaseSlotCount;
			GoldValue = data.BaseGainGold;
			TeamBadgeValue = data.BaseGainTeamBadge;
		}
		// Both enchant levels start at 0 as int defaults; with null data every count stays 0.
		PayTrackSlotCount = 0;
	}

	public Track(Dictionary<string, object> dict)
	{
		// Each value is unboxed as long and then narrowed to int, so a missing key or a value of
		// another boxed type throws.
		int id = (int)(long) dict["ID"];
		// Only the table row is looked up again; every count and value comes from the save.
		m_data = TrackTable.GetData(id);
		FreeTrackSlotCount = (int)(long) dict["FreeTrackSlotCount"];
		PayTrackSlotCount = (int)(long) dict["PayTrackSlotCount"];
		GoldLevel = (int)(long) dict["GoldLevel"];
		GoldValue = (int)(long) dict["GoldValue"];
		TeamBadgeLevel = (int)(long) dict["TeamBadgeLevel"];
		TeamBadgeValue = (int)(long) dict["TeamBadgeValue"];
	}

	public int TotalTrackSlotCount
	{
		get
		{
			return FreeTrackSlotCount + PayTrackSlotCount;
		}
	}

	public int FreeTrackSlotCount
	{
		get; protected set;
	}

	public int PayTrackSlotCount
	{
		get; protected set;
	}

	public int GoldLevel
	{
		get; protected set;
	}

	public int GoldValue
	{
		get; protected set;
	}

	public int TeamBadgeLevel
	{
		get; protected set;
	}

	public int TeamBadgeValue
	{
		get; protected set;
	}

	public bool IsMaxEnchantGold
	{
		get
		{
			return ConfigTable.MaxTrackGoldEnchant <= GoldLevel;
		}
	}

	public bool IsMaxEnchantTeamBadge
	{
		get
		{
			return ConfigTable.MaxTrackTeamBadgeEnchant <= TeamBadgeLevel;
		}
	}

	public TrackData Data
	{
		get
		{
			return m_data;
		}
	}

	public Dictionary<string, object> getSaveData()
	{
		var dict = new Dictionary<string, object>();

		// With null Data no ID key is written, and the dictionary constructor reads that key.
		if( Data )
		{
			dict.Add("ID", Data.id);
		}
		dict.Add("FreeTrackSlotCount", FreeTrackSlotCount);
		dict.Add("PayTrackSlotCount", PayTrackSlotCount);
		dict.Add("GoldLevel", GoldLevel);
		dict.Add("GoldValue", GoldValue);
		dict.Add("TeamBadgeLevel", TeamBadgeLevel);
		dict.Add("TeamBadgeValue", TeamBadgeValue);

		return dict;
	}

	/// <summary>
	/// Checks the same limits as AddTrackSlot without changing anything.
	/// </summary>
	public bool ValidBuyTrackSlot(bool isFree)
	{
		if( isFree )
		{
			return FreeTrackSlotCount < Config.MAX_TRACK_FREE_SLOT;
		}
		return PayTrackSlotCount < Config.MAX_TRACK_PAY_SLOT;
	}

	public bool AddTrackSlot(bool isFree)
	{
		if( isFree )
		{
			if( FreeTrackSlotCount < Config.MAX_TRACK_FREE_SLOT )
			{
				FreeTrackSlotCount++;
			}
			else
			{
				return false;
			}
		}
		else
		{
			if( PayTrackSlotCount < Config.MAX_TRACK_PAY_SLOT )
			{
				PayTrackSlotCount++;

				// Only paid slots count toward the slot-upgrade quest and achievement.
				DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.TrackUpgradeSlot, 1, Data.id);
				DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.TrackUpgradeSlot, 1, Data.id);
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	public int GetEnchantGoldPrice()
	{
		if( Data )
		{
			// Price grows linearly: with base 100 and increment 50, level 2 costs 100 + 50 × 2 =
			// 200; -1 without data.
			return Data.EnchantGoldBasePrice + Data.EnchantGoldIncrementPrice * GoldLevel;
		}
		return -1;
	}

	/// <summary>
	/// Previews what EnchantGold would give: current value plus the floored product of the next
	/// row's TrackIncreaseGold and the track's EnchantGoldLevel, e.g. 10 + floor(1.5 × 3) = 14; -1
	/// at max level or with no row.
	/// </summary>
	public float GetNextEnchantGoldValue()
	{
		if( false == IsMaxEnchantGold )
		{
			EnchantData data = EnchantTable.GetData(GoldLevel + 1);
			if( data )
			{
				return GoldValue + Mathf.FloorToInt(data.TrackIncreaseGold * Data.EnchantGoldLevel);
			}
		}

		return -1;
	}

	public float GetNextEnchantTeamBadgeValue()
	{
		if( false == IsMaxEnchantTeamBadge )
		{
			EnchantData data = EnchantTable.GetData(TeamBadgeLevel + 1);
			if( data )
			{
				return TeamBadgeValue + Mathf.FloorToInt(data.TrackIncreaseTeamBadge * Data.EnchantTeamBadgeLevel);
			}
		}

		return -1;
	}

	public bool EnchantGold()
	{
		// Goes ahead whenever EnchantTable has a row for the next level; otherwise it returns
		// false and changes nothing.
		EnchantData data = EnchantTable.GetData(GoldLevel + 1);
		if( data )
		{
			GoldLevel++;
			// Uses the same formula as GetNextEnchantGoldValue, so the preview matches the result.
			GoldValue += Mathf.FloorToInt(data.TrackIncreaseGold * Data.EnchantGoldLevel);

			DH_Singleton<TrackManager>.Instance.SaveTrackData();

			DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.TrackUpgradeGold, 1, Data.id);
			DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.TrackUpgradeGold, 1, Data.id);

			return true;
		}

		return false;
	}

	public int GetEnchantTeamBadgePrice()
	{
		if( Data )
		{
			// Same linear pricing as gold, using the badge base and increment prices.
			return Data.EnchantBadgeBasePrice + Data.EnchantBadgeIncrementPrice * TeamBadgeLevel;
		}
		return -1;
	}

	/// <summary>
	/// Mirrors EnchantGold for the team badge level and value.
	/// </summary>
	public bool EnchantTeamBadge()
	{
		EnchantData data = EnchantTable.GetData(TeamBadgeLevel + 1);
		if( data )
		{
			TeamBadgeLevel++;
			TeamBadgeValue += Mathf.FloorToInt(data.TrackIncreaseTeamBadge * Data.EnchantTeamBadgeLevel);

			DH_Singleton<TrackManager>.Instance.SaveTrackData();

			DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.TrackUpgradeTeamBadge, 1, Data.id);
			DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.TrackUpgradeTeamBadge, 1, Data.id);

			return true;
		}

		return false;
	}
}
