/*
 * Base stage item: shows a localized title, locks or unlocks its checkbox, and shows the play
 * button while the checkbox is checked. Awake adds a UIButtonMessage that calls PlayPressed by
 * name, so subclasses that override PlayPressed take over the play action.
 */
using UnityEngine;

public class UIItem_Stage : MonoBehaviour
{
	public UICheckbox SelfUI;
	public UILabel TitleLabel;
	public UISprite Background;
	public UIButton PlayButton;

	public string Title;
	
	public bool Enabled = true;
	public DataStage.GameType GameType;
	public int BossIndex;
	
	public Color EnabledColor;
	public Color DisabledColor;
	
	/// <summary>
	/// The parameter shadows the inspector field Enabled, and both must be true to unlock. A
	/// GameType of None also greys the background, but the checkbox stays usable.
	/// </summary>
	public void SetStatus(bool Enabled) {		
		if(Enabled == true && this.Enabled == true && DataStage.GameType.None != GameType) {
			Background.color = EnabledColor;
		} else {
			SelfUI.isChecked = false;
			Background.color = DisabledColor;
		}
		
		SelfUI.enabled = Enabled && this.Enabled;
	}
	
	public virtual void UpdateUI() {
		NGUITools.SetActive(PlayButton.gameObject, false);
		CheckStateChanged(SelfUI.isChecked);
	}
	
	public void CheckStateChanged(bool State) {
		NGUITools.SetActive(PlayButton.gameObject, State);
	}
	
	public virtual void PlayPressed() {
		DataMap.i.Log(PanelUI<UICampaign>.UI, "Play button pressed for: " + Title);
		
		// Boss battle and survival start in world 0 with BossIndex as the stage; types not listed
		// do nothing here.
		switch(GameType) {
		case DataStage.GameType.BossBattle:
		case DataStage.GameType.Survival:
			PanelUI<UIExtra>.UI.StartStage(GameType, 0, BossIndex);
			break;
		case DataStage.GameType.None:
		case DataStage.GameType.Custom:
			PanelUI<UIPvP>.UI.StartStage();
			break;
		}
	}
	
	public virtual void Awake() {
		TitleLabel.text = Localization.instance.Get(Title);
		SelfUI.onStateChange = CheckStateChanged;
		
		UIButtonMessage buttonMessage = PlayButton.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		buttonMessage.functionName = "PlayPressed";
	}
}
