using UnityEngine;

/// <summary>
/// The counter shot from the PlayerBullets pool. HelperLaser moves it along its path, deals its
/// damage and kills it, so it does nothing by itself. myTrail is the trail child it switches on
/// while the shot flies.
/// </summary>
public class PlayerHomingBullet : SwarmItem
{
	public GameObject myTrail;

	private Transform _myTransform;

	public Transform myTransform
	{
		get
		{
			if (_myTransform == null)
				_myTransform = transform;
			return _myTransform;
		}
	}
}
