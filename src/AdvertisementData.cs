/*
 * Holds one advertisement row with two ad unit ID strings read from JSON. Init and Update both
 * pass the row to the base entity first, then call setDatas.
 */
using UnityEngine;

public class AdvertisementData : RHEntity {

	public AdvertisementData(JSONObject data = null)
		:base(null)
	{
		Init (data);
	}

	public string AdmobUnitIDAos { get; protected set;}
    public string AdmobUnitIDIos { get; protected set; }
    
	/// <summary>
	/// Always returns the Aos ID, whatever the platform.
	/// </summary>
	public string UnitID {
		get { return AdmobUnitIDAos; }
	}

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
        AdmobUnitIDAos = data.GetString("AdmobUnitIDAos");
        AdmobUnitIDIos = data.GetString("AdmobUnitIDIos");
	}

}
