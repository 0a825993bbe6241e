/*
 * Starts a stage by logging the request and recording the world and stage as the last played, for
 * Campaign games only. It then hands the stage config to the stage data and dismisses both menu
 * panels.
 */
using System;
using UnityEngine;
using FentaLin.ProjectKit;

public class DataMap : PanelData<DataMap>
{
    public int LastSelectedWorld = -1;

    public void StartStage(DataStage.GameType GameType, int World, int Stage)
    {
        Log(String.Format("Starting stage, Type: [{0}] WorldStage [{1}-{2}]", GameType, World, Stage));

        // Save last played world from campaign mode
        if (GameType == DataStage.GameType.Campaign)
        {
            Log("Storing last played world: " + World);
            DataSettings.i.SetLastStage(new int[] { World, Stage });
        }

        // Store stage config
        PanelData<DataStage>.i.SetStageConfig(GameType, World, Stage);

        // Disable Panel
        StartCoroutine(PanelUI<UIMenu_Top>.Disable(true));
        // Both panel disables are started without waiting, so StartStage returns before the panels
        // finish closing.
        StartCoroutine(PanelUI<UIMenu_Bottom>.Disable(true));
    }
}
