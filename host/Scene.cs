using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds what the Unity scene and its prefabs would hold: every manager, panel, widget and pool,
/// with their references. Objects are named after the field that refers to them ([i] for array
/// items), so a path names each widget. Roots are built inactive and activated together, so every
/// reference is set before Awake runs, as in a loaded scene.
/// </summary>
public static partial class Scene
{
    public const int LayerEnemy = 8;
    public const int LayerEnemyBullet = 9;
    public const int LayerPlayer = 10;

    public const float PlayDepth = 100f;

    /// <summary>Holds the prefabs the pools copy; never active.</summary>
    public static Transform Prefabs;

    static List<GameObject> roots = new List<GameObject>();

    /// <summary>Builds the scene and runs it until the title shows, as a player first sees it.</summary>
    public static void Start()
    {
        Build();
        for (int frame = 0; frame < 500 && !UITitle.IsShowing; frame++)
            Engine.Frame();
    }

    public static void Build()
    {
        Engine.Reset();
        roots.Clear();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Prefabs = prefabs.transform;

        BuildManagers();
        BuildCamera();
        BuildMusic();
        BuildPlayer();
        BuildCache();
        BuildCinematics();
        BuildPanels();

        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    #region Object helpers

    /// <summary>A root object, inactive until the scene is complete.</summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    public static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static T Root<T>(string name) where T : Component
    {
        return Root(name).AddComponent<T>();
    }

    /// <summary>A prefab: a hierarchy kept under the inactive prefab holder.</summary>
    public static GameObject Prefab(string name)
    {
        return Child(Prefabs, name);
    }

    public static UILabel Label(Transform parent, string name, string text = "")
    {
        UILabel label = Child<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    public static UISprite Sprite(Transform parent, string name)
    {
        return Child<UISprite>(parent, name);
    }

    public static UISlider Slider(Transform parent, string name)
    {
        UISlider slider = Child<UISlider>(parent, name);
        slider.gameObject.AddComponent<BoxCollider>();
        return slider;
    }

    /// <summary>A clickable toggle; radioRoot groups it with the other toggles under the same root.</summary>
    public static UICheckbox Checkbox(Transform parent, string name, Transform radioRoot = null)
    {
        UICheckbox checkbox = Child<UICheckbox>(parent, name);
        checkbox.gameObject.AddComponent<BoxCollider>();
        checkbox.radioButtonRoot = radioRoot;
        return checkbox;
    }

    /// <summary>A button that sends functionName to target when clicked.</summary>
    public static UIButton Button(Transform parent, string name, GameObject target, string functionName)
    {
        UIButton button = Child<UIButton>(parent, name);
        button.gameObject.AddComponent<BoxCollider>();
        UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        return button;
    }

    public static UIPopupList Popup(Transform parent, string name)
    {
        UIPopupList popup = Child<UIPopupList>(parent, name);
        popup.gameObject.AddComponent<BoxCollider>();
        return popup;
    }

    public static AudioClip Clip(string name, float length)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }

    #endregion

    #region Managers

    static DataCamera CameraData;
    static DataDialog Dialog;
    static DataHangar Hangar;
    static DataStage Stage;
    public static DataCache Cache;

    static void BuildManagers()
    {
        // Settings before options, options before the stage and music that read them.
        Root<DataGame>("DataGame");
        Root<DataSettings>("DataSettings");
        Root<DataOptions>("DataOptions");
        Hangar = Root<DataHangar>("DataHangar");
        Root<DataMap>("DataMap");
        Dialog = Root<DataDialog>("DataDialog");
        Root<DataRewards>("DataRewards");

        Stage = Root<DataStage>("DataStage");
        Stage.PlayerStartPosition = Child(Stage.transform, "PlayerStartPosition", new Vector3(0, -30, PlayDepth));
        Stage.PlayerRespawnPosition = Child(Stage.transform, "PlayerRespawnPosition", new Vector3(0, -30, PlayDepth));
        Stage.BossSpawnPoint = Child(Stage.transform, "BossSpawnPoint", new Vector3(0, 60, PlayDepth)).transform;
    }

    static void BuildCamera()
    {
        DataCamera data = CameraData = Root<DataCamera>("DataCamera");
        Transform t = data.transform;

        data.mainCamera = Child<Camera>(t, "mainCamera");
        data.mainCamera.fieldOfView = data.FOVLAndscape[2];
        data.mainCameraTransform = data.mainCamera.transform;
        data.backgroundCamera = Child<Camera>(t, "backgroundCamera");
        data.backgroundCameraTransform = data.backgroundCamera.transform;
        data.backgroundStars = Child<ParticleSystemRenderer>(t, "backgroundStars");
        data.backgroundStars.gameObject.AddComponent<ParticleSystem>();
        data.spaceCameraScript = Child<SU_SpaceSceneCamera>(t, "spaceCameraScript");

        // One position per DataCamera.Positions value. The game play view looks down +Z at the
        // ship's plane; the menu views look at the ship from around its start position.
        string[] names = Enum.GetNames(typeof(DataCamera.Positions));
        data.TPositions = new Transform[names.Length];
        for (int p = 0; p < names.Length; p++)
        {
            Transform position = Child(t, "TPositions[" + p + "]").transform;
            position.position = new Vector3(-40 + 8 * p, -30, 40);
            position.rotation = Quaternion.LookRotation(new Vector3(0, -30, PlayDepth) - position.position, Vector3.up);
            data.TPositions[p] = position;
        }
        data.TPositions[(int)DataCamera.Positions.GamePlay].position = Vector3.zero;
        data.TPositions[(int)DataCamera.Positions.GamePlay].rotation = Quaternion.identity;
    }

    static void BuildMusic()
    {
        DataMusic music = Root<DataMusic>("DataMusic");
        Transform t = music.transform;
        music.gameObject.AddComponent<AudioSource>();
        music.FrontAudio = Child<AudioSource>(t, "FrontAudio");
        music.BackAudio = Child<AudioSource>(t, "BackAudio");
        music.FxAudio = Child<AudioSource>(t, "FxAudio");

        // Blank placeholders with a length: there is no sound device.
        string[] tracks = Enum.GetNames(typeof(DataMusic.MusicTrackFiles));
        music.MusicTracks = new AudioClip[tracks.Length];
        for (int m = 0; m < tracks.Length; m++)
            music.MusicTracks[m] = Clip(tracks[m], 120f);
        string[] fx = Enum.GetNames(typeof(DataMusic.FXTrackFiles));
        music.FxTracks = new AudioClip[fx.Length];
        for (int f = 0; f < fx.Length; f++)
            music.FxTracks[f] = Clip(fx[f], 1f);

        music.StageList = new DataMusic.MusicTrackFiles[] { DataMusic.MusicTrackFiles.Stage1, DataMusic.MusicTrackFiles.Stage2, DataMusic.MusicTrackFiles.Stage3 };
        music.BossList = new DataMusic.MusicTrackFiles[] { DataMusic.MusicTrackFiles.Boss1, DataMusic.MusicTrackFiles.Boss2, DataMusic.MusicTrackFiles.Boss3 };
        music.FrontAudio.clip = music.MusicTracks[(int)DataMusic.MusicTrackFiles.Menu];
        music.FrontAudio.Play();
    }

    #endregion

    #region Player

    public static DataPlayer Player;

    static void BuildPlayer()
    {
        Player = Root<DataPlayer>("Player");
        Player.gameObject.layer = LayerPlayer;
        // The enemies' lasers find the ship by this collider.
        Player.gameObject.AddComponent<SphereCollider>().radius = 3f;
        Transform t = Player.transform;
        t.position = new Vector3(0, -60, PlayDepth);

        Player.myModel = Child(t, "myModel");
        // The guns point up the screen (+Y); their up faces the camera, so a turn about it stays
        // in the play plane.
        Player.GunPosition = Child(t, "GunPosition", new Vector3(0, 4, 0)).transform;
        Player.GunPosition.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);
        Player.myLeftHelper = Child(t, "myLeftHelper", new Vector3(-4, 1, 0)).transform;
        Player.myLeftHelper.rotation = Player.GunPosition.rotation;
        Player.myRightHelper = Child(t, "myRightHelper", new Vector3(4, 1, 0)).transform;
        Player.myRightHelper.rotation = Player.GunPosition.rotation;

        // The collision grids: points around the hull, and two shield rings.
        RaycastCollisionManager grids = Child<RaycastCollisionManager>(t, "CollisionManager");
        grids.Data.TargetLayer = 1 << LayerEnemyBullet;
        grids.Data.CheckForCollisions = true;
        grids.Data.InterpolationSteps = 2;
        // Long enough that a bullet is reported once, short enough that the pool's next use of it hits.
        grids.Data.TimeBeteewnSameObjectHit = 0.2f;
        grids.Data.ShowDebugMessages = false;
        grids.Data.CollisionGrids = new Transform[] { Grid(t, "HULL", 3f, 8), Grid(t, "SHIELD", 7f, 12), Grid(t, "SHIELD_BIG", 11f, 16) };
        grids.Data.DisabledGridNames = new List<string> { "SHIELD", "SHIELD_BIG" };
        grids.Data.Receivers = new RaycastCollisionReceiver[] { Player };
        Player.CollisionManager = grids;

        HelperLaser laser = Child<HelperLaser>(t, "LaserOverLoad");
        laser.Layer = 1 << LayerEnemy;
        laser.ShieldRoot = t;
        laser.GridManager = grids;
        laser.Owner = Player;
        Player.LaserOverLoad = laser;
    }

    /// <summary>A collision grid: points on a ring around the ship, in the play plane.</summary>
    static Transform Grid(Transform parent, string name, float radius, int points)
    {
        Transform grid = Child(parent, name).transform;
        for (int p = 0; p < points; p++)
        {
            float angle = p * Mathf.PI * 2 / points;
            Child(grid, "Point[" + p + "]", new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0));
        }
        return grid;
    }

    #endregion

    #region Pools

    static void BuildCache()
    {
        Cache = Root<DataCache>("DataCache");
        Transform t = Cache.transform;
        Cache.PlayerBullets = Child<SwarmItemManager>(t, "PlayerBullets");
        Cache.Effects = Child<SwarmItemManager>(t, "Effects");
        Cache.EnemyBullets = Child<SwarmItemManager>(t, "EnemyBullets");
        Cache.Enemies = Child<SwarmItemManager>(t, "Enemies");
        Cache.Bonus = Child<SwarmItemManager>(t, "Bonus");
        Cache.Challenges = Child<SwarmItemManager>(t, "Challenges");

        BuildProjectiles();
        BuildEnemies();
        Cache.Spawners = BuildSpawners(t);
    }

    /// <summary>One pool entry a prefab, in enum order.</summary>
    public static void Fill(SwarmItemManager pool, Type indexEnum, Func<string, GameObject> prefab)
    {
        string[] names = Enum.GetNames(indexEnum);
        pool.itemPrefabs = new SwarmItemManager.PrefabItem[names.Length];
        for (int n = 0; n < names.Length; n++)
            pool.itemPrefabs[n] = new SwarmItemManager.PrefabItem { prefab = prefab(names[n]), maxItemCount = 0 };
    }

    #endregion
}
