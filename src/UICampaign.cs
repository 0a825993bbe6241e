/*
 * Drives the campaign panel, which has one stage grid per world and one toggle per world to pick
 * the visible grid. Awake wires toggles 0 to 3 to ToggleWorld1 to ToggleWorld4. ToggleWorld shows
 * or hides a grid, and when it shows one, ShowWorld fills its stage items from saved StageData.
 * DataMap.i.LastSelectedWorld keeps the chosen world between refreshes.
 */
using UnityEngine;

public class UICampaign : PanelUI<UICampaign>
{
	public UICheckbox[] WorldToggles;
	public GameObject[] WorldGrids;
	
	/// <summary>
	/// On the first refresh the world comes from the saved last stage; on later refreshes it comes
	/// from DataMap.i.LastSelectedWorld.
	/// </summary>
	private bool IsFirstRun = true;

	public override void UpdateUI() {
		Log("Setting campaign stages status");
		
		// Hides every grid first so only the world toggled below ends up visible.
		for(int g = 0; g < WorldGrids.Length; g++) {
			NGUITools.SetActive(WorldGrids[g], false);
		}
		
		if(IsFirstRun) {
			Log("Restoring last played world");
			// Checks the saved world's toggle so that its onStateChange handler set in Awake shows
			// that grid.
			WorldToggles[DataSettings.i.GetLastStage()[0]].isChecked = true;
			IsFirstRun = false;
		} else {
			//Start with the last selected world
			Log("Toggling world: " + DataMap.i.LastSelectedWorld);
			ToggleWorld(true, DataMap.i.LastSelectedWorld);
		}
	}
	
	private void ShowWorld(int WorldIndex) {
		DataMap.i.LastSelectedWorld = WorldIndex;
		
		// Stage items are matched to stage data by position, so stagesData needs at least as many
		// entries as the grid has items.
		UIItem_CampaignStage[] stagesUI = WorldGrids[WorldIndex].GetComponentsInChildren<UIItem_CampaignStage>();
		Log(string.Format("Found [{0}] stages for world [{1}]", stagesUI.Length, WorldGrids[WorldIndex]));
		
		Log("Loading stage data from user settings");
		StageData[] stagesData = StageData.LoadAllFromWorld(WorldIndex);

		for(int s = 0; s < stagesUI.Length; s++) {
			StageData stage = stagesData[s];
			
			// Debug mode shows every stage as enabled. The star count adds one per perfect flag;
			// for example, perfect coins and kill without perfect hull gives 2.
			stagesUI[s].SetStatus(stage.Enabled || DataGame.i.Debug, stage.Clear, System.Convert.ToInt32(stage.PerfectCoins) + System.Convert.ToInt32(stage.PerfectHull) + System.Convert.ToInt32(stage.PerfectKill));
			stagesUI[s].UpdateUI();
			
			Log(string.Format("Setting stage [{0}] status, Enabled: [{1}], Clear: [{2}]", s, stage.Enabled, stage.Clear));
		}
	}
	
	/// <summary>
	/// Showing a world disables its toggle's collider so the checked toggle cannot be clicked off;
	/// hiding the world turns the collider back on.
	/// </summary>
	public void ToggleWorld(bool State, int WorldIndex) {
		Log(string.Format("Toggling world [{0}], new state [{1}]", WorldIndex, State));
		
		//disable reentrant activation
		WorldToggles[WorldIndex].GetComponent<BoxCollider>().enabled = !State;
		
		//show world grid
		NGUITools.SetActive(WorldGrids[WorldIndex], State);
		
		//Populate grid
		if(State) {
			ShowWorld(WorldIndex);
		}
	}
	
	public void ToggleWorld1(bool State) { ToggleWorld(State, 0); }
	public void ToggleWorld2(bool State) { ToggleWorld(State, 1); }
	public void ToggleWorld3(bool State) { ToggleWorld(State, 2); }
	public void ToggleWorld4(bool State) { ToggleWorld(State, 3); }
	
	public void StartStage(int World, int Stage) {
		Log("Staring campaign stage");
		
		DataMap.i.StartStage(DataStage.GameType.Campaign, World, Stage);
		// Unchecks the top menu's campaign toggle once the stage has been started.
		UIMenu_Top.UI.CampaignToggle.isChecked = false;
	}
	
	private void Awake() {
		// Needs at least four toggles; toggle n drives world n.
		WorldToggles[0].onStateChange = ToggleWorld1;
		WorldToggles[1].onStateChange = ToggleWorld2;
		WorldToggles[2].onStateChange = ToggleWorld3;
		WorldToggles[3].onStateChange = ToggleWorld4;
	}
}
