// Stand-in for NGUI's UICamera, which turns touches into clicks on widgets. Here the host clicks an object
// by calling Click.
using UnityEngine;

public static class UICamera
{
	// Delivers the click to the object's UICheckbox and UIButtonMessage components only while the object is
	// active in hierarchy and its BoxCollider, if it has one, is enabled. Returns whether it was delivered.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box != null && !box.enabled) return false;
		foreach (UICheckbox checkbox in go.GetComponents<UICheckbox>()) checkbox.OnClick();
		foreach (UIButtonMessage message in go.GetComponents<UIButtonMessage>()) message.OnClick();
		return true;
	}
}
