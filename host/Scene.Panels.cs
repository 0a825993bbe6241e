/*
 * Builds every NGUI panel as a root object that carries its panel component, then creates its
 * widgets as named children and stores them in the panel's fields. Label, Button, Checkbox,
 * Slider, Sprite and Popup do the creating. Each button is given a target object and a message
 * name. Most checkboxes are given a transform that acts as their group root: the menu toggles
 * share their panel, the stage items share their grid or Stages group, and the hangar rows share
 * Stats. BuildPanels sets the order, running the sub-builders between the menus and the pause
 * panel.
 */
using UnityEngine;

/// <summary>
/// The NGUI panels. Each panel's own object stays active; its widgets are children, hidden until
/// the panel is shown.
/// </summary>
public static partial class Scene
{

    static void BuildPanels()
    {

        UITitle title = Panel<UITitle>("UITitle");
        Label(title.transform, "Title", "SPACE SHOOTER");
        // The button targets the panel's own object, as the pause, HUD and rewards buttons do; the
        // dialog, hangar and options buttons target other objects.
        Button(title.transform, "DismissButton", title.gameObject, "Dismiss");

        UIMenu_Top top = Panel<UIMenu_Top>("UIMenu_Top");
        // The three top toggles share the top panel as their group root, and the five bottom
        // toggles share the bottom panel.
        top.CampaignToggle = Checkbox(top.transform, "CampaignToggle", top.transform);
        top.ExtraStagesToggle = Checkbox(top.transform, "ExtraStagesToggle", top.transform);
        top.PvPToggle = Checkbox(top.transform, "PvPToggle", top.transform);

        UIMenu_Bottom bottom = Panel<UIMenu_Bottom>("UIMenu_Bottom");
        bottom.HangarToggle = Checkbox(bottom.transform, "HangarToggle", bottom.transform);
        bottom.SkillsToggle = Checkbox(bottom.transform, "SkillsToggle", bottom.transform);
        bottom.OptionsToggle = Checkbox(bottom.transform, "OptionsToggle", bottom.transform);
        bottom.CreditsToggle = Checkbox(bottom.transform, "CreditsToggle", bottom.transform);
        bottom.ExitToggle = Checkbox(bottom.transform, "ExitToggle", bottom.transform);

        // These builders create their own panels, so those panels come after the menus and before
        // the pause panel.
        BuildCampaign();
        BuildExtra();
        BuildPvP();
        BuildHangar();
        BuildOptions();
        BuildStageHud();

        UIPause pause = Panel<UIPause>("UIPause");
        Button(pause.transform, "ResumeButton", pause.gameObject, "Resume");
        Button(pause.transform, "OptionsButton", pause.gameObject, "ShowOptions");
        Button(pause.transform, "ExitButton", pause.gameObject, "Exit");

        BuildRewards();

        UIDialog dialog = Panel<UIDialog>("UIDialog");
        dialog.Title = Label(dialog.transform, "Title");
        dialog.Message = Label(dialog.transform, "Message");
        // Each option is a button with a label added to the same object, and the field keeps that
        // label; the button targets Dialog's object.
        dialog.FirstOption = Button(dialog.transform, "FirstOption", Dialog.gameObject, "FirstButtonSelected").gameObject.AddComponent<UILabel>();
        dialog.SecondOption = Button(dialog.transform, "SecondOption", Dialog.gameObject, "SecondButtonSelected").gameObject.AddComponent<UILabel>();

        UIProgress progress = Panel<UIProgress>("UIProgress");
        progress.Title = Label(progress.transform, "Title");
        progress.Status = Label(progress.transform, "Status");
        progress.Progress = Slider(progress.transform, "Progress");

        // ProgressPanelUI is a child of the progress panel and has its own title, status and
        // slider, apart from the panel's own.
        ProgressPanelUI progressPanel = Child<ProgressPanelUI>(progress.transform, "ProgressPanelUI");
        progressPanel.LabelTitle = Label(progressPanel.transform, "LabelTitle");
        progressPanel.LabelStatus = Label(progressPanel.transform, "LabelStatus");
        progressPanel.SliderStatus = Slider(progressPanel.transform, "SliderStatus");

    }

    /// <summary>A panel: its object stays active; its widgets load with the scene and hide once it is loaded.</summary>
    static T Panel<T>(string name) where T : Component
    {
        // Creates the root object with T added, through Root, and adds nothing else.
        return Root<T>(name);
    }

    static void BuildCampaign()
    {
        UICampaign campaign = Panel<UICampaign>("UICampaign");
        Transform t = campaign.transform;
        // Four worlds of ten stages each, with each world's toggle and grid at the same index;
        // each grid is the group root of its ten stage items.
        campaign.WorldToggles = new UICheckbox[4];
        campaign.WorldGrids = new GameObject[4];
        for (int w = 0; w < 4; w++)
        {
            campaign.WorldToggles[w] = Checkbox(t, "WorldToggles[" + w + "]", t);
            GameObject grid = Child(t, "WorldGrids[" + w + "]");
            grid.AddComponent<UIGrid>();
            campaign.WorldGrids[w] = grid;
            for (int s = 0; s < 10; s++)
            {
                // The title key counts from 1, so world 0, stage 4 gets CAMPAIGN_STAGE_1_5.
                UIItem_CampaignStage stage = StageItem<UIItem_CampaignStage>(grid.transform, "Stage[" + s + "]", "CAMPAIGN_STAGE_" + (w + 1) + "_" + (s + 1), grid.transform);
                Transform st = stage.transform;
                stage.GameType = DataStage.GameType.Campaign;
                stage.WorldIndex = w;
                stage.StageIndex = s;
                // The enemy index rises every three stages: stages 0-2 give 0, 3-5 give 1, 6-8
                // give 2 and stage 9 gives 3, matching the four enemy sprites.
                stage.EnemyIndex = s / 3;
                stage.StarPending = Color.black;
                stage.StarAquired = Color.yellow;
                // Levels 3, 6, 9 and 10 of each world end in a boss.
                stage.BossName = (s == 2 || s == 5 || s == 8 || s == 9) ? "boss" + (w + 1) : string.Empty;
                stage.ClearLabel = Label(st, "ClearLabel", "CLEAR");
                stage.StarSprites = new UISprite[3];
                for (int star = 0; star < 3; star++)
                    stage.StarSprites[star] = Sprite(st, "StarSprites[" + star + "]");
                stage.EnemySprites = new UISprite[4];
                for (int e = 0; e < 4; e++)
                    stage.EnemySprites[e] = Sprite(st, "EnemySprites[" + e + "]");
                stage.BossSprite = Sprite(st, "BossSprite");
                stage.StageDifficulty = Slider(st, "StageDifficulty");
                stage.SecretSprite = Sprite(st, "SecretSprite");
            }
        }
    }

    /// <summary>A stage item: its own checkbox (one of a radio group), title, background and play button.</summary>
    static T StageItem<T>(Transform parent, string name, string title, Transform radioRoot) where T : UIItem_Stage
    {
        // The checkbox's object is also the stage item: T is added to it, and every other part is
        // made as its child.
        UICheckbox self = Checkbox(parent, name, radioRoot);
        T stage = self.gameObject.AddComponent<T>();
        stage.SelfUI = self;
        stage.Title = title;
        stage.TitleLabel = Label(self.transform, "TitleLabel");
        stage.Background = Sprite(self.transform, "Background");
        UIButton play = Child<UIButton>(self.transform, "PlayButton");
        // UICamera finds widgets to click by their collider, so the play button gets a
        // BoxCollider.
        play.gameObject.AddComponent<BoxCollider>();
        stage.PlayButton = play;
        stage.EnabledColor = Color.white;
        stage.DisabledColor = Color.black;
        return stage;
    }

    static void BuildExtra()
    {
        UIExtra extra = Panel<UIExtra>("UIExtra");
        Transform group = Child(extra.transform, "Stages").transform;
        // World 4's saved stages: six boss battles (their index picks the bosses), then survival.
        extra.ExtraStages = new UIItem_Stage[8];
        for (int s = 0; s < 8; s++)
        {
            // Items 0-5 get titles EXTRA_BOSSBATTLE_1 to 6, and items 6 and 7 get EXTRA_SURVIVAL_1
            // and 2.
            UIItem_Stage stage = StageItem<UIItem_Stage>(group, "ExtraStages[" + s + "]", s < 6 ? "EXTRA_BOSSBATTLE_" + (s + 1) : "EXTRA_SURVIVAL_" + (s - 5), group);
            stage.GameType = s < 6 ? DataStage.GameType.BossBattle : DataStage.GameType.Survival;
            // BossIndex is set on the survival items too, to 6 and 7.
            stage.BossIndex = s;
            extra.ExtraStages[s] = stage;
        }
    }

    static void BuildPvP()
    {
        UIPvP pvp = Panel<UIPvP>("UIPvP");
        Transform group = Child(pvp.transform, "Stages").transform;
        pvp.PvPStages = new UIItem_Stage[2];
        for (int s = 0; s < 2; s++)
        {
            UIItem_Stage stage = StageItem<UIItem_Stage>(group, "PvPStages[" + s + "]", "PVP_STAGE_" + (s + 1), group);
            // The first PvP stage has GameType None and the second has Custom.
            stage.GameType = s == 0 ? DataStage.GameType.None : DataStage.GameType.Custom;
            pvp.PvPStages[s] = stage;
        }
    }

    static void BuildHangar()
    {
        UIHangar hangar = Panel<UIHangar>("UIHangar");
        Transform t = hangar.transform;
        Transform group = Child(t, "Stats").transform;
        hangar.MoneyLabel = Label(t, "MoneyLabel");
        // Each row targets Hangar's object rather than the local panel, and every row sits under
        // the Stats group.
        hangar.AmmoStat = HangarStat(group, "AmmoStat", Stats.StatType.AmmoDamage, "HANGAR_AMMO", Hangar.gameObject);
        hangar.CriticalStat = HangarStat(group, "CriticalStat", Stats.StatType.CriticalDamage, "HANGAR_CRITICAL", Hangar.gameObject);
        hangar.ShieldStat = HangarStat(group, "ShieldStat", Stats.StatType.ShieldResistance, "HANGAR_SHIELD", Hangar.gameObject);
        hangar.SpecialStat = HangarStat(group, "SpecialStat", Stats.StatType.SpecialCharge, "HANGAR_SPECIAL", Hangar.gameObject);
        hangar.WeaponStat = HangarStat(group, "WeaponStat", Stats.StatType.WeaponModel, "HANGAR_WEAPON", Hangar.gameObject);
        HelperStatsGraph graph = Child<HelperStatsGraph>(t, "StatsGraph");
        graph.EngineColor = Color.green;
        graph.AmmoColor = Color.red;
        graph.WeaponColor = Color.yellow;
    }

    static UIItem_HangarStat HangarStat(Transform parent, string name, Stats.StatType type, string key, GameObject hangar)
    {
        // The row's checkbox uses its parent as group root, so the rows under Stats form one
        // group.
        UICheckbox self = Checkbox(parent, name, parent);
        UIItem_HangarStat stat = self.gameObject.AddComponent<UIItem_HangarStat>();
        Transform t = stat.transform;
        stat.StatType = type;
        // The three text keys come from the one key: HANGAR_AMMO gives HANGAR_AMMO_TITLE,
        // HANGAR_AMMO_PRIMARY and HANGAR_AMMO_SECONDARY.
        stat.Title = key + "_TITLE";
        stat.PrimaryStat = key + "_PRIMARY";
        stat.SecondaryStat = key + "_SECONDARY";
        stat.UISelf = self;
        stat.TitleLabel = Label(t, "TitleLabel");
        stat.LevelLabel = Label(t, "LevelLabel");
        stat.PriceLabel = Label(t, "PriceLabel");
        stat.PrimaryLabel = Label(t, "PrimaryLabel");
        stat.PrimaryValueLabel = Label(t, "PrimaryValueLabel");
        stat.PrimaryUpgradeLabel = Label(t, "PrimaryUpgradeLabel");
        stat.SecondaryLabel = Label(t, "SecondaryLabel");
        stat.SecondaryValueLabel = Label(t, "SecondaryValueLabel");
        stat.SecondaryUpgradeLabel = Label(t, "SecondaryUpgradeLabel");
        stat.PrimaryStatusBar = Slider(t, "PrimaryStatusBar");
        stat.SecondaryStatusBar = Slider(t, "SecondaryStatusBar");
        // The row's Awake names the message after its stat: Buy + StatType.
        stat.BuyButton = Button(t, "BuyButton", hangar, string.Empty);
        return stat;
    }

    static void BuildOptions()
    {
        UIOptions options = Panel<UIOptions>("UIOptions");
        Transform t = options.transform;
        options.FpsLabel = Label(t, "FpsLabel");
        options.QualityBar = Slider(t, "QualityBar");
        options.ZoomBar = Slider(t, "ZoomBar");
        options.MusicBar = Slider(t, "MusicBar");
        options.FxBar = Slider(t, "FxBar");
        options.SensibilityBar = Slider(t, "SensibilityBar");
        options.DifficultyList = Popup(t, "DifficultyList");
        options.LanguageList = Popup(t, "LanguageList");
        // These two checkboxes are made without a group root, unlike the menu, stage and hangar
        // checkboxes.
        options.LandcapeToggle = Checkbox(t, "LandcapeToggle");
        options.DebugToggle = Checkbox(t, "DebugToggle");
        options.FpsGraph = Child<FPSGraphC>(t, "FpsGraph");
        options.FpsGraph.enabled = false;
        // Back to the pause panel, when the options were opened from it.
        options.BackButton = Button(t, "BackButton", Stage.gameObject, "TogglePause");
    }

    static void BuildStageHud()
    {
        UIStage hud = Panel<UIStage>("UIStage");
        Transform t = hud.transform;
        hud.HullBar = Slider(t, "HullBar");
        // The fore and back sprites are children of their bar; the boss bar gets only a fore
        // sprite.
        hud.HullForeSprite = Sprite(hud.HullBar.transform, "HullForeSprite");
        hud.HullBackSprite = Sprite(hud.HullBar.transform, "HullBackSprite");
        hud.EnergyBar = Slider(t, "EnergyBar");
        hud.EnergyForeSprite = Sprite(hud.EnergyBar.transform, "EnergyForeSprite");
        hud.EnergyBackSprite = Sprite(hud.EnergyBar.transform, "EnergyBackSprite");
        hud.StageBossBar = Slider(t, "StageBossBar");
        hud.StageBossFore = Sprite(hud.StageBossBar.transform, "StageBossFore");
        hud.StageLevel = Label(t, "StageLevel");
        hud.BonusCriticalSprite = Sprite(t, "BonusCriticalSprite");
        hud.BonusEnergySprite = Sprite(t, "BonusEnergySprite");
        hud.BonusCooldownSprite = Sprite(t, "BonusCooldownSprite");
        hud.BonusWeaponSprite = Sprite(t, "BonusWeaponSprite");
        hud.PauseButton = Button(t, "PauseButton", hud.gameObject, "Pause");
        hud.PauseButtonBackground = Sprite(hud.PauseButton.transform, "PauseButtonBackground");
        // Of all the sprites built here, only the pause background is given a sprite name.
        hud.PauseButtonBackground.spriteName = "pause";
    }

    static void BuildRewards()
    {
        UIRewards rewards = Panel<UIRewards>("UIRewards");
        Transform t = rewards.transform;
        rewards.StageStatus = Label(t, "StageStatus");
        rewards.Stars = new UISprite[3];
        for (int s = 0; s < 3; s++)
            rewards.Stars[s] = Sprite(t, "Stars[" + s + "]");
        rewards.DataGrid = Child<UIGrid>(t, "DataGrid");
        rewards.Total = Label(t, "Total");
        rewards.ButtonNext = Button(t, "ButtonNext", rewards.gameObject, "PlayNext");
        Button(t, "ButtonAgain", rewards.gameObject, "PlayAgain");

        // The reward row is built by Prefab rather than as a child of the panel, and its Animation
        // is added to the row itself.
        GameObject row = Prefab("RewardRow");
        UIItem_Rewards item = row.AddComponent<UIItem_Rewards>();
        item.AchievementStar = Sprite(row.transform, "AchievementStar").gameObject;
        item.Label = Label(row.transform, "Label");
        item.Value = Label(row.transform, "Value");
        item.Multiplier = Label(row.transform, "Multiplier");
        item.AnimManager = row.AddComponent<Animation>();
        // The panel keeps the row as the template for its data rows.
        rewards.DataRowPrefab = row;
    }
}
