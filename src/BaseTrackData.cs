/// <summary>
/// Holds one base track row: a resistance icon name, an Elemental value and an image file name. The
/// constructor calls Init, and Init and Update pass the row to the base entity before setDatas
/// copies the three fields. setDatas acts only on a non-null row, so a null row leaves the fields
/// as they were.
/// </summary>
public class BaseTrackData : RHEntity {

	public BaseTrackData(JSONObject data = null)
		: base(null)
	{
		Init (data);
	}

    public string TrackResistanceIconName { get; protected set; }
    public Elemental Elemental { get; protected set; }
    public string ImageFileName { get; protected set; }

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
		if (data != null) {
            TrackResistanceIconName = data.GetString("TrackResistanceIconName");
            Elemental = Util.Parse<Elemental>(data.GetString("Elemental"));
            ImageFileName = data.GetString("ImageFileName");
		}
	}
}
