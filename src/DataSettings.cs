/*
 * Stores the player's settings, hangar upgrade state and first-run stage records in PreviewLabs
 * PlayerPrefs, one key per value. Each getter falls back to a default field and each setter
 * flushes right after writing. UpdateData is the entry point: it reads the stored data version,
 * builds fresh data on a first run, wipes and rebuilds on any other mismatch, then applies the
 * saved graphics quality to Unity. CreateNewData writes the stage records through StageData, then
 * writes every default through the same setters.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class DataSettings : PanelData<DataSettings> {
	/// <summary>
	/// Scratch key that HasPermissions writes and deletes within one call; it holds no value after
	/// that call.
	/// </summary>
	private const string KEY_TEST_ACCESS_GRANTED = "TEST_ACCESS_GRANTED";
	private const string KEY_DATA_VERSION = "VERSION";
	private const string KEY_SENSIBILITY = "FINGERSENSIBILITY";
	private const string KEY_MUSIC = "MUSIC";
	private const string KEY_FX = "FX";
	private const string KEY_QUALITY = "QUALITY";
	private const string KEY_DIFFICULTY = "DIFFICULTY";
	private const string KEY_ZOOM = "ZOOMINDEX";
	private const string KEY_PANORAMIC = "PANORAMIC";
	private const string KEY_DEBUG = "DEBUG";
	private const string KEY_LANGUAGE = "LANGUAGE";
	private const string KEY_LAST_WORLD = "LAST_WORLD";
	private const string KEY_LAST_STAGE = "LAST_STAGE";
	/// <summary>
	/// The hangar keys are public so callers can pass them to GetStatLevel and SetStatValue; the
	/// money key goes through the money methods here.
	/// </summary>
	public const string KEY_HANGAR_MONEY = "HANGAR_MONEY";
	public const string KEY_HANGAR_CRITICALCHANCE = "HANGAR_CRITICALCHANCE";
	public const string KEY_HANGAR_CRITICALDAMAGE = "HANGAR_CRITICALDAMAGE";
	public const string KEY_HANGAR_AMMODAMAGE = "HANGAR_AMMODAMAGE";
	public const string KEY_HANGAR_AMMOSPEED = "HANGAR_AMMOSPEED";
	public const string KEY_HANGAR_SHIELDRESISTANCE = "HANGAR_SHIELDRESISTANCE";
	public const string KEY_HANGAR_SHIELDRECOVERY = "HANGAR_SHIELDRECOVERY";
	public const string KEY_HANGAR_SPECIALCHARGE = "HANGAR_SPECIALCHARGE";
	public const string KEY_HANGAR_SPECIALDURATION = "HANGAR_SPECIALDURATION";
	public const string KEY_HANGAR_WEAPONCOOLDOWN = "HANGAR_WEAPONCOOLDOWN";
	public const string KEY_HANGAR_WEAPONMODEL = "HANGAR_WEAPONMODEL";
	
	/// <summary>
	/// UpdateData treats this stored version as current; any other value, including the 0 read when
	/// the key is missing, triggers creation or a full reset.
	/// </summary>
	public int ExpectedDataVersion = 1;
	public float DefaultFingerSensibility = 1.5f;
	public float DefaultMusicVolume = 0.5f;
	public float DefaultFxVolume = 0.6f;
	public int DefaultQuality = 5;
	public int DefaultDifficulty = 1;
	public int DefaultZoom = 2;
	public bool DefaultIsLandscape = true;
	public int DefaultIsDebug = -1;
	public int DefaultLanguage = 0;
	public int DefaultLastPlayedWorld = 0;
	public int DefaultLastPlayedStage = 0;

	/// <summary>
	/// Money is kept as text because PlayerPrefs has no decimal type; the default "0" parses to
	/// zero.
	/// </summary>
	private string DefaultHangarMoney = "0";
	private int DefaultHangarStat = 0;
	
	/// <summary>
	/// Round-trips through decimal.ToString and decimal.Parse, both in the current culture; a
	/// stored string that does not parse makes decimal.Parse throw.
	/// </summary>
	public decimal GetHangarMoney() {
		return decimal.Parse(PlayerPrefs.GetString(DataSettings.KEY_HANGAR_MONEY, DefaultHangarMoney));
	}
	
	public void SetHangarMoney(decimal Money) {
		PlayerPrefs.SetString(DataSettings.KEY_HANGAR_MONEY, Money.ToString());
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Accepts any key; a key never written returns 0.
	/// </summary>
	public int GetStatLevel(string Key) {
		return PlayerPrefs.GetInt(Key, DefaultHangarStat);
	}
	
	public void SetStatValue(string Key, int Value) {
		PlayerPrefs.SetInt(Key, Value);
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Writes 1, reads it back with a fallback of 0 and deletes the key, so the result is true only
	/// if the written value could be read.
	/// </summary>
	private bool HasPermissions() {
		Log("Testing for storage permissions...");
		PlayerPrefs.SetInt(DataSettings.KEY_TEST_ACCESS_GRANTED, 1);
		
		int testValue = PlayerPrefs.GetInt(DataSettings.KEY_TEST_ACCESS_GRANTED, 0);
		PlayerPrefs.DeleteKey(DataSettings.KEY_TEST_ACCESS_GRANTED);
		
		Log(testValue == 1 ? "Access allowed" : "Access denied");
		return testValue == 1;
	}
	
	/// <summary>
	/// Trace: with no version key the read gives 0, CreateNewData runs and the version is set to 1,
	/// the reread gives 1 and the loop ends. With a stored 3, ResetGame deletes everything and
	/// calls UpdateData again, whose own loop creates new data; this loop then rereads 1 and exits.
	/// </summary>
	public override void UpdateData() {
		int dataVersion = PlayerPrefs.GetInt(DataSettings.KEY_DATA_VERSION, 0);
		Log("Data version found: " + dataVersion);
		
		while(dataVersion != ExpectedDataVersion) {
			switch(dataVersion) {
			case 0:
				Log("First run, creating new data");
				CreateNewData();

				PlayerPrefs.SetInt(DataSettings.KEY_DATA_VERSION, ExpectedDataVersion);
				break;	
			default:
				Log("Outdated version found: " + dataVersion);
				ResetGame();
				break;
			}
			
			// The version is reread after each pass because ResetGame changes it through a nested
			// UpdateData call.
			dataVersion = PlayerPrefs.GetInt(DataSettings.KEY_DATA_VERSION);
		}
		
		PlayerPrefs.Flush();
		
		// The level is applied only when it differs from Unity's current one, which skips a
		// needless quality switch.
		int qualityIndex = GetQuality();
		if(QualitySettings.GetQualityLevel() != qualityIndex) {
			ApplyQuality(qualityIndex);
		}
	}
	
	/// <summary>
	/// Also deletes the version key, so the next UpdateData treats storage as a first run.
	/// </summary>
	public void ResetAllData() {
		Log("Data has been deleted");
		PlayerPrefs.DeleteAll();
	}
	
	/// <summary>
	/// Ends with default data in place because the nested UpdateData finds version 0 and recreates
	/// everything.
	/// </summary>
	public void ResetGame() {
		Log("Game data is bein reseted...");
		ResetAllData();
		
		UpdateData();
	}
	
	private void CreateNewData() {
		EasyAnalytics.Instance.sendView("/new user");
		
		//Creating worlds
		for(int w = 0; w < 4; w++) {
			//10 stages per world
			for(int s = 0; s < 10; s++) {
				// The third argument is true only for stages 0 to 2 of world 0, so 3 of the 40
				// campaign records get it; the other flags and counters start as false and 0.
				StageData stage = new StageData(w, s, (w == 0 && !(s > 2)), false, false, false, false, 0, 0);
				stage.Save();
			}
		}
		
		Log("Created data for campaign stages");
		
		for(int s = 0; s < 8; s++) {
			// Eight more records go under world index 4, the index UIExtra loads; only stage 6
			// gets true as the third argument.
			StageData stage = new StageData(4, s, s == 6, false, false, false, false, 0, 0);
			stage.Save();
		}
		
		Log("Created data for BossBattle and Survival");
		
		// One flush covers all 48 saved records.
		StageData.Flush();
		
		Log("Creating default configuration data...");
		
		// Defaults go through the public setters, so each one flushes on its own.
		SetSensibility(DefaultFingerSensibility);
		SetMusicVolume(DefaultMusicVolume);
		SetFxVolume(DefaultFxVolume);
		SetQuality(DefaultQuality);
		SetDifficulty(DefaultDifficulty);
		SetLandscape(DefaultIsLandscape);
		SetZoom(DefaultZoom);
		SetDebug(DefaultIsDebug);
		SetLanguage(DefaultLanguage);
		SetLastStage(new int[]{ DefaultLastPlayedWorld, DefaultLastPlayedStage });
		
		Log("Default configuration finished");
	}
	
	public int[] GetLastStage() {
		// Returns two elements, world then stage; a missing key yields the matching default.
		return new int[]{ PlayerPrefs.GetInt(KEY_LAST_WORLD, DefaultLastPlayedWorld), PlayerPrefs.GetInt(KEY_LAST_STAGE, DefaultLastPlayedStage) };
	}
	
	public void SetLastStage(int[] lastStage) {
		// Needs an array of at least two elements, read as world then stage.
		PlayerPrefs.SetInt(KEY_LAST_WORLD, lastStage[0]);
		PlayerPrefs.SetInt(KEY_LAST_STAGE, lastStage[1]);
		PlayerPrefs.Flush();
	}
	
	public int GetLanguage() {
		return PlayerPrefs.GetInt(DataSettings.KEY_LANGUAGE, DefaultLanguage);
	}
	
	public void SetLanguage(int newLanguage) {
		PlayerPrefs.SetInt(DataSettings.KEY_LANGUAGE, newLanguage);
		PlayerPrefs.Flush();
	}
	
	public float GetSensibility() {
		return PlayerPrefs.GetFloat(DataSettings.KEY_SENSIBILITY, DefaultFingerSensibility);
	}
	
	public void SetSensibility(float newSensibility) {
		PlayerPrefs.SetFloat(DataSettings.KEY_SENSIBILITY, newSensibility);
		PlayerPrefs.Flush();
	}
	
	public float GetMusicVolume() {
		return PlayerPrefs.GetFloat(DataSettings.KEY_MUSIC, DefaultMusicVolume);
	}
	
	public void SetMusicVolume(float newVolume) {
		PlayerPrefs.SetFloat(DataSettings.KEY_MUSIC, newVolume);
		PlayerPrefs.Flush();
	}
	
	public float GetFxVolume() {
		return PlayerPrefs.GetFloat(DataSettings.KEY_FX, DefaultFxVolume);
	}
	
	public void SetFxVolume(float newVolume) {
		PlayerPrefs.SetFloat(DataSettings.KEY_FX, newVolume);
		PlayerPrefs.Flush();
	}
	
	public int GetQuality() {
		return PlayerPrefs.GetInt(DataSettings.KEY_QUALITY, DefaultQuality);
	}
	
	public void SetQuality(int newQuality) {
		PlayerPrefs.SetInt(DataSettings.KEY_QUALITY, newQuality);
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Changes only the running session; the stored value is written by SetQuality.
	/// </summary>
	public void ApplyQuality(int newQuality) {
		QualitySettings.SetQualityLevel(newQuality, true);
	}
	
	public int GetDifficulty() {
		return PlayerPrefs.GetInt(DataSettings.KEY_DIFFICULTY, DefaultDifficulty);
	}
	
	public void SetDifficulty(int newDifficulty) {
		PlayerPrefs.SetInt(DataSettings.KEY_DIFFICULTY, newDifficulty);
		PlayerPrefs.Flush();
	}
	
	public bool GetLandscape() {
		// Clamping to 0..1 makes a stored 5 read as landscape and a stored -3 as not.
		int panoramicState = Mathf.Clamp(PlayerPrefs.GetInt(DataSettings.KEY_PANORAMIC, DefaultIsLandscape ? 1 : 0), 0, 1);
		
		return panoramicState == 1;
	}
	
	public void SetLandscape(bool panoramicStatus) {
		PlayerPrefs.SetInt(DataSettings.KEY_PANORAMIC, panoramicStatus ? 1 : 0);
		PlayerPrefs.Flush();
	}
	
	public int GetDebug() {
		return PlayerPrefs.GetInt(DataSettings.KEY_DEBUG, DefaultIsDebug);
	}
	
	public void SetDebug(int debugStatus) {
		PlayerPrefs.SetInt(DataSettings.KEY_DEBUG, debugStatus);
		PlayerPrefs.Flush();
	}
	
	public int GetZoom() {
		return PlayerPrefs.GetInt(DataSettings.KEY_ZOOM, DefaultZoom);
	}
	
	public void SetZoom(int newZoomIndex) {
		PlayerPrefs.SetInt(DataSettings.KEY_ZOOM, newZoomIndex);
		PlayerPrefs.Flush();
	}
}
