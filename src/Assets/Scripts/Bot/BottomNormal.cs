namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Bot bottom (chassis) part.
    /// </summary>
    public class BottomNormal : PlayableObject<BottomProperties>
    {
    }
}
