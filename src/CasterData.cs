/// <summary>
/// Holds one caster row: an icon file name, a sound name, and the trigger type that
/// CasterTable.RandomData filters on. The constructor calls Init, and Init and Update both pass the
/// row to the base entity before setDatas copies the three fields.
/// </summary>
public class CasterData : RHEntity
{
    public CasterData(JSONObject data = null)
        : base(null)
	{
		Init(data);
	}

    public string IconFileName { get; protected set; }
    public string Sound { get; protected set; }
    public CasterTiriggerType CasterTiriggerType { get; protected set; }

	public override void Init(JSONObject data)
	{
		base.Init(data);
        setDatas(data);
	}

	public override void Update(JSONObject data)
	{
		base.Update(data);
        setDatas(data);
	}

	void setDatas (JSONObject data) 
	{
        IconFileName = data.GetString("IconFileName");
        Sound = data.GetString("Sound");
        CasterTiriggerType = Util.Parse<CasterTiriggerType>(data.GetString("CasterTiriggerType"));
	}
}
