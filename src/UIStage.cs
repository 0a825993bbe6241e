/*
 * Drives the in-stage HUD. Hull, energy and a shared stage/boss bar take 0 to 1 ratios, with NaN
 * shown as 0, and their sprite colors are derived from the ratio. UpdateUI resets every bar and
 * the four bonus fills to zero. Pause disables and recolors the pause button before DataStage
 * toggles pause, and SetUnpausedUI restores it. ShowDanger and ShowLaserFull blink back sprites
 * for as long as their flags stay true.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Manages the in-stage HUD.
/// </summary>
public class UIStage : PanelUI<UIStage>
{
    /// <summary>
    /// Localization key of a format string whose {0} receives the level number.
    /// </summary>
    private const string KEY_LEVEL_FORMAT = "STAGE_HUD_LEVEL_FORMAT";

    #region Properties

    public UISlider HullBar;
    public UISprite HullForeSprite;
    public UISprite HullBackSprite;
    
    public UISlider EnergyBar;
    public UISprite EnergyForeSprite;
    public UISprite EnergyBackSprite;

    public UISlider StageBossBar;
    public UISprite StageBossFore;

    public UILabel StageLevel;

    public UISprite BonusCriticalSprite;
    public UISprite BonusEnergySprite;
    public UISprite BonusCooldownSprite;
    public UISprite BonusWeaponSprite;

    public UIButton PauseButton;
    public UISprite PauseButtonBackground;

    public Color HullFull = Color.white;
    public Color HullDanger = Color.red;
    public Color HullNoDanger = Color.black;
    /// <summary>
    /// Hull ratio at or below which the back sprite stops following the fore sprite's color.
    /// </summary>
    public float HullDangerLimit = 0.35f;
    public float HullDangerBlinkTime = 1f;

    public Color EnergyEmpty = Color.black;
    public Color EnergyMedium = Color.green;
    public Color EnergyFull = Color.green;

    public Color StageLength = Color.white;
    public Color BossLife = Color.red;

    public Color UnpausedColor = Color.white;
    public Color PausedColor = Color.red;

    public float BonusDistance = 0.1f;
    #endregion
    
    #region GameEvents

    /// <summary>
    /// Updates the ui visuals.
    /// </summary>
    public override void UpdateUI()
    {
        // Set everything to zero
        SetHull(0);
        SetEnergy(0);
        SetStage(0);
        this.UpdateBonusUI(EnemyProyectileType.CooldownBonus, 0);
        this.UpdateBonusUI(EnemyProyectileType.CriticalChanceBonus, 0);
        this.UpdateBonusUI(EnemyProyectileType.EnergyChargeBonus, 0);
        this.UpdateBonusUI(EnemyProyectileType.WeaponLevelBonus, 0);
    }
    
    public void Pause()
    {
        // The UI switches to paused before the pause toggle, and the disabled button cannot start
        // a second toggle.
        SetPausedUI();
        DataStage.i.TogglePause();
    }

    public void SetPausedUI()
    {
        PauseButton.isEnabled = false;
        PauseButtonBackground.color = PausedColor;
    }

    public void SetUnpausedUI()
    {
        PauseButton.isEnabled = true;
        PauseButtonBackground.color = UnpausedColor;
    }

    /// <summary>
    /// Sets the hull level.
    /// </summary>
    public void SetHull(float Ratio)
    {
        // A ratio such as 0f/0f is NaN, and it is shown as an empty bar instead.
        if (float.IsNaN(Ratio))
        {
            Ratio = 0;
        }
        
        HullBar.sliderValue = Ratio;
        
        // LerpRatio is 0 at full hull and 1 at HullDangerLimit, and Color.Lerp clamps it beyond
        // that. Example with limit 0.35: ratio 1 gives HullFull, 0.675 gives the halfway color,
        // and 0.2 gives 1.23, so pure HullDanger.
        float LerpRatio = 1f - (Ratio - HullDangerLimit) / (1f - HullDangerLimit);
        HullForeSprite.color = Color.Lerp(HullFull, HullDanger, LerpRatio );
        
        // At or below the limit, the back sprite keeps its last color.
        if (Ratio > HullDangerLimit )
        {
            HullBackSprite.color = Color.Lerp(HullFull , HullDanger, LerpRatio);
        }
    }



    /// <summary>
    /// Sets the energy level.
    /// </summary>
    public void SetEnergy(float Ratio)
    {
        if (float.IsNaN(Ratio))
        {
            Ratio = 0;
        }

        EnergyBar.sliderValue = Ratio;
        // Blends from EnergyMedium at 0 to EnergyFull at 1.
        EnergyForeSprite.color = Color.Lerp(EnergyMedium, EnergyFull, Ratio);

        // The back sprite is reset only at exactly zero energy; any other ratio leaves it as it
        // was.
        if (Ratio == 0)
        {
            EnergyBackSprite.color = EnergyEmpty;
        }
    }



    /// <summary>
    /// Sets the stage progress.
    /// </summary>
    public void SetStage(float Ratio)
    {
        if (float.IsNaN(Ratio))
        {
            Ratio = 0;
        }

        StageBossBar.sliderValue = Ratio;
    }



    /// <summary>
    /// Sets the boss life level
    /// </summary>
    public void SetBoss(float Ratio)
    {
        if (float.IsNaN(Ratio))
        {
            Ratio = 0;
        }

        // SetBoss and SetStage write the same slider, and SwitchToStageBar and SwitchToBossBar
        // change its color to tell the two apart.
        StageBossBar.sliderValue = Ratio;
    }



    /// <summary>
    /// Switchs to the stage bar.
    /// </summary>
    public void SwitchToStageBar()
    {
        Log("Switching to stage bar");
        StageBossFore.color = StageLength;
    }

    /// <summary>
    /// Switchs to the boss bar.
    /// </summary>
    public void SwitchToBossBar()
    {
        Log("Switching to boss bar");
        StageBossFore.color = BossLife;
    }

    /// <summary>
    /// Sets the level label
    /// </summary>
    public void SetLevelLabel(int level)
    {
        // The level number is inserted where the localized format has {0}.
        StageLevel.text = string.Format(Localization.instance.Get(KEY_LEVEL_FORMAT), level);
    }
    #endregion
    #region UIEvents


    IEnumerator ShowDanger()
    {
        while ( isInDanger)
        {
            // Mathf.Sin at 9 radians per second repeats about every 0.7 s. Color.Lerp clamps the
            // negative half to HullNoDanger, so the sprite pulses toward HullDanger and rests in
            // between.
            HullBackSprite.color = Color.Lerp(HullNoDanger, HullDanger, Mathf.Sin( Time.timeSinceLevelLoad * 9));
            yield return new WaitForEndOfFrame();
        }
        HullBackSprite.color = HullNoDanger;
    }

    IEnumerator ShowLaserFull()
    {
        DataMusic.i.PlayFx(DataMusic.FXTrackFiles.PlayerLaserFull);
        // The fx plays once at the start, then the back sprite blinks the same way as the hull
        // warning while specialIsFull holds.
        EnergyBackSprite.color = EnergyFull;
        while ( specialIsFull )
        {
            EnergyBackSprite.color = Color.Lerp(EnergyEmpty, EnergyFull, Mathf.Sin(Time.timeSinceLevelLoad * 9));
            yield return new WaitForEndOfFrame();
        }
        EnergyBackSprite.color = EnergyEmpty;
    }
    #endregion
    #region Pre-Initialization-Only iVars

    Transform _laserBackT;
    bool isInDanger;
    bool specialIsFull;
    Transform LaserBackT
    {
        get
        {
            // Fetches EnergyBackSprite's transform on first use and reuses it afterwards.
            if (_laserBackT == null)
            {
                _laserBackT = EnergyBackSprite.transform;
            }
            return _laserBackT;
        }

    }

    void PositionBonusIcon(GameObject bonusIcon, Vector3 direction, ref Vector3 position)
    {
        bonusIcon.transform.position = position;
        // Advances the caller's position by one BonusDistance step along direction, so the next
        // icon placed with the same variable lands further on. Example: direction (1,0,0) moves x
        // by 0.1.
        position += (direction * BonusDistance);
        Debug.Log(position);
    }

    public void UpdateBonusUI(EnemyProyectileType bonusType, float bonusTime)
    {
        UISprite targetSprite = null;
        switch (bonusType)
        {
            case EnemyProyectileType.CriticalChanceBonus:
                targetSprite = BonusCriticalSprite;
                break;

            case EnemyProyectileType.EnergyChargeBonus:
                targetSprite = BonusEnergySprite;
                break;

            case EnemyProyectileType.CooldownBonus:
                targetSprite = BonusCooldownSprite;
                break;

            case EnemyProyectileType.WeaponLevelBonus:
                targetSprite = BonusWeaponSprite;
                break;
        }

        // Mathf.Lerp clamps bonusTime to 0..1, so the fill equals bonusTime within that range; 1.5
        // gives a full sprite and a negative value gives an empty one.
        targetSprite.fillAmount = Mathf.Lerp(0, 1, bonusTime);
    }
    #endregion
}
