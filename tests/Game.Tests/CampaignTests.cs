/*
 * Checks campaign play end to end by driving the game with TestGame's scripted commands ("wait",
 * "drag", "click", "doubletap") and then reading the shared singletons (DataStage.i, DataHangar.i,
 * DataPlayer.i, DataMusic.i) and the UI labels. Each test starts a game, goes to the menu and
 * plays a campaign stage given by world and stage index. Calling TestGame.Start again with the
 * same save folder reloads what the run stored, so the tests can check what was saved.
 */
using PreviewLabs;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    /// <summary>Plays on, moving the ship from side to side, until the rewards show.</summary>
    static void PlayUntilRewards()
    {
        // Runs for at most 60 steps of 5 seconds, so 300 seconds of game time, and stops early
        // once the rewards show. Drags of 200 and -200 alternate, so the ship swings and ends
        // where it began after every two steps.
        for (int step = 0; step < 60 && !UIRewards.IsShowing; step++)
            TestGame.Run("wait 5", step % 2 == 0 ? "drag 200 0" : "drag -200 0");
        // These three seconds run even when the loop stopped at its step limit without showing the
        // rewards.
        TestGame.Run("wait 3");
    }

    [Fact]
    public void AClearedStagePaysItsRewardsAndOpensTheNextStages()
    {
        // The same save folder is started again further down to check the money and stage records
        // that this run wrote.
        string save = TestGame.VeteranSave();
        TestGame.Start(save);
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 0);
        TestGame.Run("wait 2");
        // Two seconds into stage (0, 0), the front audio source is expected to hold the Stage1
        // track.
        Assert.Equal(DataMusic.i.MusicTracks[(int)DataMusic.MusicTrackFiles.Stage1], DataMusic.i.FrontAudio.clip);
        PlayUntilRewards();

        Assert.True(DataRewards.i.StageIsClear);
        Assert.True(DataStage.i.StageIsClear);
        Assert.Equal("Stage clear", TestGame.Find<UILabel>("UIRewards/StageStatus").text);
        Assert.True(Engine.Find("UIRewards/DataGrid").transform.childCount >= 4);
        // The money stored after the stage is used twice: on the Total label and after the reload.
        decimal banked = DataHangar.i.Money;
        Assert.True(banked > 0);
        // The total uses N0 formatting, so a bank of 1234 would read "Total: 1,234" with comma
        // grouping.
        Assert.Equal("Total: " + banked.ToString("N0"), TestGame.Find<UILabel>("UIRewards/Total").text);
        Assert.Equal(DataMusic.i.MusicTracks[(int)DataMusic.MusicTrackFiles.Menu], DataMusic.i.FrontAudio.clip);

        TestGame.Run("click UIRewards/ButtonNext", "wait 3");
        // Clearing stage index 0 and pressing Next is expected to leave CurrentStage at 2 and a
        // stage running.
        Assert.Equal(2, DataStage.i.CurrentStage);
        Assert.True(DataStage.i.IsPlaying);

        TestGame.Start(save);
        Assert.Equal(banked, DataHangar.i.Money);
        Assert.True(StageData.Load(0, 0).Clear);
        // Clearing (0, 0) is expected to open stage index 3 of world 0, but not index 4.
        Assert.True(StageData.Load(0, 3).Enabled);
        Assert.False(StageData.Load(0, 4).Enabled);
    }

    [Fact]
    public void ChoosingAWorldShowsItsGridAlone()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Top/CampaignToggle", "wait 0.5");
        foreach (int world in new[] { 0, 1, 0 })
        {
            TestGame.Run("click UICampaign/WorldToggles[" + world + "]", "wait 0.1");
            for (int w = 0; w < 4; w++)
            {
                // Only the toggle and the grid of the chosen world are on; the order 0, 1, 0 also
                // checks that switching back works.
                Assert.Equal(w == world, TestGame.Find<UICheckbox>("UICampaign/WorldToggles[" + w + "]").isChecked);
                Assert.Equal(w == world, Engine.Find("UICampaign/WorldGrids[" + w + "]").activeInHierarchy);
            }
        }
    }

    [Fact]
    public void TheShipDestroyedEndsTheStageFailed()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 1);
        // No drags here, so the ship stays still for up to 40 waits of 5 seconds until the rewards
        // show.
        for (int step = 0; step < 40 && !UIRewards.IsShowing; step++)
            TestGame.Run("wait 5");
        TestGame.Run("wait 2");

        Assert.True(DataPlayer.i.Data.IsDead);
        Assert.False(DataStage.i.IsPlaying);
        Assert.Equal("Stage failed", TestGame.Find<UILabel>("UIRewards/StageStatus").text);
        // A failed stage is not recorded as clear.
        Assert.False(StageData.Load(0, 1).Clear);
    }

    [Fact]
    public void TheDoubleTapFiresTheOverloadOnlyWithHalfTheEnergy()
    {
        TestGame.Start(TestGame.VeteranSave());
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 0);
        TestGame.Run("doubletap", "wait 0.1");
        // A double tap at the start, before any energy is charged, does not fire the overload.
        Assert.False(DataPlayer.i.LaserOverLoad.IsFiring);

        // The ship's hits charge the energy.
        for (int step = 0; step < 120 && !DataPlayer.i.CanFireOverload; step++)
            TestGame.Run("wait 1", step % 2 == 0 ? "drag 100 0" : "drag -100 0");
        // Up to 120 one-second steps with 100-unit swings run until CanFireOverload is set; the
        // energy is then expected to be at least half full.
        Assert.True(DataPlayer.i.Data.FilledEnergy >= 0.5f);

        TestGame.Run("doubletap", "wait 0.5");
        Assert.True(DataPlayer.i.LaserOverLoad.IsFiring);
        TestGame.Run("wait 1");
        // Firing spends the energy, so after a second it is back under half.
        Assert.True(DataPlayer.i.Data.FilledEnergy < 0.5f);
    }
}
