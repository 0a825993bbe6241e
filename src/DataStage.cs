/*
 * Runs one play session: it picks the mode and level, counts down each stage, decides when a boss
 * appears, and moves a finished stage to the rewards screen. SetStageConfig, PlayAgain and
 * PlayNext start the EnterStage coroutine, which resets counters, starts spawning and sets
 * IsPlaying. Update then drains StageLength by scaled time, and when it runs out it spawns a boss,
 * moves up a level, or calls FinishStage. FinishStage leads into WaitAndClean and
 * DismissStageToRewards, which wait for the field to empty before clearing the cache. Game speed,
 * pause state and enemy warmup live on this singleton and are read through ElapsedTime, GameSpeed
 * and GameIsPaused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataStage : PanelData<DataStage>
{
  #region Designer Variables
  private const float BASE_STAGE_MINLENGTH = 65.0f;
  private const float BASE_STAGE_MAXLENGTH = 100.0f;
  private const float BASE_STAGE_BOSSLENGTH_RATIO = 0.75f;
  private const float BASE_STAR_SPEED = 25.0f;
  private const float BASE_STAR_OVERLOAD_SPEED = 50.0f;
  private const float BASE_STAR_PLAY_LENGTH = 0f;
  private const float BASE_STAR_OVERLOAD_LENGTH = 0.5f;
  private const float BASE_STAR_MENU_LENGTH = 1.5f;
  private const float BASE_BACKGROUND_PLAY_SPEED = 0.025f;
  private const float BASE_BACKGROUND_OVERLOAD_SPEED = 0.1f;
  private const float BASE_BACKGROUND_MENU_SPEED = 0f;
  /// <summary>
  /// Upper limit enforced by the StageCombo setter.
  /// </summary>
  private const int MAX_COMBO = 300;
  private const int MAX_SCORE = 999999999;
  public const float BASE_GAMEBOUND_LEFT_TOLERANCE = 15.0f;  // The closer to 0, the closer to the center.
  public const float BASE_GAMEBOUND_RIGHT_TOLERANCE = 15.0f;
  public const float BASE_GAMEBOUND_TOP_TOLERANCE = 15.0f;
  public const float BASE_GAMEBOUND_BOTTOM_TOLERANCE = 35.0f; // Modified to accommodate bottom bar.
  
  /// <summary>
  /// CurrentLevel numbers whose campaign stage ends in a regular boss; LevelHasBoss reports these
  /// as 1.
  /// </summary>
  List<int> BossLevels = new List<int>(
    new int[] { 3, 6, 9, 13, 16, 19, 23, 26, 29, 33, 36, 39 }
  );
  /// <summary>
  /// Each world's tenth level; LevelHasBoss reports these as 2.
  /// </summary>
  List<int> BigBossLevels = new List<int>(
    new int[] { 10, 20, 30, 40 }
  );
  /// <summary>
  /// LevelHasBoss reports this level as 3, but Update's boss switch has no case for it, so it ends
  /// through the default FinishStage.
  /// </summary>
  int FinalBossBattleLevel = 41;
  /// <summary>
  /// Seconds of scaled time per survival level, copied into StageLength by StartStageTime.
  /// </summary>
  public float SurvivalChangeTime = 45.0f;

	public enum GameType
	{
		None,
		Campaign,
		BossBattle,
		Survival,
    Custom
	}

  public enum DifficultyMode
  {
    Easy,
    Normal,
    Hard,
    Insane
  }

  public DifficultyMode Difficulty = DifficultyMode.Easy;
  #endregion

  #region Static Variables
  public EnemyManager CurrentBoss;
	public GameType CurrentGameType = GameType.None;
  public List<DataCache.EnemyType> PendingBosses = new List<DataCache.EnemyType>();
	public int BeatenBosses = 0;
  /// <summary>
  /// Length the current stage started with; it is the divisor for the progress bar.
  /// </summary>
  public float StageMaxLength = 0f;
	public float StageLength = 0f;
	/// <summary>
	/// Set to 0 by Pause and to baseGameSpeed on UnPause or a full EnterStage; GameSpeed multiplies
	/// it by effectSpeed.
	/// </summary>
	public float gameSpeed = 1.0f;
	public float baseGameSpeed = 1.0f;
	public float effectSpeed = 1.0f;
	public bool StageIsClear = false;
	public bool IsPlaying = false;
  /// <summary>
  /// Set from FinishStage's argument; when true, WaitAndClean skips waiting for the field to empty.
  /// </summary>
  public bool IsFleeing = false;
  /// <summary>
  /// While true, Update's stage countdown is frozen.
  /// </summary>
  public bool IsInBoss = false;
  #endregion

  #region UI Variables
	/// <summary>
	/// World and stage are one-based with ten stages per world: world 2, stage 3 gives level 13.
	/// </summary>
	public int CurrentLevel { get{ return (((CurrentWorld - 1) * 10) + CurrentStage); } }
  public int CurrentWorld
  {
    get { return currentWorld; }
    internal set { currentWorld = value; }
  }
  public int CurrentStage
  {
    get { return currentStage; }
    internal set
    {
      // Overflow rolls into the next world by recursing through the setter: 12 advances the world
      // and stores 2; 25 passes through 15 and stores 5, advancing two worlds.
      if (value > 10)
      {
        ++CurrentWorld;
        CurrentStage = value - 10;
      }
      else
        currentStage = value;
    }
  }
  public int StageScore
  {
    get { return stageScore; }
    internal set { stageScore = value; }
  }
  public int StageCombo
  {
    get { return stageCombo; }
    internal set { stageCombo = Mathf.Min(value, MAX_COMBO); }
  }
  /// <summary>
  /// MaxElite and MaxEnemyCount are overwritten by ApplyDifficulty; warmup grows from 0 toward
  /// MaxEnemyWarmup in Update.
  /// </summary>
  public int MaxElite = 3, CurrentElite = 0;
  public float MaxEnemyCount = 15f, CurrentEnemyCount = 0;
  public int SpawnedEnemyCount = 0, KilledEnemyCount = 0;
  public int AvaliableCoin = 0, MaxCoin = 0;
  public float MaxEnemyWarmup = 30f, CurrentEnemyWarmup = 0;
  /// <summary>
  /// Cached auto-aim target kept between calls to GetClosest(Vector3).
  /// </summary>
  EnemyManager nearestEnemy = null;
  int currentWorld;
  int currentStage;
  int stageScore;
  int stageCombo;
  #endregion

  #region Other Variables
  public GameObject PlayerStartPosition;
  public GameObject PlayerRespawnPosition;
  public Transform BossSpawnPoint;
  public List<Transform> EnemyList = new List<Transform>();
  public List<EnemyStraightBullet> EnemyBullets = new List<EnemyStraightBullet>();
  public List<PlayerStraightBullet> PlayerBullets = new List<PlayerStraightBullet>();
  #endregion

  #region Functions
  /// <summary>
  /// Frame time scaled by game speed, which makes it zero while paused.
  /// </summary>
  public float ElapsedTime { get { return Time.deltaTime * GameSpeed; } }
  public float GameSpeed { get { return gameSpeed * effectSpeed; } }
  /// <summary>
  /// Paused whenever the combined speed is not positive, so an effectSpeed of 0 also reads as
  /// paused.
  /// </summary>
  public bool GameIsPaused { get { return !(GameSpeed > 0.0f); } }
  /// <summary>
  /// Enemy allowance ramps linearly with warmup: 15 of 30 seconds with MaxEnemyCount 9 gives 4.5.
  /// Update adds a whole frame after the check, so the value can pass MaxEnemyCount slightly.
  /// </summary>
  public float EnemyWarmupCount { get { return (CurrentEnemyWarmup / MaxEnemyWarmup * MaxEnemyCount); } }

  void Update()
  {
    // Nothing runs until the low-level cache exists.
    if (!DataGame.i.HasBuiltLowLevelCache)
      return;
    
    if (DataCache.Ready && !GameIsPaused)
      DataCache.i.FrameUpdate();
    
    if (CurrentEnemyWarmup < MaxEnemyWarmup)
      CurrentEnemyWarmup += (Time.deltaTime * GameSpeed);
    
    // The countdown only runs during live play outside a boss fight, so a boss fight has no time
    // limit here.
    if (IsPlaying && !IsInBoss)
    {
      StageLength -= (Time.deltaTime * GameSpeed);
      // The bar shows the fraction of the stage still left.
      UIStage.UI.SetStage(StageLength / StageMaxLength);

      if (StageLength < 0.0f)
      {
        // Boss battle: while pending bosses remain, each expiry advances two stages, re-enters the
        // stage without a reset and spawns the boss at index BeatenBosses.
        if (CurrentGameType == GameType.BossBattle && PendingBosses.Count > BeatenBosses)
        {
          Log("Boss battle new boss");
          CurrentStage += 2;
          EnterStage(false);
          SpawnBoss(PendingBosses[BeatenBosses]);
        }
        else if (CurrentGameType == GameType.Survival)
        {
          // Survival roll: below 0.025, 0.05 and 0.075 picks one of three bosses (2.5% each), and
          // below 0.125 picks BOSS_5 (5%); for example, 0.06 gives BOSS_3S. Otherwise, 87.5% of
          // the time, the run moves up a level.
          float rnd = Random.Range(0.0f, 1.0f);
          if (rnd < 0.025f)
            SpawnBoss(DataCache.EnemyType.BOSS_1S);
          else if (rnd < 0.05f)
            SpawnBoss(DataCache.EnemyType.BOSS_2S);
          else if (rnd < 0.075f)
            SpawnBoss(DataCache.EnemyType.BOSS_3S);
          else if (rnd < 0.125f)
            SpawnBoss(DataCache.EnemyType.BOSS_5);

          // The same 0.125 threshold decides between holding spawns for the boss and starting the
          // next level.
          if (rnd < 0.125f)
          {
            Log("Survival new boss");
            DataCache.i.StopSpawning();
          }
          else
          {
            // The run stays live through the level change, so a death ends it; the placeholder
            // keeps this branch from firing again until EnterStage sets the new length.
            StageLength = 10000;
            CurrentStage++;
            Log("Survival new level: " + CurrentLevel);
            EnterStage(false);
          }
        }
        else if (LevelHasBoss(CurrentLevel) > 0)
        {
          Log("Campaign new boss");
          switch (CurrentLevel)
          {
            case   3: SpawnBoss(DataCache.EnemyType.BOSS_1A); break;
            case   6: SpawnBoss(DataCache.EnemyType.BOSS_1B); break;
            case   9: SpawnBoss(DataCache.EnemyType.BOSS_1C); break;
            case  10: SpawnBoss(DataCache.EnemyType.BOSS_1S); break;
            case  13: SpawnBoss(DataCache.EnemyType.BOSS_2A); break;
            case  16: SpawnBoss(DataCache.EnemyType.BOSS_2B); break;
            case  19: SpawnBoss(DataCache.EnemyType.BOSS_2C); break;
            case  20: SpawnBoss(DataCache.EnemyType.BOSS_2S); break;
            case  23: SpawnBoss(DataCache.EnemyType.BOSS_3A); break;
            case  26: SpawnBoss(DataCache.EnemyType.BOSS_3B); break;
            case  29: SpawnBoss(DataCache.EnemyType.BOSS_3C); break;
            case  30: SpawnBoss(DataCache.EnemyType.BOSS_3S); break;
            case  33: SpawnBoss(DataCache.EnemyType.BOSS_4A); break;
            case  36: SpawnBoss(DataCache.EnemyType.BOSS_4B); break;
            case  39: SpawnBoss(DataCache.EnemyType.BOSS_4C); break;
            case  40: SpawnBoss(DataCache.EnemyType.BOSS_4S); break;
            default:  FinishStage(false); break;
          }
        }
        else
        {
          Log("Stage clear");
          StageIsClear = true;
          FinishStage(false);
        }
      }
    }
  }

  #region Local Functions
  /// <summary>
  /// Stage is a zero-based index. For BossBattle it chooses the bosses: 0 to 4 add a single boss, 5
  /// adds a run of four, and any other value leaves the list empty. None and Custom are stored as
  /// Campaign.
  /// </summary>
  public void SetStageConfig(GameType GameType, int World, int Stage)
  {
    PanelData<DataStage>.i.CurrentGameType = GameType;
    switch (GameType)
    {
      case GameType.Campaign:
      case GameType.Survival: break;

      case GameType.BossBattle:
        ResetPendingBosses();
        switch (Stage)
        {
          case 0: PendingBosses.Add(DataCache.EnemyType.BOSS_1S); break;
          case 1: PendingBosses.Add(DataCache.EnemyType.BOSS_2S); break;
          case 2: PendingBosses.Add(DataCache.EnemyType.BOSS_3S); break;
          case 3: PendingBosses.Add(DataCache.EnemyType.BOSS_4S); break;
          case 4: PendingBosses.Add(DataCache.EnemyType.BOSS_5); break;
          case 5:
            PendingBosses.Add(DataCache.EnemyType.BOSS_1S);
            PendingBosses.Add(DataCache.EnemyType.BOSS_2S);
            PendingBosses.Add(DataCache.EnemyType.BOSS_3S);
            PendingBosses.Add(DataCache.EnemyType.BOSS_5);
            break;
        }
        break;
        
      case GameType.None:
      case GameType.Custom:
        PanelData<DataStage>.i.CurrentGameType = GameType.Campaign;
        break;
    }

    int[] NewLevel = new int[2];
    // Survival and BossBattle ignore World and Stage and take their level from hangar stats; other
    // types turn the zero-based arguments into one-based ones.
    if (GameType == GameType.Survival ||GameType == GameType.BossBattle)
      NewLevel = DataHangar.i.GetWorldAndStageFromLevel(DataHangar.i.GetStageLevelFromHangarStats(false));
    else
      NewLevel = new int[] {World + 1, Stage + 1};
  
    StartCoroutine(PanelData<DataStage>.i.EnterStage(NewLevel[0], NewLevel[1], true));
  }

  public void ResetPendingBosses()
  {
    Log("Cleaning pending boss list");
    PendingBosses.Clear();
  }

  /// <summary>
  /// Switches to boss music and camera field of view, freezes the countdown through IsInBoss, stops
  /// regular spawns and shows a full boss bar; SpawnBoss calls it before every boss.
  /// </summary>
  void PrepareStageForBoss()
  {
    Log("Preparing stage for boss");

    PanelData<DataMusic>.i.StartCoroutine(PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetMusicForBoss(CurrentWorld, CurrentStage), 0.5f, true, false));
    PanelData<DataCamera>.i.LerpCameraFovToBossMode(1f);

    IsInBoss = true;
    DataCache.i.StopSpawning();

    UIStage.UI.SwitchToBossBar();
    UIStage.UI.SetBoss(1f);
  }

  public int LevelHasBoss() { return LevelHasBoss(PanelData<DataStage>.i.CurrentLevel); }
  /// <summary>
  /// The level argument is not read; checks use CurrentLevel. Non-campaign modes always report 1;
  /// a campaign level without a boss reports 0, so Update clears the stage.
  /// </summary>
  public int LevelHasBoss(int level)
  {
    if (CurrentGameType != GameType.Campaign)
      return 1;

    if (BossLevels.Contains(CurrentLevel))
      return 1;

    if (BigBossLevels.Contains(CurrentLevel))
      return 2;

    if (CurrentLevel == FinalBossBattleLevel)
      return 3;

    return 0;
  }

  /// <summary>
  /// The four world-4 bosses clear the field and enter through a cinematic coroutine. Every other
  /// boss is taken from the enemy pool by its enum value and placed at a random x inside the game
  /// bounds, at the spawn point's height and on the depth plane.
  /// </summary>
  void SpawnBoss(DataCache.EnemyType boss)
  {
    Log("Spawning new boss: " + boss);
    PrepareStageForBoss();
    switch(boss)
    {
      case DataCache.EnemyType.BOSS_4A: DataCache.i.KillEnemies(); StartCoroutine(CinematicManager.i.BOSS403_ENTER()); break;
      case DataCache.EnemyType.BOSS_4B: DataCache.i.KillEnemies(); StartCoroutine(CinematicManager.i.BOSS406_ENTER()); break;
      case DataCache.EnemyType.BOSS_4C: DataCache.i.KillEnemies(); StartCoroutine(CinematicManager.i.BOSS409_ENTER()); break;
      case DataCache.EnemyType.BOSS_4S: DataCache.i.KillEnemies(); StartCoroutine(CinematicManager.i.BOSS410_ENTER()); break;
      default:
        EnemyManager newBoss = DataCache.i.Enemies.ActivateItem((int)boss) as EnemyManager;
        newBoss.myT.position = new Vector3(Random.Range(DataPlayer.i.GameBounds.xMin, DataPlayer.i.GameBounds.xMax), BossSpawnPoint.position.y, DataPlayer.i.GameDepthPlane);
       	// BOSS_5 glides to 30 units above the game center over 5 seconds.
       	if (boss == DataCache.EnemyType.BOSS_5)
        {
          // Special entrance animation.
          newBoss.gameObject.MoveTo(DataPlayer.i.GameCenter + (Vector3.up * 30f), 5.0f, 0f, EaseType.easeOutSine);
         	(newBoss as EnemyManagerBoss5).Move();
        }
        break;
    }

    EasyAnalytics.Instance.sendView("/level_" + CurrentLevel + "_" + boss.ToString());
  }

  /// <summary>
  /// Returns the unit direction from Origin to the nearest enemy other than Target, with matches
  /// made on myKey. Only squared distances under 1,000,000 (nearer than 1000 units) count, and with
  /// no candidate the result is the zero vector. Entries without an EnemyManager are skipped.
  /// </summary>
  public Vector3 GetClosest(Vector3 Origin, HelperHitEntity Target)
  {
    Vector3 nearest = Vector3.zero;
    float curDistance = 1000000f;
    float dist = 0f;

    for (int i = 0; i < EnemyList.Count; i++)
    {
      EnemyManager enemy = EnemyList[i].gameObject.GetComponent<EnemyManager>();

      if (enemy == null || enemy.myKey == (Target as EnemyManager).myKey)
        continue;

      Vector3 v = EnemyList[i].position - Origin;
      dist = v.sqrMagnitude;
      if (dist < curDistance)
      {
        curDistance = dist;
        nearest = v;
      }
    }

    return nearest.normalized;
  }

  // For auto-aim.
  public EnemyManager GetClosest(Vector3 Origin)
  {
    // The target is kept until its hull reaches 0 or it is gone, and only then is the list
    // rescanned. A locked target is therefore not swapped for a closer one, and the result is null
    // when no enemy is listed.
    if (nearestEnemy == null || nearestEnemy.Data.Hull <= 0f)
    {
      nearestEnemy = null;
      float curDistance = 1000000f;
      Transform nearest = null;

      for (int i = 0; i < EnemyList.Count; i++)
      {
        Vector3 v = EnemyList[i].position - Origin;
        if (v.sqrMagnitude < curDistance)
        {
          curDistance = v.sqrMagnitude;
          nearest = EnemyList[i];
        }
      }

      if (nearest != null)
        nearestEnemy = nearest.gameObject.GetComponent<EnemyManager>();
    }
    
    return nearestEnemy;
  }

  public EnemyManager GetRandomEnemy()
  {
    if (EnemyList.Count == 0)
      return null;
    else
      return EnemyList[Random.Range(0, EnemyList.Count)].gameObject.GetComponent<EnemyManager>();
  }

  public bool OutOfBounds(Vector3 position)
  {
    // Comparisons are strict, so a point exactly on a bound counts as inside.
    if (position.x > DataPlayer.i.RightBound || position.x < DataPlayer.i.LeftBound ||
        position.y > DataPlayer.i.TopBound || position.y < DataPlayer.i.BottomBound)
      return true;

    return false;
  }

  /// <summary>
  /// Revives a dead player, hides the menus and re-enters the current world and stage with a full
  /// reset.
  /// </summary>
  public void PlayAgain()
  {
    Log("Playing stage again");
    if (DataPlayer.i.Data.IsDead)
      Respawn(true);

		EasyAnalytics.Instance.sendView("/playLevelAgain");
    StartCoroutine(UIMenu_Top.Disable(true));
    StartCoroutine(UIMenu_Bottom.Disable(true));
    StartCoroutine(EnterStage(CurrentWorld, CurrentStage, true));
  }

  public void PlayNext()
  {
    Log("Playing next stage");
    // The CurrentStage setter already rolls stage 11 into the next world: world 1, stage 10
    // becomes world 2, stage 1.
    ++CurrentStage;
    if (CurrentStage > 10)
    {
      CurrentWorld++;
      CurrentStage -= 10;
    }

		EasyAnalytics.Instance.sendView("/playNextLevel");
    PlayAgain();
  }

  /// <summary>
  /// Keeps the current level; Update passes false to change level mid-run without resetting
  /// counters.
  /// </summary>
  public void EnterStage(bool ResetAll) { StartCoroutine(EnterStage(CurrentWorld, CurrentStage, ResetAll)); }
  public IEnumerator EnterStage(int World, int Stage, bool ResetAll)
  {
    PanelData<DataCamera>.i.GoTo(DataCamera.Positions.GamePlay, 2.0f);
    // Waits for the camera move to finish.
    yield return new WaitForSeconds(2.0f);
    // A run that finished during the wait (a death, a flee, the last boss) stays finished.
    if (!ResetAll && !IsPlaying)
      yield break;

    if (ResetAll)
      StartCoroutine(UIStage.Enable(true));

    EasyAnalytics.Instance.setCustomDimension(EasyAnalytics.CustomDimensions.GameType, CurrentGameType.ToString());
    // Campaign picks music for the world and stage, and Survival picks a random track unless a
    // boss is active; BossBattle keeps the current music.
    if (CurrentGameType == GameType.Campaign)
    {
      PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetMusicForStage(World, Stage), false, false);
      UIStage.UI.SwitchToStageBar();
    }
    else if (CurrentGameType == GameType.Survival && !IsInBoss)
    {
      PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetRandomStageMusic(false), false, true);
      UIStage.UI.SwitchToStageBar();
    }

    // Runs while CurrentWorld and CurrentStage still hold their previous values.
    UpdateData();
    CurrentWorld = World;
    // Assigned through the setter, so a Stage above 10 rolls into the next world.
    CurrentStage = Stage;
    if (ResetAll)
      Log(string.Format("Entering new stage, world: {0} index: {1} level: {2}", CurrentWorld, CurrentStage, CurrentLevel));
    else
      Log(string.Format("Upgrading to next level: {0}", CurrentLevel));
		EasyAnalytics.Instance.sendView("/level_" + CurrentLevel);
    EasyAnalytics.Instance.StartTimer(EasyAnalytics.CustomMetrics.LevelTime);
    ApplyDifficulty();
    SwitchToNormalBackground(1f);
    UIStage.UI.SetLevelLabel(CurrentLevel);
    // Only a full reset clears run counters; a mid-run level change keeps coins, kills, warmup and
    // speed.
    if (ResetAll)
    {
      DataPlayer.i.PrepareData();
      gameSpeed = baseGameSpeed;
      BeatenBosses = 0;
      CurrentEnemyWarmup = 0f;
      AvaliableCoin = 0;
      MaxCoin = 0;
      IsInBoss = false;
      SpawnedEnemyCount = 0;
      KilledEnemyCount = 0;
    }
    // Placeholder that keeps Update from ending the stage until CalculateAndStartTime sets the
    // real length half a second later.
    StageLength = 10000;
    StartCoroutine(CalculateAndStartTime());
    // Boss battles have no regular spawns.
    if (CurrentGameType != GameType.BossBattle)
      DataCache.i.StartSpawning();
    DataPlayer.i.StartShooting();
    // Set last so that Update's countdown starts only after setup is done.
    IsPlaying = true;
  }
  
  public void ApplyDifficulty()
  {
    // The option's integer is cast straight to the enum. In Survival both limits then rise by 3:
    // Hard survival gives 12 enemies and 8 elites. baseGameSpeed reaches gameSpeed only through a
    // full EnterStage or UnPause.
    Difficulty = (DifficultyMode)PanelData<DataOptions>.i.Difficulty;
    switch (Difficulty)
    {
      case DifficultyMode.Easy:
        baseGameSpeed = 1f;
        MaxEnemyCount = 5f;
        MaxElite = 2;
        break;
      case DifficultyMode.Normal:
        baseGameSpeed = 1.15f;
        MaxEnemyCount = 9f;
        MaxElite = 3;
        break;
      case DifficultyMode.Hard:
        baseGameSpeed = 1.3f;
        MaxEnemyCount = 9f;
        MaxElite = 5;
        break;
      case DifficultyMode.Insane:
        baseGameSpeed = 1.4f;
        MaxEnemyCount = 12f;
        MaxElite = 12;
        break;
      default: break;
    }
    
    if (CurrentGameType == GameType.Survival)
    {
      MaxEnemyCount += 3f;
      MaxElite += 3;
    }
  }

  IEnumerator CalculateAndStartTime()
  {
    yield return new WaitForSeconds(0.5f);
    StartStageTime();
  }

  /// <summary>
  /// Campaign length is 65 to 100 seconds of scaled time plus the level, capped at 40: level 13
  /// gives 78 to 113. Survival uses SurvivalChangeTime, BossBattle uses 1 so the first boss comes
  /// almost at once, and other types keep the random length.
  /// </summary>
  void StartStageTime()
  {
    StageIsClear = false;
    
    StageLength = Random.Range(BASE_STAGE_MINLENGTH, BASE_STAGE_MAXLENGTH);
    switch (CurrentGameType)
    {
      case GameType.Campaign: StageLength += Mathf.Clamp(CurrentLevel, 0, 40); break;
      case GameType.Survival: StageLength = SurvivalChangeTime; break;
      case GameType.BossBattle: StageLength = 1f; break;
    }
    
    StageMaxLength = StageLength;
  }

  /// <summary>
  /// Resets only the bar to a full stage bar; StageLength is untouched.
  /// </summary>
  void ResetStageTime()
  {
    UIStage.UI.SwitchToStageBar();
    UIStage.UI.SetStage(1f);
  }

  public void FinishStage(bool HasFled)
  {
    // Unpausing first restores speed and hides the pause panel before teardown.
    if (GameIsPaused)
      UnPause();
    
    IsInBoss = false;
    IsPlaying = false;
    IsFleeing = HasFled;
    DataCache.i.StopSpawning();

    StartCoroutine(WaitAndClean());
  }

  /// <summary>
  /// A dead player gets 2 seconds first. The loop then waits up to 20 unscaled seconds while
  /// enemies or enemy bullets remain, and ends early on flee or death. After that come menu music,
  /// a 1-second pause, clearing pooled objects and the rewards screen.
  /// </summary>
  IEnumerator WaitAndClean()
  {
    if (DataPlayer.i.Data.IsDead)
      yield return new WaitForSeconds(2.0f);

    float waitTime = 20f;
    while (!IsFleeing && (waitTime > 0.0f) && ((CurrentEnemyCount > 0 || EnemyBullets.Count > 0) && !DataPlayer.i.Data.IsDead))
    {
      waitTime -= Time.deltaTime;
      yield return new WaitForEndOfFrame(); // The number of objects might got changed.
    }

    DataPlayer.DisablePlayer();
    
    // Cross-fade core theme.
    PanelData<DataMusic>.i.CrossfadeTrackC(DataMusic.MusicTrackFiles.Menu, false, false);
    yield return new WaitForSeconds(1.0f);
    
    ResetStageTime();
    IsPlaying = false;
    DataCache.i.ClearAll();
    StartCoroutine(DismissStageToRewards());
  }

  /// <summary>
  /// Revives a dead player, zeroes the bars, swaps the stage UI for the menus, and eases the
  /// background to menu values over one second. It also moves the player to the start position and
  /// the camera to the Survival position, then shows rewards, all in a single frame.
  /// </summary>
  IEnumerator DismissStageToRewards()
  {
    if (DataPlayer.i.Data.IsDead)
      Respawn(false);

    DataPlayer.DisablePlayer();
    UIStage.UI.SetEnergy(0f);
    UIStage.UI.SetHull(0f);
    UIStage.UI.SetStage(0f);
    StartCoroutine(UIStage.Disable(true));
    StartCoroutine(UIMenu_Top.Enable(true));
    StartCoroutine(UIMenu_Bottom.Enable(true));

    DataCamera.i.LerpStarsSpeedScale(BASE_STAR_MENU_LENGTH, 1.0f);
    DataCamera.i.LerpScrollSpeed(BASE_BACKGROUND_MENU_SPEED, 1.0f);
    DataCamera.i.LerpStarsSpeed(BASE_STAR_SPEED, 1.0f);
    DataPlayer.i.gameObject.MoveTo(PlayerStartPosition.transform.position, 2.0f, 1.0f, EaseType.easeInOutQuad);
    DataCamera.i.GoTo(DataCamera.Positions.Survival, 2.0f);
    StartCoroutine(UIRewards.Enable(true));
    yield break;
  }

  /// <summary>
  /// Each axis is offset by 10 to maxDistance with a random sign, so the point is at least 10 units
  /// from the center on both axes. For example, (0,0) with 30 might give (-18,22). Out-of-bounds
  /// results are retried by recursion.
  /// </summary>
  public Vector3 GetRandomPointAroundPoint(Vector3 point, float maxDistance)
  {
    float r = 10f; // Distance to center.
    float a = Random.Range(r, maxDistance);
    float b = Random.Range(r, maxDistance);

    if (Random.Range(0f, 1f) < 0.5f)
      a *= -1f;

    if (Random.Range(0f, 1f) < 0.5f)
      b *= -1f;

    Vector3 newPoint = new Vector3(point.x + a, point.y + b, DataPlayer.i.GameDepthPlane);

    if (OutOfBounds(newPoint))
      return GetRandomPointAroundPoint(point, maxDistance);

    return newPoint;
  }

  /// <summary>
  /// x spans the full bounds width. y falls between the top edge and heightLimit times the height
  /// below it: height 100 with 0.25 gives the top 25 units.
  /// </summary>
  public Vector3 GetRandomStagePoint(float heightLimit)
  {
    return new Vector3(Random.Range(DataPlayer.i.GameBounds.x, DataPlayer.i.GameBounds.x + DataPlayer.i.GameBounds.width),
                       Random.Range(DataPlayer.i.GameBounds.yMax, DataPlayer.i.GameBounds.yMax - (DataPlayer.i.GameBounds.height * heightLimit)),
                       DataPlayer.i.GameDepthPlane);
  }

  public void Respawn(bool isReplay)
  {
    Log("Player is respawning");
    DataPlayer.i.SetModelVisibility(true);
  }

  #region Backgrounds
  /// <summary>
  /// Normal play values: stars with no length scale, base speed and slow scroll.
  /// </summary>
  public void SwitchToNormalBackground() { SwitchToNormalBackground(1.5f); }
  public void SwitchToNormalBackground(float SwitchTime)
  {
    Log("Background is in normal mode");
    DataCamera.i.LerpStarsSpeedScale(BASE_STAR_PLAY_LENGTH, SwitchTime);
    DataCamera.i.LerpStarsSpeed(BASE_STAR_SPEED, SwitchTime);
    DataCamera.i.LerpScrollSpeed(BASE_BACKGROUND_PLAY_SPEED, SwitchTime);
  }

  public void SwitchToSpecialBackground() { SwitchToSpecialBackground(1.5f); }
  /// <summary>
  /// Overload look: faster stars and scroll, with the star length scale easing over 1.5 times
  /// SwitchTime.
  /// </summary>
  public void SwitchToSpecialBackground(float SwitchTime)
  {
    Log("Background is in special mode");
    DataCamera.i.LerpStarsSpeedScale(BASE_STAR_OVERLOAD_LENGTH, SwitchTime * 1.5f);
    DataCamera.i.LerpStarsSpeed(BASE_STAR_OVERLOAD_SPEED, SwitchTime);
    DataCamera.i.LerpScrollSpeed(BASE_BACKGROUND_OVERLOAD_SPEED, SwitchTime);
  }

  public void SwitchToCinematicBackground() { SwitchToCinematicBackground(1.5f); }
  /// <summary>
  /// Like the special look, but scrolling stops at once.
  /// </summary>
  public void SwitchToCinematicBackground(float SwitchTime)
  {
    Log("Background is in cinematic mode");
    DataCamera.i.LerpStarsSpeedScale(BASE_STAR_OVERLOAD_LENGTH, SwitchTime * 1.5f);
    DataCamera.i.LerpStarsSpeed(BASE_STAR_OVERLOAD_SPEED, SwitchTime);
    DataCamera.i.LerpScrollSpeed(0f, 0f);
  }
  #endregion
  #endregion

  #region Pausing Functions
  /// <summary>
  /// Always restores baseGameSpeed, whatever gameSpeed was before the pause.
  /// </summary>
  public void UnPause()
  {
    Log("Un-pausing game");
    DataPlayer.i.ClearTaps();
    UIStage.UI.SetUnpausedUI();
    gameSpeed = baseGameSpeed;
    StopCoroutine("SwitchPausePanel");
    StartCoroutine(SwitchPausePanel(gameSpeed));
  }
  
  public void Pause()
  {
    Log("Pausing game");
    DataPlayer.i.ClearTaps();
    gameSpeed = 0f;
    StopCoroutine("SwitchPausePanel");
    StartCoroutine(SwitchPausePanel(gameSpeed));
  }
  
  /// <summary>
  /// A speed of 0 freezes iTween tweens, stars and scroll and shows the pause panel. Any other
  /// speed hides it and resumes scroll at play speed times NewSpeed: 1.15 gives 0.02875.
  /// </summary>
  IEnumerator SwitchPausePanel(float NewSpeed)
  {
    if (NewSpeed == 0f)
    {
      iTween.Pause();
      DataCamera.i.PauseStars();
      DataCamera.i.LerpScrollSpeed(0f, 0f);
      StartCoroutine(UIPause.Enable(true));
    }
    else
    {
      StartCoroutine(UIPause.Disable(true));
      DataCamera.i.LerpScrollSpeed(BASE_BACKGROUND_PLAY_SPEED * NewSpeed, 0.15f);
      DataCamera.i.UnpauseStars();
      iTween.Resume();
    }
    yield return -1;
  }

  public void TogglePause()
  {
    Log("Toggling pause");
    // With options open over the pause panel, this returns to the pause panel and the game stays
    // paused.
    if (GameIsPaused && UIOptions.IsShowing)
    {
      StartCoroutine(UIOptions.Disable(true));
      StartCoroutine(UIPause.Enable(true));
    }
    else if (GameIsPaused)
      UnPause();
    else
      Pause();
  }
  #endregion

  #region Level Data
  public StageData GetCurrentStageData()
  {
    // Converts the one-based world and stage to zero-based indexes.
    return StageData.Load(CurrentWorld - 1, CurrentStage - 1);
  }
  #endregion
  #endregion
}
