namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Gun part of a turret.
    /// </summary>
    public class GunNormal : PlayableObject<GunProperties>
    {
    }
}
