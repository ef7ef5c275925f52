/*
 * Keeps the unopened car boxes that sit in the normal garage and the time of the last timed drop,
 * and saves both in PlayerPrefs. LoadDatas restores both values. AddCarBox puts a box in a slot,
 * or queues it with StorageManager when no slot is free. CheckDropCarbox first empties that queue
 * and then, once it is empty, drops a new box after the configured interval. OpenCarBox turns a
 * box into a car in the same slot through CarManager, and CarManager.GetEmptySlot reads this list
 * to mark slots that hold boxes as taken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarBoxManager : DH_Singleton<CarBoxManager>
{
    List<CarBox> m_carBoxs = new List<CarBox>();
    /// <summary>
    /// Start of the drop interval; DateTime.MinValue makes the interval count as already elapsed.
    /// </summary>
    DateTime m_dropCarBoxTime = DateTime.MinValue;

    public void LoadDatas()
    {
        LoadCarBoxData();
        LoadDropCarBoxTime();
    }

    public List<CarBox> CarBoxs { get { return m_carBoxs; } }
    public void LoadCarBoxData()
    {
        m_carBoxs.Clear();
        // A missing key gives an empty string, so a first run leaves the list empty.
        string json = PlayerPrefs.GetString(Config.SAVE_CAR_BOX_KEY, string.Empty);
        if (0 < json.Length)
        {
            List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
            foreach (Dictionary<string, object> data in list)
            {
                m_carBoxs.Add(new CarBox(data));
            }
        }
    }

    public void SaveCarBoxData()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        for (int i = 0; i < m_carBoxs.Count; ++i)
        {
            list.Add(m_carBoxs[i].getSaveData());
        }
        string json = MiniJSON.Json.Serialize(list);
        PlayerPrefs.SetString(Config.SAVE_CAR_BOX_KEY, json);
    }

    public DateTime DropCarBoxTime { get { return m_dropCarBoxTime; } }
    public void LoadDropCarBoxTime()
    {
        if (PlayerPrefs.HasKey(Config.SAVE_DROP_CAR_BOX_TIME_KEY))
        {
            // TryParse sets the field to DateTime.MinValue when the stored text does not parse, so
            // the next CheckDropCarbox treats the interval as already passed.
            DateTime.TryParse(PlayerPrefs.GetString(Config.SAVE_DROP_CAR_BOX_TIME_KEY), out m_dropCarBoxTime);
        }
        else
        {
            // With no saved value the interval starts now, so a new player waits a full interval
            // before the first timed drop; nothing is written until SaveDropCarBoxTime runs.
            m_dropCarBoxTime = DateTime.Now;
        }
    }
    public void SaveDropCarBoxTime()
    {
        // Written with the default ToString format and read back by TryParse, and both use the
        // current culture.
        PlayerPrefs.SetString(Config.SAVE_DROP_CAR_BOX_TIME_KEY, m_dropCarBoxTime.ToString());
    }

    /// <summary>
    /// A slotIndex of 0 or more is used as given, so the caller must pass a free slot; -1 asks
    /// CarManager for the first free slot of team 0. Returns true when the box is placed. On false
    /// the box is queued in storage, unless its data is missing or of BoxType.None.
    /// </summary>
    public bool AddCarBox(CarBoxData carBoxData, GarageType garageType, int slotIndex = -1)
    {
        int emptySlot = -1;
        if (-1 < slotIndex)
        {
            emptySlot = slotIndex;
        }
        else
        {
            emptySlot = DH_Singleton<CarManager>.Instance.GetEmptySlot(garageType, 0);
        }
        
        // The box is built before the slot check so the same object can be queued with a slot of
        // -1 when no slot is free.
        CarBox newCarBox = new CarBox(carBoxData, garageType, emptySlot);
        if (0 <= emptySlot)
        {
            CarSlot slot = GarageUI.Instance.GetCarSlot(garageType, 0, emptySlot);
            if (slot)
            {
                m_carBoxs.Add(newCarBox);
                SaveCarBoxData();
                slot.SetCarBox(newCarBox, true);
                // Placing a box here restarts the drop interval in memory only; CheckDropCarbox is
                // what persists it.
                m_dropCarBoxTime = DateTime.Now;
                Debug.Log(string.Format("Drop Time Time: {0}", m_dropCarBoxTime));
                return true;
            }
        }
        if (carBoxData && carBoxData.BoxType != BoxType.None)
        {
            DH_Singleton<StorageManager>.Instance.EnqueueStorageData(new StorageData(StorageType.CarBox, null, newCarBox));
        }
        return false;
    }

    /// <summary>
    /// Handles the head of the storage queue first. A queued box or car goes into a free slot of
    /// its garage, leaves the queue, and then the method calls itself to try the next entry. It
    /// stops at the first entry it can't place, so later entries wait behind it. The timed drop
    /// runs only when the queue is empty.
    /// </summary>
    public void CheckDropCarbox()
    {
        StorageData data = DH_Singleton<StorageManager>.Instance.PeekStorageData();
        if (data)
        {
            if (data.Type == StorageType.CarBox)
            {
                int emptySlot = DH_Singleton<CarManager>.Instance.GetEmptySlot(GarageType.Normal, 0);
                if (-1 < emptySlot)
                {
                    CarSlot slot = GarageUI.Instance.GetCarSlot(GarageType.Normal, 0, emptySlot);
                    if (slot)
                    {
                        data.carBox.SlotIndex = emptySlot;
                        m_carBoxs.Add(data.carBox);
                        SaveCarBoxData();
                        slot.SetCarBox(data.carBox, true);
                        DH_Singleton<StorageManager>.Instance.RemoveStorageData(data);
                        CheckDropCarbox();
                        return;
                    }
                }
            }
            else if (data.Type == StorageType.Car)
            {
                Car car = data.car;
                if (car)
                {
                    int emptySlot = DH_Singleton<CarManager>.Instance.GetEmptySlot(car.Data.Type, car.Data.TeamID);
                    if (-1 < emptySlot)
                    {
                        CarSlot slot = GarageUI.Instance.GetCarSlot(car.Data.Type, car.Data.TeamID, emptySlot);
                        if (slot)
                        {
                            slot.SetCar(car);
                            slot.AnimationAppearCarEffect();
                
                            DH_Singleton<CarManager>.Instance.AddCar(car);
                            DH_Singleton<StorageManager>.Instance.RemoveStorageData(data);
                
                            CheckDropCarbox();
                            return;
                        }
                    }
                }
            }
        }
        
        if (DH_Singleton<StorageManager>.Instance.GetStorageCount() <= 0)
        {
            // Example: with an interval of 60 seconds and the last drop 75 seconds ago, 75 >= 60,
            // so a box may drop.
            if (Config.DROP_CAR_BOX_NORMAL_TIME_SEC <= (DateTime.Now - m_dropCarBoxTime).TotalSeconds)
            {
                // isUse is false, so this probe never triggers the garage-full caster; AddCarBox
                // then asks again and may trigger it.
                if (-1 < DH_Singleton<CarManager>.Instance.GetEmptySlot(GarageType.Normal, 0, false))
                {
                    // Box 1 is the default. With a RareBoxRateUp buff of value 0.3, Random.value
                    // falls below it about 30% of the time and box 2 drops instead.
                    int boxID = 1;
                    Buff rareBoxRateUpBuff = DH_Singleton<BuffManager>.Instance.GetBuff(SkillType.RareBoxRateUp);
                    if (rareBoxRateUpBuff && UnityEngine.Random.value < rareBoxRateUpBuff.Value)
                    {
                        boxID = 2;
                    }
                    if (AddCarBox(CarBoxTable.GetData(boxID), GarageType.Normal))
                    {
                        m_dropCarBoxTime = DateTime.Now;
                        SaveDropCarBoxTime();
                        // The drop time was just reset to now, so the recursive call drops nothing
                        // more unless the configured interval is zero or less.
                        CheckDropCarbox();
                    }
                }
            }
        }
    }

    public Car OpenCarBox(CarBox box)
    {
        // The box leaves the list and the save even when it has no data; in that case null is
        // returned and no car is added.
        m_carBoxs.Remove(box);
        SaveCarBoxData();
        if (box && box.Data)
        {
            // The car takes the box's slot, which the removal above has already freed in
            // GetEmptySlot's view.
            return DH_Singleton<CarManager>.Instance.AddCar(box.Data.RandomRewradCarID(), box.SlotIndex);
        }
        return null;
    }

}
