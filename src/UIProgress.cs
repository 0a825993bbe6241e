/*
 * Shows a titled progress display: UpdateUI clears it, and SetTitle, SetStatus and SetProgress
 * separately fill the title label, the status label and the slider, each logging the new value.
 */
using UnityEngine;

public class UIProgress: PanelUI<UIProgress>
{
    #region Properties
    
    public UILabel Title;

    public UILabel Status;
    
    public UISlider Progress;

    #endregion

    #region GameEvents

    /// <summary>
    /// Updates the ui visuals.
    /// </summary>
    public override void UpdateUI()
    {
        ResetUI();
    }

    public void SetTitle(string Text)
    {
        Log("Title updated: " + Text);
        Title.text = Text;
    }

    public void SetStatus(string Text)
    {
        Log("Status updated: " + Text);
        Status.text = Text;
    }

    public void SetProgress(float Value)
    {
        Log("Progress updated: " + Value);
        Progress.sliderValue = Value;
    }

    public void ResetUI()
    {
        Log("UI reset");
        Title.text = string.Empty;
        Status.text = string.Empty;
        // Slider values run from 0 to 1, so 0 shows an empty bar.
        Progress.sliderValue = 0;
    }

    #endregion
}
