using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, in a save folder of the test's own, with the statics a new
/// process would have.
/// </summary>
public static class TestGame
{
    static readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "game-tests");
    static bool saveRootCleared;

    /// <summary>An empty save folder; the folders of an earlier test run go at the first.</summary>
    public static string NewSaveFolder()
    {
        if (!saveRootCleared && Directory.Exists(SaveRoot))
            Directory.Delete(SaveRoot, true);
        saveRootCleared = true;
        string folder = Path.Combine(SaveRoot, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A start on the given save folder: the scene is built and runs until the title shows.</summary>
    public static void Start(string saveFolder)
    {
        ResetStatics(typeof(DataGame).Assembly);
        ResetStatics(typeof(FingerGestures).Assembly, typeof(FingerGestures), typeof(Localization));
        PreviewLabs.PlayerPrefs.Folder = saveFolder;
        PreviewLabs.PlayerPrefs.Reload();
        Scene.Start();
    }

    public static string Start()
    {
        string folder = NewSaveFolder();
        Start(folder);
        return folder;
    }

    /// <summary>Runs typed commands, as the start reads them.</summary>
    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    /// <summary>From the title to the main menu.</summary>
    public static void ToMenu()
    {
        Run("click UITitle/DismissButton", "wait 1");
    }

    /// <summary>From the main menu into a campaign stage (zero-based world and stage), until it plays.</summary>
    public static void PlayCampaign(int world, int stage)
    {
        string grid = "UICampaign/WorldGrids[" + world + "]/Stage[" + stage + "]";
        Run("click UIMenu_Top/CampaignToggle", "wait 0.5", "click UICampaign/WorldToggles[" + world + "]", "wait 0.1",
            "click " + grid, "click " + grid + "/PlayButton", "wait 3");
    }

    /// <summary>A save whose ship has a strong shield, as a player who upgraded it would have.</summary>
    public static string VeteranSave()
    {
        string save = Start();
        DataSettings.i.SetStatValue("HANGAR_SHIELDRESISTANCE", 150);
        return save;
    }

    /// <summary>Stage 1-1 on that save, with the spawners stopped and the screen cleared, the ship not firing.</summary>
    public static void QuietStage(string save)
    {
        Start(save);
        ToMenu();
        PlayCampaign(0, 0);
        DataCache.i.StopSpawning();
        DataCache.i.ClearAll();
        DataPlayer.i.StopShooting();
        Run("wait 3");
    }

    public static T Find<T>(string path) where T : Component
    {
        return Engine.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Statics back to what a new process has: the game's instances, flags and states, and the
    /// handlers on static events, and singletons. Every such initializer in the game is the type's default.
    /// </summary>
    static void ResetStatics(Assembly assembly, params Type[] only)
    {
        foreach (Type type in only.Length > 0 ? only : assembly.GetTypes())
        {
            for (Type t = type; t != null && (t.Assembly == assembly || t.IsConstructedGenericType); t = t.BaseType)
            {
                if (t.ContainsGenericParameters)
                    continue;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type f = field.FieldType;
                    if (field.IsLiteral || field.IsInitOnly)
                        continue;
                    if (f == typeof(bool) || f.IsEnum)
                        field.SetValue(null, Activator.CreateInstance(f));
                    else if (f.IsSubclassOf(typeof(Delegate)) || typeof(UnityEngine.Object).IsAssignableFrom(f) || f == t)
                        field.SetValue(null, null);
                }
            }
        }
    }
}
