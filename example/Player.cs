/*
 * Drives a scripted run of the game from text lines. Start installs Scenes.Build as the scene
 * builder, loads the first scene and runs it briefly. Each Execute call then parses one line,
 * passes a tap, a key change or a wait to the input and frame layers, and steps or runs the game.
 * Screen gathers a readable snapshot of the current scene's UI and race state for the screen line.
 * While a native alert is shown it takes priority over every tap and key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's part: reads the start's input lines (tap NAME, down KEY, up KEY, wait SECONDS,
/// screen) and runs frames.
/// </summary>
public static class Player
{
    public static void Start(string scene)
    {
        // The builder must be installed before LoadScene, because the scene named here is made by
        // Scenes.Build; for a name it does not know, Build returns false.
        Runtime.SceneBuilder = Scenes.Build;
        Runtime.LoadScene(scene);
        // This is the same call a wait 0.2 line would make.
        Runtime.Run(0.2f);
    }

    public static void Execute(string line)
    {
        // Splitting into at most two parts keeps everything after the command word as one
        // argument, so tap MY BUTTON gives the argument MY BUTTON. That argument may keep leading
        // spaces, so it is trimmed again below.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line does nothing and steps no frame.
        if (words.Length == 0)
            return;
        // Commands with no argument, such as screen, get an empty string.
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        // Captured before Answer can run, and an array's length cannot change. So a tap that
        // answers the alert still counts as an alert tap in the switch below and does not reach
        // the game UI.
        string[] alert = Prime31.EtceteraAndroid.shownAlertButtons;
        // A shown native alert takes every tap and key: a tap on one of its buttons answers it.
        if (alert.Length > 0 && (words[0] == "down" || words[0] == "up" || words[0] == "tap" && !Prime31.EtceteraAndroid.Answer(arg)))
        {
            // Reached for any down or up line while an alert is shown, or for a tap whose name the
            // alert did not accept. Because && binds tighter than ||, Answer runs only for tap
            // lines. No frame is stepped.
            Console.WriteLine(line.Trim() + ": an alert is shown (" + string.Join(" / ", alert) + "), the game gets nothing");
            return;
        }
        switch (words[0])
        {
            case "tap":
                // The UI gets the tap only when no alert was shown; a tap that answered the alert
                // skips the UI but still steps a frame below.
                if (alert.Length == 0)
                {
                    Input.Touch();
                    if (!UIManager.instance.Tap(arg))
                        Console.WriteLine("tap " + arg + ": nothing took the tap");
                }
                // Every tap line advances exactly one frame, whether or not anything took the tap.
                Runtime.Step();
                break;
            case "down":
            case "up":
                KeyCode key;
                // TryParse is case-insensitive here, so space becomes Space. It also accepts plain
                // numbers, so a number with no KeyCode name, such as 9999, is caught by IsDefined.
                if (!Enum.TryParse(arg, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                {
                    Console.WriteLine(line.Trim() + ": no such key");
                    // An unknown key changes nothing and steps no frame.
                    break;
                }
                // KeyCode lists joystick buttons from JoystickButton0 upward, so pressing or
                // releasing one also sets a joystick name. That is the kind of non-empty name
                // RRInput.AnyActiveController looks for.
                if (key >= KeyCode.JoystickButton0)
                    Input.SetJoystickNames("Gamepad");
                // A down line holds the key and an up line releases it; one frame step follows
                // either way.
                Input.SetKey(key, words[0] == "down");
                Runtime.Step();
                break;
            case "wait":
                float seconds;
                // Invariant culture means 0.5 parses with a dot under any system locale; a value
                // that is not a number runs nothing.
                if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    Runtime.Run(seconds);
                else
                    Console.WriteLine(line.Trim() + ": not a number of seconds");
                break;
            case "screen":
                Console.WriteLine(Screen());
                break;
            default:
                // Unknown commands are reported with the untrimmed line and step no frame.
                Console.WriteLine("unknown line: " + line);
                break;
        }
    }

    /// <summary>The active texts and buttons, the focus, the input lock and any native alert.</summary>
    public static string Screen()
    {
        // The manager is searched for here rather than read from UIManager.instance. If none
        // exists, the lock note is left out, because Unity's bool test on an Object is false for
        // null or destroyed.
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        List<string> lines = new List<string> { "scene: " + Application.loadedLevelName + (manager && manager.IsInputLocked ? " (input locked)" : string.Empty) };
        if (Prime31.EtceteraAndroid.shownAlertButtons.Length > 0)
            lines.Add("alert: " + string.Join(" / ", Prime31.EtceteraAndroid.shownAlertButtons));
        // GetInstance can return a destroyed controller after a scene change, and if (game) treats
        // that like null.
        GameController game = GameController.GetInstance();
        if (game)
            lines.Add("race: " + game.GameCurrentState + ", score " + game.TotalScore);
        // One focus line is added per UIController that has a highlighted item.
        foreach (UIController ui in UnityEngine.Object.FindObjectsOfType<UIController>())
            if (ui.HighlightedItem)
                lines.Add("focus: " + ui.HighlightedItem.name);
        List<string> buttons = new List<string>();
        // Hidden buttons are left out, and each visible one is followed by Shade's note. For
        // example, FADE_IN with colour (1, 0.5, 0, 1) prints FADE_IN(colour 1.00 0.50 0.00).
        foreach (UIButton b in UnityEngine.Object.FindObjectsOfType<UIButton>())
            if (!b.IsHidden())
                buttons.Add(b.name + Shade(b.color));
        lines.Add("buttons: " + string.Join(", ", buttons));
        // Every GUITexture is listed, visible or not, with its texture name (or none) and its
        // alpha to two places.
        foreach (GUITexture g in UnityEngine.Object.FindObjectsOfType<GUITexture>())
            lines.Add("texture " + g.name + ": " + (g.texture ? g.texture.name : "none") + ", alpha " + g.color.a.ToString("0.00"));
        foreach (SpriteText t in UnityEngine.Object.FindObjectsOfType<SpriteText>())
            if (t.Text.Length > 0)
                lines.Add("text " + t.name + ": " + t.Text);
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>A colour that is not white, and an alpha below 1, in brackets.</summary>
    private static string Shade(Color c)
    {
        // For example, (1, 1, 1, 0.5) gives (alpha 0.50), while white at alpha 1 gives an empty
        // string, so nothing follows the button name.
        List<string> parts = new List<string>();
        // Only channels below 1 count as colour, so a colour with every channel at 1 or above is
        // treated as white.
        if (c.r < 1 || c.g < 1 || c.b < 1)
            parts.Add("colour " + c.r.ToString("0.00") + " " + c.g.ToString("0.00") + " " + c.b.ToString("0.00"));
        // Alphas from 0.999 up to 1 are not reported.
        if (c.a < 0.999f)
            parts.Add("alpha " + c.a.ToString("0.00"));
        return parts.Count == 0 ? string.Empty : "(" + string.Join(", ", parts) + ")";
    }
}
