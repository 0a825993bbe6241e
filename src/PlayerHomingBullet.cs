using UnityEngine;

/// <summary>
/// The counter shot from the PlayerBullets pool. HelperLaser moves it along its path, deals its
/// damage and kills it, so it does nothing by itself. myTrail is the trail child it switches on
/// while the shot flies.
/// </summary>
public class PlayerHomingBullet : SwarmItem
{
	public GameObject myTrail;

	public Transform myTransform
	{
		get { return _thisTransform; }
	}
}
