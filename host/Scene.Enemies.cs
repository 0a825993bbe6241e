using UnityEngine;

/// <summary>
/// The enemy prefabs of the Enemies pool and the spawners.
/// </summary>
public static partial class Scene
{
    static Spawner[] BuildSpawners(Transform parent)
    {
        return new Spawner[0];
    }
}
