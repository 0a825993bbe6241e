// Stand-in for the SpaceScene plug-in's camera script, which renders the space backdrop from the point of
// view of the camera it follows. There is no renderer, so it records the camera it is told to follow.
using UnityEngine;

public class SU_SpaceSceneCamera : MonoBehaviour
{
	public Transform parentCamera;
	public int updateCount;

	public void UpdateCameraTransform(Transform cameraTransform)
	{
		parentCamera = cameraTransform;
		updateCount++;
	}
}
