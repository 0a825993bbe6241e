/*
 * Works out the money a player earns at the end of a run and records campaign progress.
 * UpdateStageStatus reads the finished run from the stage, player and hangar singletons and gets a
 * base amount from GetBaseMoneyForStage and GetBossMoneyForStage. It then splits the reward into
 * RewardStatus rows whose set depends on the game type: Campaign, Survival or BossBattle. For
 * campaign runs it also sets the stage's clear and perfect flags and enables the next stages and
 * some extra stages before flushing them. The payout is the sum of each row's Value times its
 * Multiplier, credited to the hangar bank, and the rows are returned for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataRewards : PanelData<DataRewards>
{
    /// <summary>
    /// Localization keys for the row labels; the COINS, KILLS, HULL, BOSSES, CLEARX and KILLSX
    /// texts are used as format strings and receive a ratio or a count as argument 0.
    /// </summary>
    private const string KEY_REWARD_ITEM_CLEAR = "REWARD_ITEM_CLEAR";
    private const string KEY_REWARD_ITEM_COINS = "REWARD_ITEM_COINS";
    private const string KEY_REWARD_ITEM_KILLS = "REWARD_ITEM_KILLS";
    private const string KEY_REWARD_ITEM_HULL = "REWARD_ITEM_HULL";
    private const string KEY_REWARD_ITEM_BOSSES = "REWARD_ITEM_BOSSES";
    private const string KEY_REWARD_ITEM_BEGINNER = "REWARD_ITEM_BEGINNER";
    private const string KEY_REWARD_ITEM_DIFFICULTY = "REWARD_ITEM_DIFFICULTY";
    /// <summary>
    /// The X variants are used only by Survival rows, where the label shows levels gained and raw
    /// kill count instead of a ratio.
    /// </summary>
    private const string KEY_REWARD_ITEM_CLEARX = "REWARD_ITEM_CLEARX";
    private const string KEY_REWARD_ITEM_KILLSX = "REWARD_ITEM_KILLSX";

    /// <summary>
    /// Set only for Campaign runs; the campaign branch reads and writes it, so it must hold the
    /// current stage there.
    /// </summary>
    public StageData StageData;

    /// <summary>
    /// Scale applied to the stage base money: BaseCompleteReward when the stage is cleared,
    /// BaseReward otherwise.
    /// </summary>
    public float BaseCompleteReward = 1f;
    public float BaseReward = 0.4f;

    /// <summary>
    /// Each RewardFor value is a fraction of BaseMoney, except RewardForDifficulty, which is a
    /// fraction of the subtotal of the other parts.
    /// </summary>
    public float RewardForFirstClear = 1f;
    public float RewardForClear = 0.5f;
    public float RewardForBeginner = 0.35f;
    public float RewardForBoss = 0.5f;
    public float RewardForCoins = 0.55f;
    public float RewardForKills = 0.1f;
    public float RewardForHull = 0.3f;
    public float RewardForDifficulty = 0.25f;

    /// <summary>
    /// Row multiplier for a coin, kill or hull row whose star was earned, applied only in the final
    /// sum.
    /// </summary>
    public int PerfectMultiplier = 2;

    /// <summary>
    /// Indexed by the cast stage difficulty, so it needs an entry for every difficulty value; four
    /// entries cover indexes 0 to 3.
    /// </summary>
    public float[] DifficultyMultiplier = new float[] { 1f, 1f, 1.1f, 1.2f };

    /// <summary>
    /// How many stages after the current one are enabled when a campaign run ends.
    /// </summary>
    public int StageNumberToUnlock = 3;

    private int Level;
    /// <summary>
    /// Hangar-derived stage level plus one; Survival pays for Level minus InitialLevel, and at 10
    /// or below the player counts as a beginner.
    /// </summary>
    private int InitialLevel;
    /// <summary>
    /// Zero-based world and stage indexes, advanced in place while the following stages are
    /// unlocked.
    /// </summary>
    private int CurrentWorld;
    private int CurrentStage;

    private decimal TotalMoney;
    private decimal BaseMoney;

    public bool StageIsClear;
    private bool PlayerIsBeginner;

    private float CompletionRatio;
    public float CoinRatio;
    public float KillRatio;
    public float HullRatio;
    public bool CoinStar;
    public bool KillStar;
    public bool HullStar;

    private decimal ClearMoney;
    private decimal CoinMoney;
    private decimal HullMoney;
    private decimal KillMoney;
    private decimal BossMoney;
    private decimal BeginnerMoney;
    private decimal DifficultyMoney;

    private List<RewardStatus> RewardRows = new List<RewardStatus>();

    /// <summary>
    /// One displayed reward line; Value is the amount before its Multiplier, and the payout of the
    /// line is Value times Multiplier.
    /// </summary>
    public struct RewardStatus
    {
        public bool HasStar;
        public string Label;
        public decimal Value;
        public float Multiplier;
    }

    /// <summary>
    /// Reuses and returns the same RewardRows list, so a caller holding the result sees it emptied
    /// and refilled on the next call.
    /// </summary>
    public List<RewardStatus> UpdateStageStatus()
    {
        EasyAnalytics.Instance.StopTimer(EasyAnalytics.CustomMetrics.LevelTime);
        EasyAnalytics.Instance.sendView("/menu");

        Log("Cleaning previous rewards");
        this.RewardRows.Clear();

        Log("Calculating stage status");
        // Level is the level reached in the run; InitialLevel is the hangar stage level plus one.
        this.Level = PanelData<DataStage>.i.CurrentLevel;
        this.InitialLevel = PanelData<DataHangar>.i.GetStageLevelFromHangarStats(false) + 1;
        // Converted to zero-based indexes for the unlock loop and StageData.Load.
        this.CurrentWorld = PanelData<DataStage>.i.CurrentWorld - 1;
        this.CurrentStage = PanelData<DataStage>.i.CurrentStage - 1;
        // Fraction of the stage covered: with max length 1000 and 250 left, (1000 - 250) / 1000
        // gives 0.75; a length of 0 or less gives 1.
        this.CompletionRatio = Mathf.Clamp01((PanelData<DataStage>.i.StageMaxLength - PanelData<DataStage>.i.StageLength) / PanelData<DataStage>.i.StageMaxLength);

        if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
            this.StageData = PanelData<DataStage>.i.GetCurrentStageData();

        // Cleared means alive with no stage length left; fleeing alive with length remaining is
        // not a clear.
        this.StageIsClear = !DataPlayer.i.Data.IsDead && PanelData<DataStage>.i.StageLength <= 0f;
        this.PlayerIsBeginner = InitialLevel <= 10;
        // GetBaseMoneyForStage already scales by BaseReward, so with an ammo price of 1000 the
        // stage base is 400, giving 400 when cleared and 400 × 0.4 = 160 otherwise.
        this.BaseMoney = this.GetBaseMoneyForStage(this.Level) * (decimal)(this.StageIsClear ? this.BaseCompleteReward : this.BaseReward);
        Log("Calculating base money: " + this.BaseMoney.ToString("N0"));

        switch (PanelData<DataStage>.i.CurrentGameType)
        {
            case DataStage.GameType.Campaign:
                Log("Starting Campaign reward calculations...");

                if (this.StageIsClear)
                    EasyAnalytics.Instance.sendEventWith("gameplay", "stage clear", string.Empty, 0L);
                else if (DataPlayer.i.Data.IsDead)
                    EasyAnalytics.Instance.sendEventWith("gameplay", "player died", string.Empty, 0L);
                else
                    EasyAnalytics.Instance.sendEventWith("gameplay", "player fleed", string.Empty, 0L);

                // StageData.Clear is read here before it is set further down, which is what tells
                // a first clear from a repeat one.
                if (this.StageIsClear)
                {
                    if (this.StageData.Clear)
                    {
                        this.ClearMoney = this.BaseMoney * (decimal)this.RewardForClear;
                        Log("Stage has been cleared");
                    }
                    else
                    {
                        this.ClearMoney = this.BaseMoney * (decimal)this.RewardForFirstClear;
                        Log("Stage has been cleared for the first time");
                    }
                }
                else
                {
                    // A failed run gets the repeat-clear share scaled by progress: base 160, 0.5
                    // and completion 0.75 give 60.
                    this.ClearMoney = this.BaseMoney * (decimal)this.RewardForClear * (decimal)this.CompletionRatio;
                    Log("Player has failed clearing the stage");
                }

                Log("Clear money: " + this.ClearMoney.ToString("N0"));

                // Max(1, MaxCoin) keeps the divisor at least 1 when the stage has no coins; e.g.
                // 45 of 60 coins gives 0.75, and collecting more than the maximum still clamps to
                // 1.
                this.CoinRatio = Mathf.Clamp01((float)DataPlayer.i.Data.Money / (float)Mathf.Max(1, PanelData<DataStage>.i.MaxCoin));
                this.CoinMoney = this.BaseMoney * (decimal)this.RewardForCoins * (decimal)this.CoinRatio;
                // A star needs a clear and an exact ratio of 1, which the clamp makes reachable
                // when every coin was taken.
                this.CoinStar = this.StageIsClear && this.CoinRatio == 1f;
                Log(string.Format("Coin ratio: {0} money: {1}", this.CoinRatio.ToString("P0"), this.CoinMoney.ToString("N0")));

                this.KillRatio = Mathf.Clamp01((float)PanelData<DataStage>.i.KilledEnemyCount / (float)Mathf.Max(1, PanelData<DataStage>.i.SpawnedEnemyCount));
                this.KillMoney = this.BaseMoney * (decimal)this.RewardForKills * (decimal)this.KillRatio;
                this.KillStar = this.StageIsClear && this.KillRatio == 1f;
                Log(string.Format("Kill ratio: {0} money: {1}", this.KillRatio.ToString("P0"), this.KillMoney.ToString("N0")));


                // Hull ratio is taken as given, without clamping, and drives both hull money and
                // the hull star.
                this.HullRatio = DataPlayer.i.Data.FilledHull;
                this.HullMoney = this.BaseMoney * (decimal)this.RewardForHull * (decimal)this.HullRatio;
                this.HullStar = this.StageIsClear && this.HullRatio == 1f;
                Log(string.Format("Hull ratio: {0} money: {1}", this.HullRatio.ToString("P0"), this.HullMoney.ToString("N0")));

                // Boss money is per beaten boss and is not reduced by the completion penalty
                // below.
                this.BossMoney = this.GetBossMoneyForStage(this.Level) * (decimal)PanelData<DataStage>.i.BeatenBosses;
                Log(string.Format("Boss count: {0} money: {1}", PanelData<DataStage>.i.BeatenBosses, this.BossMoney.ToString("N0")));

                this.BeginnerMoney = this.BaseMoney * (decimal)(this.PlayerIsBeginner ? this.RewardForBeginner : 0f);
                Log(string.Format("Beginner money: {0}", this.BeginnerMoney.ToString("N0")));

                // ClearMoney is left out because the failed-run case already includes
                // CompletionRatio.
                if (!this.StageIsClear)
                {
                    Log("Stage has not been cleared, applying penalty to ratio rewards");
                    this.CoinMoney *= (decimal)this.CompletionRatio;
                    this.KillMoney *= (decimal)this.CompletionRatio;
                    this.HullMoney *= (decimal)this.CompletionRatio;
                    this.BeginnerMoney *= (decimal)this.CompletionRatio;
                }

                // Subtotal of the unmultiplied parts; star multipliers are not included, so the
                // difficulty bonus is a quarter of the base amounts only.
                this.TotalMoney = this.ClearMoney + this.CoinMoney + this.KillMoney + this.HullMoney + this.BossMoney + this.BeginnerMoney;
                Log("Subtotal: " + this.TotalMoney.ToString("N0"));
                this.DifficultyMoney = this.TotalMoney * (decimal)this.RewardForDifficulty;
                Log("Difficulty base money: " + this.DifficultyMoney.ToString("N0"));


                Log("Adding reward rows...");
                RewardRows.Add(new RewardStatus()
                {
                    Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_CLEAR),
                    Value = this.ClearMoney,
                    Multiplier = 1f
                });
                // The label ratio is multiplied by CompletionRatio, which is 1 on a clear, so a
                // failed run shows the penalised percentage.
                RewardRows.Add(new RewardStatus()
                {
                    HasStar = this.CoinStar,
                    Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_COINS), this.CoinRatio * this.CompletionRatio),
                    Value = this.CoinMoney,
                    Multiplier = this.CoinStar ? this.PerfectMultiplier : 1f
                });
                RewardRows.Add(new RewardStatus()
                {
                    HasStar = this.KillStar,
                    Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_KILLS), this.KillRatio * this.CompletionRatio),
                    Value = this.KillMoney,
                    Multiplier = this.KillStar ? this.PerfectMultiplier : 1f
                });
                RewardRows.Add(new RewardStatus()
                {
                    HasStar = this.HullStar,
                    Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_HULL), this.HullRatio * this.CompletionRatio),
                    Value = this.HullMoney,
                    Multiplier = this.HullStar ? this.PerfectMultiplier : 1f
                });
                RewardRows.Add(new RewardStatus()
                {
                    Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses),
                    Value = this.BossMoney,
                    Multiplier = 1f
                });
                // The beginner row is added only for beginners, so non-beginner runs have one row
                // fewer.
                if (this.PlayerIsBeginner)
                {
                    RewardRows.Add(new RewardStatus()
                    {
                        Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_BEGINNER),
                        Value = this.BeginnerMoney,
                        Multiplier = 1f
                    });
                }
                // The difficulty row's Multiplier comes from DifficultyMultiplier, so on the
                // higher difficulties this row pays more than its Value.
                RewardRows.Add(new RewardStatus()
                {
                    Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_DIFFICULTY),
                    Value = this.DifficultyMoney,
                    Multiplier = this.DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty]
                });
                Log("Rewards added");




                Log("Updating stage status...");

                // Clear, like the perfect flags, is only ever set here, never cleared, so failing a
                // stage that was cleared before keeps it cleared.
                if (this.StageIsClear)
                    this.StageData.Clear = true;
                if (this.CoinStar)
                    this.StageData.PerfectCoins = true;
                if (this.KillStar)
                    this.StageData.PerfectKill = true;
                if (this.HullStar)
                    this.StageData.PerfectHull = true;

                // Saved before the unlock loop, which loads and saves other stages.
                this.StageData.Save();
                Log(string.Format("Stage status-> Clear [{0}] CoinStar [{1}] KillStar [{2}] HullStar [{3}]", StageIsClear, CoinStar, KillStar, HullStar));


                Log("Unlocking next stages...");
                // Runs after any campaign run, cleared or not; ten stages per world, so world 1
                // stage 8 enables 1-9, 2-0 and 2-1.
                for (int i = 0; i < this.StageNumberToUnlock; i++)
                {
                    this.CurrentStage++;
                    if (CurrentStage > 9)
                    {
                        this.CurrentStage -= 10;
                        this.CurrentWorld++;
                    }

                    // Stops once past world index 3; the remaining iterations are skipped.
                    if (this.CurrentWorld > 3)
                        break;

                    Log(string.Format("Unlocking stage [{0}-{1}]", CurrentWorld, CurrentStage));

                    StageData stage = StageData.Load(this.CurrentWorld, this.CurrentStage);
                    stage.Enabled = true;
                    stage.Save();

                }

                Log("Unlocking extra stages...");
                int[] extraNumbersToUnlock = null;

                // Extra stages in world index 4 are tied to the exact level reached; level 35 and
                // unlisted levels leave the array null.
                switch (this.Level)
                {
                    case 10:
                        extraNumbersToUnlock = new int[] { 0 };
                        break;
                    case 20:
                        extraNumbersToUnlock = new int[] { 1 };
                        break;
                    case 24:
                        extraNumbersToUnlock = new int[] { 6 };
                        break;

                    case 30:
                        extraNumbersToUnlock = new int[] { 2 };
                        break;
                    case 35:
                        break;
                    case 39:
                        extraNumbersToUnlock = new int[] { 3 };
                        break;

                    case 40:
                        extraNumbersToUnlock = new int[] { 4, 5 };
                        break;
                }

                if (extraNumbersToUnlock != null)
                {
                    for (int i = 0; i < extraNumbersToUnlock.Length; i++)
                    {
                        Log("Unlocking extra stage [4-{0}]", extraNumbersToUnlock[i]);
                        StageData stage = StageData.Load(4, extraNumbersToUnlock[i]);
                        stage.Enabled = true;
                        stage.Save();
                    }
                }
                else
                    Log("No extra stages unlocked");

                // Called after every Save in the campaign branch.
                StageData.Flush();
                Log("StageData saved");

                break;
            case DataStage.GameType.Survival:
                Log("Starting Survival reward calculations...");
                // Survival always reports a stage clear, whatever the run ended in.
                EasyAnalytics.Instance.sendEventWith("gameplay", "stage clear", string.Empty, 0L);
                EasyAnalytics.Instance.setCustomMetric(EasyAnalytics.CustomMetrics.SurvivalLevelsBeaten, Level - InitialLevel);
                EasyAnalytics.Instance.setCustomMetric(EasyAnalytics.CustomMetrics.SurvivalBossesBeaten, PanelData<DataStage>.i.BeatenBosses);

                // Pays the repeat-clear share once per level gained: base 100 and 4 levels give
                // 100 × 0.5 × 4 = 200.
                this.ClearMoney = this.BaseMoney * (decimal)this.RewardForClear * (Level - InitialLevel);
                // Not clamped: 250 kills give a ratio of 2.5.
                this.KillRatio = PanelData<DataStage>.i.KilledEnemyCount / 100f;
                this.KillMoney = this.BaseMoney * (decimal)this.RewardForKills * (decimal)this.KillRatio;
                this.BossMoney = this.GetBossMoneyForStage(this.Level) * (decimal)PanelData<DataStage>.i.BeatenBosses;
                this.TotalMoney = this.ClearMoney + this.KillMoney + this.BossMoney;
                // Survival builds no star rows, so its subtotal is clear, kill and boss money
                // only.
                this.DifficultyMoney = this.TotalMoney * (decimal)this.RewardForDifficulty;

                Log(string.Format("Survival money-> Clear [{0}] Kill [{1}] Boss [{2}] Difficulty [{3}]", ClearMoney, KillMoney, BossMoney, DifficultyMoney));

                Log("Adding reward rows...");
                RewardRows.Add(new RewardStatus() { Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_CLEARX), Level - InitialLevel), Value = ClearMoney, Multiplier = 1f });
                RewardRows.Add(new RewardStatus() { Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_KILLSX), PanelData<DataStage>.i.KilledEnemyCount), Value = KillMoney, Multiplier = 1f });
                RewardRows.Add(new RewardStatus() { Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses), Value = BossMoney, Multiplier = 1f });
                RewardRows.Add(new RewardStatus() { Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_DIFFICULTY), Value = DifficultyMoney, Multiplier = DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty] });
                Log("Rewards added");
                break;
            case DataStage.GameType.BossBattle:
                Log("Starting BossBattle reward calculations...");
                if (DataPlayer.i.Data.IsDead)
                    EasyAnalytics.Instance.sendEventWith("gameplay", "player died", string.Empty, 0L);
                else
                    EasyAnalytics.Instance.sendEventWith("gameplay", "stage clear", string.Empty, 0L);
                EasyAnalytics.Instance.setCustomMetric(EasyAnalytics.CustomMetrics.BossbattleBossesBeaten, PanelData<DataStage>.i.BeatenBosses);

                // Clear money is paid only if at least one boss was beaten.
                this.ClearMoney = PanelData<DataStage>.i.BeatenBosses > 0 ? this.BaseMoney * (decimal)this.RewardForClear : 0;
                this.BossMoney = this.GetBossMoneyForStage(this.Level) * PanelData<DataStage>.i.BeatenBosses;
                this.TotalMoney = this.ClearMoney + this.BossMoney;
                this.DifficultyMoney = this.TotalMoney * (decimal)this.RewardForDifficulty;

                Log(string.Format("BossBattle money-> Clear [{0}] Boss [{1}] Difficulty [{2}]", ClearMoney, BossMoney, DifficultyMoney));

                Log("Adding reward rows...");
                RewardRows.Add(new RewardStatus() { Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_CLEAR), Value = ClearMoney, Multiplier = 1f });
                // From two bosses up the row multiplier is 0.5 + 0.5n, e.g. 3 bosses give 2.0, on
                // top of BossMoney already scaling with the count; 0 or 1 boss gives 1.
                RewardRows.Add(new RewardStatus() { Label = string.Format(Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses), Value = BossMoney, Multiplier = PanelData<DataStage>.i.BeatenBosses > 1 ? 0.5f + 0.5f * PanelData<DataStage>.i.BeatenBosses : 1 });
                RewardRows.Add(new RewardStatus() { Label = Localization.instance.Get(DataRewards.KEY_REWARD_ITEM_DIFFICULTY), Value = this.DifficultyMoney, Multiplier = DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty] });
                Log("Rewards added");
                break;
        }

        Log("Calculating final reward...");
        // Resets the subtotal used for the difficulty bonus so that the final sum is built from
        // the rows alone.
        this.TotalMoney = 0;

        for (int i = 0; i < RewardRows.Count; i++)
        {
            // Every row counts as Value times Multiplier.
            TotalMoney += RewardRows[i].Value * (decimal)RewardRows[i].Multiplier;
            Log(string.Format("Adding: {0} x {1}", RewardRows[i].Value.ToString("N0"), RewardRows[i].Multiplier.ToString("N2")));
        }

        // The bank is credited on every call, so calling this twice for one run pays twice.
        PanelData<DataHangar>.i.AddMoneyToBank(this.TotalMoney);
        Log("Added to bank: " + this.TotalMoney);
        return RewardRows;
    }

    public decimal GetBaseMoneyForStage(int level)
    {
        // Campaign prices the level reached directly; other modes price a level midway through the
        // run.
        if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
            return Stats.GetPriceForAmmoLevel(level, false) * (decimal)this.BaseReward;
        else
        {
            int startLevel = PanelData<DataHangar>.i.GetStageLevelFromHangarStats(true);
            int endLevel = level;
            // Integer division rounds the midpoint down: start 10 and end 25 give 10 + 15 / 2 =
            // 17.
            int survivalMiddleLevel = startLevel + (endLevel - startLevel) / 2;
            return Stats.GetPriceForAmmoLevel(survivalMiddleLevel, false) * (decimal)this.BaseReward;
        }
    }

    public decimal GetBossMoneyForStage(int level)
    {
        // Per-boss money is half the base scaled by 1 + 0.2 × LevelHasBoss(); a result of 1 from
        // that call gives 1.2, so a base of 400 yields 240.
        return this.GetBaseMoneyForStage(level) * (decimal)this.RewardForBoss * (decimal)(1f + PanelData<DataStage>.i.LevelHasBoss() * 0.2f);
    }
}
