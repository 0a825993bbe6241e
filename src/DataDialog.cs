/*
 * Asks the player a two-option question and hands the chosen option to a callback. MakeQuestion
 * enables the UI panel, sets its texts and starts ShowDialog. ShowDialog polls the shared Response
 * field each frame until a button handler sets it, then hides the panel and invokes the callback.
 */
using UnityEngine;
using System.Collections;

public class DataDialog : PanelData<DataDialog> {

    public enum DialogResponseType
    {
        None,
        First,
        Second
    }

    public DialogResponseType Response;

    private IEnumerator ShowDialog(System.Action<DialogResponseType> Callback)
    {
        Log("Waiting for player response...");
        // Cleared first so that an answer left over from the previous question does not end the
        // wait at once.
        Response = DialogResponseType.None;

        while(Response == DialogResponseType.None)
            yield return new WaitForEndOfFrame();

        Log("Player selected an option: " + Response);

        // The dialog is hidden before the callback runs, so a callback that asks a follow-up
        // question shows it on a panel that stays.
        yield return StartCoroutine(UIDialog.Disable(true));
        Callback(Response);
    }

    public void FirstButtonSelected()
    {
        Response = DialogResponseType.First;
    }

    public void SecondButtonSelected()
    {
        Response = DialogResponseType.Second;
    }

    public void MakeQuestion(string Title, string Message, string First, string Second, System.Action<DialogResponseType> Callback)
    {
        Log("Showing question panel");

        StartCoroutine(UIDialog.Enable(true));
        UIDialog.UI.SetQuestion(Title, Message, First, Second);
        StartCoroutine(PanelData<DataDialog>.i.ShowDialog(Callback));
    }
}
