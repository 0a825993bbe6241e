/// <summary>
/// Manages the pause panel.
/// </summary>
public class UIPause : PanelUI<UIPause>
{
    #region GameEvents

    /// <summary>
    /// Resumes stage execution.
    /// </summary>
    public void Resume()
    {
        Log("Resuming the game");
        DataStage.i.TogglePause();
    }



    /// <summary>
    /// Shows the game options.
    /// </summary>
    public void ShowOptions()
    {
        Log("Showing options");
        // This is the same reload as from the menu, but with true as the second argument when
        // opened from pause.
        DataOptions.i.LoadData(true, true);
        // Both coroutines run on DataGame. UIPause.Disable hides this panel, and a coroutine
        // started on it might not survive that.
        DataGame.i.StartCoroutine(UIOptions.Enable(true));
        DataGame.i.StartCoroutine(UIPause.Disable(true));
    }

    /// <summary>
    /// Exits the stage.
    /// </summary>
    public void Exit()
    {
        Log("Fleeing the stage");
        // The true argument marks this finish as a flee from the stage, as the log line states.
        DataStage.i.FinishStage(true);
    }

    #endregion
}
