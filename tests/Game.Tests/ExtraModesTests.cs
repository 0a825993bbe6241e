using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtraModesTests
{
    /// <summary>A save whose hangar shield is upgraded, so the ship lives through a few levels or bosses.</summary>
    static void StartWithShield(int shieldLevel, params int[] openExtraStages)
    {
        string save = TestGame.NewSaveFolder();
        TestGame.Start(save);
        DataSettings.i.SetStatValue("HANGAR_SHIELDRESISTANCE", shieldLevel);
        foreach (int s in openExtraStages)
        {
            StageData stage = StageData.Load(4, s);
            stage.Enabled = true;
            stage.Save(true);
        }
        TestGame.Start(save);
    }

    static void PlayExtra(int item)
    {
        string path = "UIExtra/Stages/ExtraStages[" + item + "]";
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Top/ExtraStagesToggle", "wait 1", "click " + path, "click " + path + "/PlayButton", "wait 3");
    }

    /// <summary>Survival with a shielded ship whose levels change every changeTime seconds; the level it starts at.</summary>
    static int PlaySurvival(float changeTime)
    {
        StartWithShield(40);
        DataStage.i.SurvivalChangeTime = changeTime;
        int startLevel = DataHangar.i.GetStageLevelFromHangarStats(false) + 1;
        PlayExtra(6);
        return startLevel;
    }

    /// <summary>Runs the game that long; a random boss that survival brings instead of a level is beaten at once.</summary>
    static void WaitBeatingBosses(string seconds)
    {
        if (DataStage.i.IsInBoss && DataStage.i.EnemyList.Count > 0)
            DataCache.i.KillEnemies();
        TestGame.Run("wait " + seconds);
    }

    static void WaitForRewards()
    {
        for (int i = 0; i < 60 && !UIRewards.IsShowing; i++)
            TestGame.Run("wait 0.5");
        TestGame.Run("wait 2");
        Assert.True(UIRewards.IsShowing);
    }

    /// <summary>The reward rows shown, as label and value texts.</summary>
    static List<string[]> RewardRows()
    {
        return Engine.Find("UIRewards/DataGrid").GetComponentsInChildren<UIItem_Rewards>()
            .Select(r => new[] { r.Label.text, r.Value.text }).ToList();
    }

    [Fact]
    public void ASurvivalRunLevelsUpAndPaysPerLevel()
    {
        int startLevel = PlaySurvival(2f);
        Assert.Equal(DataStage.GameType.Survival, DataStage.i.CurrentGameType);
        Assert.Equal(startLevel, DataStage.i.CurrentLevel);

        // A random boss may come instead of a level: the spawners stop until it is beaten. The run
        // is fled only once the new level has started and counts down.
        for (int i = 0; i < 80 && !(DataStage.i.CurrentLevel >= startLevel + 2 && DataStage.i.IsPlaying && DataStage.i.StageLength > 0f && DataStage.i.StageLength <= 2f); i++)
            WaitBeatingBosses("0.5");
        int gained = DataStage.i.CurrentLevel - startLevel;
        Assert.True(gained >= 2);
        Assert.False(DataPlayer.i.Data.IsDead);

        decimal before = DataHangar.i.Money;
        TestGame.Run("click UIStage/PauseButton", "wait 0.5", "click UIPause/ExitButton");
        WaitForRewards();

        // Fled before the stage time ran out: the base pays at the failed rate, half of it per level.
        decimal perLevel = DataRewards.i.GetBaseMoneyForStage(DataStage.i.CurrentLevel) * 0.4m * 0.5m;
        List<string[]> rows = RewardRows();
        Assert.Equal(new[] { "Levels gained: " + gained, "Kills: " + DataStage.i.KilledEnemyCount, "Bosses beaten: " + DataStage.i.BeatenBosses, "Difficulty bonus" },
            rows.Select(r => r[0]));
        Assert.Equal((perLevel * gained).ToString("N0"), rows[0][1]);
        Assert.True(DataHangar.i.Money > before);

        int level = DataStage.i.CurrentLevel;
        TestGame.Run("wait 5");
        Assert.False(DataStage.i.IsPlaying);
        Assert.Equal(level, DataStage.i.CurrentLevel);
    }

    [Fact]
    public void ASurvivalRunEndedAtItsFirstLevelPaysNoLevel()
    {
        TestGame.Start();
        PlayExtra(6);
        TestGame.Run("click UIStage/PauseButton", "wait 0.5", "click UIPause/ExitButton");
        WaitForRewards();
        List<string[]> rows = RewardRows();
        Assert.Equal(new[] { "Levels gained: 0", "Kills: " + DataStage.i.KilledEnemyCount, "Bosses beaten: 0", "Difficulty bonus" }, rows.Select(r => r[0]));
        Assert.Equal("0", rows[0][1]);
    }

    /// <summary>The rewards show once, with what the bank was paid.</summary>
    static void AssertPaidOnce(decimal bankBefore, int rows)
    {
        WaitForRewards();
        TestGame.Run("wait 5");
        Assert.False(DataStage.i.IsPlaying);
        Assert.Equal(rows, RewardRows().Count);
        Assert.Equal("Total: " + (DataHangar.i.Money - bankBefore).ToString("N0"), TestGame.Find<UILabel>("UIRewards/Total").text);
    }

    [Fact]
    public void ADeathDuringASurvivalLevelChangeEndsTheRun()
    {
        int startLevel = PlaySurvival(1f);
        for (int i = 0; i < 500 && DataStage.i.CurrentLevel == startLevel; i++)
            WaitBeatingBosses("0.02");

        // The new level is on its way in.
        Assert.Equal(startLevel + 1, DataStage.i.CurrentLevel);
        decimal before = DataHangar.i.Money;
        DataPlayer.i.Data.Hull = 0f;
        AssertPaidOnce(before, 4);
        Assert.Equal(startLevel + 1, DataStage.i.CurrentLevel);
    }

    [Fact]
    public void ABossBattleWhoseBossFallsAtOncePaysOnce()
    {
        StartWithShield(80, 0);
        PlayExtra(0);
        for (int i = 0; i < 200 && DataStage.i.CurrentBoss == null; i++)
            TestGame.Run("wait 0.02");
        decimal before = DataHangar.i.Money;
        DataCache.i.KillEnemies();
        AssertPaidOnce(before, 3);
        Assert.Equal(1, DataStage.i.BeatenBosses);
    }

    [Fact]
    public void ABossBattleIsClearWhenItsPendingBossesAreBeaten()
    {
        StartWithShield(80, 5);
        PlayExtra(5);
        Assert.Equal(DataStage.GameType.BossBattle, DataStage.i.CurrentGameType);
        Assert.Equal(new[] { DataCache.EnemyType.BOSS_1S, DataCache.EnemyType.BOSS_2S, DataCache.EnemyType.BOSS_3S, DataCache.EnemyType.BOSS_5 }, DataStage.i.PendingBosses);

        // Each boss is beaten once it has been on stage for a while; the next one then comes. The
        // ship is kept full and from dying: the run is about the bosses' order, not about dodging
        // their fire.
        List<DataCache.EnemyType> met = new List<DataCache.EnemyType>();
        float shownFor = 0f;
        for (int i = 0; i < 80 && DataStage.i.IsPlaying; i++)
        {
            DataPlayer.i.Data.Hull = DataPlayer.i.Data.HullBase;
            DataPlayer.i.Data.CanDie = false;
            EnemyManager boss = DataStage.i.EnemyList.Select(t => t.GetComponent<EnemyManager>())
                .FirstOrDefault(e => DataStage.i.PendingBosses.Contains(e.EnemyType));
            shownFor = boss == null ? 0f : shownFor + 0.5f;
            if (shownFor >= 3f)
            {
                met.Add(boss.EnemyType);
                Assert.False(DataStage.i.StageIsClear);
                DataCache.i.KillEnemies();
                shownFor = 0f;
            }
            TestGame.Run("wait 0.5");
        }
        Assert.Equal(DataStage.i.PendingBosses, met);
        Assert.Equal(4, DataStage.i.BeatenBosses);
        Assert.True(DataStage.i.StageIsClear);

        WaitForRewards();
        List<string[]> rows = RewardRows();
        Assert.Equal(new[] { "Stage clear", "Bosses beaten: 4", "Difficulty bonus" }, rows.Select(r => r[0]));
        Assert.NotEqual("0", rows[1][1]);
    }

    [Fact]
    public void ReachingCampaignLevel10OpensItsExtraStage()
    {
        string save = TestGame.NewSaveFolder();
        TestGame.Start(save);
        StageData level10 = StageData.Load(0, 9);
        level10.Enabled = true;
        level10.Save(true);
        TestGame.Start(save);
        Assert.False(StageData.Load(4, 0).Enabled);
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 9);
        TestGame.Run("click UIStage/PauseButton", "wait 0.5", "click UIPause/ExitButton");
        WaitForRewards();

        TestGame.Run("click UIMenu_Top/ExtraStagesToggle", "wait 1");
        UIItem_Stage[] items = UIExtra.UI.ExtraStages;
        Assert.True(items[0].SelfUI.enabled);
        Assert.Equal(items[0].EnabledColor, items[0].Background.color);
        Assert.False(items[1].SelfUI.enabled);
        TestGame.Run("click UIExtra/Stages/ExtraStages[0]");
        Assert.True(Engine.Find("UIExtra/Stages/ExtraStages[0]/PlayButton").activeInHierarchy);
    }

    [Fact]
    public void PvPShowsItsStagesDisabledAndItsPlayClosesThePanel()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Top/PvPToggle", "wait 1", "click UIPvP/Stages/PvPStages[1]");
        Assert.True(UIPvP.IsShowing);
        Assert.All(UIPvP.UI.PvPStages, s => Assert.False(s.SelfUI.enabled));
        Assert.False(Engine.Find("UIPvP/Stages/PvPStages[1]/PlayButton").activeInHierarchy);

        // The play button's message, as the button sends it.
        UIPvP.UI.PvPStages[1].PlayPressed();
        TestGame.Run("wait 1");
        Assert.False(UIMenu_Top.UI.PvPToggle.isChecked);
        Assert.False(UIPvP.IsShowing);
        Assert.True(UIMenu_Top.IsShowing);
    }
}
