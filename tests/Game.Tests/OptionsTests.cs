/*
 * Tests pause and options. They start from a fresh or seeded save, change settings through the
 * options panel with "slide", "select" and "click" commands, and check the shared singletons
 * DataStage.i, DataOptions.i, DataMusic.i and DataCamera.i. Settings are checked again after a
 * restart from the same save folder. The camera and music tests call the easing and crossfade
 * methods directly, overlapping calls so that a later request cuts into an earlier one.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void PauseFreezesTheStageAndResumeGoesOn()
    {
        // A player who cleared 1-1 before plays it again.
        string save = TestGame.Start();
        // Marks (0, 0) clear and saves it; the Start that follows loads the game with that record.
        StageData cleared = StageData.Load(0, 0);
        cleared.Clear = true;
        cleared.Save(true);
        TestGame.Start(save);
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 0);
        Assert.True(DataStage.i.IsPlaying);

        TestGame.Run("click UIStage/PauseButton", "wait 0.5");
        Assert.True(DataStage.i.GameIsPaused);
        Assert.True(UIPause.IsShowing);
        // StageLength counts down while the stage runs, so an unchanged value after two paused
        // seconds shows that the stage is frozen.
        float length = DataStage.i.StageLength;
        TestGame.Run("wait 2");
        Assert.Equal(length, DataStage.i.StageLength);

        TestGame.Run("click UIPause/ResumeButton", "wait 1");
        Assert.False(DataStage.i.GameIsPaused);
        Assert.False(UIPause.IsShowing);
        // After the resume the countdown goes on, so the value is lower.
        Assert.True(DataStage.i.StageLength < length);

        TestGame.Run("click UIStage/PauseButton", "wait 0.5", "click UIPause/ExitButton", "wait 5");
        Assert.False(DataStage.i.IsPlaying);
        Assert.True(UIRewards.IsShowing);
        // Leaving through the pause panel ends the stage as failed.
        Assert.Equal("Stage failed", TestGame.Find<UILabel>("UIRewards/StageStatus").text);
        // Failing a stage that was cleared before does not remove its clear record.
        Assert.True(StageData.Load(0, 0).Clear);
    }

    [Fact]
    public void AnOptionIsSavedAppliedAndFoundAgain()
    {
        string save = TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Bottom/OptionsToggle", "wait 0.5", "slide UIOptions/MusicBar 0.8", "select UIOptions/DifficultyList Hard");
        // The music volume follows the slider at once; the third argument compares to 3 decimal
        // places.
        Assert.Equal(0.8f, DataMusic.i.FrontAudio.volume, 3);
        // The way back to the pause panel pauses no menu.
        TestGame.Run("click UIOptions/BackButton", "wait 0.5");
        Assert.False(DataStage.i.GameIsPaused);
        // When opened from the menu, Back is expected to leave the options panel showing and pause
        // nothing.
        Assert.True(UIOptions.IsShowing);

        TestGame.Start(save);
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Bottom/OptionsToggle", "wait 0.5");
        // After the restart, the slider reads back the saved 0.8.
        Assert.Equal(0.8f, TestGame.Find<UISlider>("UIOptions/MusicBar").sliderValue, 3);
        Assert.Equal("Hard", TestGame.Find<UIPopupList>("UIOptions/DifficultyList").selection);

        TestGame.PlayCampaign(0, 0);
        // The saved difficulty carries into the stage that is played.
        Assert.Equal(DataStage.DifficultyMode.Hard, DataStage.i.Difficulty);
    }

    [Fact]
    public void SpanishChangesTheTextsAndIsKept()
    {
        string save = TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Bottom/OptionsToggle", "wait 0.5", "select UIOptions/LanguageList Spanish", "wait 0.5");
        // Once Spanish is chosen, the first difficulty item is translated.
        Assert.Equal("Fácil", TestGame.Find<UIPopupList>("UIOptions/DifficultyList").items[0]);
        Assert.Equal("Español", TestGame.Find<UIPopupList>("UIOptions/LanguageList").selection);

        TestGame.Start(save);
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Top/CampaignToggle", "wait 0.5");
        // After a restart, a stage title in the campaign grid is still in Spanish, so the language
        // was saved.
        Assert.Equal("Fase 1-1", TestGame.Find<UILabel>("UICampaign/WorldGrids[0]/Stage[0]/TitleLabel").text);
        TestGame.Run("click UIMenu_Bottom/ExitToggle", "wait 0.5");
        Assert.Equal("¿Quieres salir del juego?", TestGame.Find<UILabel>("UIDialog/Message").text);
    }

    [Fact]
    public void OptionsFromThePauseLockZoomLandscapeAndDifficultyAndLeadBack()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.PlayCampaign(0, 0);
        TestGame.Run("click UIStage/PauseButton", "wait 0.5", "click UIPause/OptionsButton", "wait 0.5");
        Assert.True(UIOptions.IsShowing);

        TestGame.Run("slide UIOptions/ZoomBar 1", "click UIOptions/LandcapeToggle", "select UIOptions/DifficultyList Insane", "slide UIOptions/MusicBar 0.2", "wait 0.5");
        // The test expects these stored values: Zoom 2 for a full slider, Landscape on, and
        // Difficulty 1 for the "Insane" entry.
        Assert.Equal(2, DataOptions.i.Zoom);
        Assert.True(DataOptions.i.Landscape);
        Assert.Equal(1, DataOptions.i.Difficulty);
        Assert.Equal(0.2f, DataOptions.i.MusicVolume, 3);

        // Back from options opened in a paused stage returns to the pause panel, and the stage
        // stays paused.
        TestGame.Run("click UIOptions/BackButton", "wait 0.5");
        Assert.False(UIOptions.IsShowing);
        Assert.True(UIPause.IsShowing);
        Assert.True(DataStage.i.GameIsPaused);
        TestGame.Run("click UIPause/ResumeButton", "wait 0.5");
        Assert.False(DataStage.i.GameIsPaused);
        Assert.False(UIPause.IsShowing);
    }

    [Fact]
    public void TheFieldOfViewFollowsTheZoomTheScreenAndTheLastEaseAskedFor()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("click UIMenu_Bottom/OptionsToggle", "wait 0.5", "slide UIOptions/ZoomBar 0", "click UIOptions/LandcapeToggle", "wait 1");
        Assert.False(DataGame.Landscape);
        // With the zoom slider at 0 in portrait, the camera uses the first portrait field of view.
        Assert.Equal(DataCamera.i.FOVPortrait[0], DataCamera.i.mainCamera.fieldOfView);

        // The boss view is still easing in when the player's view is asked for.
        DataCamera.i.LerpCameraFovToBossMode(2f);
        TestGame.Run("wait 0.5");
        // The user-view ease starts half a second into the two-second boss ease; three seconds
        // later the camera has to end on the user view.
        DataCamera.i.LerpCameraFovToUserMode(0.5f);
        TestGame.Run("wait 3");
        Assert.Equal(DataCamera.i.FOVPortrait[0], DataCamera.i.mainCamera.fieldOfView);
    }

    [Fact]
    public void MusicStoppedMidFadeLetsTheNextFadeEndOnItsTrack()
    {
        TestGame.Start();
        TestGame.ToMenu();
        TestGame.Run("wait 3");
        DataMusic music = DataMusic.i;
        // Starts a crossfade to Stage1, stops the music halfway, then fades to Stage2; Stage2 has
        // to end up playing on the front source with the back source silent.
        music.CrossfadeTrackC(DataMusic.MusicTrackFiles.Stage1, false, false);
        TestGame.Run("wait 0.5");
        music.StopMusic();
        music.CrossfadeTrackC(DataMusic.MusicTrackFiles.Stage2, false, false);
        TestGame.Run("wait 3");
        Assert.Equal(music.MusicTracks[(int)DataMusic.MusicTrackFiles.Stage2], music.FrontAudio.clip);
        Assert.True(music.FrontAudio.isPlaying);
        Assert.Equal(0f, music.BackAudio.volume);
    }
}
