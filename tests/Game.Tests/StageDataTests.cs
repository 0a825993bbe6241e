/*
 * Saves stage 0-2 with flags and a score, reloads the preferences, checks each value reads back,
 * then checks that stage 10 of world 0 rolls over.
 */
using PreviewLabs;
using Xunit;

public class StageDataTests
{
    [Fact]
    public void SavedStageIsReadBackAfterAFreshStartAndStageTenRollsOver()
    {
        string save = TestGame.Start();
        StageData stage = StageData.Load(0, 2);
        stage.Clear = true;
        stage.PerfectKill = true;
        stage.MaxScore = 1234.5;
        stage.Save(true);

        // Reloading from the save folder makes the checks below read what Save(true) stored.
        PlayerPrefs.Reload();
        StageData loaded = StageData.Load(0, 2);
        Assert.True(loaded.Enabled);
        Assert.True(loaded.Clear);
        Assert.True(loaded.PerfectKill);
        Assert.False(loaded.PerfectCoins);
        Assert.Equal(1234.5, loaded.MaxScore);

        StageData rolled = StageData.Load(0, 10);
        Assert.Equal(1, rolled.World);
        Assert.Equal(0, rolled.Stage);
    }
}
