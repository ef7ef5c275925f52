/*
 * Owns the player's cars, saved as JSON in PlayerPrefs, and the slot logic for the normal garage
 * and the per-team rare garages. Cars enter through AddCar, which places them in a free slot or,
 * when asked, queues them in StorageManager. Placing a car records collection, quest and
 * achievement progress, and for rare cars it also unlocks the car's character. MergeCar uses up
 * two cars and creates the next tier, which may skip one tier or move into the rare garage, and
 * shows the matching popups. GetEmptySlot combines this car list with CarBoxManager's boxes and
 * MRUser's slot counts, so its answer depends on that data being loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarManager : DH_Singleton<CarManager>
{
    List<Car> m_cars = new List<Car>();

    public List<Car> Cars { get { return m_cars; } }

    public void LoadCarData()
    {
        m_cars.Clear();
        string json = PlayerPrefs.GetString(Config.SAVE_CAR_KEY, string.Empty);
        if (0 < json.Length)
        {
            List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
            foreach (Dictionary<string, object> data in list)
            {
                m_cars.Add(new Car(data));
            }
        }
        else
        {
            // A first run with no saved cars starts with car 1; save is true, so the car is queued
            // if no slot is free.
            AddCar(1, -1, true);
            SaveCarData();
        }
    }

    public void SaveCarData()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        for (int i = 0; i < m_cars.Count; ++i)
        {
            list.Add(m_cars[i].getSaveData(false));
        }
        string json = MiniJSON.Json.Serialize(list);
        PlayerPrefs.SetString(Config.SAVE_CAR_KEY, json);
    }

    /// <summary>
    /// Returns a new list; changing it does not change the stored cars.
    /// </summary>
    public List<Car> GetCars(GarageType type, int teamID)
    {
        List<Car> list = new List<Car>();
        for (int i = 0; i < m_cars.Count; ++i)
        {
            if (m_cars[i].Data.Type == type && m_cars[i].Data.TeamID == teamID)
            {
                list.Add(m_cars[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Among cars with the given id, returns the one with the largest UniqueKey and keeps the
    /// earlier one on ties; returns null when none match.
    /// </summary>
    public Car GetHighUniqueKeyOneCar(int id)
    {
        Car car = null;
        for (int i = 0; i < m_cars.Count; ++i)
        {
            if (m_cars[i].Data.id == id)
            {
                if (!car || m_cars[i].UniqueKey > car.UniqueKey)
                {
                    car = m_cars[i];
                }
            }
        }
        return car;
    }

    public int GetCarCount(GarageType type, int teamID)
    {
        int result = 0;
        for (int i = 0; i < m_cars.Count; ++i)
        {
            if (m_cars[i].Data.Type == type && m_cars[i].Data.TeamID == teamID)
            {
                ++result;
            }
        }
        return result;
    }

    /// <summary>
    /// Linear search; returns null when no car has the key.
    /// </summary>
    public Car GetCarWithKey(int key)
    {
        for (int i = 0; i < m_cars.Count; ++i)
        {
            if (key == m_cars[i].UniqueKey)
            {
                return m_cars[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the car data, picks a slot and builds the car; an unknown id returns null. A
    /// slotIndex of 0 or more is used without checking whether it is taken. With no free slot, the
    /// car is queued with slot -1 only when save is true, and null is returned either way.
    /// </summary>
    public Car AddCar(int id, int slotIndex = -1, bool save = false, int fixedStatGrade = -1)
    {
        CarData data = CarTable.GetData(id);
        if (data)
        {
            int emptySlot = -1;
            if (-1 < slotIndex)
            {
                emptySlot = slotIndex;
            }
            else
            {
                emptySlot = GetEmptySlot(data.Type, data.TeamID);
            }
            if (-1 < emptySlot)
            {
                Car car = new Car(data ,emptySlot, fixedStatGrade);
                AddCar(car);
                return car;
            }
            else
            {
                if (save)
                {
                    DH_Singleton<StorageManager>.Instance.EnqueueStorageData(new StorageData(StorageType.Car, new Car(data, -1, fixedStatGrade), null));
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends the car and saves, then updates records. For rare cars it adds a GainRareCar record
    /// and adds the car's character, refreshing the car only when that character is new. For every
    /// car it records the collection entry, then updates the rare or normal quest and achievement
    /// counters by garage type.
    /// </summary>
    public void AddCar(Car car)
    {
        if (car)
        {
            m_cars.Add(car);
            SaveCarData();

            if (car.Data.Type == GarageType.Rare)
            {
                DH_Singleton<RecordManager>.Instance.Add(RecordType.GainRareCar, 1);

                if (DH_Singleton<CharacterManager>.Instance.AddCharacter(car.Data.CharacterID))
                {
                    car.RefreshCharacter();
                }
            }
            DH_Singleton<RecordManager>.Instance.CollectCar(car.Data.id);
            if (car.Data.Type == GarageType.Rare)
            {
                DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.CarRareGain, 1, car.Data.id);
                DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.CarRareGain, 1, car.Data.id);
            }
            else
            {
                DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.CarGain, 1, car.Data.id);
                DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.CarGain, 1, car.Data.id);
            }
        }
    }

    /// <summary>
    /// Returns null and leaves both cars in place when the next tier's data is missing, when a
    /// double tier-up runs past the last tier, or when no rare slot is free. isTierUpBuff reports
    /// whether the buff skipped a tier.
    /// </summary>
    public Car MergeCar(Car baseCar, Car meterialCar, bool isAuto, out bool isTierUpBuff)
    {
        isTierUpBuff = false;
        if (baseCar && meterialCar)
        {
            int nextCarID = baseCar.Data.NextID;
            // A NextID of -1 marks a car with no next normal tier; its merge result comes from the
            // config table instead.
            if (baseCar.Data.NextID == -1)
            {
                nextCarID = ConfigTable.GetMergeRareCarID();
            }
            CarData newCarData = CarTable.GetData(nextCarID);
            if (newCarData)
            {
                // Example: with the buff at 0.25 and the base id within the limit, about one merge
                // in four jumps two tiers and yields the car whose id is the NextID of the normal
                // result.
                if (baseCar.Data.id <= Config.BUFF_MAX_MERGE_CAR_TIER_UP_ID)
                {
                    Buff buff = DH_Singleton<BuffManager>.Instance.GetBuff(SkillType.DoubleEvolutionFusion);
                    if (buff && UnityEngine.Random.value < buff.Value)
                    {
                        newCarData = CarTable.GetData(newCarData.NextID);
                        isTierUpBuff = true;
                        if (newCarData == null)
                        {
                            return null;
                        }
                    }
                }

                int slotIndex = baseCar.SlotIndex;
                bool isRareGarageSort = false;
                // A car moving into the rare garage needs a slot in its team's rare garage, and
                // isViewLackAlert shows a warning when that team is full. Otherwise the new car
                // reuses the base car's slot.
                if (baseCar.Data.Type != newCarData.Type && newCarData.Type == GarageType.Rare)
                {
                    slotIndex = GetEmptySlot(GarageType.Rare, newCarData.TeamID, true, true);
                    if (slotIndex == -1)
                    {
                        return null;
                    }
                    isRareGarageSort = true;
                }
                int fixedStatGrade = -1;
                // The result's stat grade is fixed from the two input grades only when both inputs
                // have random stats; otherwise -1 is passed.
                if (meterialCar.Data.CarStatsType == CarStatsType.Random && baseCar.Data.CarStatsType == CarStatsType.Random)
                {
                    fixedStatGrade = ConfigTable.GetMergeRareRandomStatGrade(meterialCar.StatGrade, baseCar.StatGrade);
                }

                // Both inputs are removed, each removal saving, before the new car is added, so
                // the saved list never holds the inputs and the result together.
                RemoveCar(meterialCar);
                RemoveCar(baseCar);
                Car newCar = new Car(newCarData, slotIndex, fixedStatGrade);
                MRUser.Instance.AddExp(newCar.Data.MergeExp);
                if (!isAuto)
                {
                    if (newCar.Data.Type == GarageType.Normal)
                    {
                        // This check must run before AddCar below, which records the collection;
                        // after it the car would always count as collected and no first-time popup
                        // would show.
                        if (!DH_Singleton<RecordManager>.Instance.isCollectCar(newCar.Data.id))
                        {
                            if (Config.IsFirebaseEnabled && 1 < newCar.Data.id)
                            {
                                Firebase.Analytics.FirebaseAnalytics.LogEvent(String.Format("level_car_{0}", newCar.Data.id), "percent", 1.0);
                            }
                            if (1 < newCar.Data.id && DH_Singleton<AnalyticsManager>.Instance.isValid(String.Format("level_car_{0}", newCar.Data.id)))
                            {
                                DH_Singleton<AnalyticsManager>.Instance.Set(AnalyticsDateType.One, String.Format("level_car_{0}", newCar.Data.id));
                            }

                            MergeAnimationPopupData popupData = new MergeAnimationPopupData(newCar);
                            PopupUI ui = PopupUI.ShowPopup(PopupType.MergeAnimationPopup, popupData);
                            // Merging into car 10 also chains the package popup for shop item 12
                            // when the merge popup closes, if the shop still allows that item.
                            if (newCar.Data.id == 10)
                            {
                                ui.onDestoryCallback = () =>
                                {
                                    ShopData shopData = ShopTable.GetData(12);
                                    if (shopData && DH_Singleton<ShopStorageManager>.Instance.Valid(shopData))
                                    {
                                        PackagePopupData popupData2 = new PackagePopupData(shopData);
                                        PopupUI.ShowPopup(PopupType.PackagePopup, popupData2);
                                    }
                                };
                            }
                        }
                    }
                    else
                    {
                        // Taken before AddCar, which may unlock this car's character, so isFirst
                        // tells the info popup whether the team had no owned character before this
                        // merge.
                        bool isFirst = !DH_Singleton<CharacterManager>.Instance.IsTeamCharacers(TeamTable.GetData(newCar.Data.TeamID));

                        RareMergeAnimationPopupData popupData = new RareMergeAnimationPopupData(newCar);
                        PopupUI ui = PopupUI.ShowPopup(PopupType.RareMergeAnimationPopup, popupData);
                        if (ui)
                        {
                            ui.onDestoryCallback = () =>
                            {
                                CarInfoPopupData popupData2 = new CarInfoPopupData(newCar, isFirst);
                                PopupUI.ShowPopup(PopupType.CarInfoPopup, popupData2);
                            };
                        }
                    }
                }
                AddCar(newCar);
                if (isRareGarageSort)
                {
                    // Switches the garage view to the team whose rare garage received the car.
                    GarageUI.Instance.SelectMenu(newCarData.TeamID);
                }
                return newCar;
            }
        }
        return null;
    }

    /// <summary>
    /// Saves even when the car was not in the list.
    /// </summary>
    public void RemoveCar(Car car)
    {
        m_cars.Remove(car);
        SaveCarData();
    }

    /// <summary>
    /// Removes no cars; sets each car's status back to Wait and redraws the garage view.
    /// </summary>
    public void ClearCars()
    {
        for (int i = 0; i < m_cars.Count; ++i)
        {
            m_cars[i].SetStatus(CarStatus.Wait);
        }
        GarageUI.Instance.Refresh();
    }

    /// <summary>
    /// Returns the lowest free slot index in the given garage, or -1. For Normal, slots are taken
    /// by cars of the given team and by boxes in the normal garage. For Rare, a team already at its
    /// slot count returns -1 at once. isUse allows a 10% chance of the garage-full caster when
    /// exactly one slot is left.
    /// </summary>
    public int GetEmptySlot(GarageType type, int teamID, bool isUse = true, bool isViewLackAlert = false)
    {
        bool[] slot = null;
        if (type == GarageType.Normal)
        {
            slot = new bool[DH_Singleton<MRUser>.Instance.GarageNormalSlotCount];
            List<CarBox> boxs = DH_Singleton<CarBoxManager>.Instance.CarBoxs;
            for (int i = 0; i < boxs.Count; ++i)
            {
                if (boxs[i].GarageType == type)
                {
                    // A box whose index is at or past the current slot count is not marked.
                    if (slot.Length > boxs[i].SlotIndex)
                    {
                        slot[boxs[i].SlotIndex] = true;
                    }
                }
            }
        }
        else if (type == GarageType.Rare)
        {
            // Counts rare cars per team, but only the count for teamID is compared with its slot
            // count below; a team with no rare cars skips that check.
            Dictionary<int, int> teamCounts = new Dictionary<int, int>();
            for (int i = 0; i < Cars.Count; ++i)
            {
                if (Cars[i].Data.Type == GarageType.Rare)
                {
                    if (teamCounts.ContainsKey(Cars[i].Data.TeamID))
                    {
                        teamCounts[Cars[i].Data.TeamID] += 1;
                    }
                    else
                    {
                        teamCounts.Add(Cars[i].Data.TeamID, 1);
                    }
                }
            }
            for (int j = 0; j < TeamTable.Datas.Count; ++j)
            {
                int count = DH_Singleton<MRUser>.Instance.GetGarageSlotCount(GarageType.Rare, TeamTable.Datas[j].id);
                if (TeamTable.Datas[j].id == teamID && teamCounts.ContainsKey(TeamTable.Datas[j].id))
                {
                    if (count <= teamCounts[TeamTable.Datas[j].id])
                    {
                        if (isViewLackAlert)
                        {
                            TeamData data = TeamTable.GetData(TeamTable.Datas[j].id);
                            if (data)
                            {
                                AlertManager.Instance.Show(AlertType.Warning, string.Format(LangPack.Get("AlertWarningRareGarageSlotTeam"), data.name));
                            }
                        }
                        return -1;
                    }
                }
            }
            slot = new bool[DH_Singleton<MRUser>.Instance.GetGarageSlotCount(type, teamID)];
        }

        for (int i = 0; i < Cars.Count; ++i)
        {
            if (Cars[i].Data.Type == type && Cars[i].Data.TeamID == teamID)
            {
                // Each matching car marks its slot taken, using its index directly in an array
                // sized by the current slot count.
                slot[Cars[i].SlotIndex] = true;
            }
        }

        int findSlot = -1;
        int emptyCount = 0;
        for (int i = 0; i < slot.Length; ++i)
        {
            if (!slot[i])
            {
                if (findSlot == -1)
                {
                    findSlot = i;
                }
                ++emptyCount;
            }
        }

        // Example: with eight slots and slots 0 to 6 taken, findSlot is 7 and emptyCount is 1, so
        // with isUse the caster may show before 7 is returned.
        if (-1 < findSlot && emptyCount == 1 && isUse && 0.1f > UnityEngine.Random.value)
        {
            CasterManager.Instance.Show(CasterTiriggerType.CarageFull);
        }
        return findSlot;
    }

    /// <summary>
    /// Returns the lowest id below 10 held by at least two unlocked normal cars, or -1. Example:
    /// unlocked ids 3, 5, 5, 7, 7 give 5.
    /// </summary>
    public int GetValidFusionCarID()
    {
        Dictionary<int, int> counts = new Dictionary<int, int>();
        for (int i = 0; i < m_cars.Count; ++i)
        {
            if (m_cars[i].Data.id < 10 && m_cars[i].Data.Type == GarageType.Normal && m_cars[i].Status != CarStatus.Lock)
            {
                if (counts.ContainsKey(m_cars[i].Data.id))
                {
                    ++counts[m_cars[i].Data.id];
                }
                else
                {
                    counts.Add(m_cars[i].Data.id, 1);
                }
            }
        }
        int findCarID = -1;
        foreach (var item in counts)
        {
            if (2 <= item.Value)
            {
                if (findCarID == -1 || findCarID > item.Key)
                {
                    findCarID = item.Key;
                }
            }
        }
        return findCarID;
    }
}
