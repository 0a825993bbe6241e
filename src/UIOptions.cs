/*
 * Drives the options panel by turning each stored DataOptions setting into a 0 to 1 slider
 * position or a list selection, and by turning widget changes back into calls on DataOptions
 * setters. UpdateUI starts UpdateUIC, which waits until DataOptions.Ready. On the first run only,
 * it fills the localized lists and binds the widget callbacks. It then loads the current values
 * and enables or disables widgets according to whether the game is in progress. Each change
 * handler compares the converted value with the stored one and calls a setter only when they
 * differ, while Update separately counts frames for the fps label.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Manages the options panel.
/// </summary>
public class UIOptions : PanelUI<UIOptions>
{
    #region Properties
    /// <summary>
    /// Each Min/Max pair is the range its slider spans: slider 0 maps to Min and slider 1 to Max
    /// through GetRatio and GetValue, so Max must differ from Min.
    /// </summary>
    public float MusicVolumeMin;
    public float MusicVolumeMax = 1f;

    public float FxVolumeMin;
    public float FxVolumeMax = 1f;

    public int QualityMin;
    public int QualityMax = 5;

    public int ZoomMin;
    public int ZoomMax = 4;

    public float SensibilityMin = 1;
    public float SensibilityMax = 3;

    public UILabel FpsLabel;

    public UISlider QualityBar;
    public UISlider ZoomBar;
    public UISlider MusicBar;
    public UISlider FxBar;
    public UISlider SensibilityBar;

    public UIPopupList DifficultyList;
    public UIPopupList LanguageList;

    public UICheckbox LandcapeToggle;
    public UICheckbox DebugToggle;

    public FPSGraphC FpsGraph;
    public UIButton BackButton;

    #endregion


    #region Post-Initialization-Only iVars

    /// <summary>
    /// FpsCount counts frames and FpsCurrentTime sums their durations until FpsInterval seconds
    /// have passed.
    /// </summary>
    bool IsFirstRun = true;
    int FpsCount = 0;
    float FpsInterval = 1f;
    float FpsCurrentTime = 0f;

    #endregion

    #region GameEvents
    /// <summary>
    /// Updates the UI.
    /// </summary>
    public override void UpdateUI()
    {
        Log("Updating UI");
        StartCoroutine(UpdateUIC());
    }



    /// <summary>
    /// Updates the UI when all data is loaded
    /// </summary>
    IEnumerator UpdateUIC()
    {
        // Polls once per frame end, so nothing below touches DataOptions.i until its data is
        // ready.
        while(!DataOptions.Ready)
        {
            yield return new WaitForEndOfFrame();
        }

        if (IsFirstRun)
        {
            Log("Is first run");
            LoadLists();
            LinkWidgets();
            IsFirstRun = false;
        }

        Log("Loading UI values");
        LoadValues();
        SetStatus(!DataOptions.i.IsInGame);
    }



    void LoadLists()
    {
        // Checked before clearing, because items already present mean a selection was shown
        // earlier and must be reset onto the newly localized strings.
        bool HasData = DifficultyList.items.Count > 0;

        Log("Loading Difficulty list");
        DifficultyList.items.Clear();
        DifficultyList.items.AddRange(new string[]
        {
            Localization.instance.Get("OPTIONS_DIFFICULTY_EASY"),
            Localization.instance.Get("OPTIONS_DIFFICULTY_NORMAL"),
            Localization.instance.Get("OPTIONS_DIFFICULTY_HARD"),
            Localization.instance.Get("OPTIONS_DIFFICULTY_INSANE"),
        });

        Log("Loading Language list");
        LanguageList.items.Clear();
        LanguageList.items.AddRange(new string[]
        {
            Localization.instance.Get("OPTIONS_LANGUAGE_ENGLISH"),
            Localization.instance.Get("OPTIONS_LANGUAGE_SPANISH"),
        });

        if (HasData)
        {
            Log("Lists had data, fixed selected index");
            // After a language change, the old selection text is in the previous language, so
            // choosing by stored index picks the matching new entry. On the first fill this is
            // skipped, because LoadValues sets the selections right after.
            LoadListValues();
        }
    }



    void LinkWidgets()
    {
        Log("Linking UI events");
        QualityBar.onValueChange            = QualityChanged;
        ZoomBar.onValueChange               = ZoomChanged;
        MusicBar.onValueChange              = MusicChanged;
        FxBar.onValueChange                 = FxChanged;
        SensibilityBar.onValueChange        = SensibilityChanged;
        DifficultyList.onSelectionChange    = DifficultyChanged;
        LanguageList.onSelectionChange      = LanguageChanged;
        LandcapeToggle.onStateChange        = LandscapeChanged;

        // DebugToggle is optional; without it, this panel never switches the fps graph.
        if (DebugToggle != null)
        {
            DebugToggle.onStateChange = DebugChanged;
        }
    }



    /// <summary>
    /// Loads the ui values.
    /// </summary>
    void LoadValues()
    {
        Log("Settings widget values");
        // Example: Quality 3 in range 0..5 gives slider 0.6, and Zoom 2 in range 0..4 gives 0.5.
        QualityBar.sliderValue     = GetRatio(DataOptions.i.Quality, QualityMin, QualityMax);
        ZoomBar.sliderValue        = GetRatio(DataOptions.i.Zoom, ZoomMin, ZoomMax);
        MusicBar.sliderValue       = GetRatio(DataOptions.i.MusicVolume, MusicVolumeMin, MusicVolumeMax);
        FxBar.sliderValue          = GetRatio(DataOptions.i.FxVolume, FxVolumeMin, FxVolumeMax);
        SensibilityBar.sliderValue = GetRatio(DataOptions.i.Sensibility, SensibilityMin, SensibilityMax);
        LandcapeToggle.isChecked   = DataOptions.i.Landscape;
        
        LoadListValues();
    }




    /// <summary>
    /// Changes the UI widgets status
    /// </summary>
    /// <param name="Enabled">If set to <c>true</c> enabled.</param>
    void SetStatus(bool Enabled)
    {
        ZoomBar.enabled = Enabled;
        LandcapeToggle.enabled = Enabled;
        DifficultyList.enabled = Enabled;
        BackButton.isEnabled = !Enabled;
    }



    /// <summary>
    /// Load the lists selected values
    /// </summary>
    void LoadListValues()
    {
        // The stored Difficulty and Language are used directly as list indices, so they must lie
        // within 0..3 and 0..1, following the order of the entries added in LoadLists.
        DifficultyList.selection = DifficultyList.items[DataOptions.i.Difficulty];
        LanguageList.selection = LanguageList.items[DataOptions.i.Language];
    }

    #endregion


    #region UIEvents

    /// <summary>
    /// Sets a ratio for a float data given its possible values limits
    /// </summary>
    float GetRatio(float Value, float Min, float Max)
    {
        return (Value - Min) / (Max - Min);
    }

    float GetRatio(int Value, int Min, int Max)
    {
        // Multiplying by 1f makes the division floating point; with integers only, 3 in 0..5 would
        // give 0 instead of 0.6.
        return (1f * Value - Min) / (Max - Min);
    }

    /// <summary>
    /// Sets a value for a float data given its ratio and possible values limits
    /// </summary>
    float GetValue(float Ratio, float Min, float Max)
    {
        return (Max - Min) * Ratio + Min;
    }

    int GetValue(float Ratio, int Min, int Max)
    {
        // The scaled value is truncated toward zero before Min is added. So quality at slider 0.7
        // is (int)3.5 + 0 = 3, and only slider 1 reaches QualityMax.
        return (int)((Max - Min) * Ratio) + Min;
    }
    
    /// <summary>
    /// Handles the fx value change
    /// </summary>
    public void FxChanged(float Value)
    {
        // Comparing first means that a slider report matching the stored setting, such as a value
        // just loaded, calls no setter.
        if (GetValue(Value, FxVolumeMin, FxVolumeMax) != DataOptions.i.FxVolume)
        {
            Log("FxBar has changed to value: " + Value);
            DataOptions.i.SetFx(GetValue(Value, FxVolumeMin, FxVolumeMax));
        }
    }



    /// <summary>
    /// Handles the difficulty change
    /// </summary>
    public void DifficultyChanged(string Item)
    {
        // IndexOf turns the chosen localized text back into its list position, which is what
        // DataOptions stores.
        int Index = DifficultyList.items.IndexOf(Item);
        if (Index != DataOptions.i.Difficulty)
        {
            Log("Difficulty has changed to item: " + Item);
            DataOptions.i.SetDifficulty(Index);
        }
    }
    
    
    
    /// <summary>
    /// Handles the quality change
    /// </summary>
    public void QualityChanged(float Value)
    {
        if (GetValue(Value, QualityMin, QualityMax) != DataOptions.i.Quality)
        {
            Log("Quality has changed to value: " + Value);
            DataOptions.i.SetQuality(GetValue(Value, QualityMin, QualityMax));
        }
    }



    /// <summary>
    /// Handles the language change
    /// </summary>
    public void LanguageChanged(string Item)
    {
        int Index = LanguageList.items.IndexOf(Item);
        if (Index != DataOptions.i.Language)
        {
            Log("Language has changed to item: " + Item);
            DataOptions.i.SetLanguage(Index);
            // Rebuilding the lists after the switch relabels them in the new language, and the
            // HasData branch restores both selections.
            LoadLists();
        }
    }



    /// <summary>
    /// Handles the sensibility change
    /// </summary>
    public void SensibilityChanged(float Value)
    {
        if (GetValue(Value, SensibilityMin, SensibilityMax) != DataOptions.i.Sensibility)
        {
            Log("Sensibility has changed to value: " + Value);
            DataOptions.i.SetSensibility(GetValue(Value, SensibilityMin, SensibilityMax));
        }
    }
    


    /// <summary>
    /// Handles the music value change
    /// </summary>
    public void MusicChanged(float Value)
    {
        if (GetValue(Value, MusicVolumeMin, MusicVolumeMax) != DataOptions.i.MusicVolume)
        {
            Log("Music has changed to value: " + Value);
            DataOptions.i.SetMusic(GetValue(Value, MusicVolumeMin, MusicVolumeMax));
        }
    }



    /// <summary>
    /// Handles the zoom change
    /// </summary>
    public void ZoomChanged(float Value)
    {
        // Zoom goes through the integer GetValue, so only whole steps between ZoomMin and ZoomMax
        // are stored, and moving within one step changes nothing.
        if (GetValue(Value, ZoomMin, ZoomMax) != DataOptions.i.Zoom)
        {
            Log("Zoom has changed to value: " + Value);
            DataOptions.i.SetZoom(GetValue(Value, ZoomMin, ZoomMax));
        }
    }

    public void LandscapeChanged(bool State)
    {
        if (DataOptions.i.Landscape != State)
        {
            Log("Landscape has changed to state: " + State);
            DataOptions.i.SetLandscapeMode(State);
        }
    }

    public void DebugChanged(bool State)
    {
        // Switches the FPSGraphC component itself; Update keeps setting FpsLabel either way.
        FpsGraph.enabled = State;
    }

    void Update()
    {
        FpsCount++;
        FpsCurrentTime += Time.deltaTime;
        // Example: 61 frames counted by the time 1.01 s has been summed gives FloorToInt(61 / 1) =
        // 61 fps. The time past the interval is dropped when both counters reset.
        if (FpsCurrentTime > FpsInterval)
        {
            FpsLabel.text = string.Format("{0} fps", Mathf.FloorToInt(FpsCount/FpsInterval));
            FpsCurrentTime = 0;
            FpsCount = 0;
        }
    }
    #endregion
}
