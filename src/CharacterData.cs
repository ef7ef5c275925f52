/// <summary>
/// Holds one character row: a sub-description, an upgrade icon with its UIWidget pivot, the linked
/// team and car IDs, four base stats with a growth rate for each, and a Model and Skin name. The
/// constructor calls Init, and both Init and Update hand the row to the base entity first and then
/// copy every field in setDatas. The pivot is read as a string and converted with Util.Parse, while
/// the other fields are read directly as strings, integers or floats. BaseGold is an integer, but
/// the other base stats and all four rates are floats.
/// </summary>
public class CharacterData : RHEntity {

	public CharacterData(JSONObject data = null)
		:base(null)
	{
		Init (data);
	}

    public string SubDesc { get; protected set; }
    public string UpgradeIconFileName { get; protected set; }
    public UIWidget.Pivot UpgradeIconPivot { get; protected set; }
    public int TeamID { get; protected set; }
    public int CarID { get; protected set; }
    public float BaseSpeed { get; protected set; }
    public float BaseCornering { get; protected set; }
    public float BaseGear { get; protected set; }
    public int BaseGold { get; protected set; }
    public float IncreaseSpeedRate { get; protected set; }
    public float IncreaseCorneringRate { get; protected set; }
    public float IncreaseGearRate { get; protected set; }
    public float IncreaseGoldRate { get; protected set; }
    public string Model { get; protected set; }
    public string Skin { get; protected set; }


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
        SubDesc = data.GetString("SubDesc");
        UpgradeIconFileName = data.GetString("UpgradeIconFileName");
        UpgradeIconPivot = Util.Parse<UIWidget.Pivot>(data.GetString("UpgradeIconPivot"));
        TeamID = data.GetInt("TeamID");
        CarID = data.GetInt("CarID");
        BaseSpeed = data.GetFloat("BaseSpeed");
        BaseCornering = data.GetFloat("BaseCornering");
        BaseGear = data.GetFloat("BaseGear");
        BaseGold = data.GetInt("BaseGold");
        IncreaseSpeedRate = data.GetFloat("IncreaseSpeedRate");
        IncreaseCorneringRate = data.GetFloat("IncreaseCorneringRate");
        IncreaseGearRate = data.GetFloat("IncreaseGearRate");
        IncreaseGoldRate = data.GetFloat("IncreaseGoldRate");
        Model = data.GetString("Model");
        Skin = data.GetString("Skin");
    }
}
