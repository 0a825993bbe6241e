using UnityEngine;

/// <summary>
/// A looping effect from the Effects pool (a muzzle flash, a laser ray, a shield, a trail). It
/// stays on the transform or point it is relocated to until it is killed. LoopTransform is the
/// item itself, which is placed; EffectTransform is the child holding the visual, which is scaled
/// and rotated.
/// </summary>
public class EffectLoop : SwarmItem
{
	public Transform EffectTransform;

	public Transform LoopTransform
	{
		get { return transform; }
	}

	/// <summary>
	/// Rides on the target, so it follows it and goes out of sight with it.
	/// </summary>
	public void Relocate(Transform target)
	{
		LoopTransform.parent = target;
		LoopTransform.position = target.position;
	}

	public void Relocate(Vector3 position)
	{
		LoopTransform.parent = _swarmItemManager.transform;
		LoopTransform.position = position;
	}

	public void ScaleTo(Vector3 scale)
	{
		EffectTransform.localScale = scale;
	}

	public void Rotate(Vector3 eulerAngles)
	{
		EffectTransform.rotation = Quaternion.Euler(eulerAngles);
	}
}
