using System.Collections;
using UnityEngine;

/// <summary>
/// The moves of an enemy AI. go is the object moved: the whole enemy, or an independent AI's own
/// object.
/// </summary>
public static class HelperSkillEvasion {
  /// <summary>
  /// Moves stay in the upper 70 percent of the stage.
  /// </summary>
  private const float BASE_MOVE_POINT_LIMIT = 0.7f;

  private const float BASE_JUMP_TIME = 1.5f;

  /// <summary>
  /// Game seconds the enemy stays gone during a teleport, parked this far out of the stage.
  /// </summary>
  private const float BASE_TELEPORT_TIME = 0.75f;
  private const float BASE_TELEPORT_HIDE_DISTANCE = 1000f;

  /// <summary>
  /// A move to a random point of the stage, over 1.5 seconds at game speed 1.
  /// </summary>
  public static IEnumerator Jump(AIProxy ai, GameObject go) {
    float travelTime = BASE_JUMP_TIME / PanelData<DataStage>.i.GameSpeed;
    Vector3 target = PanelData<DataStage>.i.GetRandomStagePoint(BASE_MOVE_POINT_LIMIT);

    iTween.Stop(go);
    iTween.MoveTo(go, target, travelTime, 0f, EaseType.easeInOutQuad);
    yield return ai.StartCoroutine(WaitForMove(travelTime));
  }

  /// <summary>
  /// A move across the stage to the other half at the same height over travelTime seconds.
  /// With waitForArrival false it returns at once and the move goes on alone, as when an attack
  /// fires during it.
  /// </summary>
  public static IEnumerator FullJump(AIProxy ai, GameObject go, float travelTime, bool waitForArrival) {
    Rect bounds = DataPlayer.i.GameBounds;
    Vector3 position = go.transform.position;
    float centerX = bounds.x + (bounds.width / 2f);

    float targetX = position.x < centerX ? Random.Range(centerX, bounds.xMax) : Random.Range(bounds.xMin, centerX);
    Vector3 target = new Vector3(targetX, position.y, position.z);

    iTween.Stop(go);
    iTween.MoveTo(go, target, travelTime, 0f, EaseType.easeInOutSine);

    if (waitForArrival) {
      yield return ai.StartCoroutine(WaitForMove(travelTime));
    }
  }

  /// <summary>
  /// Vanishes from where it is and shows up at a random stage point. It is parked far out of the
  /// stage meanwhile, so nothing can hit it.
  /// </summary>
  public static IEnumerator TeleportJump(AIProxy ai, GameObject go) {
    iTween.Stop(go);

    Vector3 start = go.transform.position;
    EffectOneShoot effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyTeleportStart) as EffectOneShoot;
    effect.Reset(start);
    PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.EnemyTeleport);

    Rect bounds = DataPlayer.i.GameBounds;
    go.transform.position = new Vector3(bounds.xMax + BASE_TELEPORT_HIDE_DISTANCE, bounds.yMax + BASE_TELEPORT_HIDE_DISTANCE, start.z);

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORT_TIME));

    Vector3 end = PanelData<DataStage>.i.GetRandomStagePoint(BASE_MOVE_POINT_LIMIT);
    go.transform.position = end;
    effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyTeleportEnd) as EffectOneShoot;
    effect.Reset(end);
  }

  /// <summary>
  /// Waits the tween's own time, which is not scaled by game speed, standing still while the
  /// game is paused (the tweens are paused then too).
  /// </summary>
  private static IEnumerator WaitForMove(float seconds) {
    while (seconds > 0f) {
      if (!PanelData<DataStage>.i.GameIsPaused) {
        seconds -= Time.deltaTime;
      }
      yield return new WaitForEndOfFrame();
    }
  }
}
