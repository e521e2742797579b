using UnityEngine;

public static partial class Scenes
{
    /// <summary>The root objects of the Menu scene.</summary>
    public static void Menu()
    {
    }
}
