/*
 * Shows one reward line: a star, a label, a value with group separators, a replayed animation, and
 * an xN multiplier that is hidden when exactly 1; for example, 1.5 shows x1.5.
 */
using UnityEngine;

public class UIItem_Rewards : MonoBehaviour
{
	public GameObject AchievementStar;
	public UILabel Label;
	public UILabel Value;
	public UILabel Multiplier;
	
	public Animation AnimManager;
	
	public void SetStatus(DataRewards.RewardStatus Status) {
		NGUITools.SetActive(AchievementStar, Status.HasStar);
		Label.text = Status.Label;
		Value.text = Status.Value.ToString("N0");
		
		AnimManager.Play();
		
		Multiplier.text = "x" + Status.Multiplier;
		NGUITools.SetActive(Multiplier.gameObject, Status.Multiplier != 1.0f);
	}
}
