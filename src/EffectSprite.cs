using UnityEngine;

/// <summary>
/// A sprite animation from the Effects pool (an impact, a small explosion) that plays once where it
/// is reset, for Duration seconds of game time, then goes back to the pool by itself.
/// </summary>
public class EffectSprite : SwarmItem
{
	public float Duration = 0.5f;

	private float timeLeft;

	public void Reset(Vector3 position)
	{
		transform.position = position;
		timeLeft = Duration;
	}

	public override void FrameUpdate()
	{
		timeLeft -= PanelData<DataStage>.i.ElapsedTime;

		if (timeLeft <= 0f)
			Kill();
	}
}
