using UnityEngine;

/// <summary>
/// Manages the top part of the main menu.
/// </summary>
public class UIMenu_Top : PanelUI<UIMenu_Top>
{
    #region Properties

    public UICheckbox CampaignToggle;

    public UICheckbox ExtraStagesToggle;
    
    public UICheckbox PvPToggle;
    
    #endregion

    #region Post-Initialization-Only iVars

    /// <summary>
    /// Set false once the toggle callbacks are bound, so later UpdateUI calls do not rebind them.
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
            CampaignToggle.onStateChange    = CampaignToggled;
            ExtraStagesToggle.onStateChange = ExtraStagesToggled;
            PvPToggle.onStateChange         = PvPToggled;

            IsFirstRun = false;
        }
    }



    /// <summary>
    /// Verifies if we can toggle a panel
    /// </summary>
    bool CanToggle()
    {
        // Toggle events that arrive while this menu is hidden are ignored.
        if (!IsShowing)
        {
            return false;
        }

        // If rewards are being showed, disable them
        if (UIRewards.IsShowing)
        {
            // Any toggle dismisses an open rewards panel first, without waiting for it to finish
            // closing.
            StartCoroutine(UIRewards.Disable(true));
        }

        // Allow the toggle
        return true;
    }



    /// <summary>
    /// Activates campaign
    /// </summary>
    public void CampaignToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Campaign toggled: " + State);

        if (State)
        {
            // Campaign, extra stages and PvP all move the camera to the same Survival position.
            DataCamera.i.MoveTo(DataCamera.Positions.Survival);
            StartCoroutine(UICampaign.Enable(true));
        }
        else
        {
            StartCoroutine(UICampaign.Disable(true));
        }
    }



    /// <summary>
    /// Activates or deactivates survival
    /// </summary>
    public void ExtraStagesToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }

        Log("Survival toggled: " + State);

        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Survival);
            StartCoroutine(UIExtra.Enable(true));
        }
		else 
		{
            StartCoroutine(UIExtra.Disable(true));
		}
    }

    
    
    /// <summary>
    /// Activates multiplayer
    /// </summary>
    public void PvPToggled(bool State)
    {
        if (!CanToggle())
        {
            return;
        }
        
        Log("Multiplayer toggled: " + State);

        if (State)
        {
            DataCamera.i.MoveTo(DataCamera.Positions.Survival);
            StartCoroutine(UIPvP.Enable(true));
        }
        else
        {
            StartCoroutine(UIPvP.Disable(true));
        }
    }

    #endregion
}
