/*
 * Models one car card: its table data, driver character, skill, team buffs and stat grade, plus
 * the race math built from them. Each constructor fills a different subset of fields: a slot card
 * from table data, a card rebuilt from a saved or drop-table dictionary, a merged card with a
 * given grade, or a monster with fixed stats. Speed, Cornering, Gear and Gold add the car's base
 * value and the character's value. GetBezierRouteSpeed and GetTrackFinishGold then apply skills,
 * buffs and scene multipliers. A card's skill runs through ActiveSkill, SkillCountDown and
 * EndSkill in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Car : Nullable
{
    private CarData m_data = null;
    private Character m_character = null;
    private Skill m_skill = null;
    private TeamBuff m_teamBuff = null;
    /// <summary>
    /// Returned by TeamBuff outside the Game scene instead of m_teamBuff; _set resets it to null
    /// each time it runs.
    /// </summary>
    private TeamBuff m_extraTeamBuff = null;
    /// <summary>
    /// Set only by the monster constructor; when true, Speed, Cornering and Gear return the fixed
    /// values below and ignore data and character.
    /// </summary>
    private bool m_isFixedStat = false;
    /// <summary>
    /// Loaded only for CarStatsType.Random data; the Base* properties index it by StatGrade.
    /// </summary>
    private CarStatData m_carStatData = null;

    /// <summary>
    /// When set, every buff lookup in the race math reads this list instead of the global
    /// BuffManager.
    /// </summary>
    private BuffList m_buffList = null;

    /// <summary>
    /// Fixed stats given by the monster constructor and returned as they are, without the 0.01
    /// scaling used for normal cars.
    /// </summary>
    private float m_fiexdStatSpeed = 0f;
    private float m_fiexdStatCornering = 0f;
    private float m_fiexdStatGear = 0f;

    private CarStatus m_status = CarStatus.Wait;

    public Car(CarData data, int slotIndex, int statGrade = -1)
    {
        UniqueKey = MRUtil.UseUniqueKey;
        // StatGrade is set before _set because _set rolls a random grade only while it is still
        // -1, the default here.
        StatGrade = statGrade;
        _set(data, slotIndex);
    }

    /// <summary>
    /// 드랍테이블등을 읽어서 만들때 사용하는 카드
    /// </summary>
    public Car(Dictionary<string, object> dict, bool isenemy = false, BuffList buffList = null, Character character = null)
    {
        isEnemy = isenemy;

        // Values are unboxed as long before narrowing, so each entry must be a boxed long or the
        // cast throws InvalidCastException.
        int carID = (int)(long)dict["ID"];

        // When the key is absent StatGrade stays at 0 rather than -1, so _set does not roll a
        // grade for it.
        if (dict.ContainsKey("StatGrade"))
        {
            StatGrade = (int)(long)dict["StatGrade"];
        }

        // A caller-supplied character wins; otherwise one is rebuilt from the nested dictionary,
        // and if both are missing _set asks CharacterManager.
        if (character == null && dict.ContainsKey("Character"))
        {
            character = new Character((Dictionary<string, object>)dict["Character"]);
        }
        _set(CarTable.GetData(carID), (int)(long)dict["SlotIndex"], character);
        // UniqueKey and the buff list are assigned after _set, which touches neither of them.
        UniqueKey = (int)(long)dict["UniqueKey"];
        m_buffList = buffList;
    }

    /// <summary>
    /// 병합하여 등급이 올라갈때 사용하는 카드
    /// </summary>
    public Car(CarData data, int statGrade, Character character)
    {
        // Unlike the other data constructors, this one does not call _set. The team buff stays
        // null, no character is looked up, and the given grade is kept as is.
        m_data = data;
        m_character = character;
        UniqueKey = -1;
        StatGrade = statGrade;
        SlotIndex = 0;

        if (data)
        {
            SkillData skillData = SkillTable.GetData(data.SkillID);
            m_skill = skillData ? new Skill(skillData) : null;

            if (data.CarStatsType == CarStatsType.Random)
            {
                m_carStatData = CarStatTable.GetData(data.StatID);
            }
        }
    }

    /// <summary>
    /// 몬스터 등장을 위한 카드
    /// </summary>
    public Car(CarData data, float speed, float cornering, float gear)
    {
        m_data = data;
        m_character = null;
        m_teamBuff = null;
        m_skill = null;
        // Only the data and the three fixed stats are set, so Skill is null and no skill can start
        // for a monster.
        m_isFixedStat = true;
        m_fiexdStatSpeed = speed;
        m_fiexdStatCornering = cornering;
        m_fiexdStatGear = gear;
    }

    public bool isEnemy { get; protected set; }

    /// <summary>
    /// 직선델타타임
    /// </summary>
    public float Speed
    {
        get
        {
            // 몬스터인 경우 FixedStat
            if (m_isFixedStat)
            {
                return m_fiexdStatSpeed;
            }
            else
            {
                float total = 0f;
                if (Data)
                {
                    // Base and character values are stored as percentages. For example, BaseSpeed
                    // 120 plus character Speed 30 gives 1.2 + 0.3 = 1.5.
                    total += (BaseSpeed * 0.01f);
                }
                if (m_character)
                {
                    total += (m_character.Speed * 0.01f);
                }
                return total;
            }
        }
    }

    /// <summary>
    /// Reads Data without a null check, so Data must be set. Fixation data supplies its own value.
    /// Any other stats type uses the stat table at StatGrade, or 0 when no stat data was loaded.
    /// </summary>
    public float BaseSpeed { get { return Data.CarStatsType == CarStatsType.Fixation ? Data.BaseSpeed : (m_carStatData ? m_carStatData.GetBaseSpeed(StatGrade) : 0f); } }

    /// <summary>
    /// 코너델타타임
    /// </summary>
    public float Cornering
    {
        get
        {
            // 몬스터인 경우 FixedStat
            if (m_isFixedStat)
            {
                return m_fiexdStatCornering;
            }
            else
            {
                float total = 0f;
                if (Data)
                {
                    total += (BaseCornering * 0.01f);
                }
                if (m_character)
                {
                    total += (m_character.Cornering * 0.01f);
                }
                return total;
            }
        }
    }

    public float BaseCornering { get { return Data.CarStatsType == CarStatsType.Fixation ? Data.BaseCornering : (m_carStatData ? m_carStatData.GetBaseCornering(StatGrade) : 0f); } }

    /// <summary>
    /// 시작 가속
    /// </summary>
    public float Gear
    {
        get
        {
            // 몬스터인 경우 FixedStat
            if (m_isFixedStat)
            {
                return m_fiexdStatGear;
            }
            else
            {
                float total = 0f;
                if (Data)
                {
                    total += (BaseGear * 0.01f);
                }
                if (m_character)
                {
                    total += (m_character.Gear * 0.01f);
                }
                return total;
            }
        }
    }

    public float BaseGear { get { return Data.CarStatsType == CarStatsType.Fixation ? Data.BaseGear : (m_carStatData ? m_carStatData.GetBaseGear(StatGrade) : 0f); } }

    /// <summary>
    /// Gold is not scaled by 0.01 and ignores m_isFixedStat, unlike the speed stats.
    /// </summary>
    public int Gold
    {
        get
        {
            int total = 0;
            if (Data)
            {
                total += BaseGold;
            }
            if (m_character)
            {
                total += (int)m_character.Gold;
            }
            return total;
        }
    }

    /// <summary>
    /// The stat-table gold is a float and the cast truncates it, so 12.9 becomes 12.
    /// </summary>
    public int BaseGold { get { return Data.CarStatsType == CarStatsType.Fixation ? Data.BaseGold : (int)(m_carStatData ? m_carStatData.GetBaseGold(StatGrade) : 0f); } }

    public int SlotIndex { get; protected set; }

    public int UniqueKey { get; protected set; }
    public bool isBooster { get; set; }

    /// <summary>
    /// 팀버프 체크용.. 팀원 수
    /// </summary>
    public int EqualsTeamCarCount { get; set; }

    [HideInInspector]
    public CarStatus Status { get { return m_status; } }
    public CarData Data { get { return m_data; } }
    public Character Character { get { return m_character; } }
    public Skill Skill { get { return m_skill; } }

    public int SkillCount { get; protected set; }

    public bool isActiveSkill { get; protected set; }


    /// <summary>
    /// Outside the Game scene the buff comes only from SetExtraTeamBuff, so it is null until that
    /// is called.
    /// </summary>
    public TeamBuff TeamBuff { get { return MRUser.Scene == Scene.Game ? m_teamBuff : m_extraTeamBuff; } }

    public bool isActiveTeamBuff { get { return TeamBuff && TeamBuff.IsActive; } }


    public bool isFixedStat { get { return m_isFixedStat; } }

    /// <summary>
    /// 0~2(기본~3등급 랜덤)
    /// </summary>
    public int StatGrade { get; protected set; }
    public BuffList BuffList { get { return m_buffList; } }

    /// <summary>
    /// Returns false when there is no skill or the skill is already running, so an active skill is
    /// never restarted or its count reset.
    /// </summary>
    public bool ActiveSkill()
    {
        if (Skill && !isActiveSkill)
        {
            isActiveSkill = true;
            SkillCount = Skill.Count;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each call uses one charge. With Skill.Count 3, the first two calls return false and the
    /// third ends the skill and returns true.
    /// </summary>
    public bool SkillCountDown()
    {
        SkillCount--;

        if (0 >= SkillCount)
        {
            EndSkill();

            return true;
        }
        return false;
    }

    public void EndSkill()
    {
        isActiveSkill = false;
    }

    /// <summary>
    /// Shared setup for the first two constructors. A null data clears the character, team buff,
    /// stat data and grade.
    /// </summary>
    private void _set(CarData data, int slotIndex, Character character = null)
    {
        m_data = data;
        SlotIndex = slotIndex;
        ClearExtraTeamBuff();
        if (data)
        {
            // A passed character is used as is; otherwise the shared instance for the data's
            // CharacterID is taken from CharacterManager.
            m_character = character ? character : CharacterManager.Instance.GetCharacter(data.CharacterID);
            m_teamBuff = TeamBuffManager.Instance.GetTeamBuff(data.TeamID);

            SkillData skillData = SkillTable.GetData(data.SkillID);
            m_skill = skillData ? new Skill(skillData) : null;

            if (data.CarStatsType == CarStatsType.Random)
            {
                m_carStatData = CarStatTable.GetData(data.StatID);
                if (StatGrade == -1)
                {
                    // The random grade is rolled once, here. After that the card keeps it, and
                    // getSaveData writes it back out.
                    StatGrade = ConfigTable.GetMergeRareRandomStatGrade();
                }
            }
        }
        else
        {
            m_character = null;
            m_teamBuff = null;
            StatGrade = -1;
            m_carStatData = null;
        }
    }

    /// <summary>
    /// Looks the character up again from CharacterManager by the data's CharacterID, replacing any
    /// character passed in at construction.
    /// </summary>
    public void RefreshCharacter()
    {
        if (m_data)
        {
            m_character = CharacterManager.Instance.GetCharacter(m_data.CharacterID);
        }
    }

    public void SetExtraTeamBuff(TeamBuff buff)
    {
        m_extraTeamBuff = buff;
    }

    public void ClearExtraTeamBuff()
    {
        m_extraTeamBuff = null;
    }

    public void SetSlotIndex(int index)
    {
        SlotIndex = index;
    }

    public void SetStatus(CarStatus s)
    {
        m_status = s;
    }

    /// <summary>
    /// The keys match those read by the dictionary constructor. Data must be non-null, and the
    /// character is nested only on request.
    /// </summary>
    public Dictionary<string, object> getSaveData(bool isCharacter = false)
    {
        Dictionary<string, object> saveDict = new Dictionary<string, object>();
        saveDict.Add("ID", Data.id);
        saveDict.Add("SlotIndex", SlotIndex);
        saveDict.Add("UniqueKey", UniqueKey);
        saveDict.Add("StatGrade", StatGrade);
        if (isCharacter && m_character)
        {
            saveDict.Add("Character", m_character.getSaveData());
        }
        return saveDict;
    }

    /// <summary>
    /// Straight and corner sections are split on route.CornerResistance: at 1 or above, Gear and
    /// straight bonuses apply; below 1, only the cornering factor changes.
    /// </summary>
    public float GetBezierRouteSpeed(BezierRoute route, Track track, bool ignoreSkill = false)
    {
        float multiple = 1f;
        float gear = 0f;
        float cornerResistance = 1f;
        float motor = 0f;
        if (1f <= route.CornerResistance)
        {
            gear += Gear;
            // Each buff comes from the car's own BuffList when one is set, otherwise from the
            // global BuffManager.
            Buff gearBuff = BuffList ? BuffList.GetBuff(SkillType.Gear) : BuffManager.Instance.GetBuff(SkillType.Gear);
            if (gearBuff)
            {
                gear += gearBuff.Value;
            }
            multiple += isActiveTeamBuff && TeamBuff.TeamData.SkillType == SkillType.TeamSpeedUpStraight ? TeamBuff.Skill.Rate : 0f;
        }
        else
        {
            Buff bearingBuff = BuffList ? BuffList.GetBuff(SkillType.Bearing) : BuffManager.Instance.GetBuff(SkillType.Bearing);
            // The resistance blends 1 with the cornering total. With CornerResistance 0.6 and
            // Cornering 0.8, and no buffs, it is 0.4 + 0.6 × 0.8 = 0.88.
            cornerResistance = (1f - route.CornerResistance) + (route.CornerResistance * (Cornering + (isActiveTeamBuff && TeamBuff.TeamData.SkillType == SkillType.TeamSpeedUpCornering ? TeamBuff.Skill.Rate : 0f) + (bearingBuff ? bearingBuff.Value : 0f)));
        }
        Buff motorBuff = BuffList ? BuffList.GetBuff(SkillType.Motor) : BuffManager.Instance.GetBuff(SkillType.Motor);
        if (motorBuff)
        {
            motor = motorBuff.Value;
        }

        // 트랙 저항
        float restRate = 1f;
        if (track)
        {
            float restValue = 0f;
            if (Skill)
            {
                // Skill.IncreaseRate is added to the track rate here when the skill matches the
                // element. The same rate is reused below as the booster multiplier.
                if (Skill.SkillType == SkillType.SpeedUpIceTrack && track.Data.Elemental == Elemental.Ice || Skill.SkillType == SkillType.SpeedUpEarthTrack && track.Data.Elemental == Elemental.Earth)
                {
                    restValue += Skill.IncreaseRate;
                }
            }

            Buff trackresistance = null;
            switch (track.Data.Elemental)
            {
                case Elemental.Neutal:
                    trackresistance = BuffList ? BuffList.GetBuff(SkillType.NeutalTrackResistance) : BuffManager.Instance.GetBuff(SkillType.NeutalTrackResistance);
                    break;
                case Elemental.Earth:
                    trackresistance = BuffList ? BuffList.GetBuff(SkillType.OffroadTrackResistance) : BuffManager.Instance.GetBuff(SkillType.OffroadTrackResistance);
                    break;
                case Elemental.Ice:
                    trackresistance = BuffList ? BuffList.GetBuff(SkillType.IceTrackResistance) : BuffManager.Instance.GetBuff(SkillType.IceTrackResistance);
                    break;
                default:
                    break;
            }

            if (trackresistance)
            {
                restValue += trackresistance.Value;
            }

            // The track element's resistance lowers the rate, and skill and buff bonuses add back.
            // For example, resistance 0.3 with a 0.1 skill bonus gives 1 − 0.3 + 0.1 = 0.8.
            restRate = 1f - track.Data.ElementalResistance + restValue;
        }

        // Example on a straight with DistanceRate 1, Speed 1.5, gear 0.2 and all other factors 1:
        // the rate is 1.7.
        float rate = route.DistanceRate * (Speed + gear + motor) * multiple * cornerResistance * restRate;
        // A booster with IncreaseRate 0.5 makes 1.7 into 2.55; TimeAttack, Pvp or the user
        // speed-up doubles it to 5.1. ignoreSkill drops only the booster factor.
        rate = rate * (!ignoreSkill && Skill && isBooster ? 1f + Skill.IncreaseRate : 1f) * (MRUser.Scene == Scene.TimeAttackGame || MRUser.Scene == Scene.Pvp || DH_Singleton<MRUser>.Instance.isSpeedUp() ? 2 : 1) * (isActiveTeamBuff && TeamBuff.TeamData.SkillType == SkillType.TeamSpeedUp ? 1f + TeamBuff.Skill.Rate : 1f);
        return rate;
    }

    public int GetTrackFinishGold()
    {
        float multiple = 1f;
        // The team bonus applies only when the active team skill is TeamIncreaseGold.
        if (isActiveTeamBuff && TeamBuff && TeamBuff.TeamData.SkillType == SkillType.TeamIncreaseGold)
        {
            multiple += TeamBuff.Skill.Rate;
        }
        // Example: Gold 50 plus track GoldValue 30 plus a battery buff of 5 gives 85. A team rate
        // of 0.2 gives floor(102) = 102, and the double-gold buff makes it 204.
        int gold = Gold + TrackManager.Instance.selectTrack.GoldValue;
        Buff batteryBuff = BuffList ? BuffList.GetBuff(SkillType.Battery) : BuffManager.Instance.GetBuff(SkillType.Battery);
        if (batteryBuff)
        {
            gold += (int)batteryBuff.Value;
        }
        // Flooring runs only when a team bonus raised the multiplier, so plain totals pass through
        // unchanged.
        gold = 1f < multiple ? Mathf.FloorToInt(gold * multiple) : gold;
        gold = DH_Singleton<MRUser>.Instance.isDoubleGoldBuff() ? gold * 2 : gold;
        return gold;
    }
}
