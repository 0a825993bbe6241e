/*
 * Builds the stage results panel. UpdateUI removes old reward rows, gets the reward list from
 * DataRewards, sets the clear or failed text and star colors for campaign stages, and zeroes the
 * total. PostUpdateUI then places the grid and starts ShowRewardRows, which adds one row per
 * reward at timed intervals and keeps a running money total. PlayAgain and PlayNext close the
 * panel and hand control to DataStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the display of stage rewards.
/// </summary>
public class UIRewards : PanelUI<UIRewards>
{
    private const string KEY_REWARD_CLEAR   = "REWARD_CLEAR";
    private const string KEY_REWARD_FAILED  = "REWARD_FAILED";
    private const string KEY_REWARD_TOTAL   = "REWARD TOTAL";
    
    #region Properties

    public UILabel StageStatus;
    public UISprite[] Stars;

    /// <summary>
    /// Stars are colored rather than hidden: achieved ones take AchievedStarColor and the rest take
    /// NonAchievedStarColor.
    /// </summary>
    public Color AchievedStarColor = Color.yellow;
    public Color NonAchievedStarColor = Color.black;

    public Color ClearColor = Color.white;
    public Color FailedColor = Color.red;

    public UIGrid DataGrid;
    public GameObject DataRowPrefab;
    /// <summary>
    /// Grid x position used when more than four rewards need two columns; SingleColumnOffset is
    /// used otherwise.
    /// </summary>
    public float DualColumnOffset = -260;
    public float SingleColumnOffset;

    public UILabel Total;
    public UIButton ButtonNext;
    
    public float TimeBetweenRewards = 0.25f;

    #endregion
    
    #region GameEvents

    /// <summary>
    /// Updates the ui visuals.
    /// </summary>
    public override void UpdateUI()
    {
        // Clean up if any
        Log("Clearing old reward rows...");
        int childs = DataGrid.gameObject.transform.childCount;
        for (int i = childs - 1; i >= 0; i--)
        {
            // Removes every child row left from an earlier showing before new rows are added.
            Destroy(DataGrid.gameObject.transform.GetChild(i).gameObject);
        }

        // Get rewards
        Log("Loading new rewards");
        RewardStatusList = DataRewards.i.UpdateStageStatus();

        Log("Setting up panel status acording to stage status");
        if (DataStage.i.CurrentGameType == DataStage.GameType.Campaign)
        {
            if (DataRewards.i.StageIsClear)
            {
                StageStatus.text    = Localization.instance.Get(KEY_REWARD_CLEAR);
                StageStatus.color   = ClearColor;
            }
            else
            {
                StageStatus.text    = Localization.instance.Get(KEY_REWARD_FAILED);
                StageStatus.color   = FailedColor;
            }

            // Each of the three perfect flags adds one star, so TotalStars runs from 0 to 3.
            TotalStars = (DataRewards.i.StageData.PerfectHull ? 1 : 0) +
                         (DataRewards.i.StageData.PerfectCoins ? 1 : 0) +
                         (DataRewards.i.StageData.PerfectKill ? 1 : 0);

            for (int i = 0; i < Stars.Length; i++)
            {
                // Example: TotalStars 2 colors Stars[0] and Stars[1] as achieved and Stars[2] as
                // not achieved.
                Stars[i].color = (TotalStars > i) ? AchievedStarColor : NonAchievedStarColor;
            }
        }
        
        TotalMoney = 0;
        Total.text = "0";

        // The next button is shown only while DataStage.i.CurrentWorld is below 10.
        NGUITools.SetActive(ButtonNext.gameObject, DataStage.i.CurrentWorld < 10);
    }

    public override void PostUpdateUI()
    {
        // Reads RewardStatusList, so UpdateUI must have run first to fill it.
        GridPosition = DataGrid.transform.localPosition;
        if (RewardStatusList.Count > 4)
        {
            GridPosition.x = DualColumnOffset;
        }
        else
        {
            GridPosition.x = SingleColumnOffset;
        }
        DataGrid.transform.localPosition = GridPosition;

        StartCoroutine(ShowRewardRows());
    }

    public IEnumerator ShowRewardRows()
    {
        Log("Showing animated rewards");
        for (int i = 0; i < RewardStatusList.Count; i++)
        {
            Log("Showing: " + RewardStatusList[i].Label);
            GameObject row = NGUITools.AddChild(DataGrid.gameObject, DataRowPrefab);
            DataGrid.Reposition();
            row.GetComponent<UIItem_Rewards>().SetStatus(RewardStatusList[i]);
            // Each row adds Value times Multiplier, with the multiplier converted to decimal to
            // keep the total in decimal. Example: 100 with multiplier 1.5 adds 150.
            TotalMoney += RewardStatusList[i].Value * (decimal)RewardStatusList[i].Multiplier;
            // N0 formats the total with group separators and no decimal places.
            Total.text = Localization.instance.Get(KEY_REWARD_TOTAL) + TotalMoney.ToString("N0");
            yield return new WaitForSeconds(TimeBetweenRewards);
        }
    }

    public void PlayAgain()
    {
        Log("Playing the stage again");
        // The panel close runs as a coroutine, and DataStage is told to restart without waiting
        // for it.
        StartCoroutine(UIRewards.Disable(true));
        DataStage.i.PlayAgain();
    }

    public void PlayNext()
    {
        Log("Playing next stage");
        StartCoroutine(UIRewards.Disable(true));
        DataStage.i.PlayNext();
    }
    
    
    #endregion
    #region Pre-Initialization-Only iVars

    // Only Coroutine Related Enumeration
    List<DataRewards.RewardStatus> RewardStatusList;     // A list of rewards and their earnings
    decimal TotalMoney;         // Total rewarded money
    int TotalStars;             // Total allcomplished stars
    Vector3 GridPosition;       // Grid current target position

    #endregion
    
}
