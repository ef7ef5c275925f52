/*
 * Describes one buff row: its skill, value range, enchant pricing and limits, display settings and
 * upgrade tab. Init and Update both forward the row to the base entity and then fill every
 * property in setDatas, which does nothing on a null row. Several fields arrive as strings and are
 * turned into enums through Util.Parse, while flags arrive as integers.
 */
using System;

public class BuffData : RHEntity {

	public BuffData(JSONObject data = null)
		: base(null)
	{
		Init (data);
	}

	/// <summary>
	/// Filled from the row's EnchantData string into the enchantData property.
	/// </summary>
	public enum EnchantData
	{
		OtherBuffEnchantPrice,
		PartsBuffEnchantDiaPrice,
		None
	}

	public string SubDescKey { get; protected set; }
    public SkillType SkillType { get; protected set; }
    public float MaxValue { get; protected set; }
    public float BaseValue { get; protected set; }
    public float EnchantIncrementLevel { get; protected set; }
    public int BaseEnchantPrice { get; protected set; }
    public int IncrementEnchantPrice { get; protected set; }
    public WealthType WealthType { get; protected set; }
    public int MaxEnchant { get; protected set; }
    public string IconFileName { get; protected set; }
    public int ViewRate { get; protected set; }
    public string ViewFormat { get; protected set; }
    public Operator Operator { get; protected set; }
    public UpgradeTab UpgradeTab { get; protected set; }
    public bool UsePurchase { get; protected set; }

    public BuffData.EnchantData enchantData { get; protected set; }
    public int Index { get; protected set; }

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
			SubDescKey = data.GetString("SubDescKey");
			SkillType = Util.Parse<SkillType>(data.GetString("SkillType"));
            MaxValue = data.GetFloat("MaxValue");
            BaseValue = data.GetFloat("BaseValue");
            EnchantIncrementLevel = data.GetFloat("EnchantIncrementLevel");
            BaseEnchantPrice = data.GetInt("BaseEnchantPrice");
            IncrementEnchantPrice = data.GetInt("IncrementEnchantPrice");
            WealthType = Util.Parse<WealthType>(data.GetString("WealthType"));
            MaxEnchant = data.GetInt("MaxEnchant");
            IconFileName = data.GetString("IconFileName");
            ViewRate = data.GetInt("ViewRate");
            ViewFormat = data.GetString("ViewFormat");
            Operator = Util.Parse<Operator>(data.GetString("Operator"));
            UpgradeTab = Util.Parse<UpgradeTab>(data.GetString("UpgradeTab"));
            // Only an exact 1 gives true; 0 or 2 both give false.
            UsePurchase = 1 == data.GetInt("UsePurchase");
            // The parse target is the enum nested in this class, BuffData.EnchantData, not a
            // top-level type.
            enchantData = Util.Parse<EnchantData>(data.GetString("EnchantData"));
            Index = data.GetInt("Index");
		}
	}
}
