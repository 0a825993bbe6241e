using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Bosses in campaign: a boss level ends in its boss, whose defeat clears the stage; a boss special
/// shows the challenge, answered by swipes and taps; the fourth boss comes through the cinematic
/// manager and, at level 40, hands the stage to the fifth.
/// </summary>
public class BossTests
{
    /// <summary>
    /// Into a campaign stage (zero-based) with an upgraded ship, its time run out, until its boss is
    /// on stage.
    /// </summary>
    static EnemyManager PlayUntilBoss(int world, int stage, int ammoDamage)
    {
        string save = TestGame.NewSaveFolder();
        TestGame.Start(save);
        DataSettings.i.SetStatValue("HANGAR_SHIELDRESISTANCE", 200);
        DataSettings.i.SetStatValue("HANGAR_AMMODAMAGE", ammoDamage);
        StageData data = StageData.Load(world, stage);
        data.Enabled = true;
        data.Save(true);
        TestGame.Start(save);
        TestGame.ToMenu();
        TestGame.PlayCampaign(world, stage);
        Assert.True(DataStage.i.IsPlaying);
        Assert.Null(DataStage.i.CurrentBoss);

        // The stage's 65 to 100 seconds are over.
        DataStage.i.StageLength = 0f;
        TestGame.Run("wait 0.1");
        Assert.True(DataStage.i.IsInBoss);
        return DataStage.i.CurrentBoss;
    }

    /// <summary>Runs the game in short steps until the condition holds or the time is up.</summary>
    static void WaitFor(System.Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
            TestGame.Run("wait 0.1");
        Assert.True(condition());
    }

    /// <summary>
    /// The challenge's steps as the start's show lists them, in the order to answer them; the marks
    /// of the answered ones (Tap_OK, SlideUp_NOOK, ...) list after them.
    /// </summary>
    static List<string> ChallengeSteps()
    {
        return Commands.Show().Split('\n').Where(line => line.StartsWith("ChallengeManager/Root/"))
            .Select(line => line.Substring(line.IndexOf('"')).Trim('"', '\r')).Where(name => !name.Contains('_')).ToList();
    }

    /// <summary>The Challenges pool's items on show: the steps and the marks left by the answers.</summary>
    static List<string> ShownChallengeItems()
    {
        return DataCache.i.Challenges.GetComponentsInChildren<SwarmItem>().Concat(MANAGERS.Challenge.Root.GetComponentsInChildren<SwarmItem>())
            .Where(item => item.gameObject.activeInHierarchy).Select(item => item.name.Replace("(Clone)", "")).ToList();
    }

    static string Gesture(string step)
    {
        return step == "Tap" ? "tap" : "swipe " + step.Substring("Slide".Length).ToLower();
    }

    /// <summary>
    /// A boss with a special, brought below a quarter of its hull in one hit: its special runs until
    /// the challenge shows.
    /// </summary>
    static List<string> ChallengeOf(int world, int stage, DataCache.EnemyType type)
    {
        EnemyManager boss = PlayUntilBoss(world, stage, 0);
        Assert.Equal(type, boss.EnemyType);
        WaitFor(() => boss.ImActive, 2f);
        boss.BeenHit(boss.Data.Hull - boss.Data.HullBase * 0.24f, boss.transform.position, false);

        // Every AI ends the attack it is in before the special starts; meanwhile the player keeps
        // out of the boss's way, so as not to shoot it down first.
        for (float t = 0; t < 30 && ChallengeSteps().Count == 0; t += 0.1f)
        {
            float x = DataPlayer.i.transform.position.x;
            float dx = (boss.transform.position.x > 0 ? -80f : 80f) - x;
            TestGame.Run(Mathf.Abs(dx) > 5f && DataPlayer.i.ControlIsActive ? "drag " + (int)Mathf.Clamp(dx * 5f, -200f, 200f) + " 0" : "wait 0.1");
        }
        Assert.NotEmpty(ChallengeSteps());
        Assert.False(DataPlayer.i.ControlIsActive);
        return ChallengeSteps();
    }

    [Fact]
    public void ABossLevelEndsInItsBossWhoseDefeatClearsTheStage()
    {
        EnemyManager boss = PlayUntilBoss(0, 2, 20);
        Assert.Equal(3, DataStage.i.CurrentLevel);
        Assert.Equal(DataCache.EnemyType.BOSS_1A, boss.EnemyType);
        Assert.Equal(UIStage.UI.BossLife, UIStage.UI.StageBossFore.color);
        TestGame.Run("wait 0.6");
        Assert.Equal("Boss1", DataMusic.i.FrontAudio.clip.name);

        // The player flies under the boss and shoots it down.
        for (float t = 0; t < 30 && boss.State == SwarmItem.STATE.Active; t += 0.1f)
        {
            float dx = boss.transform.position.x - DataPlayer.i.transform.position.x;
            TestGame.Run(Mathf.Abs(dx) > 2f ? "drag " + (dx > 0 ? 10 : -10) + " 0" : "wait 0.1");
        }
        Assert.Equal(SwarmItem.STATE.Inactive, boss.State);
        Assert.Equal(1, DataStage.i.BeatenBosses);
        Assert.True(DataStage.i.StageIsClear);
        Assert.False(DataStage.i.IsInBoss);

        WaitFor(() => UIRewards.IsShowing, 25f);
        Assert.True(StageData.Load(0, 2).Clear);
        Assert.True(StageData.Load(0, 3).Enabled);
    }

    [Fact]
    public void TheChallengeAnsweredRightIsDefendedOrAttacked()
    {
        List<string> steps = ChallengeOf(0, 8, DataCache.EnemyType.BOSS_1C);
        EnemyManager boss = DataStage.i.CurrentBoss;
        // A defensive challenge has 6 steps, an offensive one 8.
        Assert.Contains(steps.Count, new[] { MANAGERS.Cinematics.ChallengeDefensiveActionCount, MANAGERS.Cinematics.ChallengeOfensiveActionCount });
        bool offensive = steps.Count == MANAGERS.Cinematics.ChallengeOfensiveActionCount;

        foreach (string step in steps)
            TestGame.Run(Gesture(step));
        Assert.Empty(ChallengeSteps());
        Assert.Equal(steps.Select(step => step + "_OK").OrderBy(name => name), ShownChallengeItems().OrderBy(name => name));

        WaitFor(() => ChallengeManager.result != ChallengeManager.ChallengeResult.Failed, 4f);
        Assert.Equal(offensive ? ChallengeManager.ChallengeResult.Attacked : ChallengeManager.ChallengeResult.Defended, ChallengeManager.result);

        // The special plays out and gives the player back the controls. Disrupted, the boss starts
        // no attack of its own after it, so a laser firing then is the special's.
        boss.BeenDisrupted(1000f);
        WaitFor(() => DataPlayer.i.ControlIsActive, 20f);
        Assert.False(boss.Laser.IsFiring);
        Assert.False(DataPlayer.i.LaserOverLoad.IsFiring);
    }

    [Fact]
    public void AWrongSwipeFailsTheChallenge()
    {
        // BOSS_3C's AIs break away on the same hit.
        List<string> steps = ChallengeOf(2, 8, DataCache.EnemyType.BOSS_3C);
        TestGame.Run(steps[0] == "SlideUp" ? "swipe down" : "swipe up");
        Assert.Contains(steps[0] + "_NOOK", ShownChallengeItems());
        // The right answers given while the failed mark shows change nothing.
        foreach (string step in steps)
            TestGame.Run(Gesture(step));
        Assert.Contains(steps[0] + "_NOOK", ShownChallengeItems());

        // The failed mark stays 1.5 s, then the challenge is over.
        WaitFor(() => ShownChallengeItems().Count == 0, 3f);
        Assert.Equal(ChallengeManager.ChallengeResult.Failed, ChallengeManager.result);
        WaitFor(() => DataPlayer.i.ControlIsActive, 20f);
    }

    [Fact]
    public void Boss4AComesThroughTheCinematicManager()
    {
        EnemyManager boss = PlayUntilBoss(3, 2, 40);
        Assert.Equal(33, DataStage.i.CurrentLevel);
        Assert.IsType<EnemyManagerBoss4>(boss);
        Assert.Equal(DataCache.EnemyType.BOSS_4A, boss.EnemyType);
        Assert.Same(MANAGERS.Cinematics, CinematicManager.i);
        Assert.Equal(CinematicManager.i.BOSS_4A_Position.position, boss.transform.position);
        TestGame.Run("wait 2");
        Assert.Equal(CinematicManager.i.AnimPlayerPosition.position, DataPlayer.i.transform.position);

        // It stands over the player, who shoots it down.
        WaitFor(() => boss.State == SwarmItem.STATE.Inactive, 20f);
        Assert.True(DataStage.i.StageIsClear);
        Assert.Equal(1, DataStage.i.BeatenBosses);
    }

    [Fact]
    public void AtLevel40Boss4SHandsTheStageToBoss5()
    {
        EnemyManager boss4 = PlayUntilBoss(3, 9, 40);
        Assert.Equal(DataCache.EnemyType.BOSS_4S, boss4.EnemyType);
        boss4.BeenHit(boss4.Data.Hull * 10f, boss4.transform.position, false);
        TestGame.Run("wait 0.5");

        EnemyManager boss5 = DataStage.i.CurrentBoss;
        Assert.IsType<EnemyManagerBoss5>(boss5);
        Assert.Equal(SwarmItem.STATE.Inactive, boss4.State);
        Assert.True(DataStage.i.IsInBoss);
        Assert.False(DataStage.i.StageIsClear);
        Assert.Single(DataStage.i.EnemyList, e => e.GetComponent<EnemyManager>().EnemyType >= DataCache.EnemyType.BOSS_1A);

        boss5.BeenHit(boss5.Data.Hull * 10f, boss5.transform.position, false);
        TestGame.Run("wait 0.1");
        Assert.True(DataStage.i.StageIsClear);
        Assert.Equal(2, DataStage.i.BeatenBosses);
    }
}
