using UnityEngine;

/// <summary>
/// UI manager for the PVP stage selection
/// </summary>
public class UIPvP : PanelUI<UIPvP>
{
    public UIItem_Stage[] PvPStages;
    
    #region GameEvents
    

    /// <summary>
    /// Updates the ui visuals.
    /// </summary>
    public override void UpdateUI()
    {
        // All PvP stage items are forced to disabled on every refresh.
        Log("Disabling all stages until PvP is implemented");
        for (int i = 0; i < PvPStages.Length; i++)
        {
            PvPStages[i].SetStatus(false);
            PvPStages[i].UpdateUI();
        }
    }

    public void StartStage()
    {
        Log("PvP is not implemented, returning to main menu");
        // Unchecking the top-menu toggle runs PvPToggled(false), which closes this panel.
        UIMenu_Top.UI.PvPToggle.isChecked = false;
    }
    
    #endregion
}
