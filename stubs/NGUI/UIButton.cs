// Stand-in for NGUI's UIButton: isEnabled switches the object's BoxCollider, which is what lets clicks
// reach it (see UICamera.Click).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get
		{
			BoxCollider box = GetComponent<BoxCollider>();
			return box != null && box.enabled;
		}
		set
		{
			BoxCollider box = GetComponent<BoxCollider>();
			if (box != null) box.enabled = value;
		}
	}
}
