// Stand-in for NGUI's Localization: reads a language file of `KEY = Value` lines (Folder/<language>.txt)
// and looks keys up in it; a key it does not have comes back as itself. Like NGUI, it keeps the language it
// was last set to (in language.txt beside the save, PreviewLabs.PlayerPrefs.Folder) and starts in it.
using System;
using System.Collections.Generic;
using System.IO;

public class Localization
{
	// Where the language files are; set it before the first use to read them from elsewhere.
	public static string Folder = Path.Combine(AppContext.BaseDirectory, "Languages");

	static Localization mInstance;

	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = new Localization();
			return mInstance;
		}
	}

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	static string SavedLanguage { get { return Path.Combine(PreviewLabs.PlayerPrefs.Folder, "language.txt"); } }

	Localization()
	{
		currentLanguage = File.Exists(SavedLanguage) ? File.ReadAllText(SavedLanguage) : "English";
	}

	// Setting it loads that language's file; with no such file every key comes back as itself.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			Directory.CreateDirectory(PreviewLabs.PlayerPrefs.Folder);
			File.WriteAllText(SavedLanguage, value);
			mDictionary.Clear();
			string path = Path.Combine(Folder, value + ".txt");
			if (File.Exists(path)) Load(path);
		}
	}

	public string Get(string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	// Lines without '=' and lines starting with "//" are skipped; "\n" in a value stands for a line break.
	// Spaces at the end of a value are kept (e.g. "Total: " is followed by a number).
	void Load(string path)
	{
		foreach (string line in File.ReadAllLines(path))
		{
			if (line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			mDictionary[key] = line.Substring(eq + 1).TrimStart().Replace("\\n", "\n");
		}
	}
}
