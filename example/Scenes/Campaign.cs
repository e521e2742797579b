using UnityEngine;

public static partial class Scenes
{
    /// <summary>The root objects of the Campaign scene.</summary>
    public static void Campaign()
    {
    }
}
