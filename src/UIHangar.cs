/*
 * Refreshes the hangar panel from DataHangar: the money label and five upgrade rows, each pairing
 * a primary stat with a secondary one. For each row it asks Stats for the price of the next
 * primary level, the current and next values, and the bar fills. It formats these as text and
 * hands them to UIItem_HangarStat.SetData, which also decides whether the row can be bought.
 */
using UnityEngine;
using PreviewLabs;

public class UIHangar : PanelUI<UIHangar>
{
	public UILabel MoneyLabel;
	
	public UIItem_HangarStat AmmoStat;
	public UIItem_HangarStat CriticalStat;
	public UIItem_HangarStat ShieldStat;
	public UIItem_HangarStat SpecialStat;
	public UIItem_HangarStat WeaponStat;
	
	public override void UpdateUI() {
		MoneyLabel.text = DataHangar.GetMoneyFormat(DataHangar.i.Money);
		
		// These calls refresh the rows using affordability from the previous SetData; the SetData
		// calls below recompute it from the current money and refresh again.
		AmmoStat.UpdateUI();
		CriticalStat.UpdateUI();
		ShieldStat.UpdateUI();
		SpecialStat.UpdateUI();
		WeaponStat.UpdateUI();
		
		// Price uses the primary Level + 1, the level a purchase would reach; the shown values use
		// EffectiveLevel and EffectiveLevel + 1, and the bars use Level. N0 rounds with group
		// separators, e.g. 1234.6 shows as 1,235 in an English culture; ammo speed is a percentage
		// with a plus sign.
		AmmoStat.SetData(Stats.GetPrice(Stats.StatType.AmmoDamage, DataHangar.i.AmmoDamageLevel + 1), DataHangar.i.AmmoDamageLevel, Stats.GetValue(Stats.StatType.AmmoDamage, DataHangar.i.AmmoDamageEffectiveLevel).ToString("N0"), Stats.GetValue(Stats.StatType.AmmoDamage, DataHangar.i.AmmoDamageEffectiveLevel + 1).ToString("N0"), Stats.GetStatus(Stats.StatType.AmmoDamage, DataHangar.i.AmmoDamageLevel), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.AmmoSpeed, DataHangar.i.AmmoSpeedEffectiveLevel)), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.AmmoSpeed, DataHangar.i.AmmoSpeedEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.AmmoSpeed, DataHangar.i.AmmoSpeedLevel));
		// Critical chance is a plain percentage, e.g. 0.05 shows as 5%, and critical damage is a
		// bonus such as +50%; P0 output and its spacing depend on the current culture.
		CriticalStat.SetData(Stats.GetPrice(Stats.StatType.CriticalChance, DataHangar.i.CriticalChanceLevel + 1), DataHangar.i.CriticalChanceLevel, string.Format("{0:P0}", Stats.GetValue(Stats.StatType.CriticalChance, DataHangar.i.CriticalChanceEffectiveLevel)), string.Format("{0:P0}", Stats.GetValue(Stats.StatType.CriticalChance, DataHangar.i.CriticalChanceEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.CriticalChance, DataHangar.i.CriticalChanceLevel), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.CriticalDamage, DataHangar.i.CriticalDamageEffectiveLevel)), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.CriticalDamage, DataHangar.i.CriticalDamageEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.CriticalDamage, DataHangar.i.CriticalDamageLevel));
		// Shield resistance is a whole number; shield recovery is a percentage bonus.
		ShieldStat.SetData(Stats.GetPrice(Stats.StatType.ShieldResistance, DataHangar.i.ShieldResistanceLevel + 1), DataHangar.i.ShieldResistanceLevel, Stats.GetValue(Stats.StatType.ShieldResistance, DataHangar.i.ShieldResistanceEffectiveLevel).ToString("N0"), Stats.GetValue(Stats.StatType.ShieldResistance, DataHangar.i.ShieldResistanceEffectiveLevel + 1).ToString("N0"), Stats.GetStatus(Stats.StatType.ShieldResistance, DataHangar.i.ShieldResistanceLevel), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.ShieldRecovery, DataHangar.i.ShieldRecoveryEffectiveLevel)), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.ShieldRecovery, DataHangar.i.ShieldRecoveryEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.ShieldRecovery, DataHangar.i.ShieldRecoveryLevel));
		// Special duration is in seconds with two decimals, e.g. 2.5 shows as 2.50s.
		SpecialStat.SetData(Stats.GetPrice(Stats.StatType.SpecialCharge, DataHangar.i.SpecialChargeLevel + 1), DataHangar.i.SpecialChargeLevel, string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.SpecialCharge, DataHangar.i.SpecialChargeEffectiveLevel)), string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.SpecialCharge, DataHangar.i.SpecialChargeEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.SpecialCharge, DataHangar.i.SpecialChargeLevel), string.Format("{0:N2}s", Stats.GetValue(Stats.StatType.SpecialDuration, DataHangar.i.SpecialDurationEffectiveLevel)), string.Format("{0:N2}s", Stats.GetValue(Stats.StatType.SpecialDuration, DataHangar.i.SpecialDurationEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.SpecialDuration, DataHangar.i.SpecialDurationLevel));
		// The weapon model value gets an L prefix, e.g. 3 shows as L3; cooldown is a percentage
		// without a plus sign.
		WeaponStat.SetData(Stats.GetPrice(Stats.StatType.WeaponModel, DataHangar.i.WeaponModelLevel + 1), DataHangar.i.WeaponModelLevel, string.Format("L{0}", Stats.GetValue(Stats.StatType.WeaponModel, DataHangar.i.WeaponModelEffectiveLevel)), string.Format("L{0}", Stats.GetValue(Stats.StatType.WeaponModel, DataHangar.i.WeaponModelEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.WeaponModel, DataHangar.i.WeaponModelLevel), string.Format("{0:P0}", Stats.GetValue(Stats.StatType.WeaponCooldown, DataHangar.i.WeaponCooldownEffectiveLevel)), string.Format("{0:P0}", Stats.GetValue(Stats.StatType.WeaponCooldown, DataHangar.i.WeaponCooldownEffectiveLevel + 1)), Stats.GetStatus(Stats.StatType.WeaponCooldown, DataHangar.i.WeaponCooldownLevel));
	}
}
