/*
 * Parses one typed line into words and dispatches on the first word. Widget commands look up an
 * object by path through Engine, act on its NGUI component and then run one frame. Gesture
 * commands raise FingerGestures events at the screen centre. Axis and button commands only set
 * input state, and wait advances game time. The helpers Arg, Number, Find and ParseDirection throw
 * SlipException on a bad argument, and Run catches it, so a bad line prints a message and the
 * session goes on. Show walks every active object under Engine's roots depth-first and prints
 * widget state by path.
 */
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
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so "0.5" means a half in any
    /// locale and slider values print with a dot.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Every gesture uses finger 0 at the screen centre, recomputed on each read so it follows the
    /// current screen size; on an 800x600 screen this is (400, 300).
    /// </summary>
    static Vector2 FingerPosition { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

    /// <summary>A typing slip: the command can't be carried out as typed. The start says so and goes on.</summary>
    class SlipException : Exception
    {
        /// <summary>
        /// Run prints the message after "&gt; " and treats the line as done.
        /// </summary>
        public SlipException(string message) : base(message) { }
    }

    /// <summary>Runs one command line; false once the game should end.</summary>
    public static bool Run(string line)
    {
        // RemoveEmptyEntries keeps runs of spaces from making empty words: "  click   a/b " gives
        // ["click", "a/b"].
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and keep the session going.
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        try
        {
            // Only quit makes Execute return false, and that ends the session at once without
            // checking Application.HasQuit.
            if (!Execute(words))
                return false;
        }
        catch (SlipException slip)
        {
            Console.WriteLine("> " + slip.Message);
        }
        // Even after a command that worked, the game may have quit during the frames it ran, and
        // that also ends the session.
        return !Application.HasQuit;
    }

    /// <summary>Carries out one command; false for quit.</summary>
    static bool Execute(string[] words)
    {
        // Each widget and gesture command runs one Engine.Frame so the game reacts before the next
        // line; axis and button only set state, which the next frame or wait picks up.
        switch (words[0])
        {
            case "click":
                // Find throws when nothing is at the path, so the checks below only see an
                // existing object.
                GameObject clicked = Find(Arg(words, 1));
                UICheckbox checkbox = clicked.GetComponent<UICheckbox>();
                // An inactive object, a disabled checkbox or a click that UICamera refuses only
                // prints a notice, and the frame still runs.
                if (!clicked.activeInHierarchy)
                    Console.WriteLine("> nothing to click at " + words[1]);
                else if ((checkbox != null && !checkbox.enabled) || !UICamera.Click(clicked))
                    Console.WriteLine("> " + words[1] + " takes no input");
                Engine.Frame();
                break;
            case "slide":
                UISlider slider = Find(Arg(words, 1)).GetComponent<UISlider>();
                // The value is parsed before the usability check, so a non-number slips even on a
                // widget that takes no input.
                float value = Number(words, 2);
                if (Usable(slider, words[1]))
                    slider.sliderValue = value;
                Engine.Frame();
                break;
            case "select":
                UIPopupList popup = Find(Arg(words, 1)).GetComponent<UIPopupList>();
                // The item is the rest of the line rejoined with single spaces, so items with
                // spaces work but repeated spaces collapse: "select a/b Very   Hard" looks for
                // "Very Hard".
                string item = string.Join(" ", words.Skip(2));
                if (Usable(popup, words[1]))
                {
                    // A popup list offers only its items.
                    if (!popup.items.Contains(item))
                        throw new SlipException("no item \"" + item + "\" in " + words[1]);
                    popup.selection = item;
                }
                Engine.Frame();
                break;
            case "tap":
                Tap();
                Engine.Frame();
                break;
            case "doubletap":
                Tap();
                // 0.2 seconds of game time pass between the two taps.
                Engine.Advance(0.2f);
                Tap();
                Engine.Frame();
                break;
            case "swipe":
                // The swipe is raised at the screen centre with a fixed velocity of 1000; an
                // unknown direction word slips before any event is raised.
                FingerGestures.RaiseFingerSwipe(0, FingerPosition, ParseDirection(Arg(words, 1)), 1000f);
                Engine.Frame();
                break;
            case "drag":
                // The finger moves from the centre by (dx, dy), and the same vector is the
                // reported delta: "drag 10 -5" on 800x600 gives position (410, 295) and delta (10,
                // -5).
                Vector2 delta = new Vector2(Number(words, 1), Number(words, 2));
                FingerGestures.RaiseFingerDragMove(0, FingerPosition + delta, delta);
                Engine.Frame();
                break;
            case "axis":
                Vector2 axes = new Vector2(Number(words, 1), Number(words, 2));
                Input.SetAxis("Horizontal", axes.x);
                Input.SetAxis("Vertical", axes.y);
                break;
            case "button":
                // Any word other than "on", including "off", releases the button.
                Input.SetButton(Arg(words, 1), Arg(words, 2) == "on");
                break;
            case "wait":
                Engine.Advance(Number(words, 1));
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                // An unknown command prints a notice and keeps the session going, like a slip.
                Console.WriteLine("> unknown command: " + words[0]);
                break;
        }
        return true;
    }

    static GameObject Find(string path)
    {
        GameObject go = Engine.Find(path);
        if (go == null)
            throw new SlipException("no object at " + path);
        return go;
    }

    /// <summary>
    /// The message names the command in words[0], which Run has already checked exists.
    /// </summary>
    static string Arg(string[] words, int index)
    {
        if (index >= words.Length)
            throw new SlipException(words[0] + " needs more arguments");
        return words[index];
    }

    /// <summary>
    /// NumberStyles.Float accepts a sign, a decimal point and an exponent such as "1e-2", but not
    /// thousands separators.
    /// </summary>
    static float Number(string[] words, int index)
    {
        float number;
        if (!float.TryParse(Arg(words, index), NumberStyles.Float, Inv, out number))
            throw new SlipException(words[index] + " is not a number");
        return number;
    }

    /// <summary>A widget takes the player's input only while it is shown and enabled.</summary>
    static bool Usable(Behaviour widget, string path)
    {
        // A null widget (the object lacks that component), a disabled one or an inactive object
        // all count as unusable; the caller still runs its frame.
        if (widget != null && widget.enabled && widget.gameObject.activeInHierarchy)
            return true;
        Console.WriteLine("> " + path + " takes no input");
        return false;
    }

    static void Tap()
    {
        // A tap is a finger-down and then a tap event on the same finger, within one frame.
        FingerGestures.RaiseFingerDown(0, FingerPosition);
        FingerGestures.RaiseFingerTap(0, FingerPosition);
    }

    static FingerGestures.SwipeDirection ParseDirection(string word)
    {
        // Only lower-case words match, so "Up" slips.
        switch (word)
        {
            case "up": return FingerGestures.SwipeDirection.Up;
            case "down": return FingerGestures.SwipeDirection.Down;
            case "left": return FingerGestures.SwipeDirection.Left;
            case "right": return FingerGestures.SwipeDirection.Right;
        }
        throw new SlipException("no swipe direction " + word);
    }

    /// <summary>Each active label's text, checkbox state, slider value and popup selection, by path.</summary>
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        // ToList takes a snapshot of the roots before the walk starts.
        foreach (GameObject root in Engine.Roots.ToList())
            ShowObject(root, text);
        return text.ToString();
    }

    static void ShowObject(GameObject go, StringBuilder text)
    {
        // An inactive object hides its whole subtree, so its children are not visited.
        if (!go.activeInHierarchy)
            return;
        string path = Engine.PathOf(go);
        UILabel label = go.GetComponent<UILabel>();
        // An object with several widget types prints one line for each, in the order label,
        // checkbox, slider, popup.
        if (label != null)
            text.AppendLine(path + " = \"" + label.text + "\"");
        UICheckbox checkbox = go.GetComponent<UICheckbox>();
        if (checkbox != null)
            text.AppendLine(path + " [" + (checkbox.isChecked ? "x" : " ") + "]");
        UISlider slider = go.GetComponent<UISlider>();
        // The format prints up to three decimals with no trailing zeros: 0.5 prints as 0.5 and 1/3
        // as 0.333.
        if (slider != null)
            text.AppendLine(path + " = " + slider.sliderValue.ToString("0.###", Inv));
        UIPopupList popup = go.GetComponent<UIPopupList>();
        if (popup != null)
            text.AppendLine(path + " = <" + popup.selection + ">");
        // Children follow their parent's own lines in transform order, so the output reads
        // depth-first.
        foreach (Transform child in go.transform)
            ShowObject(child.gameObject, text);
    }
}
