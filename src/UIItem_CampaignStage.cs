/*
 * Campaign version of a stage item. On top of the base lock and play-button handling, it shows
 * clear state, stars, enemy icons, a boss icon, a computed difficulty bar and a secret or locked
 * badge, and it starts its stage through UICampaign.
 */
using UnityEngine;

public class UIItem_CampaignStage : UIItem_Stage
{
	public UILabel ClearLabel;
	public UISprite[] StarSprites;
	public UISprite[] EnemySprites;
	public UISprite BossSprite;
	public UISlider StageDifficulty;
	public UISprite SecretSprite;
	
	public UIItem_CampaignStage() : base() { }
	
	public Color StarPending;
	public Color StarAquired;
	
	public int EnemyIndex;
	public string BossName;
	public bool HasSecret = false;
	public int WorldIndex;
	public int StageIndex;
	
	public void SetStatus(bool Enabled, bool Clear, int StarCount) {
		base.SetStatus(Enabled);
		
		PanelUI<UICampaign>.UI.Log(this, "Setting campaign stage status");
		
		NGUITools.SetActive(ClearLabel.gameObject, Clear);
		
		for(int s = 0; s < StarSprites.Length; s++) {
			// Stars below StarCount get the acquired color; with StarCount 2 and three stars,
			// indices 0 and 1 are acquired and index 2 is pending.
			StarSprites[s].color = s > StarCount - 1 ? StarPending : StarAquired;
		}
	}
	
	public override void UpdateUI() {
		base.UpdateUI();
		
		PanelUI<UICampaign>.UI.Log("Setting active enemies status");
		for(int e = 0; e < EnemySprites.Length; e++) {
			// Shows the first EnemyIndex + 1 enemy icons; for example, EnemyIndex 1 shows two.
			NGUITools.SetActive(EnemySprites[e].gameObject, e <= EnemyIndex);
		}
		
		PanelUI<UICampaign>.UI.Log("Calculating stage difficulty");
		// Trace for world 1, stage index 4, EnemyIndex 2, with a boss: (15/100 + 3/100 + 0.05) ×
		// 1.2 = 0.276. The tenth stage of a world gets 0.05 more after the multiplier, and the
		// last stage of world 3 is set to full.
		StageDifficulty.sliderValue = (((StageIndex + 1) + (WorldIndex * 10)) / 100.0f + (EnemyIndex + 1.0f) / 100.0f + (((string.Empty != BossName) ? 0.05f : 0.0f))) * (1.0f + (WorldIndex * 0.2f));
		if((StageIndex + 1) % 10 == 0) {
			StageDifficulty.sliderValue += 0.05f;
		}
		if(9 == StageIndex && WorldIndex == 3) {
			StageDifficulty.sliderValue = 1.0f;
		}
		
		PanelUI<UICampaign>.UI.Log("Setting active boss status");
		if(string.Empty == BossName) {
			NGUITools.SetActive(BossSprite.gameObject, false);
		} else {
			BossSprite.spriteName = BossName;
		}
		
		PanelUI<UICampaign>.UI.Log("Setting secret or locked status");
		// SelfUI.enabled is false when the base SetStatus locked the stage; the locked sprite
		// takes priority over the secret one.
		if(HasSecret || !SelfUI.enabled) {
			NGUITools.SetActive(SecretSprite.gameObject, true);
			
			if(!SelfUI.enabled) {
				SecretSprite.spriteName = "volt01";
			} else {
				SecretSprite.spriteName = "elite_medal_small";
			}
		} else {
			NGUITools.SetActive(SecretSprite.gameObject, false);
		}
	}
	
	public override void PlayPressed () {
		PanelUI<UICampaign>.UI.Log(this, "Playing campaign world [" + WorldIndex + "] stage [" + StageIndex + "]");
		
		PanelUI<UICampaign>.UI.StartStage(WorldIndex, StageIndex);
	}
}
