/*
 * Awake logs an error through DataGame when Validated returns false; as shown, Validated returns
 * true.
 */
using UnityEngine;

public class FaceDetectionManager : MonoBehaviour
{
	void Awake()
	{
		if (!Validated())
		{
			PanelData<DataGame>.i.LogError("FaceDetectionManager -> Validated -> FALSE");
			return;
		}
	}

	private bool Validated()
	{
		return true;
	}
}
