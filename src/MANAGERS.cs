/// <summary>
/// The scene managers that register themselves in their Awake.
/// </summary>
public static class MANAGERS
{
    public static CinematicManager Cinematics;
    public static ChallengeManager Challenge;
}
