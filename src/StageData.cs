/*
 * Holds one stage's progress: world and stage numbers, flags, best level and best score. It is
 * saved in the PlayerPrefs store as one underscore-joined string under a key made from the world
 * and stage numbers. Save writes the string and can also flush it; Load splits the string and
 * parses it back in the same field order; LoadAllFromWorld loads each stage of one world.
 */
using System;

public struct StageData
{
	public readonly int World;
	public readonly int Stage;
	public int MaxLevel;
	public bool Enabled;
	public bool Clear;
	public bool PerfectKill;
	public bool PerfectHull;
	public bool PerfectCoins;
	public double MaxScore;

	internal StageData(int world, int stage, bool enabled, bool clear, bool perfectKill, bool perfectArmor, bool perfectCoins,
	                   int maxLevel, double maxScore)
	{
		World = world;
		Stage = stage;
		Enabled = enabled;
		Clear = clear;
		PerfectKill = perfectKill;
		PerfectHull = perfectArmor;
		PerfectCoins = perfectCoins;
		MaxLevel = maxLevel;
		MaxScore = maxScore;
	}


	/// <summary>
	/// For example, world 2 stage 3 gives the key "WORLD2_STAGE3".
	/// </summary>
	static string StageKeyTemplate = "WORLD{0}_STAGE{1}"; 
	/// <summary>
	/// Bools are written as "True" or "False", which bool.Parse reads back. For example:
	/// "True_False_False_False_False_3_1200".
	/// </summary>
	static string StageDataTemplate = "{0}_{1}_{2}_{3}_{4}_{5}_{6}"; 
	//				          			  Enabled, Clear, PerfectKill, PerfectHull, PerfectCoins, MaxLevel, MaxScore
	//				          			  (bool,    bool,    bool          bool         bool        int      double)
	static string StageDataSeparator = "_";

	public void Save()
	{
		this.Save(false);
	}
	/// <summary>
	/// Without SaveToFile, the value waits in the store until Flush is called, so many saves can
	/// share one flush.
	/// </summary>
	public void Save(bool SaveToFile)
	{
		string StageKey = GetStageKey(World, Stage);
		string StageData = GetStageStringData();
		
		PreviewLabs.PlayerPrefs.SetString(StageKey, StageData);

		if(SaveToFile){
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
	public static StageData Load(int World, int Stage)
	{
		// A stage above 9 rolls over to stage 0 of the next world, so Load(1, 10) reads world 2
		// stage 0.
		if (Stage>9){
			World++;
			Stage = 0;
		}
		string StageKey = GetStageKey(World, Stage);
		string stageData = PreviewLabs.PlayerPrefs.GetString(StageKey);
		
		string[] dataArray = stageData.Split(StageDataSeparator.ToCharArray());
		
		return new StageData(World, Stage, bool.Parse(dataArray[0]), bool.Parse(dataArray[1]), bool.Parse(dataArray[2]), bool.Parse(dataArray[3]), bool.Parse(dataArray[4]), int.Parse(dataArray[5]), double.Parse(dataArray[6]));
	}

	public static StageData[] LoadAllFromWorld(int World){
		StageData[] AllStagesDataInWorld = null;
		// Worlds below 4 hold ten stages and world 4 holds eight.
		if(World < 4){
			AllStagesDataInWorld = new StageData[10];
		}else if(World == 4){
			AllStagesDataInWorld = new StageData[8];
		}
		
		for (int s = 0; s < AllStagesDataInWorld .Length; s++) {
			AllStagesDataInWorld[s] = Load(World, s);
		}
			
		return AllStagesDataInWorld;
	}

	public static void Flush(){
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	private static string GetStageKey(int World, int Stage){
		return String.Format(StageKeyTemplate, World, Stage);
	}

	private string GetStageStringData(){
		return String.Format(StageDataTemplate, this.Enabled, this.Clear, this.PerfectKill, this.PerfectHull, this.PerfectCoins, this.MaxLevel, this.MaxScore);
	}
}
