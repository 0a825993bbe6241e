using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns the typed commands into the player's input: clicks, widget changes, taps, swipes, drags,
/// joystick axes and buttons, and waits in game time.
/// </summary>
public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static Vector2 FingerPosition { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

    /// <summary>Runs one command line; false once the game should end.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        switch (words[0])
        {
            case "click":
                if (!UICamera.Click(Find(words[1])))
                    Console.WriteLine("> nothing to click at " + words[1]);
                Engine.Frame();
                break;
            case "slide":
                UISlider slider = Find(words[1]).GetComponent<UISlider>();
                if (Usable(slider, words[1]))
                    slider.sliderValue = float.Parse(words[2], Inv);
                Engine.Frame();
                break;
            case "select":
                UIPopupList popup = Find(words[1]).GetComponent<UIPopupList>();
                if (Usable(popup, words[1]))
                    popup.selection = string.Join(" ", words.Skip(2));
                Engine.Frame();
                break;
            case "tap":
                Tap();
                Engine.Frame();
                break;
            case "doubletap":
                Tap();
                Engine.Advance(0.2f);
                Tap();
                Engine.Frame();
                break;
            case "swipe":
                FingerGestures.RaiseFingerSwipe(0, FingerPosition, ParseDirection(words[1]), 1000f);
                Engine.Frame();
                break;
            case "drag":
                Vector2 delta = new Vector2(float.Parse(words[1], Inv), float.Parse(words[2], Inv));
                FingerGestures.RaiseFingerDragMove(0, FingerPosition + delta, delta);
                Engine.Frame();
                break;
            case "axis":
                Input.SetAxis("Horizontal", float.Parse(words[1], Inv));
                Input.SetAxis("Vertical", float.Parse(words[2], Inv));
                break;
            case "button":
                Input.SetButton(words[1], words[2] == "on");
                break;
            case "wait":
                Engine.Advance(float.Parse(words[1], Inv));
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("> unknown command: " + words[0]);
                break;
        }
        return !Application.HasQuit;
    }

    static GameObject Find(string path)
    {
        GameObject go = Engine.Find(path);
        if (go == null)
            throw new ArgumentException("No object at " + path);
        return go;
    }

    /// <summary>A widget takes the player's input only while it is shown and enabled.</summary>
    static bool Usable(Behaviour widget, string path)
    {
        if (widget != null && widget.enabled && widget.gameObject.activeInHierarchy)
            return true;
        Console.WriteLine("> " + path + " takes no input");
        return false;
    }

    static void Tap()
    {
        FingerGestures.RaiseFingerDown(0, FingerPosition);
        FingerGestures.RaiseFingerTap(0, FingerPosition);
    }

    static FingerGestures.SwipeDirection ParseDirection(string word)
    {
        switch (word)
        {
            case "up": return FingerGestures.SwipeDirection.Up;
            case "down": return FingerGestures.SwipeDirection.Down;
            case "left": return FingerGestures.SwipeDirection.Left;
            case "right": return FingerGestures.SwipeDirection.Right;
        }
        throw new ArgumentException("No swipe direction " + word);
    }

    /// <summary>Each active label's text, checkbox state, slider value and popup selection, by path.</summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in Engine.Roots.ToList())
            ShowObject(root, text);
        return text.ToString();
    }

    static void ShowObject(GameObject go, StringBuilder text)
    {
        if (!go.activeInHierarchy)
            return;
        string path = Engine.PathOf(go);
        UILabel label = go.GetComponent<UILabel>();
        if (label != null)
            text.AppendLine(path + " = \"" + label.text + "\"");
        UICheckbox checkbox = go.GetComponent<UICheckbox>();
        if (checkbox != null)
            text.AppendLine(path + " [" + (checkbox.isChecked ? "x" : " ") + "]");
        UISlider slider = go.GetComponent<UISlider>();
        if (slider != null)
            text.AppendLine(path + " = " + slider.sliderValue.ToString("0.###", Inv));
        UIPopupList popup = go.GetComponent<UIPopupList>();
        if (popup != null)
            text.AppendLine(path + " = <" + popup.selection + ">");
        foreach (Transform child in go.transform)
            ShowObject(child.gameObject, text);
    }
}
