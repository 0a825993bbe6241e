/*
 * One upgrade row in the hangar. SetData writes the level, price, current and next values and bar
 * fills, and works out from DataHangar's money whether the row is affordable. UpdateUI then colors
 * the price and shows the buy button only while the row's checkbox is checked and the row is
 * affordable or debug mode is on. Start fills the localized titles and blanks the values, so
 * SetData must run after Start for values to stay visible.
 */
using UnityEngine;

/// <summary>
/// Hangar individual stat
/// </summary>
public class UIItem_HangarStat : MonoBehaviour
{
	public Stats.StatType StatType;
	public string Title;
	public string PrimaryStat;
	public string SecondaryStat;
	
	public UICheckbox UISelf;
	public UILabel TitleLabel;
	public UILabel LevelLabel;
	public UILabel PriceLabel;
	public UILabel PrimaryLabel;
	public UILabel PrimaryValueLabel;
	public UILabel PrimaryUpgradeLabel;
	public UILabel SecondaryLabel;
	public UILabel SecondaryValueLabel;
	public UILabel SecondaryUpgradeLabel;
	public UISlider PrimaryStatusBar;
	public UISlider SecondaryStatusBar;
	public UIButton BuyButton;
	
	private bool CanBuy = false;
	
	public void SetData(decimal Price, int Level, string PrimaryValue, string PrimaryUpgrade, float PrimaryStatus, string SecondaryValue, string SecondaryUpgrade, float SecondaryStatus) {
		LevelLabel.text = Level.ToString();
		PriceLabel.text = DataHangar.GetMoneyFormat(Price);
		
		PrimaryValueLabel.text = PrimaryValue;
		PrimaryUpgradeLabel.text = PrimaryUpgrade;
		PrimaryStatusBar.sliderValue = PrimaryStatus;
		
		SecondaryValueLabel.text = SecondaryValue;
		SecondaryUpgradeLabel.text = SecondaryUpgrade;
		SecondaryStatusBar.sliderValue = SecondaryStatus;
		
		// Equal money is enough: a price of 100 with 100 money can be bought.
		CanBuy = Price <= DataHangar.i.Money;
		
		UpdateUI();
	}
	
	public void UpdateUI() {
		PriceLabel.color = (CanBuy)? Color.green : Color.red;
		
		// The argument is ignored; CheckedChanged reads the checkbox state itself.
		CheckedChanged(false);
	}
	
	private void CheckedChanged(bool State) {
		if(!UISelf.isChecked) {
			NGUITools.SetActive(BuyButton.gameObject, false);
		} else {
			NGUITools.SetActive(BuyButton.gameObject, CanBuy || DataGame.i.Debug);
		}
	}
	
	/// <summary>
	/// The buy button must already carry a UIButtonMessage, since it is fetched here, not added.
	/// </summary>
	private void Awake() {
		UISelf.onStateChange = CheckedChanged;
		
		//Set the click behaviour of the Buy button
		UIButtonMessage buttonMessage = BuyButton.gameObject.GetComponent<UIButtonMessage>();
		//Make the name on message equal to "Buy[StatType]"
		buttonMessage.functionName = "Buy" + StatType.ToString();
	}
	
	private void Start() {
		TitleLabel.text = Localization.instance.Get(Title);
		PrimaryLabel.text = Localization.instance.Get(PrimaryStat);
		SecondaryLabel.text = Localization.instance.Get(SecondaryStat);
		
		PriceLabel.text = string.Empty;
		
		PrimaryValueLabel.text = string.Empty;
		PrimaryUpgradeLabel.text = string.Empty;
		
		SecondaryValueLabel.text = string.Empty;
		SecondaryUpgradeLabel.text = string.Empty;

		PrimaryStatusBar.sliderValue = 0.0f;
		SecondaryStatusBar.sliderValue = 0.0f;
	}
}
