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
                .Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text) && Shown(t))
                .Select(t => t.name + ": " + t.text.Replace("\n", " / "));
            Console.WriteLine("[" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s] " + string.Join(" | ", texts));
        }
        return 0;
    }

    /// <summary>A text is seen unless it or a canvas group above it is fully transparent.</summary>
    private static bool Shown(Text text)
    {
        if (text.color.a <= 0f) return false;
        for (var t = text.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return false;
        }
        return true;
    }
}
