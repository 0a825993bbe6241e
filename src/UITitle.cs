/*
 * Dismisses the title screen to the main menu, moving the player and camera over MenuTravelTime
 * seconds while the title closes and both menu halves open.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Manages the greeting panel.
/// </summary>
public class UITitle : PanelUI<UITitle>
{
    #region Properties

    public float MenuTravelTime = 0.5f;

    #endregion
    #region GameEvents

    /// <summary>
    /// Go to main view.
    /// </summary>
    public void Dismiss()
    {
        // A dismiss while Disabling is true is skipped, so the transition is not started twice.
        if (Disabling)
        {
            Log("Already disabling, skipping");
            return;
        }

        Log("Dismissing title");
        StartCoroutine(DismissToMenu());
    }



    /// <summary>
    /// Dismisses the title to menu.
    /// </summary>
    IEnumerator DismissToMenu()
    {
        EasyAnalytics.Instance.sendEventWith("panel change", "menu", "main menu", 0);
        EasyAnalytics.Instance.sendView("/menu");
        
        Log("Moving player to position");
        DataPlayer.i.gameObject.MoveTo(DataStage.i.PlayerStartPosition.transform.position, MenuTravelTime, 0, EaseType.easeOutSine);

        Log("Moving camera to position");
        DataCamera.i.GoTo(DataCamera.Positions.Survival, MenuTravelTime);

        // The title close and the bottom menu open start without waiting; only the top menu's
        // Enable is awaited.
        StartCoroutine(UITitle.Disable(true));
        
        Log("Bringing menu");
        StartCoroutine(UIMenu_Bottom.Enable(true));
        yield return StartCoroutine(UIMenu_Top.Enable(true));
    }

    #endregion
}
