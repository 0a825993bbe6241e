/*
 * Holds one entity's combat stats and status, with a small abstract base for the entities that own
 * them. The owner-taking constructor first runs the status, data and bonus initializers; Reset
 * then scales the base values and copies them into the working values. Property setters push
 * changes to stage data, the stage UI and the player, and a player whose hull reaches zero dies.
 * AddBonus applies a timed boost and records its remaining time, UpdateBonusStatus counts that
 * time down by the stage's elapsed time, and RemoveBonus reverses the boost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct EntityData
{
    #region Shared status data
    //Status
    public HelperHitEntity myOwner;
    /// <summary>
    /// Derived from HomingLevel in its setter: 1 divided by the level, so level 4 gives 0.25 and
    /// level 0 gives 1.
    /// </summary>
    public float HomingDelay;
    public int HelperLevel;
    public bool HasUsedSafeShield;
    public float DisabledTime;
    public bool IsPlayer;
    public bool IsDead;
    public int Level;
    public int MaxCombo;
    /// <summary>
    /// Checked by the Hull setter before it marks the player dead.
    /// </summary>
    bool _canDie;
    int _score, _combo, _money;

    //General shared values
    //BASE
    public float HullBase;
    public float EnergyBase;
    public float ChargeRateBase;
    public float SpecialDurationBase;
    public float DamageBase;
    public float CriticalChanceBase;
    public float CriticalDamageBase;
    public float CooldownBase;
    public int WeaponLevelBase;
    public int HomingLevelBase;
    public float SpecialSizeBase;

    public float EnergyCharged;
    public float ChargeRate;
    public float SpecialDuration;
    public float Damage;
    public float CriticalChance;
    public float CriticalDamage;
    public float Cooldown;
    public float SpecialSize;
    float _hull;
    float _energy;
    int _weaponLevel;
    int _homingLevel;
    #endregion

    #region Status def
    public static float SpecialEnabledRatio = .5f;
    public static float SpeedOnDisabled = .9f;

    public static float BonusCritBoost = .3f;
    public static float BonusHullRecovery = .1f;
    public static float BonusChargeBoost = 2;
    /// <summary>
    /// Cooldown is multiplied by this, so a cooldown of 1 becomes 0.7 while the bonus lasts.
    /// </summary>
    public static float BonusCooldownBoost = .7f; //Real cooldown is reduced
    public static int BonusWeaponBoost = 1;

    public static int MaxWeaponLevel = 7;
    public static int MaxHomingLevel = 10;

    /// <summary>
    /// Reset multiplies an enemy's DamageBase by this on top of both scale factors.
    /// </summary>
    public static float EnemyDamageMultiplier = 5;
    /// <summary>
    /// Added once per current enemy to an enemy's cooldown in CooldownRatio.
    /// </summary>
    public static float EnemyCountCooldownRatio = .1f;

    void InitializeStatus()
    {
        _canDie = true;
        HomingDelay = 1;
        HelperLevel = 0;
        HasUsedSafeShield = false;
        DisabledTime = 0;
        IsPlayer = false;
        IsDead = false;
        Level = 0;
        _score = 0;
        _combo = 0;
        MaxCombo = 0;
        _money = 0;

        // myOwner must already be assigned here, because the log call receives it.
        PanelData<DataGame>.i.Log(myOwner, "Status ready");
    }

    /// <summary>
    /// Turning death back on calls the owner's BeenHit with zero damage and a non-physical hit.
    /// </summary>
    public bool CanDie
    {
        get { return _canDie; }
        set {
            _canDie = value;
            if (_canDie)
            {
                PanelData<DataGame>.i.Log("Entity can die");
                myOwner.BeenHit(0, Vector3.zero, false);
            }
            else
                PanelData<DataGame>.i.Log("Entity cannot die");
        }
    }
    public int Score
    {
        get { return _score; }
        set {
            _score = value;
            PanelData<DataStage>.i.StageScore = _score;
        }
    }
    /// <summary>
    /// The value goes through StageCombo and is read back from it, so _combo keeps whatever the
    /// stage data stores. MaxCombo only ever rises.
    /// </summary>
    public int Combo
    {
        get { return _combo; }
        set {
            PanelData<DataStage>.i.StageCombo = value;
            _combo = PanelData<DataStage>.i.StageCombo;
            if (_combo > MaxCombo)
                MaxCombo = _combo;
        }
    }
    /// <summary>
    /// Every assignment plays the coin sound, including the reset to 0.
    /// </summary>
    public int Money
    {
        get { return _money; }
        set {
            _money = value;
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.CoinPickup);
        }
    }
    /// <summary>
    /// Clamped to the range 0 to HullBase. For the player, the hull bar is updated, and at zero
    /// shooting stops. ImDead runs only once, because IsDead is set first, and only while death is
    /// allowed.
    /// </summary>
    public float Hull
    {
        get { return _hull; }
        set {
            _hull = Mathf.Clamp(value, 0, HullBase);
            if (IsPlayer)
            {
                PanelUI<UIStage>.UI.SetHull(FilledHull);
                if (_hull == 0)
                {
                    PanelData<DataGame>.i.Log("Player hull resistance is zero");
                    DataPlayer.i.StopShooting();
                    if (!IsDead && _canDie)
                    {
                        PanelData<DataGame>.i.Log("Player is dead");
                        IsDead = true;
                        DataPlayer.i.ImDead();
                    }
                }
            }
        }
    }
    public float Energy
    {
        get { return _energy; }
        set {
            _energy = Mathf.Clamp(value, 0, EnergyBase);
            if (IsPlayer)
                PanelUI<UIStage>.UI.SetEnergy(FilledEnergy);
        }
    }
    /// <summary>
    /// Clamped to the range 0 to MaxWeaponLevel. For the player, the owner is cast to DataPlayer to
    /// rebuild its shooting effects, so a player's owner must be a DataPlayer.
    /// </summary>
    public int WeaponLevel
    {
        get { return _weaponLevel; }
        set
        {
            _weaponLevel = Mathf.Clamp(value, 0, MaxWeaponLevel);
            if (IsPlayer)
            {
                (myOwner as DataPlayer).ResetShootingEffects(_weaponLevel);
                PanelData<DataGame>.i.Log("Player shooting effect has been updated");
            }

            PanelData<DataGame>.i.Log(myOwner, "Weapon level set to: " + _weaponLevel);
        }
    }
    public int HomingLevel
    {
        get { return _homingLevel; }
        set {
            _homingLevel = Mathf.Clamp(value, 0, MaxHomingLevel);
            if (_homingLevel > 0)
                HomingDelay = 1f / _homingLevel;
            else
                HomingDelay = 1f;
            PanelData<DataGame>.i.Log(myOwner, "Homing level set to: " + _homingLevel);
        }
    }
    public float FilledHull
    {
        get { return Mathf.Clamp01(Hull / HullBase); }
    }
    /// <summary>
    /// Fraction of the energy bar, held in the range 0 to 1 for the UI.
    /// </summary>
    public float FilledEnergy
    {
        get { return Mathf.Clamp01(Energy / EnergyBase); }
    }

    /// <summary>
    /// For the player this is the plain cooldown. For an enemy with a cooldown of 1 and 3 enemies
    /// on stage, it is 1 + 0.1 × 3 = 1.3.
    /// </summary>
    public float CooldownRatio
    {
        get
        {
            if (IsPlayer)
                return Cooldown;
            return Cooldown + EnemyCountCooldownRatio * Mathf.Max(PanelData<DataStage>.i.CurrentEnemyCount, 0f);
        }
    }

    /// <summary>
    /// this() zeroes every field first, including the bonus collections, which InitializeBonus then
    /// creates.
    /// </summary>
    public EntityData(HelperHitEntity Owner) : this()
    {
        myOwner = Owner;

        InitializeStatus();
        InitializeData();
        InitializeBonus();
        PanelData<DataGame>.i.Log(myOwner, "EntityData created");
    }
    #endregion

    #region Generalities and bonus
    /// <summary>
    /// Base values start at 1 and working values at 0, so stats stay unusable until Reset copies
    /// the bases across.
    /// </summary>
    void InitializeData()
    {
        HullBase = 1;
        EnergyBase = 1;
        ChargeRateBase = 1;
        SpecialDurationBase = 1;
        DamageBase = 1;
        CriticalChanceBase = 1;
        CriticalDamageBase = 1;
        CooldownBase = 1;
        WeaponLevelBase = 1;
        HomingLevelBase = 1;
        SpecialSizeBase = 1;

        _hull = 0;
        _energy = 0;
        EnergyCharged = 0;
        ChargeRate = 0;
        SpecialDuration = 0;
        Damage = 0;
        CriticalChance = 0;
        CriticalDamage = 0;
        Cooldown = 0;
        _weaponLevel = 0;
        _homingLevel = 0;
        SpecialSize = 1;

        PanelData<DataGame>.i.Log(myOwner, "Entity data has been initialized");
    }

    /// <summary>
    /// Example: an enemy reset with scale 2 and damageScale 1.5 turns a DamageBase of 1 into 1 × 2
    /// × 1.5 × 5 = 15. A player reset with both factors at 1 skips the scaling block.
    /// </summary>
    public void Reset(bool isPlayer, float scale, float damageScale)
    {
        IsPlayer = isPlayer;
        Level = PanelData<DataStage>.i.CurrentLevel;
        // Base values are multiplied in place, so calling Reset again compounds the scaling. An
        // enemy's damage is scaled even at scale 1.
        if (scale != 1 || damageScale != 1 || !IsPlayer)
        {
            HullBase *= scale;
            ChargeRateBase *= scale;
            SpecialDurationBase *= scale;
            DamageBase *= scale * damageScale * (IsPlayer ? 1 : EnemyDamageMultiplier);
            CriticalChanceBase *= scale;
            CriticalDamageBase *= scale;
        }

        // These assignments go through the setters, so for the player they refresh the UI and
        // rebuild the shooting effects.
        Hull = HullBase;
        Energy = 0;
        EnergyCharged = 0;
        ChargeRate = ChargeRateBase;
        SpecialDuration = SpecialDurationBase;
        Damage = DamageBase;
        CriticalChance = CriticalChanceBase;
        CriticalDamage = CriticalDamageBase;
        Cooldown = CooldownBase;
        WeaponLevel = WeaponLevelBase;
        HomingLevel = HomingLevelBase;
        SpecialSize = SpecialSizeBase;
        HasUsedSafeShield = false;

        // Score, combo and money belong to the player only, so an enemy reset leaves them
        // untouched.
        if (isPlayer)
        {
            Score = 0;
            Combo = 0;
            MaxCombo = 0;
            Money = 0;
        }

        PanelData<DataGame>.i.Log($"Entity has been reset IsPlayer: [{isPlayer}] GenScale: [{scale}] DmgScale: [{damageScale}]");
    }

    //Bonus
    public Dictionary<EnemyProyectileType, float> BonusDuration;
    public Dictionary<EnemyProyectileType, float> ActiveBonus;
    List<EnemyProyectileType> cleanList;
    /// <summary>
    /// Picking up a bonus that is already active only restarts its timer at the full duration; the
    /// boost does not stack.
    /// </summary>
    public void AddBonus(EnemyProyectileType bonus)
    {
        lock (ActiveBonus)
        {
            if (ActiveBonus.ContainsKey(bonus))
            {
                ActiveBonus[bonus] = BonusDuration[bonus];
            }
            else
            {
                switch (bonus)
                {
                    case EnemyProyectileType.CriticalChanceBonus:
                        CriticalChance += BonusCritBoost;
                        ActiveBonus.Add(bonus, BonusDuration[bonus]);
                        break;

                    // Hull recovery is instant and never enters ActiveBonus. With HullBase 10 it
                    // restores 1 point, capped by the Hull setter.
                    case EnemyProyectileType.HullRecoveryBonus:
                        Hull += HullBase * BonusHullRecovery;
                        break;

                    case EnemyProyectileType.EnergyChargeBonus:
                        ChargeRate += BonusChargeBoost;
                        ActiveBonus.Add(bonus, BonusDuration[bonus]);
                        break;

                    case EnemyProyectileType.CooldownBonus:
                        Cooldown *= BonusCooldownBoost;
                        ActiveBonus.Add(bonus, BonusDuration[bonus]);
                        break;

                    case EnemyProyectileType.WeaponLevelBonus:
                        // At maximum weapon level, the pickup becomes a cooldown bonus instead.
                        // The recursive call takes the same lock again, which C# allows on the
                        // same thread.
                        if (WeaponLevel == MaxWeaponLevel)
                            AddBonus(EnemyProyectileType.CooldownBonus);
                        else
                        {
                            WeaponLevel += BonusWeaponBoost;
                            ActiveBonus.Add(bonus, BonusDuration[bonus]);
                        }
                        break;
                }
            }

            PanelData<DataGame>.i.Log("New bonus added: " + bonus);
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerPowerUp);
        }
    }

    /// <summary>
    /// Reverses each effect by subtracting the boost. Cooldown is instead restored to CooldownBase.
    /// A type that is not active, such as hull recovery, only logs and returns.
    /// </summary>
    public void RemoveBonus(EnemyProyectileType bonus)
    {
        if (!ActiveBonus.ContainsKey(bonus))
        {
            PanelData<DataGame>.i.Log("Tried to remove a bonus that does not exist: " + bonus);
            return;
        }

        lock (ActiveBonus)
        {
            ActiveBonus.Remove(bonus);
            switch (bonus)
            {
                case EnemyProyectileType.CriticalChanceBonus:
                    CriticalChance -= BonusCritBoost;
                    break;

                case EnemyProyectileType.EnergyChargeBonus:
                    ChargeRate -= BonusChargeBoost;
                    break;

                case EnemyProyectileType.CooldownBonus:
                    Cooldown = CooldownBase;
                    break;

                case EnemyProyectileType.WeaponLevelBonus:
                    WeaponLevel -= BonusWeaponBoost;
                    break;
            }

            PanelData<DataGame>.i.Log("Removed bonus: " + bonus);
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerPowerDown);
            // A fill of 0 empties this bonus's indicator.
            PanelUI<UIStage>.UI.UpdateBonusUI(bonus, 0);
        }
    }

    /// <summary>
    /// Each active bonus loses the stage's elapsed time. For a 15-second bonus and an elapsed time
    /// of 0.5, 14.5 remains and the UI shows 14.5 / 15. Expired bonuses are collected first and
    /// removed after the countdown pass.
    /// </summary>
    public void UpdateBonusStatus()
    {
        float DeltaTime = PanelData<DataStage>.i.ElapsedTime;
        cleanList.Clear();
        // Iterating the keys of BonusDuration visits every bonus type that can be active.
        foreach (EnemyProyectileType b in BonusDuration.Keys)
        {
            if (ActiveBonus.ContainsKey(b))
            {
                ActiveBonus[b] -= DeltaTime;
                if (ActiveBonus[b] <= 0)
                {
                    cleanList.Add(b);
                }
                PanelUI<UIStage>.UI.UpdateBonusUI(b, ActiveBonus[b] / BonusDuration[b]);
            }
        }
        foreach (EnemyProyectileType l in cleanList)
        {
            PanelData<DataGame>.i.Log("Bonus has expired: " + l);
            RemoveBonus(l);
        }
    }

    /// <summary>
    /// Walks every known bonus type; types that are not active only produce the log from
    /// RemoveBonus.
    /// </summary>
    public void ClearAllBonus()
    {
        Energy = 0;
        foreach (EnemyProyectileType b in BonusDuration.Keys)
        {
            RemoveBonus(b);
        }
        PanelData<DataGame>.i.Log("All bonuses have been removed");
    }

    /// <summary>
    /// Durations use the same units as the stage's ElapsedTime. Hull recovery is 0 because it is
    /// never timed.
    /// </summary>
    void InitializeBonus()
    {
        cleanList = new List<EnemyProyectileType>();
        BonusDuration = new Dictionary<EnemyProyectileType, float>
        {
            { EnemyProyectileType.WeaponLevelBonus, 20 },
            { EnemyProyectileType.CriticalChanceBonus, 15 },
            { EnemyProyectileType.HullRecoveryBonus, 0 },
            { EnemyProyectileType.CooldownBonus, 15 },
            { EnemyProyectileType.EnergyChargeBonus, 10 },
        };
        ActiveBonus = new Dictionary<EnemyProyectileType, float>();
        PanelData<DataGame>.i.Log(myOwner, "Bonus information have been initialized");
    }
    #endregion
}

/// <summary>
/// Base for anything that can be hit: it carries the stat data, caches its transform, and leaves
/// hit handling to subclasses.
/// </summary>
public abstract class HelperHitEntity : RaycastCollisionReceiver
{
    public EntityData Data;
    Transform _myT;
    /// <summary>
    /// The transform is looked up on first use and cached afterwards.
    /// </summary>
    public Transform myT
    {
        get
        {
            if (_myT == null)
                _myT = gameObject.transform;
            return _myT;
        }
    }
    public enum HitTypes
    {
        PlayerBullet = 0,
        EnemyBullet = 1,
        LaserBeam = 2
    }
    /// <summary>
    /// Called on every hit. EntityData also calls it with zero damage when death is turned back on.
    /// </summary>
    public abstract void BeenHit(float Damage, Vector3 ImpactPoint, bool IsPhysicalHit);
}
