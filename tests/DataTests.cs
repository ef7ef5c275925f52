/*
 * Tests the game's data tables and a few table helpers. The first test uses reflection to find
 * every concrete table type, clears each static Datas list, reloads it through loadDatas under a
 * comma-decimal culture, then checks that the loaded tables agree with each other. The other tests
 * load ConfigTable, CarTable or TimeAttackLeagueTable themselves and check the rare-car draw,
 * purchase price steps, rare-car chains, time-attack grades and the CSecureVar wrapper. Inheriting
 * GameTest gives every test an empty PlayerPrefs folder, which the first-draw check relies on.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void EveryTableLoadsRowsFromItsDataFile()
    {
        // IsSubclassOf is false for a type compared with itself, so the two base classes drop out
        // and only derived table types stay.
        var tables = typeof(CarTable).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(Lorneren.DataTable)) || t.IsSubclassOf(typeof(Lorneren.DataTableSingle))))
            .ToList();
        // Pinning the count makes this fail when a table type is added or removed, until the
        // number is updated.
        Assert.Equal(24, tables.Count);
        // a device whose language writes decimals with a comma reads the tables' dot decimals alike
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The finally block restores the caller's culture even when an assertion throws, so later
        // tests do not run under de-DE.
        try
        {
            foreach (Type type in tables)
            {
                // Types without a public static Datas property are still loaded, but their row
                // count is not checked.
                PropertyInfo datas = type.GetProperty("Datas", BindingFlags.Public | BindingFlags.Static);
                if (datas != null)
                    ((IList)datas.GetValue(null)).Clear();
                // Each table loads on a fresh instance. A type without a parameterless constructor
                // or a loadDatas method throws here.
                type.GetMethod("loadDatas").Invoke(Activator.CreateInstance(type), null);
                if (datas != null)
                    Assert.True(((IList)datas.GetValue(null)).Count > 0, type.Name);
            }
            // Index 0 picks the 190.5 before the slash; under de-DE this only matches if the dot
            // is read as a decimal point.
            Assert.Equal(190.5f, new CarStatData(new JSONObject("{\"BaseSpeed\": \"190.5/200\"}")).GetBaseSpeed(0));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(0.1f, ConfigTable.MergeRareCarRates[0]);
        // Each non-null rate list must sum to 1 within three decimal places; pools without
        // RewardRates are skipped.
        Assert.All(RewardPoolTable.Datas.Where(d => d.RewardRates != null), d => Assert.Equal(1f, d.RewardRates.Sum(), 3));
        Assert.All(CarBoxTable.Datas, d => Assert.Equal(1f, d.BaseRewardCarRates.Sum(), 3));
        // Rare-car ids and their rates pair up by index, so the arrays must be the same length.
        Assert.Equal(ConfigTable.MergeRareCarIds.Length, ConfigTable.MergeRareCarRates.Length);
        // A TeamID of 0 or below means no team; any positive id must resolve to a team row.
        Assert.All(CarTable.Datas.Where(c => c.TeamID > 0), c => Assert.NotNull(TeamTable.GetData(c.TeamID)));
    }

    [Fact]
    public void MergeRareCarDrawUsesTheFirstListOnceThenTheNormalList()
    {
        new ConfigTable().loadDatas();
        // The fresh PlayerPrefs folder starts with the first-merge flag at 0, so this first draw
        // must come from FirstMergeRareCarIds and set the flag to 1.
        int first = ConfigTable.GetMergeRareCarID();
        Assert.Contains(first, ConfigTable.FirstMergeRareCarIds);
        Assert.Equal(1, PlayerPrefs.GetInt(Config.SAVE_FIRST_CAR_MERGE_KEY, 0));
        // The draws are random, so twenty samples check that every later draw stays within the
        // normal list.
        for (int i = 0; i < 20; i++)
            Assert.Contains(ConfigTable.GetMergeRareCarID(), ConfigTable.MergeRareCarIds);
    }

    [Fact]
    public void PurchaseIncrementFollowsThePriceRanges()
    {
        new ConfigTable().loadDatas();
        int[] ranges = ConfigTable.PurchaseCarPriceRanges;
        Assert.Equal(ConfigTable.PurchaseCarIncrementPrices[0], ConfigTable.GetPurchaseCarIncrementPrice(ranges[0]));
        // Increment i covers ranges[i] up to ranges[i+1]-1, so the last increment has index
        // Length-2. With bounds a, b and c, b-1 gets increment 0 and c-1 gets increment 1.
        Assert.Equal(ConfigTable.PurchaseCarIncrementPrices[ranges.Length - 2], ConfigTable.GetPurchaseCarIncrementPrice(ranges[ranges.Length - 1] - 1));
        // At the last bound or above, the increment is 0.
        Assert.Equal(0, ConfigTable.GetPurchaseCarIncrementPrice(ranges[ranges.Length - 1]));
    }

    [Fact]
    public void RareCarFlowFollowsEachRareCarsNextIdChain()
    {
        new CarTable().loadDatas();
        var flow = CarTable.GetRareCarFlow();
        Assert.NotEmpty(flow);
        foreach (var pair in flow)
        {
            // Each chain starts with its own key.
            Assert.Equal(pair.Key, pair.Value[0]);
            for (int i = 1; i < pair.Value.Count; i++)
                Assert.Equal(CarTable.GetData(pair.Value[i - 1]).NextID, pair.Value[i]);
            // The chain must end at a car whose NextID does not resolve to any row.
            Assert.Null(CarTable.GetData(CarTable.GetData(pair.Value.Last()).NextID));
        }
    }

    [Fact]
    public void TimeAttackGradeIsTheBestGoalTimeBeaten()
    {
        new TimeAttackLeagueTable().loadDatas();
        TimeAttackLeagueData league = TimeAttackLeagueTable.Datas[0];
        float[] goals = league.GoalTimes;
        // A time slower than every goal earns no grade: -1.
        Assert.Equal(-1, league.CheckSuccessGrade(goals.Max() + 1f));
        // The fastest goal time beats every goal, giving the last grade index; a time equal to a
        // goal counts as beating it.
        Assert.Equal(goals.Length - 1, league.CheckSuccessGrade(goals.Min()));
        Assert.Equal(0, league.CheckSuccessGrade(goals[0]));
    }

    [Fact]
    public void SecureVarKeepsTheValueItWasGiven()
    {
        var gold = new CytaVan.CSecureVar<long>(5000);
        Assert.Equal(5000, gold.Get());
        for (long v = 1; v < 100; v += 7)
        {
            gold.Set(gold.Get() + v);
        }
        // v runs 1, 8, …, 99, which is 15 values summing to 750, so the expected total is 5750.
        Assert.Equal(5000 + Enumerable.Range(0, 15).Sum(i => 1 + 7 * i), gold.Get());
        // The wrapper is generic, so a float is checked as well as a long.
        var rate = new CytaVan.CSecureVar<float>(1.5f);
        Assert.Equal(1.5f, rate.Get());
    }
}
