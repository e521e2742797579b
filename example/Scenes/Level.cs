public static partial class Scenes
{
    /// <summary>The root objects of the Level scene.</summary>
    public static void Level()
    {
        MatchScene<MatchManager>();
    }
}
