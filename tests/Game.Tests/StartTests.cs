/*
 * Starts the game on new and prepared save folders. A first run writes VERSION 1 and the default
 * stages, zoom and language, and a second run on the same folder keeps what was changed. A save
 * holding another version is wiped and rebuilt. The title gives way to the menu, and mistyped
 * commands are reported while the run goes on.
 */
using System;
using System.IO;
using System.Linq;
using PreviewLabs;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunCreatesTheDataAndASecondRunKeepsIt()
    {
        string save = TestGame.Start();
        Assert.Equal(1, PlayerPrefs.GetInt("VERSION"));
        Assert.True(StageData.Load(0, 2).Enabled);
        Assert.False(StageData.Load(0, 3).Enabled);
        // A first run enables some stages and leaves others off; these four checks pin each side
        // for two worlds.
        Assert.True(StageData.Load(4, 6).Enabled);
        Assert.False(StageData.Load(4, 5).Enabled);
        Assert.Equal(2, DataOptions.i.Zoom);
        Assert.Equal("English", Localization.instance.currentLanguage);

        StageData stage = StageData.Load(0, 3);
        stage.Enabled = true;
        stage.Save(true);

        // The second start on the same folder must not rebuild the data, or the stage enabled
        // above would be lost.
        TestGame.Start(save);
        Assert.True(StageData.Load(0, 3).Enabled);
        Assert.True(UITitle.IsShowing);
    }

    [Fact]
    public void AnOutdatedSaveIsWipedAndRebuilt()
    {
        string save = TestGame.NewSaveFolder();
        PlayerPrefs.Folder = save;
        PlayerPrefs.Reload();
        // Writing VERSION 7 and hangar money straight to disk gives the next start an outdated
        // save to meet.
        PlayerPrefs.SetInt("VERSION", 7);
        PlayerPrefs.SetString("HANGAR_MONEY", "999");
        PlayerPrefs.Flush();

        TestGame.Start(save);
        Assert.Equal(1, PlayerPrefs.GetInt("VERSION"));
        // The old money is gone and stage 0-0 is enabled again, so the save was rebuilt, not kept.
        Assert.Equal(0m, DataSettings.i.GetHangarMoney());
        Assert.True(StageData.Load(0, 0).Enabled);
    }

    [Fact]
    public void TheTitleGivesWayToTheMainMenu()
    {
        TestGame.Start();
        Assert.True(UITitle.IsShowing);
        Assert.False(UIMenu_Top.IsShowing);

        TestGame.ToMenu();
        Assert.False(UITitle.IsShowing);
        Assert.True(UIMenu_Top.IsShowing);
        Assert.True(UIMenu_Bottom.IsShowing);
        Assert.True(Engine.Find("UIMenu_Top/CampaignToggle").activeInHierarchy);
        Assert.False(Engine.Find("UITitle/DismissButton").activeInHierarchy);
        Assert.Equal(DataStage.i.PlayerStartPosition.transform.position, DataPlayer.i.transform.position);
        Assert.Equal(DataCamera.i.TPositions[(int)DataCamera.Positions.Survival].position, DataCamera.i.mainCamera.transform.position);
    }

    [Fact]
    public void ATypingSlipIsToldAndTheStartGoesOn()
    {
        TestGame.Start();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // Command errors print to the console with a "> " prefix, so output is captured, and the
        // finally restores the console even if a command throws.
        Console.SetOut(output);
        try
        {
            // Five of these commands fail, and the valid ones between them must still run.
            TestGame.Run("click UIMenu_Top/CampaignTogle", "click", "wait soon", "click UITitle/DismissButton", "wait 1",
                "click UIMenu_Top/CampaignToggle", "wait 0.5", "click UICampaign/WorldGrids[0]/Stage[5]",
                "click UIMenu_Bottom/OptionsToggle", "wait 0.5", "select UIOptions/DifficultyList Bogus");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Equal(new[] { "> no object at UIMenu_Top/CampaignTogle", "> click needs more arguments", "> soon is not a number",
            "> UICampaign/WorldGrids[0]/Stage[5] takes no input", "> no item \"Bogus\" in UIOptions/DifficultyList" },
            output.ToString().Split('\n').Where(line => line.StartsWith("> ")));
        Assert.True(UIMenu_Top.IsShowing);
        Assert.Equal(1, DataOptions.i.Difficulty);
    }
}
