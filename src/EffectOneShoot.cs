using UnityEngine;

/// <summary>
/// An effect from the Effects pool that plays once (an explosion, a pickup flash) where it is reset,
/// for Duration seconds of game time, then goes back to the pool by itself. Scale, when set before
/// Reset, sizes that one play.
/// </summary>
public class EffectOneShoot : SwarmItem
{
	public float Duration = 1f;
	public Vector3 Scale = new Vector3(1f, 1f, 1f);

	private Vector3 baseScale;
	private float timeLeft;

	public override void Initialize(SwarmItemManager swarmItemManager, int prefabIndex, bool debugEvents)
	{
		base.Initialize(swarmItemManager, prefabIndex, debugEvents);
		baseScale = Scale;
	}

	public void Reset(Transform target)
	{
		Reset(target.position);
	}

	public void Reset(Vector3 position)
	{
		transform.position = position;
		transform.localScale = Scale;
		// The next user gets the prefab's size unless it sets its own.
		Scale = baseScale;
		timeLeft = Duration;
	}

	public override void FrameUpdate()
	{
		timeLeft -= PanelData<DataStage>.i.ElapsedTime;

		if (timeLeft <= 0f)
			Kill();
	}
}
