/*
 * Wires the main menu's bottom checkboxes to handlers that move DataCamera to a menu position and
 * open or close the matching panel, and it also runs the exit confirmation. UpdateUI binds the
 * handlers once, and every handler first passes through CanToggle, which ignores input while this
 * panel is not showing and closes an open rewards panel. The exit path goes from ExitToggled to a
 * DataDialog question, and the answer comes back through ExitResponse and the ExitResponseC
 * coroutine.
 */
using System.Collections;

/// <summary>
/// Main menu bottom event handling.
/// </summary>
public class UIMenu_Bottom : PanelUI<UIMenu_Bottom>
{
    /// <summary>
    /// Localization keys for the exit dialog's title, message and two button texts; the shown text
    /// is whatever Localization.instance.Get returns for each key.
    /// </summary>
    const string EXITDIALOG_TITLE    = "MENU_EXITDIALOG_TITLE";
    const string EXITDIALOG_MESSAGE  = "MENU_EXITDIALOG_MESSAGE";
    const string EXITDIALOG_FIRST    = "MENU_EXITDIALOG_FIRST";
    const string EXITDIALOG_SECOND   = "MENU_EXITDIALOG_SECOND";

    #region Properties

    public UICheckbox HangarToggle;

    public UICheckbox SkillsToggle;

    public UICheckbox OptionsToggle;

    public UICheckbox CreditsToggle;

    public UICheckbox ExitToggle;

    #endregion


    #region Post-Initialization-Only iVars

    /// <summary>
    /// Limits the handler binding in UpdateUI to a single pass; it is cleared after the first call.
    /// </summary>
    bool IsFirstRun = true;

    #endregion


    #region GameEvents

    /// <summary>
    /// Updates the ui visuals.
    /// </summary>
    public override void UpdateUI()
    {
        // If it's the first time, bind the event methods.
        if (IsFirstRun)
        {
            Log("First run, linking toggle events");
            // Plain assignment replaces any delegate the checkbox held, so each checkbox ends up
            // with exactly one of these handlers.
            HangarToggle.onStateChange  = HangarToggled;
            SkillsToggle.onStateChange  = SkillsToggled;
            OptionsToggle.onStateChange = OptionsToggled;
            CreditsToggle.onStateChange = CreditsToggled;
            ExitToggle.onStateChange    = ExitToggled;

            IsFirstRun = false;
        }
    }



    /// <summary>
    /// Verifies if we can toggle a panel
    /// </summary>
    bool CanToggle()
    {
        // Returning false makes every handler skip its work, so a checkbox changed while this
        // panel is hidden has no effect.
        if (!IsShowing)
        {
            return false;
        }

        // If rewards are being showed, disable them
        if (UIRewards.IsShowing)
        {
            // Rewards closing runs as a coroutine started here, and the toggle is allowed at once
            // without waiting for it to finish.
            StartCoroutine(UIRewards.Disable(true));
        }

        // Allow the toggle
        return true;
    }



    /// <summary>
    /// Activates hangar
    /// </summary>
    public void HangarToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }

        Log("Hangar toggled: " + State);

        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Hangar);
            StartCoroutine(UIHangar.Enable(true));
        }
        else
        {
            StartCoroutine(UIHangar.Disable(true));
        }
    }



    /// <summary>
    /// Activates skills
    /// </summary>
    public void SkillsToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Skills toggled: " + State);

        // Only a checked state acts here; unchecking skills opens or closes no panel and only
        // logs, and the same holds for credits.
        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Skills);
        }
    }



    /// <summary>
    /// Activates or deactivates options
    /// </summary>
    public void OptionsToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Options toggled: " + State);

        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Options);
            // DataOptions.i.LoadData runs before UIOptions is enabled, and UIOptions waits for
            // DataOptions.Ready before it fills its widgets.
            DataOptions.i.LoadData(true, false);
            StartCoroutine(UIOptions.Enable(true));
        }
        else
        {
            StartCoroutine(UIOptions.Disable(true));
        }
    }



    /// <summary>
    /// Activates or deactivates credits
    /// </summary>
    public void CreditsToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Credits toggled: " + State);

        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Credits);
        }
    }



    /// <summary>
    /// Exits the game
    /// </summary>
    public void ExitToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Exit toggled: " + State);

        
        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Exit);
            // ExitResponse is passed as the callback that receives the player's answer; all four
            // texts are looked up from the constant keys at call time.
            DataDialog.i.MakeQuestion(Localization.instance.Get(EXITDIALOG_TITLE), Localization.instance.Get(EXITDIALOG_MESSAGE), Localization.instance.Get(EXITDIALOG_FIRST), Localization.instance.Get(EXITDIALOG_SECOND), ExitResponse);
        }
    }

    public void ExitResponse(DataDialog.DialogResponseType Response)
    {
        StartCoroutine(ExitResponseC(Response));
    }

    IEnumerator ExitResponseC(DataDialog.DialogResponseType response)
    {
        // Only the Second answer quits; the analytics event, the in-game timer stop, the session
        // end and the exit view are all sent before DataGame.i.QuitGame.
        if (response == DataDialog.DialogResponseType.Second)
        {
            EasyAnalytics.Instance.sendEventWith("panel change", "menu", "exit", 0);
            EasyAnalytics.Instance.StopTimer(EasyAnalytics.CustomMetrics.IngameTime);
            EasyAnalytics.Instance.setStartSession(false);
            EasyAnalytics.Instance.sendView("/exit");

            DataGame.i.QuitGame();
        }

        // Runs for every answer, so the exit checkbox is unchecked whether or not the game quits;
        // the coroutine ends without yielding.
        ExitToggle.isChecked = false;
        yield break;
    }

    #endregion
}
