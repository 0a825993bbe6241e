// Stand-in for NGUI's NGUITools: the helpers the game calls (activation of a widget tree, adding a child
// made from a prefab).
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	// As NGUI does, the children are switched on too unless one of them already is, so widgets the scene
	// keeps hidden under a shown one stay hidden.
	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf) return;
		}
		foreach (Transform child in t) Activate(child);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		// A prefab stands for a Unity asset, whose copies start active even when the scene keeps the prefab
		// object itself inactive.
		go.SetActive(true);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
