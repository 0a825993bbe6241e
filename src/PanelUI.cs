using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the menu panels. The panel's own object stays active so its coroutines and Update go on;
/// showing and hiding switch its children.
/// </summary>
public class PanelUI<T> : PanelBase where T : PanelUI<T>
{
    public static T UI;
    public static bool IsShowing = false;

    public bool Disabling = false;

    public virtual void UpdateUI()
    {
    }

    public virtual void PostUpdateUI()
    {
    }

    // Set in Start: a panel may declare its own Awake (UICampaign), which hides a base Awake.
    // The widgets load with the scene, then hide until the panel is shown.
    IEnumerator Start()
    {
        UI = this as T;
        while (PanelData<DataGame>.i.IsLoadingScene)
        {
            yield return null;
        }
        if (!IsShowing)
        {
            SetVisible(false);
        }
        Log("Panel ready");
    }

    public static IEnumerator Enable(bool Animated)
    {
        UI.Log("Showing panel");
        UI.Disabling = false;
        UI.SetVisible(true);
        UI.UpdateUI();
        IsShowing = true;

        if (Animated)
        {
            yield return null;
        }
        UI.PostUpdateUI();
    }

    public static IEnumerator Disable(bool Animated)
    {
        UI.Log("Hiding panel");
        UI.Disabling = true;

        if (Animated)
        {
            yield return null;
        }
        IsShowing = false;
        UI.Disabling = false;
        UI.SetVisible(false);
    }

    void SetVisible(bool State)
    {
        foreach (Transform child in transform)
        {
            NGUITools.SetActive(child.gameObject, State);
        }
    }
}
