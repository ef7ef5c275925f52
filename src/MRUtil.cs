/*
 * Static helpers used across the game, in five groups. One group maps reward, wealth and price
 * types to icon sprite names, display names, scales and text, using data tables and index-aligned
 * arrays. Another grants rewards to the singleton managers and rolls reward pools in one of three
 * modes, merging the results by type and id. Several static fields hold process-wide state: the
 * open shop and offline popups, the registered effect managers, a persisted unique-key counter and
 * the PvP match-search step. The rest backs up and restores PlayerPrefs as MiniJSON text, and
 * builds, parses and sends PvP deck data through MRWWW requests whose outcomes come back through
 * callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Has only static members, so every field below lives for the whole process and keeps its value
/// across scene changes until one of the methods here resets it.
/// </summary>
public class MRUtil
{
    public static bool isShowAd = false;

    /// <summary>
    /// Swaps the sprite's atlas only when the index is below the array length and the sprite is not
    /// already on that atlas, so repeated calls with the same index do not reload it through
    /// ResourcesManager.
    /// </summary>
    public static void SetCarSpriteAtlas(UISprite sp, int atlasNum)
    {
        if (sp && m_carSpriteAtlas.Length > atlasNum && sp.atlas.name != m_carSpriteAtlas[atlasNum])
        {
            sp.atlas = ResourcesManager.LoadAtlas(m_carSpriteAtlas[atlasNum]);
        }
    }
    /// <summary>
    /// Atlas resource names, indexed by the atlasNum passed to SetCarSpriteAtlas.
    /// </summary>
    public static string[] m_carSpriteAtlas = new string[]
     {
        "Car_Atlas",
        "Car_Atlas_2",
     };

    /// <summary>
    /// Gold and Dia map to fixed sprite names and ignore id. TeamBadge uses id as a team id and
    /// returns that team's badge icon. Any other type, or a team id with no table row, gives null.
    /// </summary>
    public static string GetWealthIcon(WealthType type, int id)
    {
        switch (type)
        {
            case WealthType.Gold:
                return "icon_gold";
            case WealthType.Dia:
                return "icon_bill";
            case WealthType.TeamBadge:
                {
                    TeamData teamData = TeamTable.GetData(id);
                    if (teamData)
                    {
                        return teamData.BadgeIconFileName;
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Car, TeamBadge, CarBox and Item take their icon from their own table row, looked up by id,
    /// and return null if the row is missing. Every other type ignores id and indexes m_iconNames
    /// by the enum's numeric value.
    /// </summary>
    public static string GetRewardIcon(RewardType type, int id)
    {
        if (type == RewardType.Car)
        {
            CarData carData = CarTable.GetData(id);
            if (carData)
            {
                return carData.IconFileName;
            }
        }
        else if (type == RewardType.TeamBadge)
        {
            TeamData teamData = TeamTable.GetData(id);
            if (teamData)
            {
                return teamData.BadgeIconFileName;
            }
        }
        else if (type == RewardType.CarBox)
        {
            CarBoxData carBoxData = CarBoxTable.GetData(id);
            if (carBoxData)
            {
                return carBoxData.IconFileName;
            }
        }
        else if (type == RewardType.Item)
        {
            ItemData itemData = ItemTable.GetData(id);
            if (itemData)
            {
                return itemData.IconFileName;
            }
        }
        else if (m_iconNames.Length > (int)type)
        {
            // Relies on m_iconNames being ordered by RewardType's numeric values. An empty entry
            // yields an empty string rather than null, while a value past the end of the array
            // falls through to null.
            return m_iconNames[(int)type];
        }
        return null;
    }
    /// <summary>
    /// Only Gold and Diamond use the smaller icon table. Every other type, and any value past the
    /// range test, gets the same result as GetRewardIcon.
    /// </summary>
    public static string GetSmallRewardIcon(RewardType type, int id)
    {
        if (type == RewardType.Gold || type == RewardType.Diamond)
        {
            if (m_iconNames.Length > (int)type)
            {
                return m_smallIconNames[(int)type];
            }
        }
        return GetRewardIcon(type, id);
    }
    /// <summary>
    /// Indexed by (int)RewardType, so an entry must stay at the position of its enum value. The
    /// empty slots correspond to the types that GetRewardIcon resolves through tables before it
    /// reaches this array.
    /// </summary>
    public static string[] m_iconNames = new string[]{
        "icon_track_slot_1",
        "garage_light",
        "quest_cash",
        "quest_gold",
        "icon_rare_box",
        string.Empty,
        string.Empty,
        string.Empty,
        "icon_ticket_timeattack",
        "icon_victorygem",
     };
    /// <summary>
    /// Must keep the same length and order as m_iconNames, because GetSmallRewardIcon tests the
    /// length of m_iconNames before it indexes this array.
    /// </summary>
    public static string[] m_smallIconNames = new string[]{
        "icon_track_slot_1",
        "garage_light",
        "icon_bill",
        "icon_gold",
        "icon_rare_box",
        string.Empty,
        string.Empty,
        string.Empty,
        "icon_ticket_timeattack",
        "icon_victorygem",
     };
    /// <summary>
    /// Car icons are drawn at 0.35, TeamBadge and Gem at full size, and every other type at 0.6.
    /// </summary>
    public static Vector3 GetRewardScale(RewardType type)
    {
        if (type == RewardType.Car)
        {
            return Vector3.one * 0.35f;
        }
        else if (type == RewardType.TeamBadge || type == RewardType.Gem)
        {
            return Vector3.one;
        }
        return Vector3.one * 0.6f;
    }

    /// <summary>
    /// Gives the currency icon for a price. Types other than Gold, Diamond and AD return null, so
    /// callers must handle a missing sprite.
    /// </summary>
    public static string GetPriceIcon(PriceType type)
    {
        switch (type)
        {
            case PriceType.Gold:
                return "icon_gold";
            case PriceType.Diamond:
                return "icon_bill";
            case PriceType.AD:
                return "icon_ad";
        }
        return null;
    }

    /// <summary>
    /// Table-backed types return the row's name, or null when id has no row. Every other type is
    /// localized by the enum name itself, so RewardType.Gold looks up the LangPack key "Gold" and
    /// id is ignored.
    /// </summary>
    public static string GetRewardName(RewardType type, int id)
    {
        if (type == RewardType.Car)
        {
            CarData carData = CarTable.GetData(id);
            if (carData)
            {
                return carData.name;
            }
        }
        else if (type == RewardType.CarBox)
        {
            CarBoxData carBoxData = CarBoxTable.GetData(id);
            if (carBoxData)
            {
                return carBoxData.name;
            }
        }
        else if (type == RewardType.Item)
        {
            ItemData itemData = ItemTable.GetData(id);
            if (itemData)
            {
                return itemData.name;
            }
        }
        else
        {
            return LangPack.Get(type.ToString());
        }
        return null;
    }
    /// <summary>
    /// English counterpart of GetRewardName. It reads name_eng from the tables, and for other types
    /// it appends "_eng" to the enum name, so Gold looks up "Gold_eng".
    /// </summary>
    public static string GetRewardNameEng(RewardType type, int id)
    {
        if (type == RewardType.Car)
        {
            CarData carData = CarTable.GetData(id);
            if (carData)
            {
                return carData.name_eng;
            }
        }
        else if (type == RewardType.CarBox)
        {
            CarBoxData carBoxData = CarBoxTable.GetData(id);
            if (carBoxData)
            {
                return carBoxData.name_eng;
            }
        }
        else if (type == RewardType.Item)
        {
            ItemData itemData = ItemTable.GetData(id);
            if (itemData)
            {
                return itemData.name_eng;
            }
        }
        else
        {
            return LangPack.Get(string.Format("{0}_eng", type));
        }
        return null;
    }

    /// <summary>
    /// Picks the localized "not enough" message for a wealth type. Unlisted types return an empty
    /// string, not null.
    /// </summary>
    public static string GetLackWealthText(WealthType type)
    {
        switch (type)
        {
            case WealthType.Gold:
                return LangPack.Get("ShopInducePopupDescGold");
            case WealthType.Dia:
                return LangPack.Get("ShopInducePopupDescCash");
            case WealthType.TeamBadge:
                return LangPack.Get("ShopInducePopupDescTeamBadge");
        }
        return string.Empty;
    }

    /// <summary>
    /// Applies the operator to x and y in float arithmetic, so dividing by zero gives infinity or
    /// NaN instead of throwing. An operator with no case returns -1, which a caller cannot tell
    /// apart from a real result of -1.
    /// </summary>
    public static float Operator(global::Operator oper, float x, float y)
    {
        switch (oper)
        {
            case global::Operator.Addition:
                return x + y;
            case global::Operator.Subtraction:
                return x - y;
            case global::Operator.Multiply:
                return x * y;
            case global::Operator.Division:
                return x / y;
        }
        return -1;
    }

    /// <summary>
    /// A null result is ignored. Otherwise it is granted with the default fixedStatGrade of -1.
    /// </summary>
    public static void ReceiveReward(RewardResult result)
    {
        if (result != null)
        {
            ReceiveReward(result.RewardType, result.ID, result.Value);
        }
    }

    /// <summary>
    /// Applies one reward to the matching manager, with value as the count or amount. Types with no
    /// case here, Item included, do nothing, which is why the Normal pool mode expands items into
    /// their own pools before calling this.
    /// </summary>
    public static void ReceiveReward(RewardType type, int id, int value, int fixedStatGrade = -1)
    {
        switch (type)
        {
            case RewardType.TrackSlot:
                for (int i = 0; i < value; ++i)
                {
                    // Each loop pass adds a single slot, so a value of 3 adds three slots with the
                    // same id.
                    DH_Singleton<TrackManager>.Instance.AddTrackSlot(id, true);
                }
                break;
            case RewardType.GarageSlot:
                for (int i = 0; i < value; ++i)
                {
                    // For garage slots, id is reused as the GarageType.
                    DH_Singleton<MRUser>.Instance.AddGarageSlot((GarageType)id, 0, true);
                }
                // Broadcast once after all slots are added, so listeners refresh a single time
                // even when several slots arrive.
                UIRoot.Broadcast("ChangeGarageSlot");
                break;
            case RewardType.Diamond:
                Wealth.Instance.AddDiamond(value);
                break;
            case RewardType.Gold:
                Wealth.Instance.AddGold(value);
                break;
            case RewardType.CarBox:
                for (int i = 0; i < value; ++i)
                {
                    // Every reward box goes into the Normal garage, whatever id is given.
                    DH_Singleton<CarBoxManager>.Instance.AddCarBox(CarBoxTable.GetData(id), GarageType.Normal);
                }
                break;
            case RewardType.Car:
                for (int i = 0; i < value; ++i)
                {
                    Car car = DH_Singleton<CarManager>.Instance.AddCar(id, -1, true, fixedStatGrade);
                    // Outside the Game scene the car is only added to the data. The garage slot UI
                    // is touched only when AddCar returns a car and that scene is active.
                    if (car && MRUser.Scene == Scene.Game)
                    {
                        // Finds the on-screen slot that matches the new car's type, team and slot
                        // index, so it can show the car with its appear animation.
                        CarSlot carSlot = UI_Singleton<GarageUI>.Instance.GetCarSlot(car.Data.Type, car.Data.TeamID, car.SlotIndex);
                        if (carSlot)
                        {
                            carSlot.SetCar(car);
                            carSlot.AnimationAppearCarEffect();
                        }
                    }
                }
                break;
            case RewardType.TeamBadge:
                Wealth.Instance.AddTeamBadge(id, value);
                break;
            case RewardType.TimeAttackTicket:
                Wealth.Instance.AddTimeAttackTicket(value);
                break;
            case RewardType.Gem:
                Wealth.Instance.AddGem(value);
                break;
        }
    }

    /// <summary>
    /// Grants a reward pool and returns what was given, with one entry per (type, id) pair and
    /// values summed. Random rolls count times, Normal grants every entry once, and UnifiedRandom
    /// splits one total across all entries. Null data, or a mode with no branch, returns an empty
    /// list.
    /// </summary>
    public static List<RewardResult> ReceiveRewardPool(RewardPoolData data, int count = 1, int extraCount = 0)
    {
        List<RewardResult> results = new List<RewardResult>();
        if (data)
        {
            if (data.rewardProvideType == RewardProvideType.Random)
            {
                for (int i = 0; i < count; ++i)
                {
                    // Random.value lies in [0, 1]. The inner loop walks the rates as cumulative
                    // bands. With rates [0.5, 0.3, 0.2] and rnd 0.65, the first test fails and rnd
                    // becomes 0.15, which is below 0.3, so entry 1 wins. If the rates sum to less
                    // than 1, a high roll matches nothing and that draw gives no reward.
                    float rnd = UnityEngine.Random.value;
                    for (int j = 0; j < data.RewardRates.Length; ++j)
                    {
                        if (rnd < data.RewardRates[j])
                        {
                            // The reward is granted here, before the result list is updated, so
                            // the list only reports what was already applied. Random mode passes
                            // an Item entry straight to ReceiveReward, which has no Item case.
                            ReceiveReward(data.RewardTypes[j], data.RewardIDs[j], data.RewardValues[j], data.FixedStatGrades[j]);
                            // A linear search merges repeated draws of the same type and id into
                            // one entry, so drawing 100 gold twice reports a single 200-gold
                            // result.
                            bool isExist = false;
                            for (int k = 0; k < results.Count; ++k)
                            {
                                if (results[k].RewardType == data.RewardTypes[j] && results[k].ID == data.RewardIDs[j])
                                {
                                    results[k].Value += data.RewardValues[j];
                                    isExist = true;
                                    break;
                                }
                            }
                            if (!isExist)
                            {
                                results.Add(new RewardResult(data.RewardTypes[j], data.RewardIDs[j], data.RewardValues[j]));
                            }
                            // Stops at the first band that matches, so each draw grants at most
                            // one entry.
                            break;
                        }
                        else
                        {
                            // Subtracting the failed band's rate shifts rnd so that the next
                            // comparison tests against the next band only.
                            rnd -= data.RewardRates[j];
                        }
                    }
                }
            }
            else if (data.rewardProvideType == RewardProvideType.Normal)
            {
                // Entries are granted in order. The RewardTypes, RewardIDs and RewardValues arrays
                // are index-aligned, and this loop is bounded by the length of RewardTypes.
                for (int i = 0; i < data.RewardTypes.Length; ++i)
                {
                    if (data.RewardTypes[i] == RewardType.Item)
                    {
                        ItemData itemData = ItemTable.GetData(data.RewardIDs[i]);
                        if (itemData)
                        {
                            // An item is opened by recursing into its own reward pool, with the
                            // entry's value as the roll count. The recursion grants the rewards
                            // itself, so this level only merges the returned results into its own
                            // list.
                            List<RewardResult> tmp = ReceiveRewardPool(RewardPoolTable.GetData(itemData.RewardPoolID), data.RewardValues[i]);
                            for (int j = 0; j < tmp.Count; ++j)
                            {
                                bool isExist = false;
                                for (int k = 0; k < results.Count; ++k)
                                {
                                    if (results[k].RewardType == tmp[j].RewardType && results[k].ID == tmp[j].ID)
                                    {
                                        results[k].Value += tmp[j].Value;
                                        isExist = true;
                                        break;
                                    }
                                }
                                if (!isExist)
                                {
                                    results.Add(new RewardResult(tmp[j].RewardType, tmp[j].ID, tmp[j].Value));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-item entries are granted with the default fixedStatGrade.
                        // FixedStatGrades is read only in Random mode.
                        ReceiveReward(data.RewardTypes[i], data.RewardIDs[i], data.RewardValues[i]);
                        bool isExist = false;
                        for (int j = 0; j < results.Count; ++j)
                        {
                            if (results[j].RewardType == data.RewardTypes[i] && results[j].ID == data.RewardIDs[i])
                            {
                                results[j].Value += data.RewardValues[i];
                                isExist = true;
                                break;
                            }
                        }
                        if (!isExist)
                        {
                            results.Add(new RewardResult(data.RewardTypes[i], data.RewardIDs[i], data.RewardValues[i]));
                        }
                    }
                }
            }
            else if (data.rewardProvideType == RewardProvideType.UnifiedRandom)
            {
                // Each entry keeps 80% of its rate as a guaranteed share. The other 20% of all
                // rates is pooled in focusRates and handed back out in random proportions below.
                float[] outRates = new float[data.RewardRates.Length];
                float focusRates = 0;
                for (int i = 0; i < data.RewardRates.Length; ++i)
                {
                    outRates[i] = data.RewardRates[i] * 0.8f;
                    focusRates += data.RewardRates[i] * 0.2f;
                }

                float aliveRates = 1;
                for (int i = 0; i < data.RewardRates.Length; ++i)
                {
                    // Stick-breaking split: each entry takes a random fraction of what is left,
                    // and the last entry takes all of the remainder, so the shares add up to 1.
                    // With rates [0.5, 0.5], outRates starts at [0.4, 0.4] and focusRates is 0.2.
                    // A roll of 0.25 gives entry 0 a share of 0.25, making it 0.45, and entry 1
                    // gets the rest, 0.75, making it 0.55.
                    float rnd = aliveRates * (i == data.RewardRates.Length - 1 ? 1 : UnityEngine.Random.value);
                    aliveRates -= rnd;
                    outRates[i] += focusRates * rnd;
                    Debug.Log(outRates[i]);
                }

                // The total always comes from the first entry's value times count, plus
                // extraCount. The other entries' values are not used in this mode.
                int totalCount = count * data.RewardValues[0] + extraCount;
                int rateTotalCount = 0;
                for (int i = 0; i < outRates.Length; ++i)
                {
                    // Flooring can leave the total short, and only the last entry is topped up.
                    // Continuing the example with a total of 10: entry 0 gets floor(4.5) = 4,
                    // entry 1 gets floor(5.5) = 5, the sum of 9 is one short, so entry 1 becomes
                    // 6.
                    int cnt = Mathf.FloorToInt(totalCount * outRates[i]);
                    rateTotalCount += cnt;
                    if (i == outRates.Length - 1 && rateTotalCount < totalCount)
                    {
                        cnt += totalCount - rateTotalCount;
                    }
                    // The count can be 0. In that case the loop-based types add nothing, while the
                    // currency types are still called with 0.
                    ReceiveReward(data.RewardTypes[i], data.RewardIDs[i], cnt);
                    bool isExist = false;
                    for (int j = 0; j < results.Count; ++j)
                    {
                        if (results[j].RewardType == data.RewardTypes[i] && results[j].ID == data.RewardIDs[i])
                        {
                            results[j].Value += cnt;
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        results.Add(new RewardResult(data.RewardTypes[i], data.RewardIDs[i], cnt));
                    }
                }
            }
        }
        return results;
    }
    /// <summary>
    /// Holds the shop popup that is currently open. It stays non-null until the popup's destroy
    /// callback runs DestoryShopPopup.
    /// </summary>
    private static ShopPopup m_shopPopup = null;
    public static ShopPopup ShopPopup
    {
        get { return m_shopPopup; }
    }
    /// <summary>
    /// Opens the shop only while no shop popup is tracked, and returns it. If one is already open,
    /// it only switches that popup to the requested tab and returns null, so a second shop is never
    /// stacked.
    /// </summary>
    public static PopupUI ShowShopPopup(ShopPopupData popupData = null, Action destoryAction = null)
    {
        if (null == m_shopPopup)
        {
            PopupUI tmp = PopupUI.ShowPopup(PopupType.ShopPopup, popupData);
            m_shopPopup = tmp as ShopPopup;
            // When the popup is destroyed, the tracked reference is cleared first and then the
            // caller's action runs, so that action can already open a fresh shop.
            m_shopPopup.onDestoryCallback = () =>
            {
                DestoryShopPopup();
                if (destoryAction != null)
                {
                    destoryAction();
                }
            };
            return tmp;
        }

        if (popupData)
        {
            m_shopPopup.SetTabMenu(popupData.TabMenu);
        }
        return null;
    }
    /// <summary>
    /// Only forgets the tracked popup so the next ShowShopPopup creates a new one. It does not
    /// close anything on screen.
    /// </summary>
    public static void DestoryShopPopup()
    {
        m_shopPopup = null;
    }

    private static PopupUI m_offlineRewardPopup = null;
    /// <summary>
    /// Shows the offline reward popup only when a quit time has been recorded (anything later than
    /// DateTime.MinValue) and MRUser reports the reward as valid.
    /// </summary>
    public static void ShowOfflineRewardPopup()
    {
        if (DH_Singleton<MRUser>.Instance.QuitTime > DateTime.MinValue && DH_Singleton<MRUser>.Instance.ValidOfflineReward())
        {
            // Hides any offline popup that is still open before a new one is shown, so at most one
            // is tracked at a time.
            if (m_offlineRewardPopup)
            {
                m_offlineRewardPopup.HideUI();
            }
            m_offlineRewardPopup = PopupUI.ShowPopup(PopupType.OfflineRewardPopup);
            if (m_offlineRewardPopup)
            {
                // Clears the static reference when the popup is destroyed, so the truth test above
                // does not see a popup that is already gone.
                m_offlineRewardPopup.onDestoryCallback = () =>
                {
                    m_offlineRewardPopup = null;
                };
            }
        }
    }

    /// <summary>
    /// Counter for unique keys, mirrored in PlayerPrefs under Config.SAVE_UNIQUE_KEY.
    /// </summary>
    private static int m_uniqueKey = 0;
    /// <summary>
    /// Reading this property has side effects. It increments the counter, writes it to PlayerPrefs
    /// and returns the new value, so with a stored value of 0 the first read returns 1.
    /// loadUniqueKey must run first; otherwise counting restarts from 0 and overwrites the stored
    /// value.
    /// </summary>
    public static int UseUniqueKey
    {
        get
        {
            ++m_uniqueKey;
            saveUniqueKey();
            return m_uniqueKey;
        }
    }
    /// <summary>
    /// Write-only. It sets the in-memory counter without saving it, so the new value reaches
    /// PlayerPrefs only on the next UseUniqueKey read.
    /// </summary>
    public static int UniqueKey
    {
        set
        {
            m_uniqueKey = value;
        }
    }
    public static void loadUniqueKey()
    {
        m_uniqueKey = PlayerPrefs.GetInt(Config.SAVE_UNIQUE_KEY, 0);
    }
    private static void saveUniqueKey()
    {
        PlayerPrefs.SetInt(Config.SAVE_UNIQUE_KEY, m_uniqueKey);
    }

    /// <summary>
    /// Compares the two strings as System.Version values, component by component, so "1.2.10"
    /// counts as newer than "1.2.9". Text that is null or cannot be parsed becomes version 0.0, so
    /// an invalid current version passes only against a limit that is 0.0 or also invalid.
    /// </summary>
    public static bool CheckVersion(string current, string limit)
    {
        Version currentVersion = parseVersion(current);
        Version limitVersion = parseVersion(limit);
        return currentVersion >= limitVersion;
    }

    private static Version parseVersion(string s)
    {
        Version ver;
        if (s == null || !Version.TryParse(s, out ver))
            ver = new Version();
        return ver;
    }

    /// <summary>
    /// Copies the listed PlayerPrefs entries into one dictionary and serializes it with MiniJSON.
    /// The JSON keys are literal names, separate from the Config constants, and LoadBackupData
    /// reads back exactly these names.
    /// </summary>
    public static string GetDataBackUp()
    {
        Dictionary<string, object> output = new Dictionary<string, object>();
        output.Add("SAVE_UNIQUE_KEY", PlayerPrefs.GetInt(Config.SAVE_UNIQUE_KEY));
        output.Add("SAVE_GARAGE_NORMAL_SLOT_KEY", PlayerPrefs.GetInt(Config.SAVE_GARAGE_NORMAL_SLOT_KEY));
        output.Add("SAVE_PLAYER_LEVEL_KEY", PlayerPrefs.GetInt(Config.SAVE_PLAYER_LEVEL_KEY));
        output.Add("SAVE_PLAYER_EXP_KEY", PlayerPrefs.GetInt(Config.SAVE_PLAYER_EXP_KEY));
        output.Add("SAVE_ATTENDANCE_INDEX_KEY", PlayerPrefs.GetInt(Config.SAVE_ATTENDANCE_INDEX_KEY));
        output.Add("SAVE_EFFECT_ENABLED_KEY", PlayerPrefs.GetInt(Config.SAVE_EFFECT_ENABLED_KEY));
        // When no value has been saved yet, the backup records ConfigTable.BaseCarPurchasePrice
        // instead of 0.
        output.Add("SAVE_CAR_PURCHASE_PRICE_KEY", PlayerPrefs.GetInt(Config.SAVE_CAR_PURCHASE_PRICE_KEY, ConfigTable.BaseCarPurchasePrice));
        output.Add("SAVE_INTRO_COMPLETE_KEY", PlayerPrefs.GetInt(Config.SAVE_INTRO_COMPLETE_KEY));
        output.Add("SAVE_FIRST_ENTER_GAME_KEY", PlayerPrefs.GetInt(Config.SAVE_FIRST_ENTER_GAME_KEY, 0));
        output.Add("SAVE_FIRST_CAR_MERGE_KEY", PlayerPrefs.GetInt(Config.SAVE_FIRST_CAR_MERGE_KEY, 0));
        output.Add("FIREBASE_CLICK_BUTTON_BUY_CAR", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_BUY_CAR, 0));
        output.Add("FIREBASE_CLICK_BUTTON_UPGRADE", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_UPGRADE, 0));
        output.Add("FIREBASE_CLICK_BUTTON_SPEED", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_SPEED, 0));
        output.Add("FIREBASE_CLICK_BUTTON_SPON", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_SPON, 0));
        // Two JSON names differ from their prefs keys: "FIREBASE_CLICK_BUTTON_TRACK" holds the
        // GARAGE_HIDE value and "FIREBASE_CLICK_BUTTON_OPTION" holds the DROPDOWN_MENU value.
        // LoadBackupData uses the same pairing, so the values round-trip.
        output.Add("FIREBASE_CLICK_BUTTON_TRACK", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_GARAGE_HIDE, 0));
        output.Add("FIREBASE_CLICK_BUTTON_OPTION", PlayerPrefs.GetInt(Config.FIREBASE_CLICK_BUTTON_DROPDOWN_MENU, 0));
        output.Add("FIREBASE_RACE_START", PlayerPrefs.GetInt(Config.FIREBASE_RACE_START, 0));
        output.Add("INDUCE_REVIEW_POPUP_KEY", PlayerPrefs.GetInt(Config.INDUCE_REVIEW_POPUP_KEY, 0));
        output.Add("DATA_SAVE_LOAD_INFO_POPUP_COUNT", PlayerPrefs.GetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, 0));
        output.Add("SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY", PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, 0));
        output.Add("SAVE_USE_FIRST_QUICK_MERGE_KEY", PlayerPrefs.GetInt(Config.SAVE_USE_FIRST_QUICK_MERGE_KEY, 0));
        output.Add("SAVE_MODIFY_HIGH_GOLD_PER_KEY", PlayerPrefs.GetInt(Config.SAVE_MODIFY_HIGH_GOLD_PER_KEY, 0));
        output.Add("SAVE_TIME_ATTACK_HIGH_RANK_KEY", PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, 0));
        output.Add("SAVE_TIME_ATTACK_OPEN_KEY", PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 0));
        output.Add("SAVE_TIME_ATTACK_ENTER_KEY", PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_ENTER_KEY, 0));
        output.Add("SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY", PlayerPrefs.GetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, 0));
        output.Add("SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY", PlayerPrefs.GetInt(Config.SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY, 0));
        output.Add("SAVE_PVP_OPEN_KEY", PlayerPrefs.GetInt(Config.SAVE_PVP_OPEN_KEY, 0));
        output.Add("SAVE_PVP_ENTER_KEY", PlayerPrefs.GetInt(Config.SAVE_PVP_ENTER_KEY, 0));
        output.Add("SAVE_GAIN_GOLD_PER_SEC", PlayerPrefs.GetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, 0));
        // Gold is stored as a string, and "5000" is the value recorded when none is saved. The
        // remaining string entries default to empty.
        output.Add("SAVE_GOLD_KEY", PlayerPrefs.GetString(Config.SAVE_GOLD_KEY, "5000"));
        output.Add("SAVE_CASH_KEY", PlayerPrefs.GetString(Config.SAVE_CASH_KEY));
        output.Add("SAVE_TEAM_BADGE_KEY", PlayerPrefs.GetString(Config.SAVE_TEAM_BADGE_KEY));
        output.Add("SAVE_TIME_ATTACK_TICKET_KEY", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_TICKET_KEY));
        output.Add("SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY", PlayerPrefs.GetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY));
        output.Add("SAVE_PVP_TICKET_KEY", PlayerPrefs.GetString(Config.SAVE_PVP_TICKET_KEY));
        output.Add("SAVE_USE_PVP_TICKET_TIME_KEY", PlayerPrefs.GetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY));
        output.Add("SAVE_GEM_KEY", PlayerPrefs.GetString(Config.SAVE_GEM_KEY));
        output.Add("SAVE_CAR_KEY", PlayerPrefs.GetString(Config.SAVE_CAR_KEY));
        output.Add("SAVE_TRACK_KEY", PlayerPrefs.GetString(Config.SAVE_TRACK_KEY));
        output.Add("SAVE_SELECT_TRACK_KEY", PlayerPrefs.GetInt(Config.SAVE_SELECT_TRACK_KEY, 1));
        output.Add("SAVE_CAR_BOX_KEY", PlayerPrefs.GetString(Config.SAVE_CAR_BOX_KEY));
        output.Add("SAVE_STORAGE_KEY", PlayerPrefs.GetString(Config.SAVE_STORAGE_KEY));
        output.Add("SAVE_DROP_CAR_BOX_TIME_KEY", PlayerPrefs.GetString(Config.SAVE_DROP_CAR_BOX_TIME_KEY));
        output.Add("SAVE_GARAGE_RARE_SLOT_KEY", PlayerPrefs.GetString(Config.SAVE_GARAGE_RARE_SLOT_KEY));
        output.Add("SAVE_CHARACTER_KEY", PlayerPrefs.GetString(Config.SAVE_CHARACTER_KEY));
        output.Add("SAVE_SPEED_UP_KEY", PlayerPrefs.GetString(Config.SAVE_SPEED_UP_KEY));
        output.Add("SAVE_TEAM_BUFF_KEY", PlayerPrefs.GetString(Config.SAVE_TEAM_BUFF_KEY));
        output.Add("SAVE_BUFF_KEY", PlayerPrefs.GetString(Config.SAVE_BUFF_KEY));
        output.Add("SAVE_DOUBLE_GOLD_BUFF_KEY", PlayerPrefs.GetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY));
        output.Add("SAVE_RECORD_KEY", PlayerPrefs.GetString(Config.SAVE_RECORD_KEY));
        output.Add("SAVE_RECORD_CAR_COLLECT_KEY", PlayerPrefs.GetString(Config.SAVE_RECORD_CAR_COLLECT_KEY));
        output.Add("SAVE_QUEST_KEY", PlayerPrefs.GetString(Config.SAVE_QUEST_KEY));
        output.Add("SAVE_QUICK_MERGE_KEY", PlayerPrefs.GetString(Config.SAVE_QUICK_MERGE_KEY));
        output.Add("SAVE_ACHIEVEMENTS_KEY", PlayerPrefs.GetString(Config.SAVE_ACHIEVEMENTS_KEY));
        output.Add("SAVE_ATTENDANCE_KEY", PlayerPrefs.GetString(Config.SAVE_ATTENDANCE_KEY));
        output.Add("SAVE_QUIT_TIME_KEY", PlayerPrefs.GetString(Config.SAVE_QUIT_TIME_KEY));
        output.Add("SAVE_ADVERTISEMENT_STORAGE_KEY", PlayerPrefs.GetString(Config.SAVE_ADVERTISEMENT_STORAGE_KEY));
        output.Add("SAVE_PLAY_CARS_KEY", PlayerPrefs.GetString(Config.SAVE_PLAY_CARS_KEY));
        output.Add("SAVE_SHOP_STORAGE_KEY", PlayerPrefs.GetString(Config.SAVE_SHOP_STORAGE_KEY));
        output.Add("SAVE_TIME_ATTACK_LEAGUE_KEY", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY));
        output.Add("SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY", PlayerPrefs.GetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY));
        output.Add("SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY", PlayerPrefs.GetString(Config.SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY));
        output.Add("SAVE_ANALYTICS_KEY", PlayerPrefs.GetString(Config.SAVE_ANALYTICS_KEY));
        return MiniJSON.Json.Serialize(output);
    }

    /// <summary>
    /// Writes every value from a GetDataBackUp JSON string back into PlayerPrefs. A string that
    /// does not deserialize to an object changes nothing. Keys read without a ContainsKey test must
    /// be present, or the dictionary lookup throws partway through and leaves the prefs partly
    /// written.
    /// </summary>
    public static void LoadBackupData(string json)
    {
        Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        if (jsonData != null)
        {
            // MiniJSON parses whole numbers as Int64, so each value is unboxed as Int64 first and
            // then narrowed to int.
            PlayerPrefs.SetInt(Config.SAVE_UNIQUE_KEY, (int)(Int64)jsonData["SAVE_UNIQUE_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_GARAGE_NORMAL_SLOT_KEY, (int)(Int64)jsonData["SAVE_GARAGE_NORMAL_SLOT_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_PLAYER_LEVEL_KEY, (int)(Int64)jsonData["SAVE_PLAYER_LEVEL_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_PLAYER_EXP_KEY, (int)(Int64)jsonData["SAVE_PLAYER_EXP_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_ATTENDANCE_INDEX_KEY, (int)(Int64)jsonData["SAVE_ATTENDANCE_INDEX_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_EFFECT_ENABLED_KEY, (int)(Int64)jsonData["SAVE_EFFECT_ENABLED_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_CAR_PURCHASE_PRICE_KEY, (int)(Int64)jsonData["SAVE_CAR_PURCHASE_PRICE_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_INTRO_COMPLETE_KEY, (int)(Int64)jsonData["SAVE_INTRO_COMPLETE_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_FIRST_ENTER_GAME_KEY, (int)(Int64)jsonData["SAVE_FIRST_ENTER_GAME_KEY"]);
            PlayerPrefs.SetInt(Config.SAVE_FIRST_CAR_MERGE_KEY, (int)(Int64)jsonData["SAVE_FIRST_CAR_MERGE_KEY"]);
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_BUY_CAR, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_BUY_CAR"]);
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_UPGRADE, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_UPGRADE"]);
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_SPEED, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_SPEED"]);
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_SPON, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_SPON"]);
            // Reads the renamed JSON fields back into the GARAGE_HIDE and DROPDOWN_MENU prefs,
            // mirroring GetDataBackUp.
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_GARAGE_HIDE, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_TRACK"]);
            PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_DROPDOWN_MENU, (int)(Int64)jsonData["FIREBASE_CLICK_BUTTON_OPTION"]);
            PlayerPrefs.SetInt(Config.FIREBASE_RACE_START, (int)(Int64)jsonData["FIREBASE_RACE_START"]);
            // Keys inside ContainsKey guards are optional. A backup without them leaves the
            // existing local values untouched.
            if (jsonData.ContainsKey("INDUCE_REVIEW_POPUP_KEY"))
            {
                PlayerPrefs.SetInt(Config.INDUCE_REVIEW_POPUP_KEY, (int)(Int64)jsonData["INDUCE_REVIEW_POPUP_KEY"]);
            }
            if (jsonData.ContainsKey("DATA_SAVE_LOAD_INFO_POPUP_COUNT"))
            {
                PlayerPrefs.SetInt(Config.DATA_SAVE_LOAD_INFO_POPUP_COUNT, (int)(Int64)jsonData["DATA_SAVE_LOAD_INFO_POPUP_COUNT"]);
            }
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY, (int)(Int64)jsonData["SAVE_TIME_ATTACK_LEAGUE_TICKET_RESET_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_USE_FIRST_QUICK_MERGE_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_USE_FIRST_QUICK_MERGE_KEY, (int)(Int64)jsonData["SAVE_USE_FIRST_QUICK_MERGE_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_MODIFY_HIGH_GOLD_PER_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_MODIFY_HIGH_GOLD_PER_KEY, (int)(Int64)jsonData["SAVE_MODIFY_HIGH_GOLD_PER_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_HIGH_RANK_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_HIGH_RANK_KEY, (int)(Int64)jsonData["SAVE_TIME_ATTACK_HIGH_RANK_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_OPEN_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, (int)(Int64)jsonData["SAVE_TIME_ATTACK_OPEN_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_ENTER_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_ENTER_KEY, (int)(Int64)jsonData["SAVE_TIME_ATTACK_ENTER_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY, (int)(Int64)jsonData["SAVE_PURCHASE_NIGHTMARE_GACHA_COUNT_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY, (int)(Int64)jsonData["SAVE_FIRST_MERGE_NIGHTMARE_CAR_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_PVP_OPEN_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_PVP_OPEN_KEY, (int)(Int64)jsonData["SAVE_PVP_OPEN_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_PVP_ENTER_KEY"))
            {
                PlayerPrefs.SetInt(Config.SAVE_PVP_ENTER_KEY, (int)(Int64)jsonData["SAVE_PVP_ENTER_KEY"]);
            }
            // Convert.ToSingle accepts the value whether MiniJSON produced a whole-number Int64 or
            // a fractional double.
            PlayerPrefs.SetFloat(Config.SAVE_GAIN_GOLD_PER_SEC, Convert.ToSingle(jsonData["SAVE_GAIN_GOLD_PER_SEC"]));
            PlayerPrefs.SetString(Config.SAVE_GOLD_KEY, (string)jsonData["SAVE_GOLD_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_CASH_KEY, (string)jsonData["SAVE_CASH_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_TEAM_BADGE_KEY, (string)jsonData["SAVE_TEAM_BADGE_KEY"]);
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_TICKET_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_TICKET_KEY, (string)jsonData["SAVE_TIME_ATTACK_TICKET_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY, (string)jsonData["SAVE_USE_TIME_ATTACK_TICKET_TIME_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_PVP_TICKET_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_PVP_TICKET_KEY, (string)jsonData["SAVE_PVP_TICKET_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_USE_PVP_TICKET_TIME_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_USE_PVP_TICKET_TIME_KEY, (string)jsonData["SAVE_USE_PVP_TICKET_TIME_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_GEM_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_GEM_KEY, (string)jsonData["SAVE_GEM_KEY"]);
            }
            PlayerPrefs.SetString(Config.SAVE_CAR_KEY, (string)jsonData["SAVE_CAR_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_TRACK_KEY, (string)jsonData["SAVE_TRACK_KEY"]);
            // The selected track is an int among the string entries, so it needs the Int64
            // unboxing too.
            PlayerPrefs.SetInt(Config.SAVE_SELECT_TRACK_KEY, (int)(Int64)jsonData["SAVE_SELECT_TRACK_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_CAR_BOX_KEY, (string)jsonData["SAVE_CAR_BOX_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_STORAGE_KEY, (string)jsonData["SAVE_STORAGE_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_DROP_CAR_BOX_TIME_KEY, (string)jsonData["SAVE_DROP_CAR_BOX_TIME_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_GARAGE_RARE_SLOT_KEY, (string)jsonData["SAVE_GARAGE_RARE_SLOT_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_CHARACTER_KEY, (string)jsonData["SAVE_CHARACTER_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_SPEED_UP_KEY, (string)jsonData["SAVE_SPEED_UP_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_TEAM_BUFF_KEY, (string)jsonData["SAVE_TEAM_BUFF_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, (string)jsonData["SAVE_BUFF_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_DOUBLE_GOLD_BUFF_KEY, (string)jsonData["SAVE_DOUBLE_GOLD_BUFF_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_RECORD_KEY, (string)jsonData["SAVE_RECORD_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_RECORD_CAR_COLLECT_KEY, (string)jsonData["SAVE_RECORD_CAR_COLLECT_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_QUEST_KEY, (string)jsonData["SAVE_QUEST_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_QUICK_MERGE_KEY, (string)jsonData["SAVE_QUICK_MERGE_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_ACHIEVEMENTS_KEY, (string)jsonData["SAVE_ACHIEVEMENTS_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_ATTENDANCE_KEY, (string)jsonData["SAVE_ATTENDANCE_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_QUIT_TIME_KEY, (string)jsonData["SAVE_QUIT_TIME_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_ADVERTISEMENT_STORAGE_KEY, (string)jsonData["SAVE_ADVERTISEMENT_STORAGE_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_PLAY_CARS_KEY, (string)jsonData["SAVE_PLAY_CARS_KEY"]);
            PlayerPrefs.SetString(Config.SAVE_SHOP_STORAGE_KEY, (string)jsonData["SAVE_SHOP_STORAGE_KEY"]);
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_LEAGUE_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_LEAGUE_KEY, (string)jsonData["SAVE_TIME_ATTACK_LEAGUE_KEY"]);
            }
            if (jsonData.ContainsKey("SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY"))
            {
                PlayerPrefs.SetString(Config.SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY, (string)jsonData["SVAE_TIME_ATTACK_LEAGUT_LAST_ENTER_TIME_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY, (string)jsonData["SAVE_TIME_ATTACK_DAILY_FIREBASE_ENTER_KEY"]);
            }
            if (jsonData.ContainsKey("SAVE_ANALYTICS_KEY"))
            {
                PlayerPrefs.SetString(Config.SAVE_ANALYTICS_KEY, (string)jsonData["SAVE_ANALYTICS_KEY"]);
            }
        }
    }

    /// <summary>
    /// Registered by whichever component owns the skill effects. ShowSkillEffect does nothing until
    /// one is set, or after it has been set to null.
    /// </summary>
    private static SkillEffectManager m_skillEffectManager = null;
    public static void SetSkillEffectManager(SkillEffectManager manager)
    {
        m_skillEffectManager = manager;
    }
    public static void ShowSkillEffect(SkillData data)
    {
        if (m_skillEffectManager)
        {
            m_skillEffectManager.Show(data);
        }
    }

    /// <summary>
    /// Same pattern for track effects. Both ShowTrackEffect overloads do nothing while no manager
    /// is registered.
    /// </summary>
    private static TrackEffectManger m_trackEffectManger = null;
    public static void SetTrackEffectManger(TrackEffectManger manager)
    {
        m_trackEffectManger = manager;
    }
    public static void ShowTrackEffect(TrackEffectType type, CarObject carObject)
    {
        if (m_trackEffectManger)
        {
            m_trackEffectManger.Show(type, carObject);
        }
    }
    public static void ShowTrackEffect(TrackEffectType type, Vector3 pt)
    {
        if (m_trackEffectManger)
        {
            m_trackEffectManger.Show(type, pt);
        }
    }

    /// <summary>
    /// Grade labels indexed from 0 ("D") to 6 ("SSS").
    /// </summary>
    private static string[] m_carGradeString = new string[]{
        "D",
        "C",
        "B",
        "A",
        "S",
        "SS",
        "SSS",
    };
    /// <summary>
    /// Grades outside 0 to 6 give an empty string.
    /// </summary>
    public static string GetCarStatGradeString(int grade)
    {
        if (-1 < grade && grade < m_carGradeString.Length)
        {
            return m_carGradeString[grade];
        }
        return string.Empty;
    }

    /// <summary>
    /// Sprite names are numbered from 1, so grade 0 maps to "nightmare_rank_1". No range check is
    /// applied.
    /// </summary>
    public static string GetCarStatGradeSpirteName(int grade)
    {
        return string.Format("nightmare_rank_{0}", grade + 1);
    }

    /// <summary>
    /// Shifts UTC forward nine hours, moves to midnight of the next Monday in that shifted clock,
    /// then shifts back, which gives 15:00 UTC on a Sunday. Taking the ko-KR first day as Sunday
    /// (value 0): a shifted Wednesday gives limit = 3 - 0 - 7 = -4, so it adds 5 days to reach
    /// Monday 00:00, and subtracting nine hours lands on Sunday 15:00 UTC.
    /// </summary>
    public static DateTime GetNextSundayDateTimeUTC()
    {
        DateTime now = DateTime.UtcNow.AddHours(9);

        var koCulture = new System.Globalization.CultureInfo("ko-KR");
        var day = koCulture.DateTimeFormat.FirstDayOfWeek;
        var date = koCulture.Calendar.GetDayOfWeek(now);
        // limit lies between -7 and -1 when the first day is Sunday, so -limit + 1 adds 2 to 8
        // days. A shifted Monday therefore moves a full week ahead, never to the same day.
        int limit = (int)date - (int)day - 7;
        DateTime nextSunday = now.AddDays(-limit + 1).Date.AddHours(-9);
        return nextSunday;
    }

    /// <summary>
    /// Decides which single team buff a deck earns. It counts the distinct team characters present
    /// in the deck and takes the first team, in TeamTable order, whose count reaches
    /// Config.TEAMBUFF_ACTIVE_CAR_COUNT. Returns null when no team qualifies.
    /// </summary>
    public static TeamBuff CreateTeamBuf(Dictionary<int, Car> DeckCars, bool my)
    {
        TeamBuff result = null;
        Dictionary<int, int> TeamCarCounts = new Dictionary<int, int>();
        Dictionary<int, int> CharacterCarCounts = new Dictionary<int, int>();
        foreach (KeyValuePair<int, Car> pairs in DeckCars)
        {
            // Null entries in the deck are skipped and do not count toward any character or team.
            if (pairs.Value)
            {
                //캐릭터 수 체크
                int charaID = pairs.Value.Data.CharacterID;
                if (CharacterCarCounts.ContainsKey(charaID))
                {
                    CharacterCarCounts[charaID] += 1;
                }
                else
                {
                    CharacterCarCounts.Add(charaID, 1);
                }

                //팀수 체크
                int teamID = pairs.Value.Data.TeamID;
                if (TeamCarCounts.ContainsKey(teamID))
                {
                    TeamCarCounts[teamID] += 1;
                }
                else
                {
                    TeamCarCounts.Add(teamID, 1);
                }
            }
        }

        Dictionary<int, bool> VaildTeam = new Dictionary<int, bool>();

        for (int i = 0; i < TeamTable.Datas.Count; ++i)
        {
            TeamData d = TeamTable.Datas[i];
            int matchCount = 0;
            for (int j = 0; j < d.TeamCharacterIDs.Length; ++j)
            {
                // Counts characters, not cars. Two cars driven by the same character add only 1 to
                // matchCount.
                if (CharacterCarCounts.ContainsKey(d.TeamCharacterIDs[j]))
                {
                    matchCount += 1;
                }
            }
            if (Config.TEAMBUFF_ACTIVE_CAR_COUNT <= matchCount)
            {
                VaildTeam.Add(d.id, true);
                TeamBuff Data = DH_Singleton<TeamBuffManager>.Instance.GetTeamBuff(d.id);
                // Only the player's own deck (my == true) uses the enchant level stored in
                // TeamBuffManager. Other decks, or a team with no stored buff, use level 0.
                result = new TeamBuff(TeamTable.GetData(d.id), my && Data ? Data.EnchantLevel : 0);
                result.SetSkillData(matchCount);
                // Stops at the first qualifying team, so a deck can never carry two team buffs.
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Fetches the ranking first and opens the popup inside the callback, so the popup appears only
    /// if GetPvpRanking calls back.
    /// </summary>
    public static void ShowPvpRankingPopup()
    {
        DH_Singleton<PvpManager>.Instance.GetPvpRanking(() =>
        {
            PopupUI.ShowPopup(PopupType.PvpRankingPopup);
        });
    }

    /// <summary>
    /// One-time unlock. It runs while the open flag is still 0 and at least three rare cars are
    /// collected. The flag is then set to 1, so later calls skip, and the badges are refreshed to
    /// show the new state.
    /// </summary>
    public static void ShowTimeAttackOpenPopup()
    {
        if (PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY) == 0 && 3 <= DH_Singleton<RecordManager>.Instance.GetCollectRareCarCount())
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "lock_open");
            PopupUI.ShowPopup(PopupType.TimeAttackOpenPopup);
            PlayerPrefs.SetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 1);
            UI_Singleton<BadgeManager>.Instance.Refresh();
        }
    }

    /// <summary>
    /// Same one-time pattern for PvP, gated on owning at least three characters and stored under
    /// its own flag.
    /// </summary>
    public static void ShowPvpOpenPopup()
    {
        if (PlayerPrefs.GetInt(Config.SAVE_PVP_OPEN_KEY) == 0 && 3 <= DH_Singleton<CharacterManager>.Instance.GetCharacterCount())
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "audience");
            PopupUI.ShowPopup(PopupType.PvpOpenPopup);
            PlayerPrefs.SetInt(Config.SAVE_PVP_OPEN_KEY, 1);
            UI_Singleton<BadgeManager>.Instance.Refresh();
        }
    }

    /// <summary>
    /// Index into ConfigTable.PvpMatchScores for the current match search. PvpFindEnemy resets it
    /// on the first attempt and advances it after each request.
    /// </summary>
    private static int m_pvpFindEnemyCount = 0;
    /// <summary>
    /// Only the hour, minute, second and millisecond of these two values are read: ValidPvpTime
    /// copies them onto the current Sunday to form the blocked window.
    /// </summary>
    public static DateTime PVP_RANKING_SERVER_CHECK_MIN_TIME = new DateTime(2000, 1, 1, 14, 30, 0, 0, DateTimeKind.Utc);
    public static DateTime PVP_RANKING_SERVER_CHECK_MAX_TIME = new DateTime(2000, 1, 1, 15, 30, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Asks the server for the nickname and writes it to the debug log when the response carries
    /// one. Nothing else is stored.
    /// </summary>
    public static void GetNickname(Action finishedCallback)
    {
        MRWWW.instance.Send(Config.URL_GET_NICKNAME, new Dictionary<string, object>() { { "nickName", "1" } }, (bool success, JSONObject json) =>
        {
            if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
            {
                JSONObject result = json.GetJSONObject("result");
                if (result != null && result.Get("nickName") != null)
                {
                    string nickname = result.GetString("nickName");
                    Debug.Log(nickname);
                }
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// Serializes each deck car's save data keyed by deck slot. MiniJSON writes the int keys as
    /// strings, which is why DeserializePvpInfo parses them back with int.Parse.
    /// </summary>
    public static string CreatePvpInfo(Dictionary<int, Car> pvpDeck, BuffManager buffManager)
    {
        Dictionary<int, Dictionary<string, object>> outCarSavedata = new Dictionary<int, Dictionary<string, object>>();
        foreach (KeyValuePair<int, Car> pair in pvpDeck)
        {
            outCarSavedata.Add(pair.Key, pair.Value.getSaveData());
        }
        return MiniJSON.Json.Serialize(outCarSavedata);
    }

    /// <summary>
    /// Rebuilds cars from CreatePvpInfo output. It passes no buff list and no team buff, so stats
    /// come only from each car's own saved data.
    /// </summary>
    public static Dictionary<int, Car> DeserializePvpInfo(string s, bool isEnemy)
    {
        Dictionary<int, Car> outCarDeck = new Dictionary<int, Car>();
        Dictionary<string, object> pairss = MiniJSON.Json.Deserialize(s) as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> pair in pairss)
        {
            outCarDeck.Add(int.Parse(pair.Key), new Car(pair.Value as Dictionary<string, object>, isEnemy, null, null));
        }
        return outCarDeck;
    }

    /// <summary>
    /// Newer format: an object with "Cars" (slot to getSaveData(true)), plus "Buff" and "TeamBuff"
    /// only when those are non-null. DeserializePvpInfoB reads this shape.
    /// </summary>
    public static string CreatePvpInfoB(Dictionary<int, Car> pvpDeck, BuffManager buffManager, TeamBuff teamBuff)
    {
        Dictionary<string, object> outPvpInfo = new Dictionary<string, object>();
        Dictionary<int, Dictionary<string, object>> outCarSavedata = new Dictionary<int, Dictionary<string, object>>();
        foreach (KeyValuePair<int, Car> pair in pvpDeck)
        {
            outCarSavedata.Add(pair.Key, pair.Value.getSaveData(true));
        }
        outPvpInfo.Add("Cars", outCarSavedata);

        if (buffManager)
        {
            outPvpInfo.Add("Buff", buffManager.GetJsonSaveData());
        }

        if (teamBuff)
        {
            outPvpInfo.Add("TeamBuff", teamBuff.getSaveData(true));

        }
        return MiniJSON.Json.Serialize(outPvpInfo);
    }

    /// <summary>
    /// Builds an NPC opponent in the same shape as CreatePvpInfoB, from table data. Null data
    /// serializes an empty object.
    /// </summary>
    public static string CreatePvpNpcPvpInfo(PvpNpcData data)
    {
        Dictionary<string, object> outPvpInfo = new Dictionary<string, object>();
        if (data)
        {
            List<int> charaIDs = new List<int>();
            Dictionary<int, Dictionary<string, object>> outCarSavedata = new Dictionary<int, Dictionary<string, object>>();
            // CarIds and StatGrades are index-aligned. Car keys are the array index, so a car id
            // with no table row leaves a gap in the slot numbers.
            for (int i = 0; i < data.CarIds.Length; ++i)
            {
                CarData carData = CarTable.GetData(data.CarIds[i]);
                if (carData)
                {
                    Car car = new Car(carData, data.StatGrades[i],
                        new Character(
                            CharacterTable.GetData(carData.CharacterID),
                            data.CharacterUpgradeLevel
                            )
                        );
                    if (car)
                    {
                        // Each distinct character is recorded once, so the team test below counts
                        // characters the same way CreateTeamBuf does.
                        outCarSavedata.Add(i, car.getSaveData(true));
                    }
                    if (charaIDs.Contains(carData.CharacterID) == false)
                    {
                        charaIDs.Add(carData.CharacterID);
                    }
                }
            }
            outPvpInfo.Add("Cars", outCarSavedata);

            BuffList buffList = new BuffList(data.PartsUpgradeLevel);
            if (buffList)
            {
                outPvpInfo.Add("Buff", buffList.GetJsonSaveData());
            }

            Dictionary<int, bool> VaildTeam = new Dictionary<int, bool>();

            for (int i = 0; i < TeamTable.Datas.Count; ++i)
            {
                TeamData d = TeamTable.Datas[i];
                int matchCount = 0;
                for (int j = 0; j < d.TeamCharacterIDs.Length; ++j)
                {
                    if (charaIDs.Contains(d.TeamCharacterIDs[j]))
                    {
                        matchCount += 1;
                    }
                }
                // As in CreateTeamBuf, only the first qualifying team is written. Its level comes
                // from the NPC's TeamUpgradeLevel, not from the player's TeamBuffManager.
                if (Config.TEAMBUFF_ACTIVE_CAR_COUNT <= matchCount)
                {
                    VaildTeam.Add(d.id, true);
                    TeamBuff tmp = new TeamBuff(TeamTable.GetData(d.id), data.TeamUpgradeLevel);
                    tmp.SetSkillData(matchCount);
                    if (tmp)
                    {
                        outPvpInfo.Add("TeamBuff", tmp.getSaveData(true));
                    }
                    break;
                }
            }
        }
        return MiniJSON.Json.Serialize(outPvpInfo);
    }

    /// <summary>
    /// Uploads one record per PvpNpcTable row in a single request. Each record carries a uid built
    /// from the row index, the nickname, the generated deck JSON and the trophy count as score.
    /// </summary>
    public static void CreatePvpNpcs()
    {
        List<Dictionary<string, object>> enemys = new List<Dictionary<string, object>>();
        for (int i = 0; i < PvpNpcTable.Datas.Count; ++i)
        {
            Dictionary<string, object> save = new Dictionary<string, object>();
            // The uid depends only on the row's position, so reordering the table changes which
            // NPC owns which uid.
            save.Add("uid", string.Format("PvpNpc__{0}", i));
            save.Add("nickName", PvpNpcTable.Datas[i].Nickname);
            save.Add("pvpInfo", CreatePvpNpcPvpInfo(PvpNpcTable.Datas[i]));
            save.Add("score", PvpNpcTable.Datas[i].Trophy);
            enemys.Add(save);
        }

        MRWWW.instance.Send(Config.URL_PVP_CREATE_NPC, new Dictionary<string, object>() { { "npcs", enemys } }, (bool success, JSONObject json) =>
        {
            if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
            {
                JSONObject result = json.GetJSONObject("result");
                if (result != null && result.Get("enemys") != null)
                {
                }
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// Sends one delete request per uid, covering "PvpNpc__0" through "PvpNpc__9", and waits for no
    /// response.
    /// </summary>
    public static void DeletePvpNpcs()
    {
        for (int i = 0; i < 10; ++i)
        {
            MRWWW.instance.Send(Config.URL_PVP_DELETE_NPC, new Dictionary<string, object>() { { "uid", string.Format("PvpNpc__{0}", i) } });
        }
    }

    /// <summary>
    /// Parses the CreatePvpInfoB format. outTeamBuff is assigned before the cars are read, so it is
    /// set even when the method returns null for invalid JSON or a missing "Cars" entry.
    /// </summary>
    public static Dictionary<int, Car> DeserializePvpInfoB(string s, bool isEnemy, out TeamBuff outTeamBuff)
    {
        Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(s) as Dictionary<string, object>;

        TeamBuff tmp = null;

        if (jsonData != null && jsonData.ContainsKey("TeamBuff"))
        {
            tmp = new TeamBuff(jsonData["TeamBuff"] as Dictionary<string, object>);
        }

        outTeamBuff = tmp;

        if (jsonData != null && jsonData.ContainsKey("Cars"))
        {
            BuffList buffList = null;
            if (jsonData.ContainsKey("Buff"))
            {
                // The reader expects "Buff" to hold a string that BuffList parses itself, not a
                // nested object. Every car in the deck shares the resulting list.
                buffList = new BuffList(jsonData["Buff"] as string);
            }

            Dictionary<string, object> pairss = jsonData["Cars"] as Dictionary<string, object>;
            Dictionary<int, Car> outCarDeck = new Dictionary<int, Car>();
            foreach (KeyValuePair<string, object> pair in pairss)
            {
                Car car = new Car(pair.Value as Dictionary<string, object>, isEnemy, buffList, null);
                // The team buff is attached only to cars whose team matches the buff's team. Other
                // cars in the same deck get no team bonus.
                if (tmp && tmp.TeamData.id == car.Data.TeamID)
                {
                    car.SetExtraTeamBuff(tmp);
                }
                outCarDeck.Add(int.Parse(pair.Key), car);
            }
            return outCarDeck;
        }

        return null;
    }

    /// <summary>
    /// Uploads the deck JSON. The callback receives true only if the server reports success and
    /// echoes "pvpInfo" back. Any other outcome, including a failed request, gives false.
    /// </summary>
    public static void SetPvpInfo(string pvpinfo, Action<bool> finishedCallback)
    {
        MRWWW.instance.Send(Config.URL_SET_PVPINFO, new Dictionary<string, object>() { { "pvpInfo", pvpinfo } }, (bool success, JSONObject json) =>
        {
            bool res = false;
            if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
            {
                JSONObject result = json.GetJSONObject("result");
                if (result != null && result.Get("pvpInfo") != null)
                {
                    res = true;
                }
            }
            else
            {
            }

            if (finishedCallback != null)
            {
                finishedCallback(res);
            }
        });
    }

    /// <summary>
    /// Looks for an opponent inside a score band that widens with each retry. The band is
    /// ±PvpMatchScores[step] around myScore, and its lower bound is clamped at 0; with a score of
    /// 100 and a width of 50, the search range is 50 to 150.
    /// </summary>
    public static void PvpFindEnemy(int myScore, bool isFirst, Action<bool, PvpUser> finishedCallback)
    {
        if (isFirst)
        {
            m_pvpFindEnemyCount = 0;
        }

        MRWWW.instance.Send(Config.URL_FIND_ENEMY,
            new Dictionary<string, object>()
            {
                { "minScore", Mathf.Max(0, myScore - ConfigTable.PvpMatchScores[m_pvpFindEnemyCount]) },
                { "maxScore", myScore + ConfigTable.PvpMatchScores[m_pvpFindEnemyCount] },
                { "listCount", 1 },
                { "data", false },
            },
            (bool success, JSONObject json) =>
        {
            bool res = false;
            PvpUser user = null;
            if (success)
            {
                if (json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
                {
                    JSONObject result = json.GetJSONObject("result");
                    if (result != null && result.Get("enemys") != null)
                    {
                        List<JSONObject> jsonList = result.GetJSONList("enemys");
                        if (jsonList != null && 0 < jsonList.Count)
                        {
                            user = new PvpUser(jsonList[0]);
                            res = true;
                            if (finishedCallback != null && user != null)
                            {
                                finishedCallback(res, user);
                            }
                        }
                    }
                }
                else
                {

                }

                // On an empty result it retries with the next width until the step has passed the
                // last index. With three widths and responses arriving after Send returns, the
                // step reaches 1, 2 and then 3, and the third miss reports failure.
                if (res == false && user == null)
                {
                    if (finishedCallback != null && (ConfigTable.PvpMatchScores.Length - 1) < m_pvpFindEnemyCount)
                    {
                        finishedCallback(res, user);
                    }
                    else
                    {
                        PvpFindEnemy(myScore, false, finishedCallback);
                    }
                }
            }
            else if (finishedCallback != null)
            {
                finishedCallback(false, null);
            }
        });

        // Runs right after the request is issued, so when a response is handled later the step
        // already points at the next width.
        ++m_pvpFindEnemyCount;
    }

    /// <summary>
    /// Copies the nickname and score into MRUser and PvpManager as each one arrives. Success is
    /// reported only when both are present, so a partial response still updates state but returns
    /// false.
    /// </summary>
    public static void GetUserInfo(Action<bool> finishedCallback)
    {
        MRWWW.instance.Send(Config.URL_GET_USERINFO,
            new Dictionary<string, object>() { { "data", false }, { "pvpInfo", false } },
            (bool success, JSONObject json) =>
        {
            bool res = false;
            if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
            {
                JSONObject result = json.GetJSONObject("result");
                if (result != null)
                {
                    int tmp = 0;
                    if (result.Get("nickName") != null)
                    {
                        DH_Singleton<MRUser>.Instance.SetNickname(result.GetString("nickName"));
                        ++tmp;
                    }
                    if (result.Get("score") != null)
                    {
                        PvpManager.PVP_SCORE = result.GetInt("score");
                        ++tmp;
                    }

                    if (2 <= tmp)
                    {
                        res = true;
                    }
                }
            }
            else
            {

            }

            if (finishedCallback != null)
            {
                finishedCallback(res);
            }
        });
    }

    /// <summary>
    /// Reports a win as 1 and a loss as 0. The score and winning streak are replaced by the
    /// server's values, each only when present, and nothing is signalled to the caller.
    /// </summary>
    public static void SetPvpResult(bool win)
    {
        MRWWW.instance.Send(Config.URL_PVP_RESULT, new Dictionary<string, object>() { { "result", win ? 1 : 0 } }, (bool success, JSONObject json) =>
        {
            if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
            {
                JSONObject result = json.GetJSONObject("result");
                if (result != null)
                {
                    if (result.Get("score") != null)
                    {
                        PvpManager.PVP_SCORE = result.GetInt("score");
                    }
                    if (result.Get("winningStreak") != null)
                    {
                        PvpManager.WINNIG_STREAK = result.GetInt("winningStreak");
                    }
                }
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// Refreshes server time and then blocks PvP during the maintenance window. Outside that window
    /// the callback receives the GetServerTime success flag.
    /// </summary>
    public static void ValidPvpTime(bool isAlert, Action<bool> callback)
    {
        MRWWW.instance.GetServerTime((bool success) =>
        {
            DateTime now = Timef.time.ToUniversalTime();
            // The test uses UTC, so the window falls on Sunday in UTC. It contains the Sunday
            // 15:00 UTC moment returned by GetNextSundayDateTimeUTC when the first day is Sunday.
            if (now.DayOfWeek == DayOfWeek.Sunday)
            {
                DateTime min_time = new DateTime(now.Year, now.Month, now.Day, PVP_RANKING_SERVER_CHECK_MIN_TIME.Hour, PVP_RANKING_SERVER_CHECK_MIN_TIME.Minute, PVP_RANKING_SERVER_CHECK_MIN_TIME.Second, PVP_RANKING_SERVER_CHECK_MIN_TIME.Millisecond, DateTimeKind.Utc);
                DateTime max_time = new DateTime(now.Year, now.Month, now.Day, PVP_RANKING_SERVER_CHECK_MAX_TIME.Hour, PVP_RANKING_SERVER_CHECK_MAX_TIME.Minute, PVP_RANKING_SERVER_CHECK_MAX_TIME.Second, PVP_RANKING_SERVER_CHECK_MAX_TIME.Millisecond, DateTimeKind.Utc);
                // Both comparisons are strict, so exactly 14:30:00 or 15:30:00 is still allowed.
                if (min_time < now && now < max_time)
                {
                    if (isAlert)
                    {
                        WarningPopupData popupData = new WarningPopupData(LangPack.Get("PvpServerCheckDescWarningAlert"), "OK");
                        PopupUI.ShowPopup(PopupType.WarningPopup, popupData);
                    }
                    if (callback != null)
                    {
                        callback(false);
                    }
                    // Returns so the callback gets exactly one call, false, during the window.
                    return;
                }
            }
            if (callback != null)
            {
                callback(success);
            }
        });
    }
}
