/*
 * Creates the CinematicManager and ChallengeManager root objects and gives each the marker objects
 * its scenes read. Every marker is a named child made by Child; most stand on the z = PlayDepth
 * plane, and the common camera points stand 30 nearer on z. The cinematic manager also gets the
 * main camera from CameraData, an Animation on its own object, and Player.myModel as the object
 * its animated player disables. Both fields are read as they are at the moment this runs.
 */
using UnityEngine;

/// <summary>
/// The cinematic and challenge managers with the points their scenes move the player, the boss
/// and the camera to.
/// </summary>
public static partial class Scene
{
    static void BuildCinematics()
    {
        CinematicManager cinematics = Root<CinematicManager>("CinematicManager");
        Transform t = cinematics.transform;
        cinematics.MainCamera = CameraData.mainCamera;
        // The common player and boss points face each other across the centre, at y = -30 and y =
        // 30.
        cinematics.CommonPlayerPositionInSpecial = Child(t, "CommonPlayerPositionInSpecial", new Vector3(0, -30, PlayDepth)).transform;
        cinematics.CommonBossPositionInSpecial = Child(t, "CommonBossPositionInSpecial", new Vector3(0, 30, PlayDepth)).transform;
        // Both common camera points sit at PlayDepth - 30 on z, and the player one is 60 below the
        // centre.
        cinematics.CommonCameraPositionInPlayerSpecial = Child(t, "CommonCameraPositionInPlayerSpecial", new Vector3(0, -60, PlayDepth - 30)).transform;
        cinematics.CommonCameraPositionInBossSpecial = Child(t, "CommonCameraPositionInBossSpecial", new Vector3(0, 0, PlayDepth - 30)).transform;
        // These four camera points and the BOSS3 hit point use z = 0 or PlayDepth as given, with
        // offsets of 40 or 20 on one axis.
        cinematics.PlayerSpecialA_CameraPosition = Child(t, "PlayerSpecialA_CameraPosition", new Vector3(0, -40, 0)).transform;
        cinematics.BOSS1_Special_CameraPosition = Child(t, "BOSS1_Special_CameraPosition", new Vector3(0, 40, 0)).transform;
        cinematics.BOSS2_Special_CameraPosition = Child(t, "BOSS2_Special_CameraPosition", new Vector3(20, 0, 0)).transform;
        cinematics.BOSS2_Reprisal_CameraPosition = Child(t, "BOSS2_Reprisal_CameraPosition", new Vector3(-20, 0, 0)).transform;
        cinematics.BOSS3_Special_HitPoint = Child(t, "BOSS3_Special_HitPoint", new Vector3(0, 0, PlayDepth)).transform;
        cinematics.AnimationManager = t.gameObject.AddComponent<Animation>();
        cinematics.AnimPlayer = Child(t, "AnimPlayer");
        cinematics.AnimPlayerDisable = new GameObject[] { Player.myModel };
        cinematics.AnimPlayerPosition = Child(t, "AnimPlayerPosition", new Vector3(0, -40, PlayDepth)).transform;
        // AnimBoss keeps the GameObject itself, not its transform, at y = 80 on the play plane.
        cinematics.AnimBoss = Child(t, "AnimBoss", new Vector3(0, 80, PlayDepth));
        // The four BOSS_4 points share one spot, (0, 30, PlayDepth), the same as the common boss
        // point.
        cinematics.BOSS_4A_Position = Child(t, "BOSS_4A_Position", new Vector3(0, 30, PlayDepth)).transform;
        cinematics.BOSS_4B_Position = Child(t, "BOSS_4B_Position", new Vector3(0, 30, PlayDepth)).transform;
        cinematics.BOSS_4C_Position = Child(t, "BOSS_4C_Position", new Vector3(0, 30, PlayDepth)).transform;
        cinematics.BOSS_4S_Position = Child(t, "BOSS_4S_Position", new Vector3(0, 30, PlayDepth)).transform;

        ChallengeManager challenge = Root<ChallengeManager>("ChallengeManager");
        // Root sits at the centre of the play plane, and the challenge steps are placed under it.
        challenge.Root = Child(challenge.transform, "Root", new Vector3(0, 0, PlayDepth)).transform;
    }
}
