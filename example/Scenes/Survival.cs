public static partial class Scenes
{
    /// <summary>The root objects of the Survival scene.</summary>
    public static void Survival()
    {
        MatchScene<SurvivalMatchManager>();
    }
}
