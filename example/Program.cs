// The example host: it stands in for the Unity scene (GameScene builds it in code) and for the player,
// reading one command a line from standard input and printing what the screen shows after each.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads commands from standard input and drives a GameScene with them. Main seeds the random
/// source if it is given an integer argument, then builds and loads the scene, lets it settle, and
/// prints its screen. It then loops until input ends or the game asks to quit. Each non-blank line
/// is echoed and handed to Run, which parses it into one scene action and reports a bad command as
/// a message. A bad command prints that message and the help text instead of a new screen. Run
/// settles the scene after each successful action except wait, which runs the engine itself.
/// </summary>
public static class Program
{
    private const string Help = "commands: press <label> | click <1-9> | type <1|2> <text> | slider <music|effects> <0-1> | wait <seconds> | help";

    /// <summary>
    /// An optional argument seeds UnityEngine.Random, for a repeatable session.
    /// </summary>
    public static void Main(string[] args)
    {
        // A first argument that is not an integer is ignored, and the random source stays
        // unseeded.
        if (args.Length > 0 && int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int seed))
            UnityEngine.Random.InitState(seed);
        GameScene scene = GameScene.Build();
        scene.Load();
        scene.Settle();
        Console.WriteLine(scene.Screen());
        Console.WriteLine(Help);

        string line;
        // The quit flag is tested before reading, so a quit caused by the last command ends the
        // loop without waiting for more input; a null from ReadLine means input has ended.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Only the start is trimmed here, so trailing spaces still reach Run, where "type"
            // keeps its text exactly as typed.
            line = line.TrimStart();
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line);
            // "help" matches in any letter case and with surrounding spaces, and it never reaches
            // Run.
            if (line.Trim().ToLowerInvariant() == "help")
            {
                Console.WriteLine(Help);
                continue;
            }
            string error = Run(scene, line);
            if (error != null)
            {
                Console.WriteLine(error);
                Console.WriteLine(Help);
                continue;
            }
            // No screen is printed after a command that made the game quit.
            if (Engine.QuitRequested)
                break;
            Console.WriteLine(scene.Screen());
        }
        if (Engine.QuitRequested)
            Console.WriteLine("(the game has quit)");
    }

    /// <summary>
    /// Carries out one command and lets the game run; returns a message, and changes nothing, if the
    /// command cannot be done. The text typed by "type" is taken as it is, spaces included.
    /// </summary>
    private static string Run(GameScene scene, string line)
    {
        // The command word is everything before the first space; for example, "Press  Start "
        // gives word "press", raw "Start " and rest "Start".
        int space = line.IndexOf(' ');
        string word = (space < 0 ? line.Trim() : line.Substring(0, space)).ToLowerInvariant();
        string raw = space < 0 ? "" : line.Substring(space + 1).TrimStart();
        string rest = raw.Trim();
        switch (word)
        {
            case "press":
                // Validation failures in every case return before any scene call, so nothing is
                // changed; a false result from the scene means its action found nothing to act on.
                if (rest.Length == 0 || !scene.Press(rest))
                    return "no button \"" + rest + "\" on screen";
                break;
            case "click":
                if (!int.TryParse(rest, NumberStyles.Integer, CultureInfo.InvariantCulture, out int slot) || slot < 1 || slot > 9)
                    return "the slot must be a number from 1 to 9";
                if (!scene.ClickSlot(slot))
                    return "slot " + slot + " is not on screen";
                break;
            case "type":
                {
                    // For example, raw "2 Ann Lee " gives which "2" and text "Ann Lee " with its
                    // trailing space kept; raw "2" alone gives an empty text.
                    int split = raw.IndexOf(' ');
                    string which = (split < 0 ? raw : raw.Substring(0, split)).Trim();
                    string text = split < 0 ? "" : raw.Substring(split + 1);
                    if (which != "1" && which != "2")
                        return "the field must be 1 or 2";
                    if (!scene.Type(which == "1" ? 1 : 2, text))
                        return "name field " + which + " is not on screen";
                    break;
                }
            case "slider":
                {
                    string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2 || (parts[0] != "music" && parts[0] != "effects"))
                        return "say slider music <value> or slider effects <value>";
                    // The range test is written negated so that NaN, which float.TryParse accepts,
                    // fails it as well.
                    if (!float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) || !(value >= 0 && value <= 1))
                        return "the value must be a number from 0 to 1";
                    if (!scene.SetSlider(parts[0], value))
                        return "the " + parts[0] + " slider is not on screen";
                    break;
                }
            case "wait":
                // The negated test also rejects NaN; zero is refused, while exactly 600 is
                // allowed.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || !(seconds > 0 && seconds <= 600))
                    return "the wait must be a number of seconds from 0 to 600";
                // Wait returns before Settle, so the screen printed next shows the state after the
                // engine has run for those seconds.
                Engine.Run(seconds);
                return null;
            default:
                return "unknown command \"" + word + "\"";
        }
        scene.Settle();
        return null;
    }
}
