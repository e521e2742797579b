using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game. Registers the root objects of each scene the game
/// loads, loads the scene named on the command line and runs frames for that many seconds of game time.
/// Once per second of game time it prints what the screen shows (the text of every active UI Text).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Menu";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
        Scenes.Register();
        Engine.LoadScene(scene);
        for (int second = 1; second <= Math.Ceiling(seconds); second++)
        {
            Engine.Run(Math.Min(1f, seconds - (second - 1)));
            var texts = UnityEngine.Object.FindObjectsOfType<Text>()
                .Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                .Select(t => t.name + ": " + t.text.Replace("\n", " / "));
            Console.WriteLine("[" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s] " + string.Join(" | ", texts));
        }
        return 0;
    }
}
