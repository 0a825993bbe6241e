using System.Collections;
using UnityEngine;

/// <summary>
/// The game's own manager: holds the global flags and loads the scene, showing the title once
/// every data panel is ready.
/// </summary>
public class DataGame : PanelData<DataGame>
{
    public enum OrientationType
    {
        Landscape,
        Portrait
    }

    public static OrientationType Orientation = OrientationType.Landscape;

    public static bool Landscape
    {
        get { return Orientation == OrientationType.Landscape; }
    }

    public bool LogAll = false;
    public bool Debug = false;

    public bool IsLoadingScene = true;
    public bool HasBuiltLowLevelCache = false;

    public override void UpdateData()
    {
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Waits for the data panels, then applies the options that need the whole scene and shows the title.
    /// </summary>
    IEnumerator LoadScene()
    {
        Log("Loading scene");
        while (!DataSettings.Ready || !DataOptions.Ready || !DataCache.Ready)
        {
            yield return null;
        }
        HasBuiltLowLevelCache = true;
        Debug = DataSettings.i.GetDebug() > 0;

        IsLoadingScene = false;
        DataOptions.i.LoadData(false, false);
        Log("Scene loaded");

        yield return StartCoroutine(UITitle.Enable(true));
    }

    public void QuitGame()
    {
        Log("Quitting game");
        Application.Quit();
    }
}
