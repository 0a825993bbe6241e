using UnityEngine;

/// <summary>
/// Spins the transform around world up, scaled by game speed.
/// </summary>
public class HelperRotation : MonoBehaviour
{
	public float RotationSpeed = 720;
	public Transform myTransform;

	private void LateUpdate()
	{
        // 720 means two full turns per second at normal game speed; this overload takes degrees.
        myTransform.RotateAround(myTransform.position, Vector3.up, RotationSpeed * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime);
	}
}
