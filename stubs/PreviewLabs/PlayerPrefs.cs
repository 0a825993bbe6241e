// Stand-in for PreviewLabs' PlayerPrefs: keys kept in memory, written to Folder/playerprefs.txt on Flush and
// read back from it at the first access after a start or after Reload().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		// The save file's folder: GAME_SAVE_DIR if set, else the current directory.
		public static string Folder = DefaultFolder();

		const string FileName = "playerprefs.txt";

		static Dictionary<string, object> keys;

		static Dictionary<string, object> Keys
		{
			get
			{
				if (keys == null) keys = Read();
				return keys;
			}
		}

		static string DefaultFolder()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
			return string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir;
		}

		// Drops the keys in memory; the next access reads the file again, as a fresh start does.
		public static void Reload()
		{
			keys = null;
		}

		public static bool HasKey(string key) { return Keys.ContainsKey(key); }

		public static void DeleteKey(string key) { Keys.Remove(key); }

		public static void DeleteAll() { Keys.Clear(); }

		public static void SetInt(string key, int value) { Keys[key] = value; }

		public static void SetFloat(string key, float value) { Keys[key] = value; }

		public static void SetString(string key, string value) { Keys[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Keys.TryGetValue(key, out value) ? (int)value : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Keys.TryGetValue(key, out value) ? (float)value : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Keys.TryGetValue(key, out value) ? (string)value : defaultValue;
		}

		// One key a line: type (i, f or s), key and value, tab separated, with key and value escaped.
		public static void Flush()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Keys)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, FileName), text.ToString(), Encoding.ASCII);
		}

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			string path = Path.Combine(Folder, FileName);
			if (!File.Exists(path)) return read;
			foreach (string line in File.ReadAllLines(path, Encoding.ASCII))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string value = Unescape(parts[2]);
				if (parts[0] == "i") read[Unescape(parts[1])] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") read[Unescape(parts[1])] = float.Parse(value, CultureInfo.InvariantCulture);
				else read[Unescape(parts[1])] = value;
			}
			return read;
		}

		// The file is kept printable ASCII: a backslash is doubled, and any other character outside printable
		// ASCII (tabs and line breaks too) is written as \uXXXX, so strings with any character survive.
		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (c == '\\') sb.Append("\\\\");
				else if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\') sb.Append(s[i]);
				else if (s[i + 1] == '\\') sb.Append(s[++i]);
				else
				{
					sb.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber));
					i += 5;
				}
			}
			return sb.ToString();
		}
	}
}
