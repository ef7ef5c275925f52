/*
 * Checks three building blocks outside the scene flow: how BuffManager looks up buffs and loads
 * and saves them through PlayerPrefs, a round trip through the Aes helper with two key types, and
 * how UI_Singleton follows the AlertManager component that exists.
 */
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
        // With nothing saved, every buff starts at enchant level 0.
        Assert.Equal(0, buffs.GetBuff(SkillType.AutoFusion).EnchantLevel);
        Assert.All(buffs.GetBuffList(UpgradeTab.Parts), b => Assert.Equal(UpgradeTab.Parts, b.Data.UpgradeTab));
        // The Parts and Other lists together add up to the table size.
        Assert.Equal(BuffTable.Datas.Count, buffs.GetBuffList(UpgradeTab.Parts).Count + buffs.GetBuffList(UpgradeTab.Other).Count);

        // A saved list built with level 2 makes every buff load at that level.
        PlayerPrefs.SetString(Config.SAVE_BUFF_KEY, new BuffList(2).GetJsonSaveData());
        buffs.LoadBuffDatas();
        Assert.Equal(2, buffs.GetBuff(SkillType.AutoFusion).EnchantLevel);
        buffs.SaveBuffDatas();
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        buffs.LoadBuffDatas();
        Assert.All(BuffTable.Datas, d => Assert.Equal(2, buffs.GetBuff(d.SkillType).EnchantLevel));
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
        // Decrypting with the other key type must fail or give different bytes.
        Assert.False(Aes.Decrypt(sealedData, Aes.Type.Simple, out opened) && opened.SequenceEqual(plain));
    }

    [Fact]
    public void UiSingletonsFollowTheScene()
    {
        // No AlertManager exists yet, so Instance is null.
        Assert.Null(UI_Singleton<AlertManager>.Instance);
        var first = new GameObject("Alert").AddComponent<AlertManager>();
        Assert.Same(first, AlertManager.Instance);
        UnityEngine.Object.Destroy(first.gameObject);
        // Unity carries out Destroy at the end of the frame, so one step is needed before the
        // second component can take over.
        Frames.Step();
        var second = new GameObject("Alert").AddComponent<AlertManager>();
        Assert.Same(second, UI_Singleton<AlertManager>.Instance);
    }
}
