/*
 * Fills or clears the four labels of a two-option dialog: SetQuestion writes the title, message
 * and both option texts, and SetDefaults sets all four to empty.
 */
using UnityEngine;

public class UIDialog : PanelUI<UIDialog>
{
	public UILabel Title;
	public UILabel Message;
	public UILabel FirstOption;
	public UILabel SecondOption;
	
	public void SetDefaults() {
		Log("Reseting dialog UI");
		
		Title.text = string.Empty;
		Message.text = string.Empty;
		FirstOption.text = string.Empty;
		SecondOption.text = string.Empty;
	}
	
	public void SetQuestion(string title, string message, string firstOption, string secondOption) {
		Log("Making question: " + title);
		
		Title.text = title;
		Message.text = message;
		FirstOption.text = firstOption;
		SecondOption.text = secondOption;
	}
}
