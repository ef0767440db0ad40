using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game at a scene (default: the logo) and plays it from standard input, a command a line:
///   touch PATH     tap the object at PATH under gui (e.g. ButtomStatus/Key0/ButtonA)
///   touch X Y      tap a screen point (design pixels from the top left)
///   wait N         run N frames (30 a second)
///   print          print every text on screen with its position
/// End of input quits the game (OnApplicationQuit).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // UTF-8 without a byte order mark, so output begins with text only.
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        Scenes.Register();
        string scene = args.Length > 0 ? args[0] : Scenes.First;
        bool running = Engine.LoadScene(scene);
        string shown = null;
        string line;
        // Stops at end of input or when a command reports the game is no longer running.
        while (running && (line = Console.In.ReadLine()) != null)
        {
            // The scene header is printed before the next command runs, once per scene change.
            if (shown != Engine.LoadedScene)
            {
                shown = Engine.LoadedScene;
                Console.WriteLine("[scene " + shown + "]");
            }
            // Split on spaces only; blank lines and lines starting with '#' are skipped.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) { continue; }
            switch (words[0])
            {
                // Exactly three words are a point in invariant-culture numbers. Any other count
                // treats the second word as a path.
                case "touch" when words.Length > 1:
                    running = words.Length == 3
                        ? Player.TouchAt(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture))
                        : Player.Touch(words[1]);
                    break;
                case "wait" when words.Length > 1:
                    // A non-numeric count throws FormatException out of Main.
                    running = Player.Frames(int.Parse(words[1]));
                    break;
                case "print":
                    Console.WriteLine("-- screen (" + Engine.LoadedScene + ") --");
                    foreach (string text in Player.ScreenText()) { Console.WriteLine(text); }
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        // A requested scene that is not built is reported once the loop ends.
        if (Engine.MissingScene != null)
        {
            Console.WriteLine("[scene " + Engine.MissingScene + "] is not built here (no builder): the run ends.");
        }
        Engine.Quit();
        return 0;
    }
}
