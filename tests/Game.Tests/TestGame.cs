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
    public static string NewSaveFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A start on the given save folder: the scene is built and runs until the title shows.</summary>
    public static void Start(string saveFolder)
    {
        ResetStatics(typeof(DataGame).Assembly);
        ResetStatics(typeof(FingerGestures).Assembly, typeof(FingerGestures));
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

    public static T Find<T>(string path) where T : Component
    {
        return Engine.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Statics back to what a new process has: the game's instances, flags and states, and the
    /// handlers on static events. Every such initializer in the game is the type's default.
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
                    else if (f.IsSubclassOf(typeof(Delegate)) || typeof(UnityEngine.Object).IsAssignableFrom(f))
                        field.SetValue(null, null);
                }
            }
        }
    }
}
