/// <summary>
/// Shared enumerations of the game. Each member without an explicit value is numbered from 0 in
/// declaration order, so inserting or reordering members changes the numbers seen by any code that
/// casts them.
/// </summary>
public enum Scene { None, Intro, Title, Game, TimeAttackGame, Pvp }

public enum PopupType
{
    AchievementPopup, AttendancePopup, CarGuidePopup, CarInfoPopup, CharacterInfoPopup, CheatPopup, CommonYesNoPopup,
    CouponPopup, CreditPopup, CrossBannerPopup, DataSaveLoadInfoPopup, DronePopup, FaqDetailPopup, FaqPopup,
    GachaResultPopup, GameServiceEndNoticePopup, HelpPopup, MergeAnimationPopup, MessagePopup, NicknamePopup,
    OfflineRewardPopup, PackagePopup, PlayerInfoPopup, PlayerLevelUPPopup, PurchasePopup, PurchaseResultPopup,
    PvpEnterPopup, PvpOpenPopup, PvpRankingPopup, PvpRankingRewardInfoPopup, PvpRankingRewardPopup, PvpResultFailPopup,
    PvpResultWinPopup, PvpStartPopup, PvpUserInfoPopup, QuestPassPopup, QuickMergeGuidePopup, QuickMergePopup,
    RareMergeAnimationPopup, ReviewPopup, RewardPopup, SettingPopup, ShopInducePopup, ShopPopup, SpeedUpPopup,
    SponsorPopup, StandbyModePopup, StatGradeInfoPopup, TimeAttackEnterPopup, TimeAttackOpenPopup,
    TimeAttackResultFailPopup, TimeAttackResultSuccessPopup, TimeAttackStartPopup, TimeAttackTicketResetPopup,
    TrackPopup, UnlockCarInfoLimitedPopup, UnlockCarInfoPopup, UnlockGarageSlotPopup, UpdateAlertPopup, UpgradePopup,
    /// <summary>
    /// OutOfIndex comes last, so its value equals the number of popup types before it.
    /// </summary>
    WarningPopup, OutOfIndex
}

/// <summary>
/// None is 2 here, not 0; the same holds for BoxType.
/// </summary>
public enum GarageType { Normal, Rare, None }

public enum RewardType { Gold, Diamond, Gem, TeamBadge, Car, CarBox, Item, GarageSlot, TrackSlot, TimeAttackTicket }

public enum WealthType { Gold, Dia, Gem, TeamBadge, TimeAttackTicket, PvpTicket }

/// <summary>
/// PriceType has AD, which WealthType lacks, and spells Diamond where WealthType has Dia.
/// </summary>
public enum PriceType { Gold, Diamond, Gem, TeamBadge, AD }

public enum CommonStatus { Cache, Play }

public enum CarStatus { Wait, Play, Lock }

public enum CommonMissionStatus { None, Progress, Complete, Fail }

public enum SkillType
{
    /// <summary>
    /// None is 0, so a default SkillType value is None.
    /// </summary>
    None, IncreaseGold, SpeedUpStraight, SpeedUpCornering, SpeedUpEarthTrack, SpeedUpIceTrack, NeutalTrackResistance,
    OffroadTrackResistance, IceTrackResistance, TeamIncreaseGold, TeamSpeedUp, TeamSpeedUpStraight, TeamSpeedUpCornering,
    Motor, Gear, Battery, Bearing, AutoFusion, CarPurchaseTierUp, DoubleEvolutionFusion, RareBoxRateUp,
    OfflineRewardRateUp, StandbyModeRewardRateUp, BlueFlame, CloneTechnique, Dash, Dragon, Phoenix, ThunderStorm,
    TransformationBall, Warp
}

public enum SkillDescType { Increase, Trigger, TriggerIncrease }

public enum Operator { Addition, Subtraction, Multiply, Division }

/// <summary>
/// BuffManager groups buffs by UpgradeTab for GetBuffList.
/// </summary>
public enum UpgradeTab { Parts, Other }

public enum TrackEffectType
{
    /// <summary>
    /// None is -1, so CarStart is 0 and the other members number on from there.
    /// </summary>
    None = -1, CarStart, CarFireDust, CarFireBooster, BallEffect, BlueFlameEffect, CarIce, CloneTechnique, DragonEffect,
    DustBoom, MusicalNote, NightMareSmokeEffectObject, Phoenix, SmokeEffect, StrikeEffect, TemptationEffect,
    ThunderStormEffect, TimeAttackMyCar, WarpEffect
}

public enum TrackBuffType { None }

public enum Elemental { None, Neutal, Earth, Ice }

public enum BoxType { Normal, Rare, None }

public enum CarStatsType { Fixation, Random }

public enum ShopTabMenu { Cash, Gem, Other, Event, Package }

public enum ShopMenuType { Diamond, Other, Package, Gacha }

public enum CellType { Normal }

public enum PurchaseLimitType { Account, Day }

public enum RewardProvideType { Normal, Random, UnifiedRandom }

public enum RankOperator { None, Percent }

public enum RecordType { FusionCar, GainRareCar, WatchAD }

public enum StorageType { Car, CarBox }

public enum QuestType
{
    /// <summary>
    /// QuestType and AchievementType share names but not numbers: GarageSlotPurchase is 8 here and
    /// 6 in AchievementType, so converting between them by number mismatches.
    /// </summary>
    CarFusion, CarGain, CarPurchase, CarRareGain, CarSell, DroneTouch, GainGold, GainTeamBadge, GarageSlotPurchase,
    OpenCarBox, PlayTeamBuff, PlayerLevelUp, RewardSponsor, SpeedUpPurchase, TrackFinish, TrackFinishCar, TrackStart,
    TrackUpgradeGold, TrackUpgradeSlot, TrackUpgradeTeamBadge, UpgradeCharacter, UpgradeOther, UpgradeTeam
}

public enum AchievementType
{
    CarFusion, CarGain, CarPurchase, CarRareGain, CarSell, DroneTouch, GarageSlotPurchase, OpenCarBox, SpeedUpPurchase,
    TrackStart, TrackUpgradeGold, TrackUpgradeSlot, TrackUpgradeTeamBadge, UpgradeCharacter, UpgradeOther, UpgradeTeam
}

public enum CasterTiriggerType { CarageFull, QuestComplete, TimeAttackStart, TimeAttackLastLap }

/// <summary>
/// Passed to AnalyticsManager.Set when a key is first recorded.
/// </summary>
public enum AnalyticsDateType { One, Daily, DailyCount }

public enum ContinentCode { None, AS }

public enum VAnchor { Bottom, Center }

/// <summary>
/// Picks the background that AlertManager.Show turns on, the normal one or the warning one.
/// </summary>
public enum AlertType { Normal, Warning }
