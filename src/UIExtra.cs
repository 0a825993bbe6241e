/*
 * Shows the extra stages stored under world index 4 and starts them, then unchecks the top-menu
 * toggle for extra stages.
 */
using UnityEngine;

public class UIExtra : PanelUI<UIExtra>
{
	public UIItem_Stage[] ExtraStages;

	public override void UpdateUI() {
		Log("Setting Extra stages status");
		
		// Items map to the records by position; debug mode enables them all.
		StageData[] stagesData = StageData.LoadAllFromWorld(4);
		
		for(int s = 0; s < ExtraStages.Length; s++) {
			ExtraStages[s].SetStatus(stagesData[s].Enabled || DataGame.i.Debug);
			ExtraStages[s].UpdateUI();
		}
	}
	
	public void StartStage(DataStage.GameType GameType, int World, int Stage) {
		Log("Starting stage in mode: " + GameType);
		
		DataMap.i.StartStage(GameType, World, Stage);
		UIMenu_Top.UI.ExtraStagesToggle.isChecked = false;
	}
}
