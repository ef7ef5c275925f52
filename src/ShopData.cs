/*
 * Holds one shop entry read from a JSON row. It covers the menu, the cell layout, the price and
 * its growth rate, the in-app product ids, the icon, ad settings, purchase limits and the result
 * popup. The linked reward pool is looked up in RewardPoolTable on first access and then cached.
 * This means RewardPoolTable must already be loaded when RewardPoolData is first read.
 */
using UnityEngine;

public class ShopData : RHEntity
{
    public ShopData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    /// <summary>
    /// 상점 메뉴
    /// </summary>
    public ShopMenuType type
    {
        get;
        protected set;
    }

    public CellType CellType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 결제 타입
    /// </summary>
    public PriceType priceType
    {
        get;
        protected set;
    }

    /// <summary>
    /// 가격
    /// </summary>
    public int Price
    {
        get;
        protected set;
    }

    /// <summary>
    /// 가격 증가비율
    /// </summary>
    public float PriceIncreaseRate
    {
        get;
        protected set;
    }

    /// <summary>
    /// 가격 ID
    /// </summary>
    public int PriceTargetID
    {
        get;
        protected set;
    }

    /// <summary>
    /// 태그 텍스트
    /// </summary>
    public string TagText
    {
        get;
        protected set;
    }

    /// <summary>
    /// 인앱결제 ID
    /// </summary>
    public string InappID
    {
        // Always returns the Android id. The iOS id is only reached through InappIdIos.
        get
        {
            return InappIdAos;
        }
    }

    public string InappIdAos
    {
        get;
        protected set;
    }

    public string InappIdIos
    {
        get;
        protected set;
    }

    /// <summary>
    /// ShopIcon 인덱스
    /// </summary>
    public int Index
    {
        get;
        protected set;
    }

    public string IconFileName
    {
        get;
        protected set;
    }

    public float IconScale
    {
        get;
        protected set;
    }

    public int RewardPoolID
    {
        get;
        protected set;
    }

    /// <summary>
    /// Cache for the RewardPoolData property. setDatas never clears it.
    /// </summary>
    RewardPoolData m_rewardPoolData;
    public RewardPoolData RewardPoolData
    {
        get
        {
            // A null result is not cached, so a missing pool is looked up again on every read.
            // Once a pool is found, it stays for the object's lifetime, even if Update later
            // changes RewardPoolID.
            if (m_rewardPoolData == null)
            {
                m_rewardPoolData = RewardPoolTable.GetData(RewardPoolID);
            }
            return m_rewardPoolData;
        }
    }

    public PopupType ResultPopupType
    {
        get;
        protected set;
    }

    public int AdId
    {
        get;
        protected set;
    }

    public int AdIntervalSec
    {
        get;
        protected set;
    }

    public string PurchasePopupDesc
    {
        get;
        protected set;
    }

    public PurchaseLimitType PurchaseLimitType
    {
        get;
        protected set;
    }

    public int PurchaseLimitValue
    {
        get;
        protected set;
    }

    public bool Renewal { get; protected set; }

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

    private void setDatas(JSONObject data)
    {
        // Unlike RewardPoolData, setDatas has no null check on data.
        type = Util.Parse<ShopMenuType>(data.GetString("Type"));
        this.CellType = Util.Parse<CellType>(data.GetString("CellType"));
        priceType = Util.Parse<PriceType>(data.GetString("PriceType"));
        Price = data.GetInt("Price");
        PriceIncreaseRate = data.GetFloat("PriceIncreaseRate");
        PriceTargetID = data.GetInt("PriceTargetID");
        Index = data.GetInt("Index");
        // Every double-quote character is removed, e.g. "\"NEW\"" becomes NEW.
        TagText = data.GetString("TagText").Replace("\"", string.Empty);
        InappIdAos = data.GetString("InappIdAos");
        InappIdIos = data.GetString("InappIdIos");
        IconFileName = data.GetString("IconFileName");
        RewardPoolID = data.GetInt("RewardPoolID");

        IconScale = data.GetFloat("IconScale");
        AdId = data.GetInt("AdId");
        AdIntervalSec = data.GetInt("AdIntervalSec");
        PurchasePopupDesc = data.GetString("PurchasePopupDesc");
        PurchaseLimitType = Util.Parse<PurchaseLimitType>(data.GetString("PurchaseLimitType"));
        PurchaseLimitValue = data.GetInt("PurchaseLimitValue");
        
        ResultPopupType = Util.Parse<PopupType>(data.GetString("ResultPopupType"));
        // Only the value 1 counts as true; any other number gives false.
        Renewal = data.GetInt("Renewal") == 1;
    }
}
