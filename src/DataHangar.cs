/*
 * Holds the hangar's money and stat upgrade levels. UpdateData loads them from DataSettings, and
 * every purchase writes them back there. The public Buy methods all go through one private Buy,
 * which raises a linked pair of stats together, charges the price for the new level, refreshes the
 * hangar UI and checks for a skill unlock. ShipLevel, the sum of five of those levels, drives the
 * skill unlock thresholds, the progress values derived from them, the simulated stage level and
 * the boss battle price. A skill unlock opens a dialog, and its response simply closes that dialog
 * again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using FentaLin.ProjectKit;

/// <summary>
/// Stat levels come in pairs: each purchase raises both members of a pair, and only one member of
/// each pair counts toward ShipLevel.
/// </summary>
public class DataHangar : PanelData<DataHangar>
{
    /// <summary>
    /// Ascending ShipLevel thresholds, one per skill. The progress properties below stop at the
    /// first threshold above the current sum, so the order must stay ascending.
    /// </summary>
    public int[] SKILL_UNLOCK_LEVELS = new int[] { 5, 15, 30, 50, 70, 90, 110 };

    /// <summary>
    /// Cached copy of the stored hangar money. UpdateData and AddMoneyToBank refresh it, and each
    /// purchase reduces it.
    /// </summary>
    public decimal Money { get; private set; }

    // STATS
    public int CriticalChanceLevel { get; private set; }
    public int CriticalDamageLevel { get; private set; }
    public int AmmoDamageLevel { get; private set; }
    public int AmmoSpeedLevel { get; private set; }
    public int ShieldResistanceLevel { get; private set; }
    public int ShieldRecoveryLevel { get; private set; }
    public int SpecialChargeLevel { get; private set; }
    public int SpecialDurationLevel { get; private set; }
    public int WeaponCooldownLevel { get; private set; }
    public int WeaponModelLevel { get; private set; }
    // EFFECTIVE STATS
    public int CriticalChanceEffectiveLevel
    {
        // Each effective level is computed on every read by passing the stored level and its stat
        // type to Stats.GetEffectiveLevel.
        get { return Stats.GetEffectiveLevel(Stats.StatType.CriticalChance, CriticalChanceLevel); }
    }
    public int CriticalDamageEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.CriticalDamage, CriticalDamageLevel); }
    }
    public int AmmoDamageEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.AmmoDamage, AmmoDamageLevel); }
    }
    public int AmmoSpeedEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.AmmoSpeed, AmmoSpeedLevel); }
    }
    public int ShieldResistanceEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.ShieldResistance, ShieldResistanceLevel); }
    }
    public int ShieldRecoveryEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.ShieldRecovery, ShieldRecoveryLevel); }
    }
    public int SpecialChargeEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.SpecialCharge, SpecialChargeLevel); }
    }
    public int SpecialDurationEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.SpecialDuration, SpecialDurationLevel); }
    }
    public int WeaponCooldownEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.WeaponCooldown, WeaponCooldownLevel); }
    }
    public int WeaponModelEffectiveLevel
    {
        get { return Stats.GetEffectiveLevel(Stats.StatType.WeaponModel, WeaponModelLevel); }
    }

    public int ShipLevel
    {
        // Sums one member of each linked pair, so every purchase through Buy raises it by exactly
        // one. For example, levels 3, 2, 4, 1 and 0 give 10.
        get { return AmmoDamageLevel + CriticalDamageLevel + ShieldResistanceLevel + WeaponModelLevel + SpecialChargeLevel; }
    }

    /// <summary>
    /// Reads the money and every stat level from DataSettings, then resets the skill tiers through
    /// LoadData.
    /// </summary>
    public override void UpdateData()
    {
        Money = DataSettings.i.GetHangarMoney();

        CriticalChanceLevel = DataSettings.i.GetStatLevel("HANGAR_CRITICALCHANCE");
        CriticalDamageLevel = DataSettings.i.GetStatLevel("HANGAR_CRITICALDAMAGE");
        AmmoDamageLevel = DataSettings.i.GetStatLevel("HANGAR_AMMODAMAGE");
        AmmoSpeedLevel = DataSettings.i.GetStatLevel("HANGAR_AMMOSPEED");
        ShieldResistanceLevel = DataSettings.i.GetStatLevel("HANGAR_SHIELDRESISTANCE");
        ShieldRecoveryLevel = DataSettings.i.GetStatLevel("HANGAR_SHIELDRESISTANCE");
        SpecialChargeLevel = DataSettings.i.GetStatLevel("HANGAR_SPECIALCHARGE");
        SpecialDurationLevel = DataSettings.i.GetStatLevel("HANGAR_SPECIALDURATION"); 
        WeaponCooldownLevel = DataSettings.i.GetStatLevel("HANGAR_WEAPONCOOLDOWN");
        WeaponModelLevel = DataSettings.i.GetStatLevel("HANGAR_WEAPONMODEL");
        
        LoadData(false);
    }

    private void Buy(Stats.StatType Stat)
    {
        // Stays 0 for any stat outside the five pairs. In that case no level changes and the price
        // is looked up at level 0.
        int CurrentLevel = 0;
        switch (Stat)
        {
            case Stats.StatType.AmmoDamage:
            case Stats.StatType.AmmoSpeed:
                // Both stats of a pair share one branch and rise together. The new value of the
                // first level incremented is written under both keys.
                CurrentLevel = ++AmmoDamageLevel;
                ++AmmoSpeedLevel;
                DataSettings.i.SetStatValue("HANGAR_AMMODAMAGE", CurrentLevel);
                DataSettings.i.SetStatValue("HANGAR_AMMOSPEED", CurrentLevel);
                break;
            case Stats.StatType.CriticalChance:
            case Stats.StatType.CriticalDamage:
                CurrentLevel = ++CriticalChanceLevel;
                ++CriticalDamageLevel;
                DataSettings.i.SetStatValue("HANGAR_CRITICALCHANCE", CurrentLevel);
                DataSettings.i.SetStatValue("HANGAR_CRITICALDAMAGE", CurrentLevel);
                break;
            case Stats.StatType.ShieldResistance:
            case Stats.StatType.ShieldRecovery:
                CurrentLevel = ++ShieldRecoveryLevel;
                ++ShieldResistanceLevel;
                DataSettings.i.SetStatValue("HANGAR_SHIELDRESISTANCE", CurrentLevel);
                DataSettings.i.SetStatValue("HANGAR_SHIELDRESISTANCE", CurrentLevel);
                break;
            case Stats.StatType.SpecialCharge:
            case Stats.StatType.SpecialDuration:
                CurrentLevel = ++SpecialChargeLevel;
                ++SpecialDurationLevel;
                DataSettings.i.SetStatValue("HANGAR_SPECIALCHARGE", CurrentLevel);
                DataSettings.i.SetStatValue("HANGAR_SPECIALDURATION", CurrentLevel);
                break;
            case Stats.StatType.WeaponCooldown:
            case Stats.StatType.WeaponModel:
                CurrentLevel = ++WeaponModelLevel;
                ++WeaponCooldownLevel;
                DataSettings.i.SetStatValue("HANGAR_WEAPONCOOLDOWN", CurrentLevel);
                DataSettings.i.SetStatValue("HANGAR_WEAPONMODEL", CurrentLevel);
                break;
            default:
                break;
        }
        // The price is taken at the level just reached, so going from level 4 to 5 costs
        // Stats.GetPrice(stat, 5). Money is persisted before the UI refresh and the unlock check,
        // so both run after all levels and money are updated.
        Money -= Stats.GetPrice(Stat, CurrentLevel);
        DataSettings.i.SetHangarMoney(Money);
        UIHangar.UI.UpdateUI();
        CheckUnlockedSkill();
    }
    public void BuyAmmoDamage()
    {
        Buy(Stats.StatType.AmmoDamage);
    }
    public void BuyCriticalDamage()
    {
        Buy(Stats.StatType.CriticalDamage);
    }
    public void BuyShieldResistance()
    {
        Buy(Stats.StatType.ShieldResistance);
    }
    public void BuySpecialCharge()
    {
        Buy(Stats.StatType.SpecialCharge);
    }
    public void BuyWeaponModel()
    {
        Buy(Stats.StatType.WeaponModel);
    }

    /// <summary>
    /// Gets how many skills have been unlocked
    /// </summary>
    public int SkillLevelUnlocked
    {
        get
        {
            // Counts the thresholds at or below ShipLevel. For example, a ShipLevel of 32 passes
            // 5, 15 and 30, giving 3, and 110 or more gives all 7.
            int Result = 0;
            int StatSum = ShipLevel;
            for (int i = 0; i < SKILL_UNLOCK_LEVELS.Length; i++)
            {
                if (StatSum >= SKILL_UNLOCK_LEVELS[i])
                {
                    Result++;
                }
            }
            return Result;
        }
    }

    /// <summary>
    /// Gets how many skill levels we're missing
    /// </summary>
    public int SkillLevelLeft
    {
        get
        {
            int StatSum = ShipLevel;
            // The loop stops on the first threshold above ShipLevel, or ends on the last one once
            // all are passed, and Max then clamps the result to 0. For example, 32 gives 50 - 32 =
            // 18.
            int NextUnlockLevel = 0;
            for (int i = 0; i < SKILL_UNLOCK_LEVELS.Length; i++)
            {
                NextUnlockLevel = SKILL_UNLOCK_LEVELS[i];
                if (NextUnlockLevel > StatSum)
                {
                    break;
                }
            }
            return Mathf.Max(NextUnlockLevel - StatSum, 0);
        }
    }

    /// <summary>
    /// Gets the ratio for our stats sum to the next unlock skill level
    /// </summary>
    public float SkillLevelLeftRatio
    {
        get
        {
            int StatSum = ShipLevel;
            // Progress from the previous threshold (0 before the first) to the next one. For
            // example, 32 lies between 30 and 50, giving 2 / 20 = 0.1. Once every threshold is
            // passed no branch runs and the ratio stays 0. PreviousUnlockLevel is a float, so the
            // division is not an integer division.
            float FillRatio = 0;
            for (int i = 0; i < SKILL_UNLOCK_LEVELS.Length; i++)
            {
                if (SKILL_UNLOCK_LEVELS[i] > StatSum)
                {
                    float PreviousUnlockLevel = i == 0 ? 0 : SKILL_UNLOCK_LEVELS[i - 1];
                    int NextUnlockLevel = SKILL_UNLOCK_LEVELS[i];
                    FillRatio = (StatSum - PreviousUnlockLevel) / (NextUnlockLevel - PreviousUnlockLevel);
                    break;
                }
            }
            return Mathf.Max(FillRatio, 0);
        }
    }

    // SKILLS
    public int EngineT1 { get; internal set; }
    public int EngineT2 { get; internal set; }
    public int EngineT3 { get; internal set; }

    public int WeaponT1 { get; internal set; }
    public int WeaponT2 { get; internal set; }
    public int WeaponT3 { get; internal set; }

    public int SpecialT1 { get; internal set; }

    /// <summary>
    /// Load data relative to the hangar
    /// </summary>
    public void LoadData(bool allowChanges)
    {
        // Each of the seven skill tiers is set to 2 on every load.
        EngineT1 = 2;
        EngineT2 = 2;
        EngineT3 = 2;
        WeaponT1 = 2;
        WeaponT2 = 2;
        WeaponT3 = 2;
        SpecialT1 = 2;        
    }

    /// <summary>
    /// Gets the stage level to simulate depending on our hangar status
    /// </summary>
    public int GetStageLevelFromHangarStats(bool simple)
    {
        int Result = 1;
        if (simple)
        {
            // Weighted sum of the five ShipLevel stats with weights 2, 3, 2, 1 and 2, rounded,
            // then integer-divided by 10 when simple or by 5 otherwise. With every level at 4 the
            // sum is 40, giving 4 or 8.
            Result = Mathf.RoundToInt(AmmoDamageLevel * 2f + CriticalDamageLevel * 3f + WeaponModelLevel * 2f + ShieldResistanceLevel * 1f + SpecialChargeLevel * 2f) / 10;
        }
        else
        {
            Result = Mathf.RoundToInt(AmmoDamageLevel * 2f + CriticalDamageLevel * 3f + WeaponModelLevel * 2f + ShieldResistanceLevel * 1f + SpecialChargeLevel * 2f) / 5;
        }
        return Result;
    }

    /// <summary>
    /// Gets the world and stage that a certain stage level represents
    /// </summary>
    public int[] GetWorldAndStageFromLevel(int stageLevel)
    {
        // Calculate world relative to stage level
        int World = stageLevel / 10 + 1;
        // Ten stages per world, both numbered from one. Stage level 23 gives world 3, stage 4, and
        // 0 gives world 1, stage 1.
        int Stage = stageLevel % 10 + 1;
        return new int[] { World, Stage };
    }

    public decimal GetBattleBossPrice()
    {
        // A quarter of the ammo damage price at the simple stage level. For example, a simple
        // level of 4 costs 0.25 times Stats.GetPrice(AmmoDamage, 4).
        decimal Result = Stats.GetPrice(Stats.StatType.AmmoDamage, GetStageLevelFromHangarStats(true)) * 0.25M;
        return Result;
    }

    /// <summary>
    /// Gets the entity data based on our stats
    /// </summary>
    public EntityData GetStageData(int levelE, int levelA, int levelW, HelperHitEntity owner)
    {
        // levelE feeds the hull, overload charge and overload duration, levelA the damage and
        // critical values, and levelW the cooldown, weapon model and homing values. Energy is
        // fixed at 1000.
        EntityData EntityData = new EntityData(owner);

        // Defense stats
        EntityData.HullBase = Stats.GetShieldForLevel(levelE);
        EntityData.EnergyBase = 1000;       
        EntityData.ChargeRateBase = Stats.GetOverloadChargeForLevel(levelE);
        EntityData.SpecialDurationBase = Stats.GetOverloadDurationForLevel(levelE);

        // Attack stats
        EntityData.DamageBase = Stats.GetDamageForLevel(levelA);
        EntityData.CriticalChanceBase = Stats.GetCriticalChanceForLevel(levelA);
        EntityData.CriticalDamageBase = Stats.GetCriticalDamageForLevel(levelA);
        EntityData.CooldownBase = Stats.GetWeaponSpeedForLevel(levelW);
        EntityData.WeaponLevelBase = Stats.GetWeaponModelForLevel(levelW);
        EntityData.HomingLevelBase = Stats.GetWeaponAutoForLevel(levelW);         
     
        return EntityData;
    }
    public EntityData GetStageData(HelperHitEntity owner)
    {
        // Uses the hangar's own levels: shield resistance as levelE, ammo damage as levelA and
        // weapon model as levelW.
        return GetStageData(ShieldResistanceLevel, AmmoDamageLevel, WeaponModelLevel, owner);
    }

    public static string GetMoneyFormat(decimal Value)
    {
        // N0 rounds to a whole number with the current culture's group separators, so 1234567
        // becomes 1,234,567 in an English culture.
        return Value.ToString("N0");
    }

    public static string GetPercentFormat(float Value)
    {
        // The percent sign multiplies by 100 and the zeros pad to three digits, so 0.05 becomes
        // 005 %.
        return Value.ToString("000 %");
    }

    public static string GetSecondsFormat(float Value)
    {
        // One decimal followed by a seconds suffix, so 2.5 becomes 2.5 s.
        return Value.ToString("0.0 s");
    }

    public static string GetDecimalFormat(float Value)
    {
        // Pads to three integer digits with one decimal, so 7.5 becomes 007.5.
        return Value.ToString("000.0");
    }

    public void AddMoneyToBank(decimal GainedMoney)
    {
        // Starts from the stored amount rather than the cached Money, writes the sum back and
        // updates the cache. Unlike Buy, it neither refreshes the hangar UI nor checks for
        // unlocks.
        decimal Value = DataSettings.i.GetHangarMoney();
        Value += GainedMoney;
        DataSettings.i.SetHangarMoney(Value);
        Money = Value;
    }

    /// <summary>
    /// Returns wether our ship level has just reached a skill unlock level
    /// </summary>
    private bool HasUnlockedSkill()
    {
        // Matches exact equality only, which catches every threshold because each purchase raises
        // ShipLevel by one. A match also sends an analytics unlock event named skill_ plus the
        // level, such as skill_15.
        int StatSum = ShipLevel;
        for (int i = 0; i < SKILL_UNLOCK_LEVELS.Length; i++)
        {
            if (SKILL_UNLOCK_LEVELS[i] == StatSum)
            {
                EasyAnalytics.Instance.sendEventWith("money operation", "unlock", "skill_" + StatSum, 0L);
                return true;
            }
        }
        return false;
    }

    private void CheckUnlockedSkill()
    {
        if (HasUnlockedSkill())
        {
            StartCoroutine(CheckUnlockedSkillC());
        }
    }

    /// <summary>
    /// Shows the new skill unlocked dialog
    /// </summary>
    private IEnumerator CheckUnlockedSkillC()
    {
        // Opens a question dialog with empty texts, and whatever response comes back goes to
        // UnlockedSkillResponse.
        PanelData<DataDialog>.i.MakeQuestion(string.Empty, string.Empty, string.Empty, string.Empty, UnlockedSkillResponse);
        yield break;
    }
   
    /// <summary>
    /// Answer to the unlocked skill response
    /// </summary>
    public void UnlockedSkillResponse(DataDialog.DialogResponseType Response)
    {
        // The response type is not examined; any answer closes the dialog panel through a
        // coroutine.
        StartCoroutine(UnlockedSkillResponseC());
    }
    private IEnumerator UnlockedSkillResponseC()
    {
        StartCoroutine(PanelUI<UIDialog>.Disable(true));
        yield break;
    }
}
