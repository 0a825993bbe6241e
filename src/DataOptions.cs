/*
 * Loads player options from DataSettings and applies them to audio, localization, quality, camera
 * zoom, screen orientation and player sensitivity, reporting several of them as analytics
 * dimensions. Each option has a public setter that does nothing unless the last LoadData allowed
 * changes. An allowed setter writes the new value to DataSettings and then calls the matching
 * private loader. LoadData always applies orientation, language and quality, and applies the
 * remaining options only when DataGame is not loading a scene. UpdateData loads with changes
 * disallowed, so setters are ignored until LoadData is called with allowChanges true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FentaLin.ProjectKit;

public class DataOptions : PanelData<DataOptions>
{
    // Keys for all possible difficulties
    public const string KEY_DIFF_EASY = "OPTIONS_DIFFICULTY_EASY";
    public const string KEY_DIFF_NORMAL = "OPTIONS_DIFFICULTY_NORMAL";
    public const string KEY_DIFF_HARD = "OPTIONS_DIFFICULTY_HARD";
    public const string KEY_DIFF_INSANE = "OPTIONS_DIFFICULTY_INSANE";

    // Keys for all possible languages
    public const string KEY_LANG_ENGLISH = "OPTIONS_LANGUAGE_ENGLISH";
    public const string KEY_LANG_SPANISH = "OPTIONS_LANGUAGE_SPANISH";
    // Language filename pattern
    private const string KEY_LANG_FILE = "OPTIONS_LANGUAGE_FILENAME_";

    // Language Settings
    public int Language = 0;

    //Basic Settings
    public float Sensibility = 1.5f;

    public float MusicVolume = 0.3f;
    public float FxVolume = 0.5f;
    public int Quality = 3;
    public int Difficulty = 1;
    public int Zoom = 2;
    /// <summary>
    /// Holds the orientation applied by the last landscape load, which LoadLandscapeC compares
    /// against to detect a change. Because it starts true, a stored landscape value causes no
    /// change on the first load.
    /// </summary>
    public bool Landscape = true;

    private bool ChangesAllowed;
    public bool IsInGame = false;

    public List<string> ListDifficulty = new List<string>();
    public List<string> ListLanguage = new List<string>();

    public override void UpdateData()
    {
        // Also clears IsInGame, so zoom loads skip the game area recalculation until LoadData sets
        // it again.
        LoadData(false, false);
    }

    /// <summary>
    /// Loads all options from the stored settings and applies them
    /// </summary>
    public void LoadData(bool allowChanges, bool isInGame)
    {
        Log(string.Format("Loading player data, AllowChanges: [{0}] IsInGame: [{1}]", allowChanges, isInGame));
        ChangesAllowed = allowChanges;
        IsInGame = isInGame;

        // Orientation is loaded first. Its coroutine runs up to its first yield before the next
        // loaders, and when an allowed orientation change swaps panels, the rest finishes after
        // LoadData has returned.
        LoadLandscape();
        LoadLanguage();

        LoadQuality();

        if (PanelData<DataGame>.i.IsLoadingScene ==false)
        {
            LoadDifficulty();
            LoadSensibility();
            LoadFx();
            LoadMusic();
            LoadZoom();
        }
    }

    /// <summary>
    /// Loads items
    /// </summary>
    private void LoadListItems()
    {
        // Rebuilds both lists through Localization, so it has to run after currentLanguage is set,
        // as LoadLanguage does. Difficulty entries are added in the order easy, normal, hard,
        // insane.
        ListDifficulty.Clear();
        ListLanguage.Clear();

        ListDifficulty.AddRange(new string[]{
            Localization.instance.Get(KEY_DIFF_EASY),
            Localization.instance.Get(KEY_DIFF_NORMAL),
            Localization.instance.Get(KEY_DIFF_HARD), 
            Localization.instance.Get(KEY_DIFF_INSANE) });

        ListLanguage.AddRange(new string[]{
            Localization.instance.Get(KEY_LANG_ENGLISH),
            Localization.instance.Get(KEY_LANG_SPANISH) });

        Log("Localized list items loaded");
    }

    #region FX
    public void SetFx(float newVolume)
    {
        if (!ChangesAllowed) { return; }
        DataSettings.i.SetFxVolume(newVolume);
        LoadFx();
    }

    private void LoadFx()
    {
        FxVolume = DataSettings.i.GetFxVolume();
        PanelData<DataMusic>.i.FxAudio.volume = FxVolume;
    }
    #endregion

    #region DIFFICULTY
    public void SetDifficulty(int newDifficulty)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetDifficulty(newDifficulty);
        LoadDifficulty();
    }

    private void LoadDifficulty()
    {
        Difficulty = DataSettings.i.GetDifficulty();
        PanelData<DataStage>.i.ApplyDifficulty();
        EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.Difficulty, Difficulty.ToString());
    }
    #endregion

    #region QUALITY    
    public void SetQuality(int newQuality)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetQuality(newQuality);
        LoadQuality();
    }

    private void LoadQuality()
    {
        Quality = DataSettings.i.GetQuality();
        DataSettings.i.ApplyQuality(Quality);
        // The analytics dimension reports the level QualitySettings returns after applying, not
        // the stored value.
        EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.Quality, QualitySettings.GetQualityLevel().ToString());
    }
    #endregion

    #region LANGUAGE
    public void SetLanguage(int newLanguage)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetLanguage(newLanguage);
        LoadLanguage();
    }

    private void LoadLanguage()
    {
        Language = DataSettings.i.GetLanguage();
        // The language index selects a filename key: Language 1 looks up
        // OPTIONS_LANGUAGE_FILENAME_1, and the localized value becomes the current language.
        Localization.instance.currentLanguage = Localization.instance.Get(KEY_LANG_FILE + Language);
        LoadListItems();
        EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.Language, Localization.instance.currentLanguage);

    }
    #endregion

    #region SENSIBILITY
    public void SetSensibility(float newSensibility)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetSensibility(newSensibility);
        LoadSensibility();
    }

    private void LoadSensibility()
    {
        Sensibility = DataSettings.i.GetSensibility();
        DataPlayer.i.Sensibility = Sensibility;
    }
    #endregion
    #region MUSIC
    public void SetMusic(float newMusicVolume)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetMusicVolume(newMusicVolume);
        LoadMusic();
    }

    private void LoadMusic()
    {
        MusicVolume = DataSettings.i.GetMusicVolume();
        PanelData<DataMusic>.i.FrontAudio.volume = MusicVolume;
        PanelData<DataMusic>.i.BackAudio.volume = MusicVolume;
    }
    #endregion
    #region ZOOM
    private void LoadZoom()
    {
        Zoom = DataSettings.i.GetZoom();
        // Zoom is an index into the field-of-view array for the current orientation, so Zoom 2 in
        // portrait uses FOVPortrait[2]. The game area is recalculated only while in game.
        PanelData<DataCamera>.i.mainCamera.fieldOfView = DataGame.Landscape ? PanelData<DataCamera>.i.FOVLAndscape[Zoom] : PanelData<DataCamera>.i.FOVPortrait[Zoom];

        if (IsInGame)
        {
            DataPlayer.i.CalculateGameArea();
        }
        
        EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.Zoom, Zoom.ToString());
    }

    public void SetZoom(int newZoom)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetZoom(newZoom);
        LoadZoom();
    }
    #endregion
    #region LANDSCAPE
    private void LoadLandscape()
    {
        StartCoroutine(LoadLandscapeC());
    }

    private IEnumerator LoadLandscapeC()
    {
        Log("Loading landscape mode");
        bool WasLandscape = Landscape;
        Landscape = DataSettings.i.GetLandscape();

        // If we change portrait<>landscape
        if (Landscape != WasLandscape)
        {
            Log("Screen has changed orientation");

            // If Changes are allowed
            if (ChangesAllowed)
            {
                // Dismiss Panel
                Log("Dismissing current panels");
                StartCoroutine(PanelUI<UIMenu_Top>.Disable(true));
                StartCoroutine(PanelUI<UIMenu_Bottom>.Disable(true));
                // The top and bottom menus are dismissed without waiting, but the options panel's
                // disable is awaited before the orientation changes.
                yield return StartCoroutine(PanelUI<UIOptions>.Disable(true));
            }

            // Do the Change
            Screen.orientation = Landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            DataGame.Orientation = Landscape ? DataGame.OrientationType.Landscape : DataGame.OrientationType.Portrait;
            Log("Changing screen orientation to " + DataGame.Orientation);

            // If Changes are allowed
            if (ChangesAllowed)
            {
                // Bring Panel
                Log("Bringing new panels");
                StartCoroutine(PanelUI<UIMenu_Top>.Enable(true));
                StartCoroutine(PanelUI<UIMenu_Bottom>.Enable(true));
                yield return StartCoroutine(PanelUI<UIOptions>.Enable(true));
            }
        }

        // Recalculate game area, with the zoom's field of view for the orientation now in force
        if (PanelData<DataGame>.i.IsLoadingScene == false)
        {
            Log("Recalculating game area");
            PanelData<DataCamera>.i.mainCamera.fieldOfView = DataGame.Landscape ? PanelData<DataCamera>.i.FOVLAndscape[Zoom] : PanelData<DataCamera>.i.FOVPortrait[Zoom];
            DataPlayer.i.CalculateGameArea();
        }

        EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.Landscape, Screen.orientation.ToString());
    }
    public void SetLandscapeMode(bool newLandscapeMode)
    {
        if (!ChangesAllowed) { Log("Changes not allowed"); return; }
        DataSettings.i.SetLandscape(newLandscapeMode);
        LoadLandscape();
    }
    #endregion
}
