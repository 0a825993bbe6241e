/*
 * Holds the static tables and formulas that turn upgrade levels into ship stat values and prices.
 * In the StatType-keyed family, GetEffectiveLevel divides a purchased level by the stat's step,
 * and GetValue turns that effective level into a value capped at the stat's max level. GetStatus
 * reports progress within the current step, and the public GetPrice compounds a per-category
 * ratio. A second family takes a level directly, adding flat per-level gains plus bonuses every 5
 * and 10 levels, mostly clamped, and the GetPriceFor methods share an additive private GetPrice.
 * GetOverloadDurationForLevel also reads engine tiers from DataHangar.
 */
using UnityEngine;

public static class Stats {

	/// <summary>
	/// The values are given explicitly, so reordering the members does not change the number each
	/// one maps to.
	/// </summary>
	public enum StatType
    {
        CriticalChance = 0, 
        CriticalDamage = 1,
        AmmoDamage = 2, 
        AmmoSpeed = 3,
        ShieldResistance = 4,
        ShieldRecovery = 5,
        SpecialCharge = 6,
        SpecialDuration = 7,
        WeaponCooldown = 8, 
        WeaponModel = 9
    }

    // ---------------------------------------------------------
    // 1- Stats
    const float MIN_COOLDOWN = 0.5f; //Min cooldown for weapon ( Can shot every 500 ms);
    const float MAX_OVERLOAD_CHARGE = 3.0f; // 300%
    const float MAX_OVERLOAD_DURATION = 8.0f; // 8 Seconds.
    const float MAX_CRITICAL_CHANCE = 0.7f; // 70%
    const float MAX_CRITICAL_DAMAGE = 2.0f; // 200%
    const int MAX_WEAPON_MODEL = 7;
    // ---------------------------------------------------------

    // Base stats.
    private static float CriticalChanceBase = 0;
    private static float CriticalDamageBase = 0;
    private static float AmmoSpeedBase = 0;
    private static float ShieldRecoveryBase = 0;
    private static float SpecialChargeBase = 0;
    private static float WeaponCooldownBase = 0;

    // Base prices
    private const int BASE_ENGINE_PRICE = 400;
    private const int BASE_AMMO_PRICE = 450;
    private const int BASE_WEAPON_PRICE = 500;

    // Other multipliers.
    private const float BASE_PRICE_LEVEL_FACTOR = 1.1f;
    /// <summary>
    /// Starting per-level multipliers for the private GetPrice. Each drops by 0.004 per level until
    /// it reaches BASE_PRICE_MIN_RATIO; from 1.2 the floor of 1 is hit at step 50.
    /// </summary>
    private const float BASE_PRICE_ENGINE_RATIO = 1.2f;
    private const float BASE_PRICE_AMMO_RATIO = 1.2f;
    private const float BASE_PRICE_MIN_RATIO = 1f;
    private const float BASE_PRICE_WEAPON_RATIO = 1.2f;

    /// <summary>
    /// Sales tax rises one tier every two levels, capped at 50 tiers. Each tier adds 2.5% to the
    /// price, for a multiplier of at most 2.25.
    /// </summary>
    private const float BASE_TIER_INCREMENT_LEVELS = 2f;
    private const int BASE_TIER_INCREMENT_MAX_LEVELS = 50;
    private const float BASE_TIER_INCREMENT_RATIO = 0.025f;

    private const float BASE_BEAM_INCREMENT = 0.035f;
    /// <summary>
    /// Applied once or twice to the overload duration, depending on DataHangar's engine tiers,
    /// after the duration cap.
    /// </summary>
    private const float BASE_LASER_TIME_BONUS = 1.12f;

    #region Critical attributes

    // Critical chance
    private static decimal CriticalBasePrice = 450;
    /// <summary>
    /// Each TaxRatio compounds once per level in the StatType GetPrice, on top of its category's
    /// base price declared beside it.
    /// </summary>
    private static decimal CriticalTaxRatio = 1.025m;

    /// <summary>
    /// PerLevel is the gain per effective level, and Step is how many purchased levels make one
    /// effective level. MaxLevel caps the effective level, not the purchased one: with step 2,
    /// reaching 100 effective levels takes 200 purchases.
    /// </summary>
    private static float CriticalChancePerLevel = 0.01f; // 1%
    private static float CriticalChanceStep = 2;
    public static int CriticalChanceMaxLevel = 100;

    // Critical damage
    private static float CriticalDamagePerLevel = 0.03f; //3%
    private static float CriticalDamageStep = 3;
    public static int CriticalDamageMaxLevel = 200;

    #endregion

    #region Ammo attributes

    // Ammo Damage
    private static decimal AmmoBasePrice = 500;
    private static decimal AmmoTaxRatio = 1.02m;

    /// <summary>
    /// Ammo damage starts from a base of 10 and gains 5 per effective level, so GetValue ranges
    /// from 10 to 1010.
    /// </summary>
    private static float AmmoDamageBase = 10;
    private static float AmmoDamagePerLevel = 5;
    private static float AmmoDamageStep = 3;
    public static int AmmoDamageMaxLevel = 200;

    private static float AmmoSpeedPerLevel = .01f; //1%
    private static float AmmoSpeedStep = 2;
    public static int AmmoSpeedMaxLevel = 100;

    #endregion

    #region Shootgun shield

    // Shield level
    private static decimal ShieldBasePrice = 400;
    private static decimal ShieldTaxRatio = 1.02m;

    /// <summary>
    /// Resistance runs from 80 up to 80 + 20 × 200 = 4080 in GetValue.
    /// </summary>
    private static float ShieldResistanceBase = 80;
    private static float ShieldResistancePerLevel = 20;
    private static float ShieldResistanceStep = 2;
    public static int ShieldResistanceMaxLevel = 200;

    // Shield recovery
    private static float ShieldRecoveryPerLevel = 0.015f;
    private static float ShieldRecoveryStep = 3;
    public static int ShieldRecoveryMaxLevel = 100;

    #endregion

    #region Overload / Oscillator

    // Special charge
    private static decimal SpecialBasePrice = 300;
    private static decimal SpecialTaxRatio = 1.025m;

    private static float SpecialChargePerLevel = 0.01f; //1%
    private static float SpecialChargeStep = 3;
    private static int SpecialChargeMaxLevel = 200;
    /// <summary>
    /// Duration starts at 5 and gains 0.075 per effective level, reaching 12.5 at the cap of 100.
    /// </summary>
    private static float SpecialDurationBase = 5;
    private static float SpecialDurationPerLevel = 0.075f; //7.5%
    private static float SpecialDurationStep = 2;
    private static int SpecialDurationMaxLevel = 100;

    #endregion

    #region Weapons

    private static decimal WeaponBasePrice = 500;
    private static decimal WeaponTaxRatio = 1.03m;

    /// <summary>
    /// Negative, so GetValue for WeaponCooldown falls by 0.01 per effective level from its zero
    /// base, down to -1 at the cap of 100.
    /// </summary>
    private static float WeaponCooldownPerLevel = -0.01f; //X% less cooldown
    private static float WeaponCooldownStep = 5;
    public static int WeaponCooldownMaxLevel = 100;

    private static float WeaponModelBase = 1;
    private static float WeaponModelPerLevel = 1;
    /// <summary>
    /// Fifteen purchased levels make one model step. GetValue adds one model per effective level,
    /// up to 91 at the cap of 90.
    /// </summary>
    private static float WeaponModelStep = 15;
    public static int WeaponModelMaxLevel = 90;

    #endregion

    #region Value

    /// <summary>
    /// Returns the real value for a stat depending on the level.
    /// </summary>
    public static float GetValue(StatType Stat, int Effective)
    {
        // Effective should already be an effective level, as returned by GetEffectiveLevel; each
        // case clamps it to the stat's max before scaling. For AmmoDamage with Effective 50 the
        // result is 10 + 5 × 50 = 260. Negative input is not clamped, and any value outside the
        // enum returns 0.
        switch(Stat)
        {
            case StatType.AmmoDamage : 
                return AmmoDamageBase + AmmoDamagePerLevel * Mathf.Min(Effective, AmmoDamageMaxLevel);
            case StatType.AmmoSpeed : 
                return AmmoSpeedBase + AmmoSpeedPerLevel * Mathf.Min(Effective, AmmoSpeedMaxLevel);
            case StatType.CriticalChance:
                return CriticalChanceBase + CriticalChancePerLevel * Mathf.Min(Effective, CriticalChanceMaxLevel);
            case StatType.CriticalDamage :
                return CriticalDamageBase + CriticalDamagePerLevel * Mathf.Min(Effective, CriticalDamageMaxLevel);
            case StatType.ShieldRecovery :
                return ShieldRecoveryBase + ShieldRecoveryPerLevel * Mathf.Min(Effective, ShieldRecoveryMaxLevel);
            case StatType.ShieldResistance :
                return ShieldResistanceBase + ShieldResistancePerLevel * Mathf.Min(Effective, ShieldResistanceMaxLevel);
            case StatType.SpecialCharge :
                return SpecialChargeBase + SpecialChargePerLevel * Mathf.Min(Effective, SpecialChargeMaxLevel);
            case StatType.SpecialDuration :
                return SpecialDurationBase + SpecialDurationPerLevel * Mathf.Min(Effective, SpecialDurationMaxLevel);
            case StatType.WeaponCooldown :
                return WeaponCooldownBase + WeaponCooldownPerLevel * Mathf.Min(Effective, WeaponCooldownMaxLevel);
            case StatType.WeaponModel :
                return WeaponModelBase + WeaponModelPerLevel * Mathf.Min(Effective, WeaponModelMaxLevel);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the stat effective level.
    /// </summary>
    public static int GetEffectiveLevel(StatType Stat, int Level)
    {
        // Level is divided by a float step, so this is not integer truncation; FloorToInt then
        // rounds down, and rounds negatives toward minus infinity. AmmoDamage at level 10 gives 10
        // / 3 = 3.33, which floors to 3.
        switch(Stat)
        {
            case StatType.AmmoDamage :
                return Mathf.FloorToInt(Level / AmmoDamageStep);
            case StatType.AmmoSpeed :
                return Mathf.FloorToInt(Level / AmmoSpeedStep);
            case StatType.CriticalChance :
                return Mathf.FloorToInt(Level / CriticalChanceStep);
            case StatType.CriticalDamage :
                return Mathf.FloorToInt(Level / CriticalDamageStep);
            case StatType.ShieldRecovery :
                return Mathf.FloorToInt(Level / ShieldRecoveryStep);
            case StatType.ShieldResistance :
                return Mathf.FloorToInt(Level / ShieldResistanceStep);
            case StatType.SpecialCharge :
                return Mathf.FloorToInt(Level / SpecialChargeStep);
            case StatType.SpecialDuration :
                return Mathf.FloorToInt(Level / SpecialDurationStep);
            case StatType.WeaponCooldown :
                return Mathf.FloorToInt(Level / WeaponCooldownStep);
            case StatType.WeaponModel :
                return Mathf.FloorToInt(Level / WeaponModelStep);
            default :
                return 0;
        }
    }

    /// <summary>
    /// Returns the upgrade price.
    /// </summary>
    public static decimal GetPrice(StatType Stat, int Level)
    {
        // Stats in the same region share one price curve, BasePrice × TaxRatio^(Level - 1), built
        // by repeated decimal multiplication. Level 0 and level 1 both return the base price;
        // WeaponModel at level 3 gives 500 × 1.03 × 1.03 = 530.45.
        decimal value = 0;
        switch(Stat)
        {
            case StatType.AmmoDamage :
            case StatType.AmmoSpeed :
                value = AmmoBasePrice;
                for(int i = 1; i < Level; i ++)
                    value *= AmmoTaxRatio;
                return value;
            case StatType.CriticalChance :
            case StatType.CriticalDamage :
                value = CriticalBasePrice;
                for(int i = 1; i < Level; i ++)
                    value *= CriticalTaxRatio;
                return value;
            case StatType.ShieldResistance :
            case StatType.ShieldRecovery :
                value = ShieldBasePrice;
                for(int i = 1; i < Level; i ++)
                    value *= ShieldTaxRatio;
                return value;
            case StatType.SpecialCharge :
            case StatType.SpecialDuration :
                value = SpecialBasePrice;
                for(int i = 1; i < Level; i ++)
                    value *= SpecialTaxRatio;
                return value;
            case StatType.WeaponCooldown :
            case StatType.WeaponModel :
                value = WeaponBasePrice;
                for(int i = 1; i < Level; i ++)
                    value *= WeaponTaxRatio;
                return value;
            default :
                return 0;
        }
    }

    /// <summary>
    /// Returns a value between 0 (not assigned) and 1 (assigned).
    /// </summary>
    public static float GetStatus(StatType Stat, int Level)
    {
        // Level is converted to float before the remainder, so the result is the fraction of the
        // current step already bought, and it returns to 0 each time a step completes.
        // CriticalDamage at level 7 gives 7 % 3 = 1, so 0.333. A negative level gives a negative
        // fraction.
        switch(Stat)
        {
            case StatType.AmmoDamage :
                return (Level % AmmoDamageStep) / AmmoDamageStep;
            case StatType.AmmoSpeed :
                return (Level % AmmoSpeedStep) / AmmoSpeedStep;
            case StatType.CriticalChance :
                return (Level % CriticalChanceStep) / CriticalChanceStep;
            case StatType.CriticalDamage :
                return (Level % CriticalDamageStep) / CriticalDamageStep;
            case StatType.ShieldRecovery :
                return (Level % ShieldRecoveryStep) / ShieldRecoveryStep;
            case StatType.ShieldResistance :
                return (Level % ShieldResistanceStep) / ShieldResistanceStep;
            case StatType.SpecialCharge :
                return (Level % SpecialChargeStep) / SpecialChargeStep;
            case StatType.SpecialDuration :
                return (Level % SpecialDurationStep) / SpecialDurationStep;
            case StatType.WeaponCooldown :
                return (Level % WeaponCooldownStep) / WeaponCooldownStep;
            case StatType.WeaponModel :
                return (Level % WeaponModelStep) / WeaponModelStep;
            default :
                return 0;
        }
    }
    #endregion 

    #region Pricing

    /// <summary>
    /// Starts from BasePrice and adds BasePrice × max(1, PriceRatio - 0.004 i) for each level i
    /// from 1 to Level - 1. Engine level 3 gives 400 + 400 × 1.196 + 400 × 1.192, about 1355.2.
    /// </summary>
    private static decimal GetPrice(int Level, int BasePrice, float PriceRatio, bool addSalesTax)
    {
        var value = (decimal) BasePrice;

        for(int i = 1; i < Level; i ++)
            value += BasePrice * (decimal) Mathf.Max(BASE_PRICE_MIN_RATIO, PriceRatio - (i * 0.004f)); 

        if(addSalesTax)
        {
            // The float divisor makes this a real division before flooring. Level 3 gives tier 1,
            // and the price becomes 1355.2 × 1.025, about 1389.08. Level 0 gives tier -1 and a
            // factor of 0.975.
            int tierIncrement = Mathf.FloorToInt((Level - 1) / BASE_TIER_INCREMENT_LEVELS);
            tierIncrement = Mathf.Min(tierIncrement, BASE_TIER_INCREMENT_MAX_LEVELS);
            value *= (decimal) (1f + (tierIncrement * BASE_TIER_INCREMENT_RATIO));
        }

        return value;
    }

    public static decimal GetPriceForEngineLevel(int Level, bool addSalesTax)
    {
        return GetPrice(Level, BASE_ENGINE_PRICE, BASE_PRICE_ENGINE_RATIO, addSalesTax);
    }

    /// <summary>
    /// Uncapped: 10 per level, plus 25 every 5 levels, plus 30 every 10. Level 12 gives 100 + 120 +
    /// 2 × 25 + 1 × 30 = 300.
    /// </summary>
    public static int GetShieldForLevel(int Level)
    {
        int baseShield = 100;
        int shieldPerLevel = Level * 10;
        int shieldOnTier = Mathf.FloorToInt(Level / 5f) * 25;
        int shieldExtra = Mathf.FloorToInt(Level / 10f) * 30;
        int maxShields = baseShield + shieldPerLevel + shieldOnTier + shieldExtra;
        return maxShields;
    }
    
    /// <summary>
    /// Level 20 gives 1 + 0.2 + 4 × 0.03 + 2 × 0.05 = 1.42; the result never exceeds
    /// MAX_OVERLOAD_CHARGE.
    /// </summary>
    public static float GetOverloadChargeForLevel(int Level)
    {
        float baseOC = 1;
        float ocPerLevel = Level * 0.01f;
        float ocChargeOnTier = Mathf.FloorToInt(Level / 5f) * 0.03f;
        float ocChargeExtra = Mathf.FloorToInt(Level / 10f) * 0.05f;
        float ocCharge = baseOC + ocPerLevel + ocChargeOnTier + ocChargeExtra;
        ocCharge = Mathf.Min(ocCharge, MAX_OVERLOAD_CHARGE);
        return ocCharge;
    }

    /// <summary>
    /// Level 40 gives 5 + 1 + 8 × 0.04 + 4 × 0.05 = 6.52 seconds before engine bonuses.
    /// </summary>
    public static float GetOverloadDurationForLevel(int Level)
    {
        float baseOD = 5f;
        float odPerLevel = Level * 0.025f;
        float odSecondsOnTier = Mathf.FloorToInt(Level / 5f) *  0.04f;
        float odExtra = Mathf.FloorToInt(Level / 10f) *  0.05f;
        float odSeconds = baseOD + odPerLevel + odSecondsOnTier + odExtra;
        odSeconds = Mathf.Min(odSeconds, MAX_OVERLOAD_DURATION);
        
        // The cap applies before these bonuses, so with both engine tiers at 1 the duration can
        // reach 8 × 1.12 × 1.12, about 10.04 seconds.
        if(PanelData<DataHangar>.i.EngineT1 == 1)
            odSeconds *= BASE_LASER_TIME_BONUS;
        if(PanelData<DataHangar>.i.EngineT1 == 1 && PanelData<DataHangar>.i.EngineT2 == 1)
            odSeconds *= BASE_LASER_TIME_BONUS;
            
        return odSeconds;
    }


    public static decimal GetPriceForAmmoLevel(int Level, bool addSalesTax)
    {
        return GetPrice(Level, BASE_AMMO_PRICE, BASE_PRICE_AMMO_RATIO, addSalesTax);
    }

    /// <summary>
    /// Uncapped. Level 10 gives 20 + 25 + 2 × 2.5 + 1 × 7.5 = 57.5.
    /// </summary>
    public static float GetDamageForLevel(int Level)
    {
        float baseDamage = 20;
        float damagePerLevel = Level * 2.5f;
        float damageOnTier = Mathf.FloorToInt(Level / 5f) * 2.5f;
        float damageExtra = Mathf.FloorToInt(Level / 10f) * 7.5f;
        float damage = baseDamage + damagePerLevel + damageOnTier + damageExtra;
        return damage;
    }
    
    public static float GetCriticalChanceForLevel(int Level)
    {
        float baseCriticalChance = 0;
        float criticalChancePerLevel = Level * 0.01f;
        // Both tier terms are multiplied by 0, so the result is 1% per level and reaches the 0.7
        // cap at level 70.
        float criticalChanceOnTier = Mathf.FloorToInt(Level / 5f) *  0f;
        float criticalChanceExtra = Mathf.FloorToInt(Level / 10f) *  0f;
        float criticalChance = baseCriticalChance + criticalChancePerLevel + criticalChanceOnTier + criticalChanceExtra;
        criticalChance = Mathf.Min(criticalChance, MAX_CRITICAL_CHANCE);
        return criticalChance;
    }

    /// <summary>
    /// Level 10 gives 1 + 0.1 + 2 × 0.02 + 1 × 0.03 = 1.17, and the result is capped at 2.
    /// </summary>
    public static float GetCriticalDamageForLevel(int Level)
    {
        float baseCriticalDamage = 1f;
        float criticalDamagePerLevel = Level * 0.01f;
        float criticalDamageOnTier = Mathf.FloorToInt(Level / 5f) *  0.02f;
        float criticalDamageExtra = Mathf.FloorToInt(Level / 10f) *  0.03f;
        float criticalDamage = baseCriticalDamage + criticalDamagePerLevel + criticalDamageOnTier + criticalDamageExtra;
        criticalDamage = Mathf.Min(criticalDamage, MAX_CRITICAL_DAMAGE);
        return criticalDamage;
    }
    
    public static decimal GetPriceForWeaponLevel(int Level, bool addSalesTax)
    {
        return GetPrice(Level, BASE_WEAPON_PRICE, BASE_PRICE_WEAPON_RATIO, addSalesTax);
    }

    /// <summary>
    /// Returns the reciprocal of a value that shrinks by 0.005 per level and stops at MIN_COOLDOWN.
    /// Level 40 gives 1 - 0.2 = 0.8, so the result is 1.25. From level 100 on the value stays 0.5
    /// and the result stays 2.
    /// </summary>
    public static float GetWeaponSpeedForLevel(int Level)
    {
        float baseWeaponSpeed = 1f;
        float weaponSpeedPerLevel = Level * -0.005f;
        float weaponSpeedOnTier = 0f;
        float weaponSpeedExtra = 0f;
        float weaponSpeed = baseWeaponSpeed + weaponSpeedPerLevel + weaponSpeedOnTier + weaponSpeedExtra;
        weaponSpeed = Mathf.Max(weaponSpeed, MIN_COOLDOWN); 
        return 1f / weaponSpeed;
    }

    public static int GetWeaponModelForLevel(int Level)
    {
        int baseWeaponModel = 1;
        // Adds one model step every 5 levels on top of 1, capped at EntityData.MaxWeaponLevel;
        // level 12 gives 3.
        float weaponModelOnTier = Mathf.FloorToInt(Level / 5f) * 1;
        int weaponModel = baseWeaponModel + (int) weaponModelOnTier;
        weaponModel = Mathf.Min(weaponModel, EntityData.MaxWeaponLevel); //0, 1, 2, 3, 4, 5, 6, 7
        return weaponModel;
    }

    public static int GetWeaponAutoForLevel(int level)
    {
        int minLevelToUpgrade = 0;
        int baseLevel = 3;
    
        // The offset of 3 moves the first step to level 2, with one more every 5 levels after that
        // (7, 12, ...). Levels 0 and 1 give 0, and the result is capped at
        // EntityData.MaxHomingLevel.
        int homingLevel = Mathf.FloorToInt((level + baseLevel) / 5f);
        int value = minLevelToUpgrade + homingLevel;
        value = Mathf.Min(value, EntityData.MaxHomingLevel);
        return value; 
    }

    #endregion
}
