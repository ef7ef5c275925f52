/*
 * Holds one car row: base stats, gold values, icon and sprite names, garage type, links to a
 * character, team, skill and stat set, trail and merge visuals, and collection flags. Init and
 * Update both pass the row to the base entity and then read every field in setDatas. NextID links
 * a car to the next one in its line, and CarTable.GetRareCarFlow follows these links to build
 * chains.
 */
using UnityEngine;
using System;

public class CarData : RHEntity {

	public CarData(JSONObject data = null)
		: base(null)
	{
		Init (data);
	}

    public float BaseSpeed { get; protected set; }
    public float BaseCornering { get; protected set; }
    public float BaseGear { get; protected set; }
    public int BaseGold { get; protected set; }
    public string IconFileName { get; protected set; }
	public string IngameSpriteName { get; protected set;}
    public float IconScale { get; protected set; }
    public int NextID { get; protected set; }
    public GarageType Type { get; protected set; }
    public int CharacterID { get; protected set; }
    public int TeamID { get; protected set; }
    public int MergeExp { get; protected set; }
    public Color TrailColor { get; protected set; }
    public bool TrailEnabled { get; protected set; }
    public int SellGold { get; protected set; }
    public string MergeSpineModel { get; protected set; }
    public string MergeSpineSkin { get; protected set; }
    public string MergeSpineAnimation { get; protected set; }
    public Color MergeColorTop { get; protected set; }
    public Color MergeColorBottom { get; protected set; }
    public bool CollectView { get; protected set; }
    public int SkillID { get; protected set; }
    public int CollectRewardDia { get; protected set; }
    public int Grade { get; protected set; }
    public int AtlasNum { get; protected set; }
    public CarStatsType CarStatsType { get; protected set; }
    public int StatID { get; protected set; }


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

	void setDatas (JSONObject data) 
	{
		BaseSpeed = data.GetFloat ("BaseSpeed");
		BaseCornering = data.GetFloat ("BaseCornering");
		BaseGear = data.GetFloat ("BaseGear");
        BaseGold = data.GetInt("BaseGold");
        IconFileName = data.GetString("IconFileName");
        IngameSpriteName = data.GetString("IngameSpriteName");
        IconScale = data.GetFloat("IconScale");
        // Points to the next car in the chain; GetRareCarFlow stops when this ID matches no loaded
        // car.
        NextID = data.GetInt("NextID");
        Type = Util.Parse<GarageType>(data.GetString("Type"));
        CharacterID = data.GetInt("CharacterID");
        TeamID = data.GetInt("TeamID");
        MergeExp = data.GetInt("MergeExp");
        // Set only when the key exists, so a row without TrailColor keeps the earlier color, or on
        // first load the default Color, which is all zeros.
        if (data.Get("TrailColor") != null)
        {
            TrailColor = Util.hexToColor(data.GetString("TrailColor"));
        }
        // An exact 1 enables the trail; any other number leaves it off.
        TrailEnabled = 1 == data.GetInt("TrailEnabled");
        SellGold = data.GetInt("SellGold");
        MergeSpineModel = data.GetString("MergeSpineModel");
        MergeSpineSkin = data.GetString("MergeSpineSkin");
        MergeSpineAnimation = data.GetString("MergeSpineAnimation");
        // Also requires more than one character, so an empty or one-character value keeps the
        // previous color instead of being passed to Util.hexToColor.
        if (data.Get("MergeColorTop") != null
            && 1 < data.GetString("MergeColorTop").Length)
        {
            MergeColorTop = Util.hexToColor(data.GetString("MergeColorTop"));
        }
        if (data.Get("MergeColorBottom") != null
            && 1 < data.GetString("MergeColorBottom").Length)
        {
            MergeColorBottom = Util.hexToColor(data.GetString("MergeColorBottom"));
        }
        // Only an exact 1 marks the car as shown in the collection; CarTable filters on this flag.
        CollectView = 1 == data.GetInt("CollectView");
        SkillID = data.GetInt("SkillID");
        CollectRewardDia = data.GetInt("CollectRewardDia");
        Grade = data.GetInt("Grade");
        AtlasNum = data.GetInt("AtlasNum");
        // CarStatsType and StatID are optional columns. When absent they keep their prior values,
        // which on first load are the enum default and 0.
        if (data.Get("CarStatsType") != null)
        {
            CarStatsType = Util.Parse<CarStatsType>(data.GetString("CarStatsType"));
        }
        if (data.Get("StatID") != null)
        {
            StatID = data.GetInt("StatID");
        }
	}
}
