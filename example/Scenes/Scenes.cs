using StandIn;

/// <summary>The scenes the game loads, each a builder of its root objects (one file a scene).</summary>
public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Level", Level);
        Engine.RegisterScene("Campaign", Campaign);
        Engine.RegisterScene("Survival", Survival);
    }
}
