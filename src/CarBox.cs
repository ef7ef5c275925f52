/*
 * Pairs a car box's table data with the garage and slot it occupies and saves them as ID,
 * GarageType and SlotIndex. The dictionary constructor reads those keys back, storing GarageType
 * by its integer value and looking up data by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarBox : Nullable
{
    private CarBoxData m_data;

    public CarBox(CarBoxData data, GarageType garageType, int slotIndex)
    {
        m_data = data;
        GarageType = garageType;
        SlotIndex = slotIndex;
    }

    public CarBox(Dictionary<string, object> dict)
    {
        
        SlotIndex = (int)(long.Parse(dict["SlotIndex"].ToString()));
        GarageType = (GarageType)(int)(long.Parse(dict["GarageType"].ToString()));
        

        int id = (int)(long.Parse(dict["ID"].ToString()));

        m_data = CarBoxTable.GetData(id);
    }
    public GarageType GarageType
    {
        get;
        protected set;
    }
    public int SlotIndex
    {
        get;
        set;
    }
    public CarBoxData Data
    {
        get
        {
            return m_data;
        }
    }
    public Dictionary<string, object> getSaveData()
    { 
        Dictionary<string, object> data = new Dictionary<string, object>();
        // ID is written only when data exists, while the loading constructor always reads it.
        if (Data)
            data.Add("ID", Data.id);
        data.Add("GarageType", (int)GarageType);
        data.Add("SlotIndex", SlotIndex);

        return data;
    }
}
