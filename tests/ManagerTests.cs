using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ManagerTests : GameTest
{
    [Fact]
    public void BuffsAreLookedUpByTypeAndTabAndComeBackFromTheSave()
    {
        new BuffTable().loadDatas();
        new EnchantTable().loadDatas();
        BuffManager buffs = DH_Singleton<BuffManager>.Instance;
        buffs.LoadBuffDatas();
        Assert.Equal(0, buffs.GetBuff(SkillType.AutoFusion).EnchantLevel);
        Assert.All(buffs.GetBuffList(UpgradeTab.Parts), b => Assert.Equal(UpgradeTab.Parts, b.Data.UpgradeTab));
        Assert.Equal(BuffTable.Datas.Count, buffs.GetBuffList(UpgradeTab.Parts).Count + buffs.GetBuffList(UpgradeTab.Other).Count);

        PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, new BuffList(2).GetJsonSaveData());
        buffs.LoadBuffDatas();
        Assert.Equal(2, buffs.GetBuff(SkillType.AutoFusion).EnchantLevel);
        buffs.SaveBuffDatas();
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        buffs.LoadBuffDatas();
        Assert.All(BuffTable.Datas, d => Assert.Equal(2, buffs.GetBuff(d.SkillType).EnchantLevel));
    }

    [Fact]
    public void AttendanceGivesOneDayAWeekAndStartsOverAfterTheLastDay()
    {
        new ConfigTable().loadDatas();
        AttendanceManager attendance = DH_Singleton<AttendanceManager>.Instance;
        PlayerPrefs.SetInt(Config.SAVE_ATTENDANCE_INDEX_KEY, 2);
        PlayerPrefs.SetString(Config.SAVE_ATTENDANCE_KEY, DateTime.Now.AddDays(-1).ToString());
        attendance.LoadData();
        Assert.True(attendance.Valid);
        attendance.OnReward();
        attendance.OnReward();
        Assert.False(attendance.Valid);
        Assert.Equal(3, attendance.Index);

        PlayerPrefs.SetInt(Config.SAVE_ATTENDANCE_INDEX_KEY, ConfigTable.AttendanceRewardPoolIds.Length);
        PlayerPrefs.SetString(Config.SAVE_ATTENDANCE_KEY, DateTime.Now.AddDays(-1).ToString());
        attendance.LoadData();
        Assert.Equal(0, attendance.Index);
    }

    [Fact]
    public void AdCooldownHoldsPerIdAcrossAReload()
    {
        AdvertisementStorageManager ads = DH_Singleton<AdvertisementStorageManager>.Instance;
        ads.LoadDatas();
        Assert.True(ads.ValidAD(Config.AD_STORAGE_QUICK_MERGE_ID));
        ads.WatchAd(Config.AD_STORAGE_QUICK_MERGE_ID, 3600);
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        ads.LoadDatas();
        Assert.False(ads.ValidAD(Config.AD_STORAGE_QUICK_MERGE_ID));
        Assert.True(ads.ValidAD(Config.AD_STORAGE_QUICK_MERGE_ID + 1));
        Assert.True(ads.GetDateTime(Config.AD_STORAGE_QUICK_MERGE_ID) > DateTime.Now.AddMinutes(59));
    }

    [Fact]
    public void SoundAndPushSwitchesStartOnAndAreKept()
    {
        Assert.True(PlayerPrefsManager.IsOnMusic() && PlayerPrefsManager.IsOnSFX() && PlayerPrefsManager.IsOnServerPush());
        PlayerPrefsManager.SetMusicOn(false);
        PlayerPrefsManager.SetServerPush(false);
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        Assert.False(PlayerPrefsManager.IsOnMusic());
        Assert.True(PlayerPrefsManager.IsOnSFX());
        Assert.False(PlayerPrefsManager.IsOnServerPush());
    }

    [Fact]
    public void ServerEnvelopeRoundTripsAndRefusesTheOtherKey()
    {
        byte[] plain = Encoding.UTF8.GetBytes("{\"uid\":\"local\"}");
        byte[] sealedData = Aes.Encrypt(plain, Aes.Type.Default);
        Assert.NotEqual(plain, sealedData);
        byte[] opened;
        Assert.True(Aes.Decrypt(sealedData, Aes.Type.Default, out opened));
        Assert.Equal(plain, opened);
        Assert.False(Aes.Decrypt(sealedData, Aes.Type.Simple, out opened) && opened.SequenceEqual(plain));
    }

    [Fact]
    public void SingletonsAreOneObjectAndUiSingletonsFollowTheScene()
    {
        Assert.Same(DH_Singleton<RecordManager>.Instance, RecordManager.Instance);
        Assert.Null(UI_Singleton<AlertManager>.Instance);
        var first = new GameObject("Alert").AddComponent<AlertManager>();
        Assert.Same(first, AlertManager.Instance);
        UnityEngine.Object.Destroy(first.gameObject);
        Frames.Step();
        var second = new GameObject("Alert").AddComponent<AlertManager>();
        Assert.Same(second, UI_Singleton<AlertManager>.Instance);
    }
}
