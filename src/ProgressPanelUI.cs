/*
 * Writes a title, a status text and a progress value into the assigned label and slider widgets.
 */
using UnityEngine;

public class ProgressPanelUI : MonoBehaviour 
{
	public UILabel LabelTitle;
	public UILabel LabelStatus;
	public UISlider SliderStatus;

	/// <summary>
	/// Clears both labels and sets the slider to 0. All three widget fields must be assigned first.
	/// </summary>
	public void SetDefaults()
	{
		SetTitle(string.Empty);
		SetStatus(string.Empty);
		SetProgress(0);
	}

	public void SetTitle(string newTitle)
	{
		LabelTitle.text = newTitle;
	}
	public void SetStatus(string newStatus)
	{
		LabelStatus.text = newStatus;
	}

	public void SetProgress(float newStatus)
	{
		SliderStatus.sliderValue = newStatus;
	}
}
