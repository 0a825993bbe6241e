// Stand-in for NGUI's UICheckbox: a toggle that keeps its state and calls onStateChange when it changes.
// Checkboxes given the same radioButtonRoot form a radio group: checking one unchecks the others.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public Transform radioButtonRoot;
	public OnStateChange onStateChange;

	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	// Sent by UICamera.Click. A click on the checked option of a radio group leaves it checked, as NGUI does.
	internal void OnClick()
	{
		if (!enabled) return;
		if (radioButtonRoot != null && mChecked) return;
		isChecked = !mChecked;
	}

	void Set(bool state)
	{
		if (mChecked == state) return;
		if (state && radioButtonRoot != null) UncheckOthers(radioButtonRoot);
		mChecked = state;
		if (onStateChange != null) onStateChange(mChecked);
	}

	// Walks the whole group, inactive objects included.
	void UncheckOthers(Transform t)
	{
		foreach (UICheckbox cb in t.GetComponents<UICheckbox>())
		{
			if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		foreach (Transform child in t) UncheckOthers(child);
	}
}
